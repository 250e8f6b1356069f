/*
 * Shows modal, localized message boxes one at a time. show takes a pooled prefab, fills it through
 * composeAlert and queues it in a shared static list, and only the head of that list is displayed.
 * showNow hooks the cover-press event and plays a scale-up tween. yesHandler and closeHandler pass
 * a result to remove, which either closes or reports at once, depending on autoClose. When the
 * hide tween completes, hideEnd returns the optional expender object and the alert to the pool,
 * invokes the callback and shows the next queued alert.
 */
using UnityEngine;
using System.Collections.Generic;

public class Alert : MonoBehaviour {
	private string _textId;
	private bool _autoClose;
	private AlertType _type;
	private Listener<AlertResult> _callback;
	private IAni _tweenShow;
	private IAni _tweenHide;

	private AlertResult _result;

	/// <summary>
	/// Alerts waiting or on screen, in arrival order; index 0 is the one currently displayed.
	/// </summary>
	private static List<Alert> _stack = new List<Alert>();
	public UILabel labelContent;

	public UISprite background;
	
	public GameObject buttonCont;
	public GameObject closeButton;

	private UILabel _labelYes;
	private UILabel _labelNo;

	private BoxCollider _closeCollider;

	private GameObject _addGameObject;

	public AlertType type{ get { return _type; } }
	public AlertExpender expender { get {
			if(_addGameObject != null) return _addGameObject.GetComponent<AlertExpender>(); 
			return null;
		}}

	/// <summary>
	/// compose overwrites both button labels, so these setters only stick when used after show or
	/// composeAlert.
	/// </summary>
	public string labelLocaleIDYes{ set { _labelYes.text = LocaleManager.of.getText(value); } }
	public string labelLocaleIDNo{ set { _labelNo.text = LocaleManager.of.getText(value); } }

	public Vector3 contentLabelPosition{ 
		get { return labelContent.transform.localPosition; }
		set { labelContent.transform.localPosition = value; } 
	}

	public Vector3 buttonContainerPosition{ 
		get { return buttonCont.transform.localPosition; }
		set { buttonCont.transform.localPosition = value; } 
	}

	public Vector3 closeButtonPosition{ 
		get { return closeButton.transform.localPosition; }
		set { closeButton.transform.localPosition = value; } 
	}

	public Vector2 backgroundSize{ 
		get { return new Vector2(background.width, background.height); }
		// The casts truncate, so (800.9, 343.5) becomes 800 by 343.
		set { background.width = (int)value.x; background.height = (int)value.y; } 
	}

	/// <summary>
	/// Runs from Awake, so the cached labels, collider and tweens exist before any setter or
	/// composeAlert is used. It finds the labels and collider by child name and builds the two
	/// reusable scale tweens: show goes from 0 to 1 in 0.5 s with Back.easeOut, and hide from 1 to
	/// 0 in 0.3 s with Back.easeIn.
	/// </summary>
	public virtual void Initialize(){
		Transform container = transform.FindChild("Container");

		_closeCollider = closeButton.GetComponent<BoxCollider>();

		_labelYes = buttonCont.transform.FindChild("YesButton").GetComponentInChildren<UILabel>();
		_labelNo = buttonCont.transform.FindChild("NoButton").GetComponentInChildren<UILabel>();

		DisplayObjectParameter start = DisplayObjectParameter.create(new Dictionary<TD, float>(){
			{ TD.scaleX, 0 }, {TD.scaleY, 0}
		});
		
		DisplayObjectParameter end = DisplayObjectParameter.create(new Dictionary<TD, float>(){
			{ TD.scaleX, 1 }, {TD.scaleY, 1 }
		});


		_tweenShow = XTween.tween(gameObject, end, start, .5f, Back.easeOut);

		start = DisplayObjectParameter.create(new Dictionary<TD, float>(){
			{ TD.scaleX, 1 }, {TD.scaleY, 1 }
		});


		end = DisplayObjectParameter.create(new Dictionary<TD, float>(){
			{ TD.scaleX, 0 }, {TD.scaleY, 0}
		});

		_tweenHide = XTween.tween(gameObject, end, start, .3f, Back.easeIn);

		// hideEnd is the only path that returns the alert to the pool and advances the queue, so
		// it hangs off the hide tween's completion.
		_tweenHide.onComplete = new StateListener (hideEnd);
	}

	public virtual void Destroy()
	{
		TEvent<BellezaUIEvent>.remove (BellezaUIEvent.COVER_PRESSED, closeHandler);
	}

	void Awake(){
		Initialize();
	}

	void OnEnable(){
		// close disables this collider to block repeated presses; re-enabling it here lets a
		// pooled alert accept input again when reused.
		_closeCollider.enabled = true;
	}
	void OnDisable(){
	}

	void OnDestroy(){
		Destroy();
	}

	/// <summary>
	/// Resets the size and positions to fixed defaults on every use, because AlertExpender may have
	/// moved or resized this pooled instance earlier.
	/// </summary>
	private void compose(){
		_labelYes.text = LocaleManager.of.getText("label_yes");
		_labelNo.text = LocaleManager.of.getText("label_no");

		labelContent.text = LocaleManager.of.getText(_textId);

		background.width = 773;
		background.height = 343;

		buttonCont.transform.localPosition = Vector3.zero;
		closeButton.transform.localPosition = new Vector3 (346, 125);

		if(_addGameObject != null)
			DisplayUtil.setDefaultTransform(_addGameObject, transform);

		switch (_type) {
		case AlertType.OK:
			labelContent.transform.localPosition = Vector3.zero;
			buttonCont.SetActive(false);
			// In OK mode the close collider grows to 2200 by 1100, so a press almost anywhere
			// counts as close; YesNo shrinks it back to 110 by 110.
			_closeCollider.size = new Vector3 (2200, 1100, 1);
			break;
		case AlertType.YesNo:
			labelContent.transform.localPosition = new Vector3 (0, 45);
			buttonCont.SetActive(true);
			_closeCollider.size = new Vector3 (110, 110, 1);
			break;
		}
	}

	/// <summary>
	/// With autoClose, the callback waits until the hide tween ends; without it, the callback fires
	/// now and the alert stays up until close is called.
	/// </summary>
	private void remove(AlertResult result){
		_result = result;
		if(_autoClose)
		{
			close();
		}
		else 
		{
			call();
		}
	}

	private void call(){
		if(_callback != null)
		{
			_callback.Invoke(_result);
		}
		// Clearing the callback makes it run at most once, even though both remove and hideEnd
		// reach call.
		_callback = null;
	}

	private void hideEnd(){
		if(_addGameObject != null)
		{
			ResourcePool.ui.returnResource(_addGameObject);
			_addGameObject = null;
		}
		// The callback runs before this alert leaves the queue, so an alert shown from inside it
		// is queued behind this one and then displayed by checkNextAlert.
		call();
		checkNextAlert(this);
		ResourcePool.ui.returnResource(gameObject);
	}


	protected static void addAlert(Alert alert){
		_stack.Add(alert);
		// Only an alert added to an empty queue is shown at once; later ones wait for
		// checkNextAlert.
		if(_stack.Count == 1)
		{
			alert.showNow();
		}
	}

	protected static void checkNextAlert(Alert endAlert){
		_stack.Remove(endAlert);
		if(_stack.Count > 0)
		{
			_stack[0].showNow();
		}
	}


	public static Alert show(string textId, AlertType type=AlertType.OK, Listener<AlertResult> callback=null, string expender=null, bool autoClose=true ){

		GameObject go = ResourcePool.ui.getResource("SystemUI/Alert");
		go.transform.parent = UIManager.of.transform.FindChild("Container");

		// Half of 1366 and -768 gives (683, -384), with z at -250; scale starts at zero, so
		// nothing is visible until the show tween runs.
		go.transform.localPosition = new Vector3 (1366*.5f, -768*.5f, -250);
		go.transform.localEulerAngles = Vector3.zero;
		go.transform.localScale = Vector3.zero;

		Alert alert = go.GetComponent<Alert>();
		alert.composeAlert(textId, type, callback, expender, autoClose);

		Alert.addAlert(alert);
		return alert;
	}

	public void composeAlert(string textId, AlertType type=AlertType.OK, Listener<AlertResult> callback=null, string expender=null, bool autoClose=true ){

		_textId = textId;
		_type = type;
		_callback = callback;
		_autoClose = autoClose;

		if(expender != null)
			_addGameObject = ResourcePool.ui.getResource(expender);

		compose ();
	}

	public void showNow(){
		TEvent<BellezaUIEvent>.add(BellezaUIEvent.COVER_PRESSED, closeHandler);
		UIManager.of.showCover ();
		_tweenShow.gotoAndPlay(0);
	}

	#region Event Handlers

	public void yesHandler(){
		remove (AlertResult.Yes);
	}
	public void closeHandler(){
		remove (AlertResult.No);
	}

	/// <summary>
	/// Unsubscribes first, so a further cover press can't reach closeHandler while the hide tween
	/// plays.
	/// </summary>
	public void close(){
		TEvent<BellezaUIEvent>.remove (BellezaUIEvent.COVER_PRESSED, closeHandler);
		_closeCollider.enabled = false;
		_tweenHide.gotoAndPlay(0);
		UIManager.of.hideCover();
	}

	#endregion

}
