/*
 * Applies a named style to this object once, in Awake. For each listed property it reads the value
 * for styleClassName from StyleManager and applies it. Only background and font colors are
 * applied; the other cases do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class StyleHandler:MonoBehaviour{
	public string styleClassName;
	public List<StyleProperty> stylePropertyList;
	
	public StyleHandler(){
	}
	
	public virtual void Initialize(){
		adjustStyle();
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

//private method
	void adjustStyle(){
		int length = stylePropertyList.Count;
		for(int i=0;i<length;i++){
			switch(stylePropertyList[i]){
				case StyleProperty.backgroundColor:
					// The cast requires getStyle to return a Color for these two properties; any
					// other type throws.
					setBackgroundColor((Color)Single<StyleManager>.of.getStyle(styleClassName,stylePropertyList[i]));
				break;
				case StyleProperty.fontColor:
					setFontColor((Color)Single<StyleManager>.of.getStyle(styleClassName,stylePropertyList[i]));
				break;
				case StyleProperty.fontSize:
				break;
				case StyleProperty.paddingBottom:
				break;
				case StyleProperty.paddingTop:
				break;
			}
		}

		// The styling runs a single time, so the component disables itself when done.
		this.enabled = false;
	}

	void setFontColor(Color color){
		var label = GetComponent<UILabel>();
		if(label != null){
			label.color = color;
		}

		// A label and an input on the same object can both take the color; if neither exists,
		// nothing changes.
		var input = GetComponent<UIInput>();
		if(input != null){
			input.activeTextColor = color;
		}
	}
	void setBackgroundColor(Color color){
		var sprite = GetComponent<UISprite>();
		if(sprite != null){
			sprite.color = color;
		}
	}
}
