/*
 * Puts the Facebook Unity SDK's FB calls behind IFacebookBase and turns each SDK callback into a
 * TEvent broadcast keyed by FacebookEvent. enable stays false until the SDK answers initialize:
 * initHandler sets it and announces INITIALIZE_COMPLETE, and the SDK's hide callback is passed on
 * as INITIALIZE_HIDE with whether the game is shown. Dialogs and Graph API calls all route their
 * result through resultHandler, which chooses the fail, cancel or complete event. Login has its
 * own handler because a null error with no session is a back-out rather than an error.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.MiniJSON;

// IFacebookBase over the Facebook SDK (FB.*), the same on every platform. Results go out as FacebookEvent.
public class FacebookCommon : IFacebookBase, INative {
	//////////////////////////////////////////////////////////////////////////////////////
	//                              variable
	//////////////////////////////////////////////////////////////////////////////////////
	
	bool _enable;

	
	//////////////////////////////////////////////////////////////////////////////////////
	//                              accessor
	//////////////////////////////////////////////////////////////////////////////////////
	
	public bool enable { get { return _enable; } }
	public bool isLoggedIn { get { return FB.IsLoggedIn; } }

	//////////////////////////////////////////////////////////////////////////////////////
	//                              public method
	//////////////////////////////////////////////////////////////////////////////////////
	
	public void initialize(string authResponse = null) {
		// authResponse is passed to FB.Init as given. enable is set only in initHandler, not here,
		// because the SDK reports that init is done through that callback.
		FB.Init(initHandler, hideHandler, authResponse);
	}
	
	public void login(string scope = "") {
		FB.Login(scope, loginHandler);
	}
	
	public void logout() {
		FB.Logout();
	}
	
	public void appRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "") {
		FB.AppRequest(message, to, filters, excludeIds, maxRecipients, data, title, appRequestHandler);
	}
	
	// The SDK's feed dialog takes no message: the user writes it.
	public void feed(string toId = "", string message = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null) {
		FB.Feed(toId, link, linkName, linkCaption, linkDescription, picture, mediaSource, actionName, actionLink, reference, properties, feedHandler);
	}
	
	public void api(string query, FacebookHttpMethod method, Dictionary<string, string> formData = null) {
		FB.API(query, httpMethod(method), apiHandler, formData);
	}
	
	public void api(string query, FacebookHttpMethod method, WWWForm formData) {
		FB.API(query, httpMethod(method), apiHandler, formData);
	}
	
	// A photo post has no link field: the url goes on the caption's last line.
	public void sharePhoto(string message, string url, byte[] image) {
		WWWForm form = new WWWForm();
		form.AddBinaryData("image", image, "image.png");
		// Example: message "Hi" and url "u" give a caption of "Hi", a newline, then "u". A null or
		// empty url leaves the message as it is.
		form.AddField("message", string.IsNullOrEmpty(url) ? message : message + "\n" + url);
		// This goes through the WWWForm overload of api, so the outcome arrives as API_COMPLETE,
		// API_FAIL or WRITE_CANCEL, not as an event of its own.
		api("me/photos", FacebookHttpMethod.POST, form);
	}
	
	public void getUserInfo(Dictionary<string, string> formData = null) {
		FB.API("me", Facebook.HttpMethod.GET, userInfoHandler, formData);
	}
	
	public void getFriends(Dictionary<string, string> formData = null) {
		FB.API("me/friends", Facebook.HttpMethod.GET, friendsHandler, formData);
	}
	
	//////////////////////////////////////////////////////////////////////////////////////
	//                              private
	//////////////////////////////////////////////////////////////////////////////////////
	
	private void initHandler() {
		_enable = true;
		TEvent<FacebookEvent>.execute(FacebookEvent.INITIALIZE_COMPLETE);
	}
	
	private void hideHandler(bool isGameShown) {
		TEvent<FacebookEvent, bool>.execute(FacebookEvent.INITIALIZE_HIDE, isGameShown);
	}
	
	private void loginHandler(FBResult result) {
		Debug.Log("facebook login : " + result.Text + ", " + result.Error);
		// The order matters. An SDK error wins even if a session exists. With no error, a missing
		// session is reported as LOGIN_FAIL carrying the text "cancel" in place of an error
		// message.
		if(result.Error != null)
			TEvent<FacebookEvent, string>.execute(FacebookEvent.LOGIN_FAIL, result.Error);
		else if(FB.IsLoggedIn)
			TEvent<FacebookEvent, FacebookLoginData>.execute(FacebookEvent.LOGIN_COMPLETE, new FacebookLoginData());
		else
			TEvent<FacebookEvent, string>.execute(FacebookEvent.LOGIN_FAIL, "cancel");
	}
	
	private void appRequestHandler(FBResult result) { resultHandler(result, FacebookEvent.APPREQUEST_COMPLETE, FacebookEvent.APPREQUEST_FAIL); }
	private void feedHandler(FBResult result) { resultHandler(result, FacebookEvent.FEED_COMPLETE, FacebookEvent.FEED_FAIL); }
	private void apiHandler(FBResult result) { resultHandler(result, FacebookEvent.API_COMPLETE, FacebookEvent.API_FAIL); }
	private void userInfoHandler(FBResult result) { resultHandler(result, FacebookEvent.USER_INFO_COMPLETE, FacebookEvent.USER_INFO_FAIL); }
	private void friendsHandler(FBResult result) { resultHandler(result, FacebookEvent.FRIENDS_COMPLETE, FacebookEvent.FRIENDS_FAIL); }
	
	// An error fails, a dialog or post the user cancelled ({"cancelled":true}) is WRITE_CANCEL.
	private void resultHandler(FBResult result, FacebookEvent complete, FacebookEvent fail) {
		Debug.Log("facebook " + complete + " : " + result.Text + ", " + result.Error);
		// Text that doesn't deserialize to a JSON object yields null here, which only skips the
		// cancel check. The parsed value is used only when there is no error.
		var dic = Json.Deserialize(result.Text) as Dictionary<string, object>;
		
		if(result.Error != null)
			TEvent<FacebookEvent, string>.execute(fail, result.Error);
		else if(dic != null && dic.ContainsKey("cancelled") && ("" + dic["cancelled"]).ToLower() == "true")
			TEvent<FacebookEvent>.execute(FacebookEvent.WRITE_CANCEL);
		else
			TEvent<FacebookEvent, FBResult>.execute(complete, result);
	}
	
	private Facebook.HttpMethod httpMethod(FacebookHttpMethod method) {
		// Every method other than POST maps to GET.
		return method == FacebookHttpMethod.POST ? Facebook.HttpMethod.POST : Facebook.HttpMethod.GET;
	}
}
