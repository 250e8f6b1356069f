/*
 * Slides a corner button vertically between y 60 and y -60, at one of two horizontal offsets
 * chosen by index. Initialize builds one tween pair at x ±60 and one at x ±160, with the sign set
 * by layout. show(0) and hide(0) use the ±60 pair; any other index uses the ±160 pair. hide
 * animates only after a show, and both hide tweens call the overridable hideEnd.
 */
using UnityEngine;
using System.Collections.Generic;

public class TopButton : MonoBehaviour {
	private bool _isShowed;
	protected IAni _tweenShow;
	protected IAni _tweenHide;
	protected IAni _tweenShow1;
	protected IAni _tweenHide1;
	public UILayout layout;

	public TopButton(){
	}

	public virtual void Initialize(){
		// A left layout uses positive x and any other layout uses negative x; this position is
		// read back below to build the first tween pair.
		transform.localPosition = layout == UILayout.left ? new Vector3(60,60,0) : new Vector3(-60,60,0);

		DisplayObjectParameter param,param1;

		param = DisplayObjectParameter.create(new Dictionary<TD,float>{{TD.x,transform.localPosition.x},{TD.y,60}});
		param1 = DisplayObjectParameter.create(new Dictionary<TD,float>{{TD.x,transform.localPosition.x},{TD.y,-60}});

		_tweenShow = XTween.tween(gameObject,param1,param,0.4f,Quint.easeOut);
		// Arguments are (target, to, from), so show moves the button from y 60 to y -60, and hide
		// moves it back.
		_tweenHide = XTween.tween(gameObject,param,param1,0.4f,Quint.easeOut);
		_tweenHide.onComplete = new StateListener(hideEnd);

		// After Initialize the button rests at x ±160, y 60; nothing is visible moved until show
		// is called.
		transform.localPosition = layout == UILayout.left ? new Vector3(160,60,0) : new Vector3(-160,60,0);

		param = DisplayObjectParameter.create(new Dictionary<TD,float>{{TD.x,transform.localPosition.x},{TD.y,60}});
		param1 = DisplayObjectParameter.create(new Dictionary<TD,float>{{TD.x,transform.localPosition.x},{TD.y,-60}});

		_tweenShow1 = XTween.tween(gameObject,param1,param,0.4f,Quint.easeOut);
		_tweenHide1 = XTween.tween(gameObject,param,param1,0.4f,Quint.easeOut);
		_tweenHide1.onComplete = new StateListener(hideEnd);
	}
	
	public virtual void Destroy(){
	}
	
//system
	private void Awake(){
		Initialize();
	}
	
	private void OnDestroy(){
		Destroy();
	}
	
//event
	protected virtual void hideEnd(){
	}

//-public method
	public virtual void show(int index = 0){
		gameObject.SetActive(true);
		_isShowed = true;
		if(index == 0){
			_tweenHide.stop();
			_tweenShow.play();
		}else{
			_tweenHide1.stop();
			_tweenShow1.play();
		}
	}

	public void hideNow(){
		_isShowed = false;
		// Jumps to the index-0 rest position without a tween, and hideEnd does not run.
		transform.localPosition = layout == UILayout.left ? new Vector3(60,60) : new Vector3(-60,60);
	}

	public virtual void hide(int index = 0){
		if(_isShowed){
			if(index == 0){
				_tweenShow.stop();
				_tweenHide.play();
			}else{
				_tweenShow1.stop();
				_tweenHide1.play();
			}
			_isShowed = false;
		}
	}
}
