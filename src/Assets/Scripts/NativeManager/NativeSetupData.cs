/*
 * Holds native-integration settings that AppDataManager.analyst fills: links, market entries, IAP
 * products and, per platform name, a table of enabled native modules.
 */
using UnityEngine;
using System.Collections.Generic;

//AppDataManagerで読み込む

/// <summary>
/// ネイティブ通信データ
/// </summary>
public class NativeSetupData{

	public string appName = string.Empty;
	public string pushServerURL = string.Empty;
	public string homePageURL = string.Empty;
	public string facebookURL = string.Empty;
	public string twitterURL = string.Empty;
	public string platform;

	public Dictionary<string, string> marketDic = new Dictionary<string, string>();

	public List<IAPProductData> productList;

	/// <summary>
	/// Builds a new list on every read; it is empty when productList is null.
	/// </summary>
	public List<string> productIdList{
		get{
			List<string> productIdList = new List<string>();
			if(productList != null){
				for(int i = 0, max = productList.Count; i < max; i++){
					productIdList.Add(productList[i].productId);
				}
			}
			return productIdList;
		}
	}

	public Dictionary<string, Dictionary<NativeModuleType, object>> enableDic = new Dictionary<string, Dictionary<NativeModuleType, object>>();

	/// <summary>
	/// Indexes enableDic by platform, so it throws when platform is null or has no entry.
	/// </summary>
	public Dictionary<NativeModuleType, object> nativeDic{
		get{
			return enableDic[platform];
		}
	}

	/// <summary>
	/// Requires the native section to have contained a "common" platform entry.
	/// </summary>
	public Dictionary<NativeModuleType, object> commonDic{
		get{
			return enableDic["common"];
		}
	}
}
