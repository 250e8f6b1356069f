/*
 * Each time the object is enabled, it waits one frame, picks a random start index, and gives every
 * LoadingHandler a consecutive index that wraps around. Example: with 3 handlers and a start of 2,
 * they play 2, 0 and 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Loading : MonoBehaviour {
	public List<LoadingHandler> handlerList;
	
	public Loading(){
	}
	
	public virtual void Initialize(){
	}
	
	public virtual void Destroy(){
	}
	
	public virtual void Enable(){
		// The coroutine is started by name; stop has to be called separately to halt the handlers.
		StartCoroutine("coroutinePlay");
	}
	
	public virtual void Disable(){
	}
	
//system
	private void Awake(){
		Initialize();
	}
	
	private void OnEnable(){
		Enable();
	}
	
	private void OnDisable(){
		Disable();
	}
	
	private void OnDestroy(){
		Destroy();
	}

//delegate
	IEnumerator coroutinePlay(){

		yield return 0;

		int index = UnityEngine.Random.Range(0,handlerList.Count);
		int length = handlerList.Count;
		for(int i = 0;i < length;i++){
			handlerList[i].play(index);
			index++;

			if(index == length){
				index = 0;
			}
		}
	}

//-public method
	public void stop(){
		int length = handlerList.Count; for(int i = 0;i < length;i++){handlerList[i].stop();}
	}
}
