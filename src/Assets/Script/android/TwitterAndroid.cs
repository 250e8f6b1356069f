/*
 * Drives a Java-side Twitter object that initialize obtains from the Android application through
 * AndroidManager. Its login, share and status methods are called by name through
 * AndroidJavaObject. login and share use _twitter directly, so initialize has to run before them,
 * while enable and isLoggedIn report false until it has. twitterEventHandler takes a JSON string
 * with type and data fields and maps the known type names to TwitterEvent broadcasts.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class TwitterAndroid : SingleObject <TwitterAndroid>, ITwitterBase, INative {
	//////////////////////////////////////////////////////////////////////////////////////
	//                              variable
	//////////////////////////////////////////////////////////////////////////////////////
	
	AndroidJavaObject _twitter;

	
	//////////////////////////////////////////////////////////////////////////////////////
	//                              accessor
	//////////////////////////////////////////////////////////////////////////////////////
	
	// false : no Twitter app on the device
	public bool enable { get { return _twitter != null && _twitter.Call<bool>("isInstalled"); } }
	public bool isLoggedIn { get { return _twitter != null && _twitter.Call<bool>("isLoggedIn"); } }

	//////////////////////////////////////////////////////////////////////////////////////
	//                              public method
	//////////////////////////////////////////////////////////////////////////////////////
	
	public void initialize(string key, string secret) {
		// Calling initialize again replaces the earlier Java object, along with whatever login
		// state it held.
		_twitter = SingleObject<AndroidManager>.of.application.Call<AndroidJavaObject>("initializeTwitter", key, secret);
	}
	
	public void login() {
		_twitter.Call("login");
	}
	
	// The image is the file SNSProxy wrote at Native.imagePath.
	public void share(string message, string url) {
		_twitter.Call("share", message, url, Native.imagePath);
	}
	
	//////////////////////////////////////////////////////////////////////////////////////
	//                              private
	//////////////////////////////////////////////////////////////////////////////////////
	
	private void twitterEventHandler(string jsonData) {
		var dic = Facebook.MiniJSON.Json.Deserialize(jsonData) as Dictionary<string, object>;
		string eventType = dic["type"] as string;
		// data is only logged below. No TwitterEvent carries it.
		string eventData = dic["data"] as string;
		
		Debug.Log("twitterEventHandler : " + eventType + ", " + eventData);
		
		// Any type name other than these five is logged above and otherwise ignored.
		switch(eventType) {
			case "LOGIN_SUCCESS" :	TEvent<TwitterEvent>.execute(TwitterEvent.LOGIN_COMPLETE);	break;
			case "LOGIN_FAILED" :	TEvent<TwitterEvent>.execute(TwitterEvent.LOGIN_FAIL);	break;
			case "SHARE_SUCCESS" :	TEvent<TwitterEvent>.execute(TwitterEvent.WRITE_COMPLETE);	break;
			case "SHARE_CANCELED" :	TEvent<TwitterEvent>.execute(TwitterEvent.WRITE_CANCEL);	break;
			case "SHARE_FAILED" :	TEvent<TwitterEvent>.execute(TwitterEvent.WRITE_FAIL);	break;
		}
	}
}
