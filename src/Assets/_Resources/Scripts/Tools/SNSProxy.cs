/*
 * Shares an image, message and link to Facebook or Twitter through native plugins and reports
 * SUCCESS, CANCEL or FAIL through the request's resultCallback. _data holds the one request in
 * flight: the public share methods set it, Facebook passes through a Yes/No share alert while
 * Twitter goes straight to the login check, and each outcome handler reports, clears _data and
 * unsubscribes. Login and write steps subscribe their handlers before the native call. The common
 * variants build a fresh request from _dataNormal, which initialize must set up first. Awake
 * registers the scene-load handler, which initializes Facebook, and sets current.
 */
using UnityEngine;

public class SNSProxy : MonoBehaviour
{
	/// <summary>
	/// Continuation run after a successful login; the write flows pass their write method.
	/// </summary>
	private Listener loginFacebookCompleteListener;
	private Listener loginTwitterCompleteListener;
	/// <summary>
	/// Kept so the share alert's button labels can be set after it is shown.
	/// </summary>
	private Alert _alert;
	private Listener _snsTarget;
	/// <summary>
	/// The request in flight; set by the share methods and set to null by every outcome handler.
	/// </summary>
	private SNSShareData _data;

	//common 1 button image
	private SNSShareData _dataNormal;//setting

	/// <summary>
	/// The instance whose Initialize ran last.
	/// </summary>
	public static SNSProxy current;

	public SNSProxy ()
	{

	}
	
	public virtual void Initialize ()
	{
		TEvent<BellezaEvent>.add (BellezaEvent.SCENE_LOAD_COMPLETE, sceneCompleteHandler);

		current = this;
	}
	
	public virtual void Destroy ()
	{
		TEvent<BellezaEvent>.remove (BellezaEvent.SCENE_LOAD_COMPLETE, sceneCompleteHandler);
	}

	void Awake ()
	{
		Initialize ();
	}
	
	void OnEnable ()
	{
	}
	
	void OnDisable ()
	{
	}
	
	void OnDestroy ()
	{
		Destroy ();
	}
	void sceneCompleteHandler ()
	{
		
		// Runs on every SCENE_LOAD_COMPLETE, not just the first.
		Native.facebook.initialize (null);
		
		
	}


	//Facebook
	#region facebook
	private void loginFacebook (Listener listener)
	{
		loginFacebookCompleteListener = listener;
		TEvent<FacebookEvent, FacebookLoginData>.add (FacebookEvent.LOGIN_COMPLETE, loginFacebookComplete);
		TEvent<FacebookEvent, string>.add (FacebookEvent.LOGIN_FAIL, loginFacebookFail);
		// Login asks for the "publish_actions" permission.
		Native.facebook.login ("publish_actions");
	}

	private void loginFacebookComplete (FacebookLoginData data)
	{
		TEvent<FacebookEvent, FacebookLoginData>.remove (FacebookEvent.LOGIN_COMPLETE, loginFacebookComplete);
		TEvent<FacebookEvent, string>.remove (FacebookEvent.LOGIN_FAIL, loginFacebookFail);
		if (loginFacebookCompleteListener != null) {
			loginFacebookCompleteListener ();
		}
	}

	private void loginFacebookFail (string fail)
	{
		TEvent<FacebookEvent, FacebookLoginData>.remove (FacebookEvent.LOGIN_COMPLETE, loginFacebookComplete);
		TEvent<FacebookEvent, string>.remove (FacebookEvent.LOGIN_FAIL, loginFacebookFail);
		// A failed login is reported as FAIL through the same path as a failed post.
		this.facebookFail (fail);
	}
	
	private void writeInFacebookCheckLogin (AlertResult result)
	{
		
		// On Yes, a non-empty message from the alert replaces the text and blanks the url; e.g.
		// the text "Hi" posts "Hi" with url "". An empty message keeps both. On No, the callback
		// gets CANCEL and _data is kept.
		if (result == AlertResult.Yes) {

			//change sns message in alert
			string message = AlertShareExpender.getShareData ().message;
			if (message.Length > 0) {
				_data.message = message;
				_data.url = string.Empty;
			}

			if (Native.facebook.isLoggedIn) {
				this.writeInFacebook ();
			} else {
				this.loginFacebook (writeInFacebook);
			}
		} else {
			if (_data != null && _data.resultCallback != null) {
				_data.resultCallback(Result.CANCEL);
			}
		}
	}

	private void writeInFacebook ()
	{
		addFacebookEvent ();
		// Facebook gets the PNG bytes directly.
		Native.facebook.sharePhoto (_data.message, _data.url, _data.imageByte);
	}

	
	private void facebookComplete (FBResult result)
	{
		Debug.Log ("complete");
		if (_data.resultCallback != null) {
			_data.resultCallback(Result.SUCCESS);
		}
		// Cleared after the callback, so the callback can still read the request.
		_data = null;
		this.removeFacebookEvent ();
	}
	
	private void facebookCancel ()
	{
		Debug.Log ("cancel");
		if (_data.resultCallback != null) {
			_data.resultCallback(Result.CANCEL);
		}
		_data = null;
		this.removeFacebookEvent ();
	}
	
	private void facebookFail (string fail)
	{
		Debug.Log ("fail : " + fail);
		if (_data.resultCallback != null) {
			_data.resultCallback(Result.FAIL);
		}
		_data = null;
		this.removeFacebookEvent ();
	}
	
	private void addFacebookEvent ()
	{
		TEvent<FacebookEvent, FBResult>.add (FacebookEvent.API_COMPLETE, facebookComplete);
		TEvent<FacebookEvent>.add (FacebookEvent.WRITE_CANCEL, facebookCancel);	
		TEvent<FacebookEvent, string>.add (FacebookEvent.API_FAIL, facebookFail);
	}

	private void removeFacebookEvent ()
	{
		TEvent<FacebookEvent, FBResult>.remove (FacebookEvent.API_COMPLETE, facebookComplete);
		TEvent<FacebookEvent>.remove (FacebookEvent.WRITE_CANCEL, facebookCancel);	
		TEvent<FacebookEvent, string>.remove (FacebookEvent.API_FAIL, facebookFail);	
	}
	#endregion


	//Twitter
	#region Twitter

	private void writeInTwitterCheckLogin(AlertResult result)
	{
		if (result == AlertResult.Yes) {
			if (Native.twitter.isLoggedIn) {
				this.writeInTwitter ();
			} else {
				this.loginTwitter (writeInTwitter);
			}
		} else {
			if (_data.resultCallback != null) {
				_data.resultCallback(Result.CANCEL);
			}
		}
	}

	private void loginTwitter(Listener listener)
	{
		loginTwitterCompleteListener = listener;

		// Only requests flagged needKidCheck show the kid check before Twitter login.
		if(_data.needKidCheck)
		{
			UIManager.of.showKidCheck(kidCheckResultForTwitterLogin);
		}
		else
		{
			// Skipping the check counts as passing it.
			this.kidCheckResultForTwitterLogin(true);
		}

	}

	private void kidCheckResultForTwitterLogin(bool success)
	{
		if(success)
		{
			TEvent<TwitterEvent>.add (TwitterEvent.LOGIN_COMPLETE, loginTwitterComplete);
			TEvent<TwitterEvent>.add (TwitterEvent.LOGIN_FAIL, loginTwitterFail);
			Native.twitter.login ();
		}
		else
		{
			// A failed kid check is reported as CANCEL; no login is attempted.
			if (_data.resultCallback != null) {
				_data.resultCallback(Result.CANCEL);
			}
		}
	}

	private void loginTwitterComplete ()
	{
		TEvent<TwitterEvent>.remove (TwitterEvent.LOGIN_COMPLETE, loginTwitterComplete);
		TEvent<TwitterEvent>.remove (TwitterEvent.LOGIN_FAIL, loginTwitterFail);
		if (loginTwitterCompleteListener != null) {
			loginTwitterCompleteListener ();
		}
	}

	private void loginTwitterFail ()
	{
		TEvent<TwitterEvent>.remove (TwitterEvent.LOGIN_COMPLETE, loginTwitterComplete);
		TEvent<TwitterEvent>.remove (TwitterEvent.LOGIN_FAIL, loginTwitterFail);
		// A failed login is reported as FAIL.
		this.shareTwitterFail ();
	}
	
	
	private void writeInTwitter ()
	{	
		// Twitter's share call takes only text and url; the image bytes are written to
		// Native.imagePath just before it.
		System.IO.File.WriteAllBytes (Native.imagePath, _data.imageByte);
		addTwitterEvent ();
		Native.twitter.share (_data.message, _data.url);
	}
	
	
	private void shareTwitterComplete ()
	{
		Debug.Log ("complete");
		if (_data.resultCallback != null) {
			_data.resultCallback(Result.SUCCESS);
		}

		_data = null;
		this.removeTwitterEvent ();
	}
	
	private void shareTwitterCancel ()
	{
		Debug.Log ("cancel");
		if (_data.resultCallback != null) {
			_data.resultCallback(Result.CANCEL);
		}

		_data = null;
		this.removeTwitterEvent ();
	}
	
	private void shareTwitterFail ()
	{
		Debug.Log ("fail");
		if (_data.resultCallback != null) {
			_data.resultCallback(Result.FAIL);
		}

		_data = null;
		this.removeTwitterEvent ();
	}
	
	private void addTwitterEvent ()
	{
		TEvent<TwitterEvent>.add (TwitterEvent.WRITE_COMPLETE, shareTwitterComplete);
		TEvent<TwitterEvent>.add (TwitterEvent.WRITE_CANCEL, shareTwitterCancel);	
		TEvent<TwitterEvent>.add (TwitterEvent.WRITE_FAIL, shareTwitterFail);	
	}
	
	private void removeTwitterEvent ()
	{
		TEvent<TwitterEvent>.remove (TwitterEvent.WRITE_COMPLETE, shareTwitterComplete);
		TEvent<TwitterEvent>.remove (TwitterEvent.WRITE_CANCEL, shareTwitterCancel);	
		TEvent<TwitterEvent>.remove (TwitterEvent.WRITE_FAIL, shareTwitterFail);	
	}
	#endregion

	//Common
	#region common
	private void composeNormalData()
	{
		// Each call builds a new request; the image is cloned so the template object is not
		// shared. Scale zero keeps the clone invisible, and needKidCheck stays false.
		_data = new SNSShareData();
		//image clone
		_data.image = (GameObject)MonoBehaviour.Instantiate(_dataNormal.image);
		_data.image.transform.localScale = Vector3.zero;
		// EncodeToPNG needs the template sprite's texture to be readable.
		_data.imageByte = _dataNormal.image.GetComponent<SpriteRenderer>().sprite.texture.EncodeToPNG();

		_data.url = _dataNormal.url;
		_data.message = _dataNormal.message;
		_data.resultCallback = _dataNormal.resultCallback;
	}

	private void showShareAlert (Listener<AlertResult> resultHandler)
	{
		// Fills the alert's preview with the request's image, text and link, then shows a Yes/No
		// alert built from the "UI/AlertSNSShare" prefab.
		AlertShareExpender.setShareData(_data.image, _data.message, _data.url);
		_alert = Alert.show ("empty", AlertType.YesNo,  resultHandler, "UI/AlertSNSShare");
		_alert.labelLocaleIDYes = "label_share";
		_alert.labelLocaleIDNo = "label_cancel";
	}

	private void shareComplete ()
	{
		Debug.Log ("complete");
		if (_data.resultCallback != null) {
			_data.resultCallback(Result.SUCCESS);
		}
		_data = null;
		this.removeShareEvent ();
	}
	
	private void shareCancel ()
	{
		Debug.Log ("cancel");
		if (_data.resultCallback != null) {
			_data.resultCallback(Result.CANCEL);
		}
		_data = null;
		this.removeShareEvent ();
	}
	
	private void shareFail ()
	{
		Debug.Log ("fail");
		if (_data.resultCallback != null) {
			_data.resultCallback(Result.FAIL);
		}
		_data = null;
		this.removeShareEvent ();
	}
	
	private void addShareEvent ()
	{
		TEvent<BellezaNativeEvent>.add (BellezaNativeEvent.SHARE_COMPLETE, shareComplete);
		TEvent<BellezaNativeEvent>.add (BellezaNativeEvent.SHARE_CANCEL, shareCancel);	
		TEvent<BellezaNativeEvent>.add (BellezaNativeEvent.SHARE_FAIL, shareFail);
	}
	
	private void removeShareEvent ()
	{
		TEvent<BellezaNativeEvent>.remove(BellezaNativeEvent.SHARE_COMPLETE, shareComplete);
		TEvent<BellezaNativeEvent>.remove(BellezaNativeEvent.SHARE_CANCEL, shareCancel);	
		TEvent<BellezaNativeEvent>.remove(BellezaNativeEvent.SHARE_FAIL, shareFail);
	}
	#endregion

	#region public function
	//just once
	public void initialize (string prefabPath, string message, string url, Listener<Result> resultCallback)
	{
		_dataNormal = new SNSShareData ();

		// The Resources path must load a Texture2D: a null texture throws at texture.width, and it
		// must be readable for EncodeToPNG.
		Texture2D texture = Resources.Load<Texture2D>(prefabPath);
		Sprite spriteReturn = Sprite.Create(
			texture,
			new Rect(0, 0, texture.width, texture.height),
			new Vector2(0.5f, 0.5f), 0.8f);
		GameObject selectImage = new GameObject("ShareImageNormal");
		// The template object is kept at scale zero so it never shows.
		selectImage.transform.localScale = Vector3.zero;
		SpriteRenderer imageRenderer = selectImage.AddComponent<SpriteRenderer>();
		imageRenderer.sprite = spriteReturn;
		imageRenderer.sortingLayerName = "UI";
		imageRenderer.sortingOrder = 1;
		_dataNormal.image = selectImage;
		_dataNormal.imageByte = texture.EncodeToPNG();
		// The message argument is a locale id; the text is the title line, a newline, then that
		// text.
		_dataNormal.message = LocaleManager.of.getText("label_title") + "\n" + LocaleManager.of.getText(message);
		_dataNormal.url = url;
		_dataNormal.resultCallback = resultCallback;

	}

	public void shareFacebook (SNSShareData data)
	{
		_data = data;
		if (Native.networkEnable) {
			// Facebook posts only after the user confirms the share alert.
			showShareAlert(writeInFacebookCheckLogin);
		} else {
			Alert.show("label_network_fail", AlertType.OK);
		}
	}

	public void shareTwitter (SNSShareData data)
	{
		_data = data;
		if (Native.networkEnable) {
			if (Native.twitter.enable) {

				// Twitter skips the alert and is treated as a Yes.
				this.writeInTwitterCheckLogin(AlertResult.Yes);
			} else {
				Alert.show("label_didnt_exist_twitter", AlertType.OK);
			}
		} else {
			Alert.show("label_network_fail", AlertType.OK);
		}
	}
	
	public void share (SNSShareData data)
	{
		_data = data;
	}

	public void shareFacebookCommon()
	{
		//composeNormalData
		composeNormalData();
		// composeNormalData has set _data, so this passes the fresh request.
		shareFacebook(_data);
	}

	public void shareTwitterCommon()
	{
		//composeNormalData
		composeNormalData();
		shareTwitter(_data);
	}
	
	public void shareCommon()
	{
		//composeNormalData
		composeNormalData();
		share(_data);
	}
	#endregion
}
