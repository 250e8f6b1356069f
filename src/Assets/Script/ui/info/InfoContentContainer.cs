/*
 * Builds the scrolling info list. Awake instantiates every prefab in SceneBase.self.infoItemList
 * as a child, keeps the ones carrying InfoContentItem, and starts each one measuring. Items report
 * back through measuredChild, and once all have reported the container scales to the screen,
 * shifts the camera and stacks the items top to bottom. show prunes unwanted items, stacks the
 * rest again and can scroll to a target. The scroll camera is on only between showEnd and hide.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfoContentContainer : MonoBehaviour {
	
	private List<InfoContentItem> _itemList;
	private int _itemLength;
	private int _measuredCount;
	/// <summary>
	/// Starting local y of the panel, the base that every scroll offset is added to.
	/// </summary>
	private float _panelDefaultY;
	private UIPanel _panel;
	private UIScrollView _scrollView;
	private Camera _scrollCamera;
	
	public GameObject camera;
	
	#region - pubilc
	public virtual void Initialize() {
		_panel = transform.parent.GetComponent<UIPanel>();
		_panelDefaultY = _panel.transform.localPosition.y;
		_scrollView = transform.parent.GetComponent<UIScrollView>();
		_scrollCamera = camera.GetComponent<Camera>();
		_scrollCamera.enabled = false;
		
		composeItems();
	}
	
	public virtual void Destroy() {}
	#endregion
	
	#region - delegate & override
	void Awake() {
		Initialize();
	}

	void OnEnable() {
	}
	
	void OnDisable () {}

	void OnDestroy() {
		Destroy();
	}
	#endregion
	
	#region - private
	private void composeItems() {
		List<GameObject> list = SceneBase.self.infoItemList;
		_itemList = new List<InfoContentItem>();
		
		_measuredCount = 0;
		
		int len = list.Count;
		for (int i = 0; i < len; i++) {
			if (true) {
				GameObject item = Instantiate(list[i]) as GameObject;
				DisplayUtil.setNameDefault(item);
				// Position is zeroed here because layoutUpdate sets each item's y later.
				item.transform.parent = transform;
				item.transform.localPosition = Vector3.zero;
				item.transform.localEulerAngles = Vector3.zero;
				item.transform.localScale = Vector3.one;
				
				InfoContentItem component = item.GetComponent<InfoContentItem>();
				if (component != null) {
					_itemList.Add(component);
				}
			}

		}
		
		len = _itemList.Count;
		// _itemLength is set before any initialize call because items with measureSize false call
		// measuredChild synchronously inside it. The count must already be final for the last
		// report to match.
		_itemLength = _itemList.Count;
		for (int i = 0; i < len; i++) {
			_itemList[i].initialize();
		}
	}
	
	private void layoutUpdate() {
		int len = _itemLength;
		float indexY = 0;
		InfoContentItem item;
		Vector3 localPosition;
		float scale = transform.localScale.x;
		
		for (int i = 0; i < len; i++) {
			item = _itemList[i];
			// Items stack downward: with heights 200 and 300, y is 0, -200 and -500. indexY stores
			// those offsets times the container's x scale, so at scale 0.75 it is 0, 150 and 375.
			item.indexY = indexY * scale;
			localPosition = _itemList[i].transform.localPosition;
			localPosition.y = -indexY;
			_itemList[i].transform.localPosition = localPosition;
			indexY += item.height;
		}
		
		// Lets the scroll view recompute its extents after the items have moved.
		_scrollView.InvalidateBounds();
	}
	
	public void enableScrollCamera(bool enable) {
		// Ignored unless InfoManager.isShow is true.
		if (InfoManager.isShow) {
			_scrollCamera.enabled = enable;
		}
	}
	#endregion
	
	#region - public
	public void measuredChild() {
		_measuredCount++;
		
		// Runs once, when the last item reports. At 1024x768: s = 1, w = 1366, s = 1024/1366 ≈
		// 0.7496, rate ≈ 1.0015, and the final scale is ≈ 0.7296. At 1366x768 the scale stays 1. A
		// negative result falls back to 1.
		if (_measuredCount == _itemLength) {
			/**
			 * scale은 최대 해상도 기준으로 결정이 되서 5:4, 3:2 에서는 여백이 남음
			 **/
			float s = (Screen.height / 768f);
			float w = s * 1366;
			s = Screen.width / w;
			float rate = (1 - s) / 0.25f;
			s = s - 0.02f * rate;
			
			if (s < 0) {
				s = 1;
			}
			
			transform.localScale = new Vector3(s, s);
			
			s = 768 / (float)Screen.height;
			// Half the unused reference width: 1024x768 gives (1366 - 1024) / 2 = 171, so the
			// camera moves left by 171.
			w = (1366 - s * Screen.width) / 2;
			Vector3 position1 = camera.transform.localPosition;
			position1.x -= w;
			camera.transform.localPosition = position1;
			
			layoutUpdate();
		}
	}
	
	public void setPurchaseInfo() {
		Vector3 localPositionDesc = _panel.transform.localPosition;
		// Needs at least two items. Moving the panel up by indexY and the clipOffset down by the
		// same amount scrolls the content so the second item sits at the top of the view.
		localPositionDesc.y = _panelDefaultY + _itemList[1].indexY;
		_panel.transform.localPosition = localPositionDesc;
		
		_panel.clipOffset = new Vector2(0, -_itemList[1].indexY);
	}
	
	public void setMoreApp() {
		int len = _itemList.Count;
		int index = 0;
		
		for (int i = 0; i < len; i++) {
			// Falls back to index 0 when no item name contains "other_app".
			if (_itemList[i].name.IndexOf("other_app") != -1) {
				index = i;
				break;
			}
		}
		
		Vector3 localPositionDesc = _panel.transform.localPosition;
		localPositionDesc.y = _panelDefaultY + _itemList[index].indexY;
		_panel.transform.localPosition = localPositionDesc;
		
		_panel.clipOffset = new Vector2(0, -_itemList[index].indexY);
	}
	
	public void show(InfoComposeData data) {
		// Kept off during the show transition; showEnd turns it back on.
		_scrollCamera.enabled = false;
		
		InfoBuyItemBase[] bList = GetComponentsInChildren<InfoBuyItemBase>();
		InfoEventItemBase eItem = GetComponentInChildren<InfoEventItemBase>();
		
		if (bList != null && bList.Length > 0) {
			int len = bList.Length;
			
			for (int i = 0; i < len; i++) {
				InfoBuyItemBase item = bList[i];
				string productId = item.productId;
				
				// Buy items whose product id is not in data.iapDic leave _itemList and are
				// destroyed. _itemLength is kept in step because layoutUpdate loops on it.
				if (data.iapDic.ContainsKey(productId)) {
					item.show();
				} else {
					_itemList.Remove(item);
					_itemLength = _itemList.Count;
					Destroy(item.gameObject);
					Destroy(item);
				}
			}
		}
		
		// 이벤트 완료하면 EventInfoContentItem 지우기
		if (eItem != null && data.isEventComplete == true) {
			_itemList.Remove(eItem);
			_itemLength = _itemList.Count;
			Destroy(eItem.gameObject);
			Destroy(eItem);

		}
		
		// Layout runs before scrolling so that indexY reflects the removed items.
		layoutUpdate();
		
		// forBuy takes precedence over forMoreApp.
		if (data.forBuy == true) {
			setPurchaseInfo();
		}
		else if (data.forMoreApp == true) {
			setMoreApp();
		}
	}
	
	public void showEnd() {
		_scrollCamera.enabled = true;
	}
	
	public void hide() {
		_scrollCamera.enabled = false;
	}
	#endregion
}
