/*
 * Picks the Android manager as the app's native manager and starts it. initializeApp must run
 * before intializeModules, which starts that manager's modules and then the in-app purchase proxy.
 */
using UnityEngine;

/// <summary>
/// ネイティブ情報 (端末から取得)
/// </summary>
public class NativeInfo{
	public string language;
}

/// <summary>
/// プラットフォームのネイティブマネージャーを選んで初期化する
/// </summary>
public class NativeManager{

	public static NativeSetupData data = new NativeSetupData();
	public static NativeInfo info = new NativeInfo();

	public static string currentPlatformType{
		get{ return data.platform; }
	}

	private INativeManager _manager;
	public INativeManager manager{
		get{ return _manager; }
	}

	public void initializeApp(){
		_manager = SingleObject<AndroidManager>.of;
		_manager.initialize();
	}

	/// <summary>
	/// Needs initializeApp first, since _manager is set there.
	/// </summary>
	public void intializeModules(){
		_manager.initializeModules();
		SingleObject<IAPProxy>.of.initialize(null, false);
	}
}
