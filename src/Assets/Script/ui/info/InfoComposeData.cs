/*
 * Options read by InfoContentContainer.show: which product ids to keep, whether to remove the
 * event item, and the initial scroll target.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfoComposeData {
	
	public Dictionary<string, string> iapDic = new Dictionary<string, string>();
	public bool isEventComplete = false;
	public bool forBuy = false;
	public bool forMoreApp = false;
	
	public InfoComposeData() {
		
	}
}
