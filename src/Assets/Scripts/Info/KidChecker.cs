/*
 * Runs a small subtraction quiz in a popup. show sets a question, shows a cover and scales the
 * popup in. Pressing a key records the answer, and 0.5 s later checkAnswer reports true or false
 * to the callback and starts the hide tween. hideEnd resets the popup and returns the object to
 * the UI resource pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class KidChecker : MonoBehaviour {
	private IAni _tweenShow,_tweenHide;
	private int _currentAnswer;
	private int _userAnswer;
	private bool _wait;
	private BoxCollider _closeCollider;
	private Listener<bool> _callback;

	private List<KeyButton> _keyList;

	private 	UILabel _labelDisplay;
	private UILabel _labelQuestion;

	public KidChecker(){
	}
	
	public virtual void Initialize(){
		_keyList = new List<KeyButton>(GetComponentsInChildren<KeyButton>());
		// Every KeyButton child reports to resultHandler; their values are set later by
		// setQuestion.
		int length = _keyList.Count; for(int i=0;i<length;i++){_keyList[i].callBack = resultHandler;}

		_labelDisplay = transform.FindChild("Display").FindChild("Label").GetComponent<UILabel>();
		_labelQuestion = transform.FindChild("QuestionLabel").GetComponent<UILabel>();
		_closeCollider = transform.FindChild("CloseButton").GetComponent<BoxCollider>();

		DisplayObjectParameter param,param1;
		param = DisplayObjectParameter.create(new Dictionary<TD,float>{{TD.scaleX,0},{TD.scaleY,0}});
		param1 = DisplayObjectParameter.create(new Dictionary<TD,float>{{TD.scaleX,1},{TD.scaleY,1}});
		_tweenShow = XTween.tween(this.gameObject,param1,param,0.5f,Back.easeOut);

		param = DisplayObjectParameter.create(new Dictionary<TD,float>{{TD.scaleX,1},{TD.scaleY,1}});
		param1 = DisplayObjectParameter.create(new Dictionary<TD,float>{{TD.scaleX,0},{TD.scaleY,0}});
		_tweenHide = XTween.tween(this.gameObject,param1,param,0.4f,Back.easeIn);
		// Only the hide tween has a completion handler, so the object goes back to the pool only
		// after it has scaled out.
		_tweenHide.onComplete = new StateListener(hideEnd);
	}
	
	public virtual void Destroy(){
	}
	
//system
	private void Awake(){
		Initialize();
	}
	
	private void OnEnable(){
		// remove disables the close collider; it is turned back on here when the pooled object is
		// enabled again.
		_closeCollider.enabled = true;
	}
	
	private void OnDisable(){
	}
	
	private void OnDestroy(){
		Destroy();
	}

//delegate
	private void resultHandler(int value){
		// _wait accepts only the first press, and the disabled close collider blocks close during
		// the 0.5 s before the check.
		if(!_wait){
			_wait = true;
			_userAnswer = value;
			_labelDisplay.text = value.ToString();

			Alarm.start(checkAnswer,0.5f);
			_closeCollider.enabled = false;
		}
	}
//private method
	private void checkAnswer(){
		if(_currentAnswer == _userAnswer){
			if(_callback != null){
				_callback(true);
			}
		}else{
			if(_callback != null){
				_callback(false);
			}
		}

		remove();
	}

	private void setQuestion(){
		// Range(int,int) excludes its maximum, so the answer is 1 to 9, num1 is answer+1 to
		// answer+9, and num2 = num1 - answer is 1 to 9. Example: answer 4 and num1 11 give "11 - 7
		// = ?".
		_currentAnswer = UnityEngine.Random.Range(1,10);
		int num1 = UnityEngine.Random.Range(_currentAnswer + 1,_currentAnswer + 10);
		int num2 = num1 - _currentAnswer;

		_labelQuestion.text = num1 + " - " + num2 + " = ?";

		int index = 0;
		int length = _keyList.Count;
		List<int> selector = new List<int>(){1,2,3,4,5,6,7,8,9};
		// Each key takes a value drawn from the remaining list and then removed from it, so no two
		// keys show the same digit.
		for(int i = 0;i < length;i++){
			index = UnityEngine.Random.Range(0,selector.Count);

			_keyList[i].setValue(selector[index]);

			selector.RemoveAt(index);
		}

	}

	private void remove(){
		_closeCollider.enabled = false;
		_tweenHide.gotoAndPlay(0);
		
		UIManager.of.hideCover();
	}

	private void hideEnd(){
		_wait = false;
		_labelDisplay.text = string.Empty;
		_labelQuestion.text = string.Empty;

		_tweenShow.stop();
		_tweenHide.stop();

		ResourcePool.ui.returnResource(gameObject);
	}

//-public method
	public void show(Listener<bool> callback){
		_wait = false;
		_userAnswer = 0;
		_callback = callback;
		setQuestion();
		UIManager.of.showCover();

		_tweenShow.gotoAndPlay(0);		
	}

	/// <summary>
	/// Without a press _userAnswer is still 0, which can never equal an answer from 1 to 9, so
	/// closing reports false.
	/// </summary>
	public void close(){
		if(!_wait){
			checkAnswer();
		}
	}
}
