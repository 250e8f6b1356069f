// Stand-in for the Android plug-in (com.selrefen.android.*, reached through AndroidJavaObject and
// AndroidJavaClass). A device and a billing service, not rebuilt: it answers the calls the code
// makes and sends its callbacks as the plug-in does, with UnitySendMessage to the object that holds
// the project's native components (DataObject) on the next frame. Billing answers unpaid: restore
// finds only what a test marked bought with AndroidPlugin.markBought, and a purchase ends without
// payment (or, when a test asks, cancelled by the user); a test may also make the next price query
// or the next restore (restoreFailNext) fail. Mail, rating and push registration are logged.
// Twitter signs in whoever asks and records each tweet (message, url, the image file's bytes) in
// AndroidPlugin.tweets; a test may remove the Twitter app or make the next sign-in or tweet end
// cancelled or failed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

// The stand-in's own settings, for the example and the tests.
public static class AndroidPlugin
{
	public const string callbackObject = "DataObject";

	public static string language = "en";
	public static bool amazon;
	public static bool network = true;
	public static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
	public static bool purchaseCancelNext;
	public static bool productsFailNext;
	public static bool restoreFailNext;
	static readonly List<string> _bought = new List<string>();

	// A tweet the plug-in sent.
	public class Tweet
	{
		public string message;
		public string url;
		public byte[] image;
	}

	public static bool twitterInstalled = true;
	public static bool twitterLoggedIn;
	public static bool twitterCancelNext;
	public static bool twitterFailNext;
	public static readonly List<Tweet> tweets = new List<Tweet>();

	public static void reset()
	{
		language = "en";
		amazon = false;
		network = true;
		prices.Clear();
		purchaseCancelNext = false;
		productsFailNext = false;
		restoreFailNext = false;
		_bought.Clear();
		twitterInstalled = true;
		twitterLoggedIn = false;
		twitterCancelNext = false;
		twitterFailNext = false;
		tweets.Clear();
	}

	// Only a test calls this: the store then has the product as bought by this account.
	public static void markBought( string sku )
	{
		_bought.Add( sku );
	}

	internal static List<string> bought { get { return _bought; } }

	internal static void send( string method, string type, string data )
	{
		string json = JsonSerializer.Serialize( new Dictionary<string, string>() { { "type", type }, { "data", data } } );
		Engine.post( () =>
		{
			GameObject target = GameObject.Find( callbackObject );
			if ( target != null )
				target.SendMessage( method, json );
		} );
	}
}

public class AndroidJavaObject
{
	protected string _className;
	protected List<string> _skus;

	public AndroidJavaObject( string className )
	{
		_className = className;
	}

	public void Call( string method, params object[] args )
	{
		Call<object>( method, args );
	}

	public T Call<T>( string method, params object[] args )
	{
		return (T)answer( method, args );
	}

	public T CallStatic<T>( string method, params object[] args )
	{
		return (T)answer( method, args );
	}

	object answer( string method, object[] args )
	{
		switch ( _className + "." + method )
		{
			case "com.selrefen.android.Application.getInstance": return new AndroidJavaObject( "com.selrefen.android.Application" );
			case "com.selrefen.android.Application.initialize": return null;
			case "com.selrefen.android.Application.getDefaultLanguage": return AndroidPlugin.language;
			case "com.selrefen.android.Application.isAmazon": return AndroidPlugin.amazon;
			case "com.selrefen.android.Util.isNetworkEnable": return AndroidPlugin.network;
			case "com.selrefen.android.Application.setData":
				Debug.Log( "[Android] setData " + args[ 0 ] + " = " + args[ 1 ] );
				return null;
			case "com.selrefen.android.Application.rate":
				Debug.Log( "[Android] rate: the store page opens" );
				return null;
			case "com.selrefen.android.Application.sendEmail":
				Debug.Log( "[Android] sendEmail to: " + args[ 0 ] + " subject: " + args[ 1 ] + " body: " + args[ 2 ] );
				return null;
			case "com.selrefen.android.Application.initializeGCM":
				Debug.Log( "[Android] push registration " + args[ 0 ] );
				return null;
			case "com.selrefen.android.Application.initializeIAB":
			case "com.selrefen.android.Application.initializeIABAmazon":
				AndroidJavaObject iab = new AndroidJavaObject( "com.selrefen.android.IAB" ) { _skus = new List<string>( (string[])args[ 0 ] ) };
				AndroidPlugin.send( "iabEventHandler", "INITIALIZE_COMPLETE", "" );
				return iab;
			case "com.selrefen.android.IAB.getProducts":
				if ( AndroidPlugin.productsFailNext )
				{
					AndroidPlugin.productsFailNext = false;
					AndroidPlugin.send( "iabEventHandler", "GET_PRODUCT_FAILED", "failed" );
					return null;
				}
				List<Dictionary<string, string>> skuList = new List<Dictionary<string, string>>();
				foreach ( string sku in _skus )
				{
					string price;
					if ( !AndroidPlugin.prices.TryGetValue( sku, out price ) )
						price = "$0.99";
					skuList.Add( new Dictionary<string, string>() { { "title", sku }, { "desc", sku }, { "price", price }, { "sku", sku }, { "type", "inapp" } } );
				}
				AndroidPlugin.send( "iabEventHandler", "GET_PRODUCT_SUCCESS", JsonSerializer.Serialize( new Dictionary<string, object>() { { "skuList", skuList } } ) );
				return null;
			case "com.selrefen.android.IAB.getRestore":
			case "com.selrefen.android.IAB.restore":
				if ( AndroidPlugin.restoreFailNext )
				{
					AndroidPlugin.restoreFailNext = false;
					AndroidPlugin.send( "iabEventHandler", "GET_RESTORE_FAILED", "failed" );
					return null;
				}
				List<Dictionary<string, string>> restore = new List<Dictionary<string, string>>();
				foreach ( string sku in AndroidPlugin.bought )
					restore.Add( purchase( sku ) );
				AndroidPlugin.send( "iabEventHandler", "GET_RESTORE_SUCCESS", JsonSerializer.Serialize( new Dictionary<string, object>() { { "restore", restore } } ) );
				return null;
			case "com.selrefen.android.IAB.purchase":
				bool cancel = AndroidPlugin.purchaseCancelNext;
				AndroidPlugin.purchaseCancelNext = false;
				Debug.Log( "[Android] purchase " + args[ 0 ] + ( cancel ? ": cancelled" : ": no payment" ) );
				AndroidPlugin.send( "iabEventHandler", "PURCHASE_FAILED", cancel ? "-1005" : "no payment" );
				return null;
			case "com.selrefen.android.Application.initializeTwitter":
				Debug.Log( "[Android] Twitter key " + args[ 0 ] );
				return new AndroidJavaObject( "com.selrefen.android.Twitter" );
			case "com.selrefen.android.Twitter.isInstalled": return AndroidPlugin.twitterInstalled;
			case "com.selrefen.android.Twitter.isLoggedIn": return AndroidPlugin.twitterLoggedIn;
			case "com.selrefen.android.Twitter.login":
				if ( twitterAnswer( "LOGIN_FAILED", "LOGIN_FAILED" ) )
				{
					AndroidPlugin.twitterLoggedIn = true;
					AndroidPlugin.send( "twitterEventHandler", "LOGIN_SUCCESS", "" );
				}
				return null;
			case "com.selrefen.android.Twitter.share":
				if ( twitterAnswer( "SHARE_CANCELED", "SHARE_FAILED" ) )
				{
					string path = (string)args[ 2 ];
					AndroidPlugin.Tweet tweet = new AndroidPlugin.Tweet() { message = (string)args[ 0 ], url = (string)args[ 1 ], image = File.Exists( path ) ? File.ReadAllBytes( path ) : null };
					Debug.Log( "[Android] tweet: " + tweet.message + " " + tweet.url + " (" + ( tweet.image != null ? tweet.image.Length : 0 ) + " bytes)" );
					AndroidPlugin.tweets.Add( tweet );
					AndroidPlugin.send( "twitterEventHandler", "SHARE_SUCCESS", "" );
				}
				return null;
		}
		throw new InvalidOperationException( "The Android stand-in has no " + _className + "." + method );
	}

	// Sends the cancel or fail a test asked for and returns false, or returns true to go on.
	static bool twitterAnswer( string cancelType, string failType )
	{
		bool fail = AndroidPlugin.twitterFailNext, cancel = AndroidPlugin.twitterCancelNext;
		AndroidPlugin.twitterFailNext = false;
		AndroidPlugin.twitterCancelNext = false;
		if ( fail )
			AndroidPlugin.send( "twitterEventHandler", failType, "failed" );
		else if ( cancel )
			AndroidPlugin.send( "twitterEventHandler", cancelType, "cancel" );
		return !fail && !cancel;
	}

	static Dictionary<string, string> purchase( string sku )
	{
		return new Dictionary<string, string>()
		{
			{ "developerPayload", "" }, { "packageName", "com.example.village" }, { "token", "token." + sku },
			{ "sku", sku }, { "signature", "" }, { "purchaseState", "0" }, { "purchaseTime", "0" },
			{ "orderId", "order." + sku }, { "productType", "ENTITLED" },
		};
	}
}

public class AndroidJavaClass : AndroidJavaObject
{
	public AndroidJavaClass( string className ) : base( className )
	{
	}
}
