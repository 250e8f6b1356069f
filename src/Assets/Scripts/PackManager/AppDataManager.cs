/*
 * Loads application settings into the static AppData and into NativeManager's NativeSetupData.
 * initialize runs composeLocalData first, which updates persisted counters and the install date,
 * then readData. readData parses the AppDescription JSON resource with MiniJSON and raises
 * BellezaEvent.DATA_READY. analyst maps the parsed keys onto fields, picks a reference resolution
 * through setBounds, and builds a native module table for each platform.
 */
using UnityEngine;
using System;
using Facebook.MiniJSON;
using System.Collections.Generic;

/// <summary>
/// AppDataManagerで作る（検索かけて取ってくる）
/// </summary>
public class AppDataManager {

	private static AppDataManager _instance;
	public static AppDataManager of{
		get{
			if(_instance == null) _instance = new AppDataManager();
			return _instance;
		}
	}

	/// <summary>
	/// Set before readData, so DATA_READY listeners already see it as true.
	/// </summary>
	public static bool initialized = false;

	public static AppData data = new AppData();

	/// <summary>
	/// Loads the resource on every access; readData reads it twice.
	/// </summary>
	public TextAsset json{
		get{
			return Resources.Load<TextAsset>(SceneBase.examplePath +"Json/AppDescription");
		}
	}

	public void initialize(){

		composeLocalData();

		initialized = true;

		readData();
	}

	public void readData(){
		// When the resource is missing, analyst is skipped but DATA_READY still fires, leaving
		// data at its defaults.
		if(json != null) analyst(Json.Deserialize(json.text) as Dictionary<string, object>);

		TEvent<BellezaEvent>.execute(BellezaEvent.DATA_READY);
	}

	public void addPlayCount(){
		// Unlike composeLocalData, no cap at 100 is applied here.
		data.playCount ++;
		EncryptedPlayerPrefs.SetInt("store_play_count", data.playCount);
	}

	public void rated(){
		EncryptedPlayerPrefs.SetInt("store_rated", 1);
	}

	/// <summary>
	/// appName, aspectRatio, cut, language (with default, debug, debugUse), tapThreshold and native
	/// are required and throw KeyNotFoundException when absent; the link, markets and server keys
	/// are optional.
	/// </summary>
	private void analyst(Dictionary<string, object> app){
	
		NativeSetupData nativeData = NativeManager.data;

		data.appName = app["appName"] as string;
		// Any value other than "landscape" means portrait, and any cut other than "leftRight"
		// leaves sliceBoth false.
		data.horizontal = (app["aspectRatio"] as string == "landscape");
		data.sliceBoth = (app["cut"] as string == "leftRight");

		Dictionary<string, object> language = app["language"] as Dictionary<string, object>;
		data.languageDefault = language["default"] as string;
		data.languageDebug = language["debug"] as string;
		data.languageUseDebug = (bool)language["debugUse"];

		// MiniJSON returns a number with a decimal point as double and one without as long, so
		// tapThreshold must be written like 10.0 for this cast to succeed.
		data.tapThreshold = (float)((double)app["tapThreshold"]);

		if(app.ContainsKey("homePageURL")) nativeData.homePageURL = app["homePageURL"] as string;
		if(app.ContainsKey("facebookURL")) nativeData.facebookURL = app["facebookURL"] as string;
		if(app.ContainsKey("twitterURL")) nativeData.twitterURL = app["twitterURL"] as string;

		if(app.ContainsKey("markets")){
			Dictionary<string, object> markets = app["markets"] as Dictionary<string, object>;
			Dictionary<string, string> marketDic = new Dictionary<string, string>();

			// Every market value must be a JSON string, or the cast throws InvalidCastException.
			int len = markets.Keys.Count;
			string[] keys = DataUtil.getArrayFromCollection(markets.Keys);

			for(int i = 0; i < len; i++){
				string key = keys[i];
				marketDic[key] = (string)markets[key];
			}

			nativeData.marketDic = marketDic;
		}

		if(app.ContainsKey("server")){

			Dictionary<string, object> server = app["server"] as Dictionary<string, object>;

			if(server.ContainsKey("pushServerUrl")){

				Dictionary<string, object> push = server["pushServerUrl"] as Dictionary<string, object>;
				nativeData.pushServerURL = push["url"] as string;
			}
		}

		//言語変数に渡す
		Dictionary<string, LanguageData> languageDic = new Dictionary<string, LanguageData>();
		// Null when the language object has no languages entry, and then languageDic stays empty.
		Dictionary<string, object> languages = language["languages"] as Dictionary<string, object>;

		if(languages != null){
			LanguageData langData;
			foreach(KeyValuePair<string, object> lang in languages){
				Dictionary<string, object> data = lang.Value as Dictionary<string, object>;
				langData = new LanguageData();
				langData.language = lang.Key;
				if(data.ContainsKey("url")) langData.url = data["url"] as string;

				languageDic[lang.Key] = langData;
			}
		}

		data.languageDic = languageDic;

		setBounds(data.horizontal, data.sliceBoth);
			
		//native部分のデータ作り
		Dictionary<string, object> natives = app["native"] as Dictionary<string, object>;
		// Each platform gets a fresh module table; module keys other than push, iap, facebook and
		// twitter are ignored.
		foreach(KeyValuePair<string, object> platforms in natives){
			
			string platform = platforms.Key;
			nativeData.enableDic[platform] = new Dictionary<NativeModuleType, object>();
			Dictionary<string, object> platformNative = platforms.Value as Dictionary<string, object>;

			NativeBaseData nativebase;
			
			foreach(KeyValuePair<string, object> native in platformNative){
				string nativeType = native.Key;
				
				switch(nativeType){
						
					case "push":
						
						nativebase = new NativePushData();
						
						Dictionary<string, object> push = native.Value as Dictionary<string, object>;
						
						if(push.ContainsKey("projectId")){
							((NativePushData)nativebase).projectId = push["projectId"] as string;
						}
						
						nativeData.enableDic[platform][NativeModuleType.PushNotification] = nativebase;
						
						break;
						
					case "iap":
					
						nativebase = new NativeBaseData();
						nativeData.enableDic[platform][NativeModuleType.IAP] = nativebase;

						// iap must be a JSON array. productList is replaced for each platform with
						// an iap entry, so the last such platform processed sets it.
						List<object> iap = native.Value as List<object>;
						List<IAPProductData> nativeProducts = new List<IAPProductData>();

						if(iap != null){

							int len = iap.Count;

							for(int j = 0; j < len; j++){

								Dictionary<string, object> iapPro = iap[j] as Dictionary<string, object>;
								IAPProductData nativeProduct = new IAPProductData();

								nativeProduct.productId = iapPro["productId"] as string;
								nativeProduct.type = iapPro["type"] as string;

								nativeProducts.Add(nativeProduct);
							}
						}

						nativeData.productList = nativeProducts;
						
						break;
						
					case "facebook":
						
						nativebase = new NativeBaseData();
						nativeData.enableDic[platform][NativeModuleType.Facebook] = nativebase;
						
						break;
						
					case "twitter":
						
						nativebase = new NativeBaseData();
						nativeData.enableDic[platform][NativeModuleType.Twitter] = nativebase;
						
						break;
				}
			}
		}

		NativeManager.data = nativeData;

		// Assigned after the module tables are built, so nativeDic reads enableDic["android"].
		nativeData.platform = "android";
	}
	
	/// <summary>
	/// Picks a reference size: horizontal without sliceBoth gives 1280×960, while portrait with
	/// sliceBoth gives 960×1280.
	/// </summary>
	private void setBounds(bool horizontal, bool sliceBoth){
		
		float w, h;
		if(horizontal){
			if(sliceBoth){
				w = 1366;
				h = 768;
			}else{
				w = 1280;
				h = 960;
			}
		}else{
			if(sliceBoth){
				w = 960;
				h = 1280;
			}else{
				w = 768;
				h = 1366;
			}
		}
		
		data.width = w;
		data.height = h;
	}

	/// <summary>
	/// The login count grows by one per call until 100 and then stays at 100; the play count is
	/// only read and capped.
	/// </summary>
	private void composeLocalData(){

		int loginCount = EncryptedPlayerPrefs.GetInt("store_login_count", 0);
		if(loginCount < 100){

			data.loginCount = loginCount + 1;
			EncryptedPlayerPrefs.SetInt("store_login_count", data.loginCount);
		}
		else data.loginCount = 100;

		int playCount = EncryptedPlayerPrefs.GetInt("store_play_count", 0);
		if(playCount < 100){
			data.playCount = playCount;
		}
		else data.playCount = 100;

		int rated = EncryptedPlayerPrefs.GetInt("store_rated", 0);
		data.rated = (rated == 1);

		// The first run stores the current time as a string, and later runs read it back;
		// Convert.ToDateTime parses it with the current culture.
		string _installDate = EncryptedPlayerPrefs.GetString("store_install_day", DateTime.Now.ToString());
		EncryptedPlayerPrefs.SetString("store_install_day", _installDate);
		data.installDate = Convert.ToDateTime(_installDate);
	}
}
