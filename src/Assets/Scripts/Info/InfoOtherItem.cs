/*
 * Opens a link to another app; the button's string param is an index into linkAmazon or
 * linkAndroid, chosen by the AndroidManager flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfoOtherItem:InfoContentItem{
	public List<string> linkAndroid;
	public List<string> linkAmazon;
	public List<string> linkIOS;
	public List<string> linkWeb;

	public InfoOtherItem(){
	}

	public override void Initialize(){
		base.Initialize();
		ButtonEventHandler<string>.regist("info_other_app",new Listener<string>(buttonHandler));
	}
	
	public void buttonHandler(string indexStr){
		// int.Parse throws on text that is not a number, and the index must be inside the chosen
		// list.
		int index = int.Parse(indexStr);

		string url = string.Empty;
		if(SingleObject<AndroidManager>.of.isAmazon){
			url = linkAmazon[index];
		}else{
			url = linkAndroid[index];
		}

		// An empty entry in the list means no link is opened.
		if(url != string.Empty){
			SystemUtil.openURL(url);
		}
	}
}
