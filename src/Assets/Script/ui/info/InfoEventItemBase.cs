/*
 * Marker type; InfoContentContainer.show finds it and removes it once the event is complete.
 */
using UnityEngine;

public class InfoEventItemBase : InfoContentItem {
	
	public InfoEventItemBase() {
		
	}
	
}
