/*
 * Base for info-list entries. Unity lifecycle callbacks forward to the virtual Initialize, Enable,
 * Disable and Destroy. The container calls initialize, which measures the item's height unless
 * measureSize is false and then notifies the parent through SendMessage("measuredChild"). width
 * and height read the UISprite on this object, and indexY is written by the container's layout.
 * show and hide replay subclass tweens when they are set.
 */
using UnityEngine;
using System.Collections;

public class InfoContentItem : MonoBehaviour {

	public bool measureSize = true;
	
	private UISprite _background;
	private bool _measured = false;
	private float _indexY;
	
	protected IAni _tweenShow;
	protected IAni _tweenHide;

	/// <summary>
	/// Written by the container's layout as the item's scaled top offset, and read when scrolling
	/// to this item.
	/// </summary>
	public float indexY { get { return _indexY; } set { _indexY = value; } }
	public float width { get { return _background.width; } }
	public float height { get { return _background.height; } }
	public bool measured { get { return _measured; } }

	#region - pubilc
	public virtual void Initialize() {
		_background = GetComponent<UISprite>();
	}

	public virtual void Destroy() {}

	public virtual void Enable() {}

	public virtual void Disable() {}
	#endregion
	
	#region - delegate & override
	void Awake() {
		Initialize();
	}

	void OnEnable() {
		Enable();
	}
	
	void OnDisable () {
		Disable();
	}

	void OnDestroy() {
		Destroy();
	}
	#endregion
	
	#region - private
	private IEnumerator coroutineMeasure() {
		// Waits one frame before reading child positions and sizes.
		yield return null;
		
		int length = transform.childCount;
		float maxHeight = 0;
		float childHeight = 0;
		Transform child;
		UIWidget widget;
		for (int i=0;i<length;i++) {
			child = transform.GetChild(i);
			widget = child.GetComponent<UIWidget>();
			
			if (widget != null) {
				// A child's extent is how far its bottom reaches below this item's origin: at y
				// -40 with height 60 it is 100.
				childHeight = - child.localPosition.y + widget.height;
			}
			else {
				childHeight = - child.localPosition.y + getChildHeight(child);
			}
			
			maxHeight = Mathf.Max(maxHeight, childHeight);
		}
		
		float paddingTop = (float)Single<StyleManager>.of.getStyle("info-content-item", StyleProperty.paddingTop);
		float paddingBottom = (float)Single<StyleManager>.of.getStyle("info-content-item", StyleProperty.paddingBottom);
		
		// Paddings from the "info-content-item" style are added and the sum is truncated to an
		// int. With 100, 20 and 30 the background becomes 150.
		_background.height = (int)(maxHeight + paddingTop + paddingBottom);
		
		transform.parent.SendMessage("measuredChild");
	}
	
	private float getChildHeight(Transform child) {
		UIWidget[] sList = child.transform.GetComponentsInChildren<UIWidget>();
		float maxValue = 0;
		float calculated = 0;
		
		for (int i = 0, length = sList.Length; i < length; i++) {
			UIWidget sprite = sList[i];
			
			// Each case gives how far the widget's bottom edge lies below its own parent's origin,
			// based on where the pivot sits on the widget. For example, a Top pivot at y -10 with
			// height 30 gives 40.
			switch(sprite.pivot) {
			case UIWidget.Pivot.BottomLeft :
			case UIWidget.Pivot.Bottom :
			case UIWidget.Pivot.BottomRight :
				calculated = -sprite.transform.localPosition.y;
				break;
			case UIWidget.Pivot.Left :
			case UIWidget.Pivot.Center :
			case UIWidget.Pivot.Right :
				calculated = sprite.height / 2f - sprite.transform.localPosition.y;
				break;
			case UIWidget.Pivot.TopLeft :
			case UIWidget.Pivot.Top :
			case UIWidget.Pivot.TopRight :
				calculated = sprite.height - sprite.transform.localPosition.y;
				break;
			}
			
			maxValue = Mathf.Max(maxValue, calculated);
		}
		return maxValue;
	}
	
	protected virtual void showEnd() {}
	
	protected virtual void hideEnd() {}
	#endregion
	
	#region - public
	public void initialize() {
		// Separate from the Initialize called in Awake; the container calls this after parenting.
		// Without measuring, the item reports to its parent at once, within this call.
		if (measureSize) {
			StartCoroutine("coroutineMeasure");
		}
		else {
			_measured = true;
			transform.parent.SendMessage("measuredChild");
		}
	}
	
	public virtual void show() {
		if (_tweenShow != null) {
			// Restarts the tween from the beginning on every call.
			_tweenShow.gotoAndPlay(0);
		}
	}
	
	public virtual void hide() {
		if (_tweenHide != null) {
			_tweenHide.gotoAndPlay(0);
		}
	}
	#endregion
}
