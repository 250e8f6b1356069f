/*
 * Keeps the set of owned product ids in encrypted prefs under "store_iap" and reconciles it with
 * the store, and runs purchases and product-list fetches through the native IAP layer. initialize
 * stores the key and flags, then checkIAP loads the saved list and starts native init, whose
 * completion triggers a silent restore. Each async request subscribes its complete and fail
 * handlers just before the native call, and whichever handler runs removes both. Any change to the
 * owned list is saved and announced with IAP_CHANGED. _boughtItemList is only set in checkIAP and
 * resultRestore, so initialize must run before restore or purchase results arrive.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.MiniJSON;

public class IAPProxy : SingleObject<IAPProxy>
{
	//private
	private bool _initialized;
	private bool _isSandbox;
	/// <summary>
	/// Forwarded to UIManager.of.info.updateView after a new purchase.
	/// </summary>
	private bool _purchaseWithCompleteEvent;
	/// <summary>
	/// Owned product ids: loaded from prefs, replaced by the store's list when a restore disagrees,
	/// appended on a new purchase.
	/// </summary>
	private List<string> _boughtItemList;
	/// <summary>
	/// Null until a product-list fetch succeeds; getProductList uses null to decide whether to
	/// fetch.
	/// </summary>
	private Dictionary<string, IAPProductData> _productDic;
	private string _publicKey = string.Empty;
	//default locale idlist.
	public string alertIapDisabled = "label_iap_disabled";
	public string alertNetworkFail = "label_network_fail";
	public string alertRestoreNothing = "label_restore_nothing";
	public string alertPurchaseFail = "label_purchase_fail";
	public string alertPurchaseSuccess = "label_purchase_complete_main";
	public string alertRestoreFail = "label_restore_fail";
	/// <summary>
	/// Set per restore call; cleared as soon as one alert is shown, so a restore shows at most one
	/// alert.
	/// </summary>
	private bool _showRestoreFailError;
	/// <summary>
	/// Remembers whether restore showed the loading indicator, so removeRestoreEvent hides it only
	/// in that case.
	/// </summary>
	private bool _showRestoreLoading;

	//getter
	public List<string> boughtItemList {
		get { return _boughtItemList; }
	}

	public bool initialized {
		get { return _initialized; }
	}

	public Dictionary<string, IAPProductData> productDic {
		get { return _productDic; }
	}

	//function
	public void initialize(string publicKey, bool isSandbox, bool purchaseWithCompleteEvent = false)
	{
		// Set at once, before the asynchronous native initialization has finished.
		_initialized = true;
		_publicKey = publicKey;
		_isSandbox = isSandbox;
		_purchaseWithCompleteEvent = purchaseWithCompleteEvent;
		this.checkIAP();
	}

	public virtual void Destroy()
	{
	}

	void Awake ()
	{
	}
	
	void OnEnable()
	{
	}
	
	void OnDisable()
	{
	}
	
	void OnDestroy()
	{
	}

	void consume(IAPPurchaseData purchase)
	{
		Native.iap.consume(purchase);
	}

	private void checkIAP()
	{
		// The default is an empty JSON array, so a first run deserializes to an empty list.
		string emptyArrayJson = Json.Serialize(new object[]{});
		string boughtItemJson = EncryptedPlayerPrefs.GetString("store_iap", emptyArrayJson);
		_boughtItemList = DataUtil.convertListToString(Json.Deserialize(boughtItemJson) as List<object>);

		// Subscribed before the native call so the completion is caught even if it is raised
		// during that call.
		TEvent<IAPEvent>.add(IAPEvent.INITIALIZE_COMPLETE, resultInitialize);
		Native.iap.initialize(_publicKey, _isSandbox);//null or public key
	}

	private void resultInitialize()
	{
		// Unsubscribes first, so a repeated completion does not start another restore; restore
		// runs with its defaults, so no alert or loading is shown.
		TEvent<IAPEvent>.remove(IAPEvent.INITIALIZE_COMPLETE, resultInitialize);
		this.restore();
	}

	/// <summary>
	/// Compares the store's ids with the saved ids both ways with Contains, so order and duplicates
	/// are not changes. Example: saved [a, b], store [b, c]: c is new, so the saved list becomes
	/// [b, c].
	/// </summary>
	private void resultRestore(List<IAPPurchaseData> restoreList)
	{
		bool haveChanged = false;
		// A null result counts as no purchases, which clears a non-empty saved list.
		if(restoreList == null)
			restoreList = new List<IAPPurchaseData>();
		int len = restoreList.Count;
		List<string> nativeBoughtItemList = new List<string>(len);
		for(int i =0; i < len; i++)
		{
			IAPPurchaseData purchaseData = restoreList[i];
			string restoreItemId = purchaseData.productId;
			nativeBoughtItemList.Add(restoreItemId);
			if(! _boughtItemList.Contains(restoreItemId))
				haveChanged = true;
		}

		len = _boughtItemList.Count;
		for(int i = 0; i < len; i++)
		{
			string purchasedItemId = _boughtItemList[i];
			if(!nativeBoughtItemList.Contains(purchasedItemId))
			{
				haveChanged = true;
			}
		}
		
		if(haveChanged)
		{
			// The store's list wins; it is saved and announced with a null product id.
			_boughtItemList = nativeBoughtItemList;
			this.changedIAP(null);
		}
		else
		{
			//tap restore-button fail case alert
			if(_showRestoreFailError)
			{
				_showRestoreFailError = false;
				Alarm<string>.start(showAlert, alertRestoreNothing, 0.4f, true);
			}
		}
		// Runs on every restore completion, changed or not.
		this.removeRestoreEvent();	
	}
	
	private void failRestore(ExceptionData exp)
	{
		//outside user touch cancel(for ios), tstore
		if(_showRestoreFailError && exp.message != "cancel")
		{
			_showRestoreFailError = false;
			Alarm<string>.start(showAlert, alertRestoreFail, 0.4f, true);
		}

		this.removeRestoreEvent();	
	}

	private void removeRestoreEvent()
	{
		if(_showRestoreLoading)
		{
			UIManager.of.hideLoading();
			_showRestoreLoading = false;
		}

		// Both handlers are removed, so the event that did not fire cannot reach this request
		// later.
		TEvent<IAPEvent, List<IAPPurchaseData>>.remove(IAPEvent.RESTORE_COMPLETE, resultRestore);
		TEvent<IAPEvent, ExceptionData>.remove(IAPEvent.RESTORE_FAIL, failRestore);
	}

	private void changedIAP(string productId)
	{
		// The whole list is saved as a JSON array before listeners are notified.
		EncryptedPlayerPrefs.SetString("store_iap", Json.Serialize(_boughtItemList.ToArray()));
		TEvent<BellezaNativeEvent, string>.execute(BellezaNativeEvent.IAP_CHANGED, productId);
	}

	private void resultPurchase(IAPPurchaseData data)
	{
		// Unsubscribes and hides loading first, also when data is null.
		removePurchaseEvent();

		if(data != null)
		{
			// An id that is already owned is not saved, announced or alerted.
			if(!_boughtItemList.Contains(data.productId))
			{
				_boughtItemList.Add(data.productId);
				this.changedIAP(data.productId);
				UIManager.of.info.updateView(data.productId, _purchaseWithCompleteEvent);
				Alarm<string>.start(showAlert, alertPurchaseSuccess, 0.4f, true);
			}
		}
	}
	
	private void failPurchase(ExceptionData exp)
	{
		// A "cancel" message is a user cancel and gets no alert.
		if(exp.message != "cancel")
		{
			Alarm.start(showPurchaseFailAlert, 0.4f, true);
		}
		this.removePurchaseEvent();
	}

	private void showPurchaseFailAlert()
	{
		Alert.show(alertPurchaseFail, AlertType.OK);
	}

	private void removePurchaseEvent()
	{
		// Unconditional, matching the unconditional showLoading in purchase.
		UIManager.of.hideLoading();
		
		TEvent<IAPEvent, IAPPurchaseData>.remove(IAPEvent.PURCHASE_COMPLETE, resultPurchase);
		TEvent<IAPEvent, ExceptionData>.remove(IAPEvent.PURCHASE_FAIL, failPurchase);
	}

	private void resultGetProductList(List<IAPProductData> productList)
	{
		_productDic = new Dictionary<string, IAPProductData>();
		int len = productList.Count;
		for(int i = 0; i < len; i++)
		{
			IAPProductData data = productList[i];
			// A duplicate productId makes Dictionary.Add throw, which skips the event and the
			// unsubscribe below.
			_productDic.Add(data.productId, productList[i]);
		}
		
		TEvent<BellezaNativeEvent>.execute(BellezaNativeEvent.IAP_PRODUCT_LIST_COMPLETE);
		this.removeGetProductListEvent();
	}

	/// <summary>
	/// _productDic stays null, so the next getProductList fetches again.
	/// </summary>
	void failProductList(ExceptionData exp)
	{
		this.removeGetProductListEvent();
	}

	private void removeGetProductListEvent()
	{
		TEvent<IAPEvent, List<IAPProductData>>.remove(IAPEvent.GET_PRODUCT_LIST_COMPLETE, resultGetProductList);
		TEvent<IAPEvent, ExceptionData>.remove(IAPEvent.GET_PRODUCT_LIST_FAIL, failProductList);
	}

	private void showAlert(string textId)
	{
		Alert.show(textId, AlertType.OK);
	}

	#region Native paymen ui has delay
	private IEnumerator coroutineRestore()
	{
		// Started by name from restore; waits half a second before the native restore.
		yield return new WaitForSeconds(0.5f);
		Native.iap.restore();
	}
	
	private IEnumerator coroutinePurchase(string id)
	{
		yield return new WaitForSeconds(0.5f);
		Native.iap.purchase(id);
	}
	#endregion

	/// <summary>
	/// With no network or IAP disabled, no native call is made and an alert is shown only when
	/// showFailAlert is true.
	/// </summary>
	public void restore(bool showFailAlert = false, bool showLoading = false)
	{
		_showRestoreFailError = showFailAlert;
		_showRestoreLoading = showLoading;
		if(Native.networkEnable)
		{
			if(Native.iap.enable)
			{
				if(showLoading)
					UIManager.of.showLoading();

				TEvent<IAPEvent, List<IAPPurchaseData>>.add(IAPEvent.RESTORE_COMPLETE, resultRestore);
				TEvent<IAPEvent, ExceptionData>.add(IAPEvent.RESTORE_FAIL, failRestore);
				StartCoroutine("coroutineRestore");
			}
			else
			{
				if(_showRestoreFailError)
				{
					_showRestoreFailError  = false;
					_showRestoreLoading = false;
					Alert.show(alertIapDisabled, AlertType.OK);
					UIManager.of.hideLoading();
				}
			}
		}
		else
		{
			if(_showRestoreFailError)
			{
				_showRestoreFailError = false;
				_showRestoreLoading = false;
				Alert.show(alertNetworkFail, AlertType.OK);
			}
		}
	}

	/// <summary>
	/// Unlike restore, always shows an alert when the network or IAP is unavailable.
	/// </summary>
	public void purchase(string id)
	{
		if(Native.networkEnable)
		{
			if(Native.iap.enable)
			{
				UIManager.of.showLoading();
				
				TEvent<IAPEvent, IAPPurchaseData>.add(IAPEvent.PURCHASE_COMPLETE, resultPurchase);
				TEvent<IAPEvent, ExceptionData>.add(IAPEvent.PURCHASE_FAIL, failPurchase);			
				StartCoroutine(coroutinePurchase(id));
			}
			else
			{
				Alert.show(alertIapDisabled, AlertType.OK);
			}
		}
		else
		{
			Alert.show(alertNetworkFail, AlertType.OK);
		}
	}

	public void getProductList()
	{
		// With a cached list, completion is raised at once; with no network nothing is raised at
		// all.
		if(_productDic == null)
		{
			if(Native.networkEnable)
			{
				TEvent<IAPEvent, List<IAPProductData>>.add(IAPEvent.GET_PRODUCT_LIST_COMPLETE, resultGetProductList);
				TEvent<IAPEvent, ExceptionData>.add(IAPEvent.GET_PRODUCT_LIST_FAIL, failProductList);

				Native.iap.getProductList();
			}
		}
		else
		{
			TEvent<BellezaNativeEvent>.execute(BellezaNativeEvent.IAP_PRODUCT_LIST_COMPLETE);
		}
	}
}
