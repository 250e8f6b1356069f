/*
 * Contracts and enums for native platform modules: push notifications, Facebook, Twitter, in-app
 * purchase and e-mail, plus a Result outcome and per-module event enums. Module interfaces that
 * extend INative expose an enable flag; IPush, IWP8Gateway and INativeManager do not.
 */
using System.Collections.Generic;
using UnityEngine;

public enum NativeModuleType
{
	PushNotification,
	Facebook,
	Twitter,
	IAP,
}

/// <summary>
/// SUCCESS 0, CANCEL 1, FAIL 2.
/// </summary>
public enum Result
{
	SUCCESS,
	CANCEL,
	FAIL,
}

public enum FacebookEvent
{
	INITIALIZE_COMPLETE,
	INITIALIZE_HIDE,
	LOGIN_COMPLETE,
	LOGIN_FAIL,
	APPREQUEST_COMPLETE,
	APPREQUEST_FAIL,
	FEED_COMPLETE,
	FEED_FAIL,
	API_COMPLETE,
	WRITE_CANCEL,
	API_FAIL,
	USER_INFO_COMPLETE,
	USER_INFO_FAIL,
	FRIENDS_COMPLETE,
	FRIENDS_FAIL,
}

public enum FacebookHttpMethod
{
	POST,
	GET,
}

public enum TwitterEvent
{
	LOGIN_COMPLETE,
	LOGIN_FAIL,
	WRITE_COMPLETE,
	WRITE_CANCEL,
	WRITE_FAIL,
}

public enum IAPEvent
{
	INITIALIZE_COMPLETE,
	INITIALIZE_FAIL,
	GET_PRODUCT_LIST_COMPLETE,
	GET_PRODUCT_LIST_FAIL,
	RESTORE_COMPLETE,
	RESTORE_FAIL,
	PURCHASE_COMPLETE,
	PURCHASE_FAIL,
	CONSUM_COMPLETE,
	CONSUM_FAIL,
}

public interface INative
{
	bool enable { get; }
}

public interface INativeManager
{
	bool isNetworkEnable { get; }
	void initialize();
	void initializeModules();
}

public interface IEmail : INative
{
	void sendEmail(string reciever, string title, string body);
}

public interface IFacebookBase : INative
{
	bool isLoggedIn { get; }
	void initialize(string authResponse = null);
	void login(string scope = "");
	void logout();
	/// <summary>
	/// Only message is required. maxRecipients is a nullable int whose default is null, not 0.
	/// </summary>
	void appRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "");
	void feed(string toId = "", string message = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null);
	void api(string query, FacebookHttpMethod method, Dictionary<string, string> formData = null);
	/// <summary>
	/// api is overloaded on Dictionary&lt;string,string&gt; and WWWForm, so a call with a bare null
	/// as the third argument is ambiguous and won't build. Omit the argument or cast the null.
	/// </summary>
	void api(string query, FacebookHttpMethod method, WWWForm formData);
	void sharePhoto(string message, string url, byte[] image);
	void getUserInfo(Dictionary<string, string> formData = null);
	void getFriends(Dictionary<string, string> formData = null);
}

public interface ITwitterBase : INative
{
	bool isLoggedIn { get; }
	void initialize(string key, string secret);
	void login();
	void share(string message, string url);
}

public interface IIAP : INative
{
	/// <summary>
	/// Both parameters are optional: publicKey defaults to null and isSandbox to false.
	/// </summary>
	void initialize(string publicKey = null, bool isSandbox = false);
	void getProductList();
	void restore();
	void purchase(string productID);
	void consume(IAPPurchaseData purchase);
}

public interface IPush
{
	void initialize(string projectId);
}

public interface IWP8Gateway
{
	void initializeModule();
}
