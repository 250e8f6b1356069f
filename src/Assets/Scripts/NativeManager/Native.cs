using UnityEngine;
using System.IO;

/// <summary>
/// ネイティブモジュールの窓口 (NativeManagerが設定する)
/// </summary>
public static class Native{

	public static ITwitterBase twitter;
	public static IFacebookBase facebook;
	public static IEmail email;
	public static IIAP iap;

	public static bool networkEnable{
		get{ return Single<NativeManager>.of.manager.isNetworkEnable; }
	}

	// the image file a native share reads
	public static string imagePath{
		get{ return Path.Combine(Application.persistentDataPath, "share.png"); }
	}

	// opens the store page to rate the app, and remembers it
	public static void rate(){
		SingleObject<AndroidManager>.of.application.Call("rate");
		AppDataManager.of.rated();
	}
}
