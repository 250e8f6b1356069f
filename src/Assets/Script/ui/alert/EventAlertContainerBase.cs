/*
 * Base for event alerts that show a countdown title and a before/after price. Enable fills the
 * title with the days value from the install date and clears the price label. It then listens for
 * the IAP product list and requests it, and productListComplete writes both prices once the list
 * arrives. Disable unsubscribes and stops the bone animations.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventAlertContainerBase : AlertExpender {
	
	public ControlLocale titleLabel;
	public ControlLocale contentLabel;
	public UILabel valueLabel;
	public SmoothMoves.BoneAnimation boneBody;
	public SmoothMoves.BoneAnimation boneFacial;
	public string productIdDefault;
	public string productIdEvent;
	
	public override void Initialize() {
		base.Initialize();
		
		// Both renderers go on the "Cover" sorting layer; the facial order of 1 draws it over the
		// body's order of 0.
		if (boneBody != null) {
			SkinnedMeshRenderer r = boneBody.GetComponent<SkinnedMeshRenderer>();
			r.sortingLayerName = "Cover";
			r.sortingOrder = 0;
		}
		
		if (boneFacial != null) {
			SkinnedMeshRenderer r = boneFacial.GetComponent<SkinnedMeshRenderer>();
			r.sortingLayerName = "Cover";
			r.sortingOrder = 1;
		}
	}
	
	public override void Destroy() {
		base.Destroy();
	}
	
	public override void Enable() {
		base.Enable();
		
		int day = DataUtil.getLeftDays(AppDataManager.data.installDate, 3);
		valueLabel.text = string.Empty;
		titleLabel.newText(LocaleManager.of.getText("label_event_alert_title").Replace("%1$d", day.ToString()));
		// The listener is added before the request, so the reply is handled even if it arrives
		// during getProductList.
		TEvent<BellezaNativeEvent>.add(BellezaNativeEvent.IAP_PRODUCT_LIST_COMPLETE, productListComplete);
		SingleObject<IAPProxy>.of.getProductList();
		
		// initAni is empty here; subclasses override it, and it runs 0.1 after enabling through
		// Alarm.
		Alarm.start(initAni, 0.1f, true);
	}
	
	public override void Disable() {
		base.Disable();
		TEvent<BellezaNativeEvent>.remove(BellezaNativeEvent.IAP_PRODUCT_LIST_COMPLETE, productListComplete);
		
		if (boneBody != null) {
			boneBody.Stop();
		}
		
		if (boneFacial != null) {
			boneFacial.Stop();
		}
	}
	
	protected virtual void initAni() {}
	
	protected void productListComplete() {
		Dictionary<string, IAPProductData> pDic = SingleObject<IAPProxy>.of.productDic;
		// Both ids must be present; otherwise the label keeps the empty text set in Enable.
		if (pDic != null && pDic.ContainsKey(productIdDefault) && pDic.ContainsKey(productIdEvent)) {
			string eventPrice = pDic[productIdEvent].formmatedPrice;
			string defaultPrice = pDic[productIdDefault].formmatedPrice;
			valueLabel.text = "[s]" + defaultPrice + "[/s] ➜ " + eventPrice;
		}
	}
}
