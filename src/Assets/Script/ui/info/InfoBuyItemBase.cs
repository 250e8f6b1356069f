/*
 * Purchase entry in the info list. Initialize finds its labels, hands productId to the buy
 * button's ButtonEventHandler as its param, and listens for INFO_HIDE and the IAP product list.
 * Each product-list update copies this product's formatted price into the currency label. Destroy
 * removes both listeners before the base teardown runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfoBuyItemBase : InfoContentItem {
	
	public string productId;
	public string purchaseButtonLabel;
	
	protected Transform _buyButton;
	protected UILabel _contentLabel;
	protected UILabel _buyLabel;
	protected UILabel _currencyLabel;
	protected string _currency = string.Empty;
	
	public override void Initialize() {
		base.Initialize();
		TEvent<BellezaUIEvent>.add(BellezaUIEvent.INFO_HIDE, hide);
		TEvent<BellezaNativeEvent>.add(BellezaNativeEvent.IAP_PRODUCT_LIST_COMPLETE, productUpdate);
		
		_contentLabel = transform.FindChild("Label_Content").GetComponent<UILabel>();
		_buyButton = transform.FindChild("BuyButton");
		_buyLabel = _buyButton.transform.FindChild("buyLabel").GetComponent<UILabel>();
		_currencyLabel = _buyButton.transform.FindChild("currencyLabel").GetComponent<UILabel>();
		
		ButtonEventHandler eventHandler = _buyButton.GetComponent<ButtonEventHandler>();
		// With the param set, a press sends productId along with the button event.
		if (eventHandler != null) {
			eventHandler.param = productId;
		}
		
		// Shows the localized button text with an empty currency until prices arrive.
		updatePurchaseLabel();
	}
	
	public override void Destroy() {
		TEvent<BellezaUIEvent>.remove(BellezaUIEvent.INFO_HIDE, hide);
		TEvent<BellezaNativeEvent>.remove(BellezaNativeEvent.IAP_PRODUCT_LIST_COMPLETE, productUpdate);
		
		_buyButton = null;
		_buyLabel = null;
		_currencyLabel = null;
		_currency = null;
		
		base.Destroy();		
	}
	
	//--------------------------------------------------------------------------
	// IAP
	//--------------------------------------------------------------------------
	protected void updatePurchaseLabel() {
		_buyLabel.text = LocaleManager.of.getText(purchaseButtonLabel);
		_currencyLabel.text = _currency;
	}
	
	public virtual void productUpdate() {
		Dictionary<string, IAPProductData> pDic = SingleObject<IAPProxy>.of.productDic;
		
		if (pDic != null && productId != null && pDic.ContainsKey(productId)) {
			string currency = pDic[productId].formmatedPrice;
			// A null price keeps the previous value instead of blanking the label.
			if (currency != null) {
				_currency = currency;
			}
			
			updatePurchaseLabel();
		}
	}
}
