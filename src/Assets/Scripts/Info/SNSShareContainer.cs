/*
 * Destroys the Share child on Awake, then repositions the grid one frame after each enable;
 * Object.Destroy is deferred, so after that frame the removed button no longer takes a slot.
 */
using UnityEngine;
using System.Collections;

public class SNSShareContainer:MonoBehaviour{
	public SNSShareContainer(){
	}
	
	public virtual void Initialize(){
		GameObject shareBtn = transform.FindChild("Share").gameObject;
		Destroy(shareBtn);
	}
	
//system
	private void Awake(){
		Initialize();
	}
	
	private void OnEnable(){
		StartCoroutine("coroutineUpdateLayout");
	}

	IEnumerator coroutineUpdateLayout(){
		yield return 0;

		var grid = GetComponent<UIGrid>();
		grid.enabled = true;

		grid.Reposition();
	}
}
