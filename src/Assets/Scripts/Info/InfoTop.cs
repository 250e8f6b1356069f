/*
 * Drives the top bar of the info panel. When products exist, it shows the buy and restore buttons
 * and labels the buy button with localized text and a price. When none exist, it hides those
 * buttons and moves the grid to fill the space. The price comes later through productUpdate.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfoTop:MonoBehaviour{
	private Transform _buyButton;
	private Transform _restore;
	private Transform _grid;
	private string _currency = string.Empty;

	private string _productId;
	private string _textId;

	private UILabel _buyLabel;
	private UILabel _currencyLabel;

	public InfoTop(){
	}

	public virtual void Initialize(){
		// The child names Buy_This_App, buyLabel, currencyLabel, Restore and Grid must exist, or
		// the calls that use them throw.
		_buyButton = transform.FindChild("Buy_This_App");

		_buyLabel = _buyButton.transform.FindChild("buyLabel").GetComponent<UILabel>();
		_currencyLabel = _buyButton.transform.FindChild("currencyLabel").GetComponent<UILabel>();

		_restore = transform.FindChild("Restore");
		_grid = transform.FindChild("Grid");
	}

	public virtual void Destroy(){
	}

//system
	private void Awake(){
		Initialize();
	}

	private void OnEnable(){
	}
	
	private void OnDisable(){
	}

	private void OnDestroy(){
		Destroy();
	}

//-public method
	public void show(InfoComposeData data){
		// With one or more products the grid moves to x -573 to make room for the buttons; with
		// zero it sits at x -57.
		int iapCount = data.iapDic.Keys.Count;
		if(iapCount > 0){
			_buyButton.gameObject.SetActive(true);
			_restore.gameObject.SetActive(true);
			_grid.transform.localPosition = new Vector3(-573,-51);

			string[] keys = DataUtil.getArrayFromCollection<string>(data.iapDic.Keys);
			// Only the first key is used, so the buy button names the first product in the
			// dictionary's key order; its value is the locale text id.
			_productId = keys[0];
			_textId = data.iapDic[_productId];
			
			updatePurchaseLabel();

			ButtonEventHandler target  = _buyButton.GetComponent<ButtonEventHandler>();
			// This param is the string that InfoManager.purchase receives through the
			// info_purchase registration.
			target.param = _productId;
		}else{
			_buyButton.gameObject.SetActive(false);
			_restore.gameObject.SetActive(false);
			_grid.transform.localPosition = new Vector3(-57,-51);
		}
	}

	void updatePurchaseLabel(){
			_buyLabel.text = LocaleManager.of.getText(_textId);
			// _currency stays empty until productUpdate finds a price, so the first label shows
			// text without a price.
			_currencyLabel.text = _currency;
	}

	public void productUpdate(){
		Dictionary<string,IAPProductData> dic = SingleObject<IAPProxy>.of.productDic;

		// Nothing changes unless the proxy has a product list, show has picked a product, and that
		// product is in the list.
		if(dic != null && _productId != null && dic.ContainsKey(_productId)){
			string currency = dic[_productId].formmatedPrice;
			// A null price keeps the previous one, but the label is still redrawn.
			if(currency != null){
				_currency = currency;
			}
			updatePurchaseLabel();
		}
	}
}
