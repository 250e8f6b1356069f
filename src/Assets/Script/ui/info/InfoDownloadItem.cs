/*
 * Info-list item whose handlers open external links. Each handler reads the bundle string for its
 * key ("ios", "android" or "amazon") from NativeManager.data.marketDic and appends it to a fixed
 * address prefix before passing it to SystemUtil.openURL.
 */
using UnityEngine;

public class InfoDownloadItem : InfoContentItem {
	
	public InfoDownloadItem() {
	
	}
	
	public override void Initialize() {
		base.Initialize();
	}
	
	public override void Destroy() {
		base.Destroy();
	}
	
	//--------------------------------------------------------------------------
	// event handlers
	//--------------------------------------------------------------------------
	public void openApple() {
		string bundle = NativeManager.data.marketDic["ios"];
		SystemUtil.openURL("https://" + bundle);
	}
	
	public void openGoggle() {
		string bundle = NativeManager.data.marketDic["android"];
		SystemUtil.openURL("https://play.google.com/store/apps/" + bundle);
	}
	
	public void openAmazon() {
		string bundle = NativeManager.data.marketDic["amazon"];
		SystemUtil.openURL("http://www.amazon.com/gp/mas/dl/android?" + bundle);
	}
	
	public void openWindows() {
		
	}
}
