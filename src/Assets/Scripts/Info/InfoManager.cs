/*
 * Runs an info panel: it slides the left and right containers in and out, fills a top bar and a
 * content list from an InfoComposeData, and sends button presses to rating, purchase, restore,
 * sharing, mail and link opening. show stores the data and calls showStart 0.3 s later. showStart
 * plays the show tween, passes the data to the top bar and the container, and asks for the product
 * list. When that list arrives, updateProductList refreshes prices in the top bar and in one buy
 * item. hide does nothing unless the static isShow is true; showStart sets it and hideEnd clears
 * it after the hide tween ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

public class InfoManager:UIContainerBase{
/// <summary>
/// Static, so it is shared by every instance; hide uses it as a guard, so a panel that never
/// finished showing cannot be hidden twice.
/// </summary>
public static bool isShow = false;
	public InfoManager(){
	}
	/// <summary>
	/// Set by show and kept, so updateView can redraw the top bar and the container after an entry
	/// is removed from iapDic.
	/// </summary>
	private InfoComposeData _data;
	private InfoTop _infoTop;
	private InfoContentContainer _infoContainer;

	public override void Initialize(){
		base.Initialize();
		// info_purchase is the only registration that carries a string; InfoTop puts the product
		// id into the buy button's param, and that id arrives here as purchase's argument.
		ButtonEventHandler<string>.regist("info_purchase",new Listener<string>(purchase));
		ButtonEventHandler.regist("info_rate",new Listener(rate));
		ButtonEventHandler.regist("info_privacy",new Listener(privacy));
		ButtonEventHandler.regist("info_twitter",new Listener(shareTwitter));
		ButtonEventHandler.regist("info_facebook",new Listener(shareFacebook));
		ButtonEventHandler.regist("info_mail",new Listener(sendEmail));

		// The product list loads asynchronously: showStart requests it, and this event calls
		// updateProductList when it completes.
		TEvent<BellezaNativeEvent>.add(BellezaNativeEvent.IAP_PRODUCT_LIST_COMPLETE,new Listener(updateProductList));

		_infoTop = this.transform.GetComponentInChildren<InfoTop>();
		_infoContainer = this.transform.GetComponentInChildren<InfoContentContainer>();

		// Both containers are parked off screen at y 5000 until the show tween moves them; hideEnd
		// parks them there again.
		_contLeft.transform.localPosition = new Vector3(0,5000);
		_contRight.transform.localPosition = new Vector3(0,5000);

		DisplayObjectParameter param0,param1;
		IAni tweenLeft,tweenRight;

		param0 = DisplayObjectParameter.create(new Dictionary<TD,float>{{TD.y,800}});
		param1 = DisplayObjectParameter.create(new Dictionary<TD,float>{{TD.y,0}});
		// The arguments follow the order (target, to, from, duration, ease), so each container
		// moves from y 800 to y 0 over 0.6 s.
		tweenLeft = XTween.tween(_contLeft.gameObject,param1,param0,0.6f,Cubic.easeOut);

		param0 = DisplayObjectParameter.create(new Dictionary<TD,float>{{TD.y,800}});
		param1 = DisplayObjectParameter.create(new Dictionary<TD,float>{{TD.y,0}});
		tweenRight = XTween.tween(_contRight.gameObject,param1,param0,0.6f,Cubic.easeOut);

		// Both containers animate together, and showEnd runs once, when the group completes.
		_tweenShow = XTween.parallelTweens(new List<IAni>(){tweenLeft,tweenRight});
		_tweenShow.onComplete = new StateListener(showEnd);

		// The same two tweens are grouped again and passed to XTween.reverse for the hide; hideEnd
		// then moves the containers back to y 5000.
		_tweenHide = XTween.reverse(XTween.parallelTweens(new List<IAni>(){tweenLeft,tweenRight}),true);
		_tweenHide.onComplete = new StateListener(hideEnd);
	}

	public override void Destroy(){
		base.Destroy();
	}

	public override void Enable(){
		base.Enable();
	}

	public override void Disable(){
		base.Disable();
	}

	void rate(){
		Native.rate();
	}

	void purchase(string id){
		SingleObject<IAPProxy>.of.purchase(id);
	}

	/// <summary>
	/// Sets isShow before anything else, so a hide that arrives while the panel is animating in
	/// still passes the guard.
	/// </summary>
	void showStart(){
		isShow = true;
		base.show();
		_infoTop.show(_data);
		_infoContainer.show(_data);

		// Only the request is made here; prices appear later through updateProductList.
		SingleObject<IAPProxy>.of.getProductList();

		InfoContentItem[] items = this.GetComponentsInChildren<InfoContentItem>();
		int length = items.Length; for(int i=0;i<length;i++){items[i].show();}
	}

	void showEnd(){
		_infoContainer.showEnd();
	}

	void hideEnd(){
		_contLeft.transform.localPosition = new Vector3(0,5000);
		_contRight.transform.localPosition = new Vector3(0,5000);
		isShow = false;
	}


	void updateProductList(){
		_infoTop.productUpdate();

		// GetComponentInChildren returns only the first match, so just one buy item gets the
		// refresh.
		InfoBuyItemBase item = this.GetComponentInChildren<InfoBuyItemBase>();
		if(item != null){
			item.productUpdate();
		}
	}


//private method
	void privacy(){
		SystemUtil.openURL("http://studio.example/privacy");
	}

//public method
	public void updateView(bool isEventComplete){
		updateView(string.Empty,isEventComplete);
	}

	/// <summary>
	/// After a purchase, removing that id from iapDic lets InfoTop.show hide the buy and restore
	/// buttons once the dictionary is empty. The bool-only overload passes string.Empty as the id.
	/// The scroll camera is re-enabled even when no data has been stored.
	/// </summary>
	public void updateView(string iapID,bool isEventComplete = false){
		if(_data != null){
			_data.isEventComplete = isEventComplete;

			if(_data.iapDic.ContainsKey(iapID)){
				_data.iapDic.Remove(iapID);
			}
			_infoTop.show(_data);

			_infoContainer.show(_data);
		}

		_infoContainer.enableScrollCamera(true);
	}

	public void show(InfoComposeData data){
		_data = data;
		// The panel does not appear at once; showStart runs through the pooled alarm after 0.3 s.
		Alarm.start(showStart,0.3f);
	}

	public override void hide(){
		if(!isShow){
			return;
		}

		// Order matters: the base tween starts first, then the container and each item animate
		// out, and finally the scene is told that the panel is closing.
		base.hide();
		_infoContainer.hide();

		InfoContentItem[] items = this.GetComponentsInChildren<InfoContentItem>();
		int length = items.Length; for(int i=0;i<length;i++){items[i].hide();}

		SceneBase.self.hideInfo();
	}

	public void gotoHomePage(){
		string platformType = NativeManager.currentPlatformType;
		if(platformType == "editor"){platformType = "web";}

		if(NativeManager.data.homePageURL != string.Empty){
				SystemUtil.openURL(NativeManager.data.homePageURL);
		}
	}
	public void gotoFacebook(){
		string platformType = NativeManager.currentPlatformType;
		if(platformType == "editor"){platformType = "web";}

		if(NativeManager.data.facebookURL != string.Empty){
			string url = NativeManager.data.facebookURL;
			// For the "Japanese" locale, "jp" is appended directly to the stored URL; gotoTwitter
			// appends "_jp" instead.
			if(LocaleManager.of.current == "Japanese"){url += "jp";}

				SystemUtil.openURL(url);
		}
	}
	public void gotoTwitter(){
		string platformType = NativeManager.currentPlatformType;
		if(platformType == "editor"){platformType = "web";}

		if(NativeManager.data.twitterURL != string.Empty){
			string url = NativeManager.data.twitterURL;
			if(LocaleManager.of.current == "Japanese"){url += "_jp";}

				SystemUtil.openURL(url);
		}
	}


	public void restore(){
		SingleObject<IAPProxy>.of.restore(true,true);
	}

	public void shareTwitter(){
		SNSProxy.current.shareTwitterCommon();
	}


	public void shareFacebook(){
		SNSProxy.current.shareFacebookCommon();
	}

	public void enableScrollCamera(bool enable){
		_infoContainer.enableScrollCamera(enable);
	}

	public void sendEmail(){
		string action = string.Empty;
		// The flag only picks the subject prefix; the address and the body stay the same.
		if(SingleObject<AndroidManager>.of.isAmazon){
			action = "[Amazon] ";
		}else{
			action = "[Android] ";
		}

		Native.email.sendEmail("support@studio.example","Send from " + action + AppDataManager.data.appName,"To. Support Team.\n\n");

	}
}
