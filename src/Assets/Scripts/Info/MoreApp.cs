/*
 * A MonoBehaviour whose methods are all empty, so it has no behavior.
 */
using UnityEngine;

public class MoreApp : MonoBehaviour {
	public MoreApp(){
	}
	
	public virtual void Initialize(){
	}
	
	public virtual void Destroy(){
	}
	
//system
	private void Awake(){
	}
	
	private void OnEnable(){
	}
	
	private void OnDisable(){
	}
	
	private void OnDestroy(){
	}
}
