/*
 * Waits a delay in a coroutine, calls the listener, and returns itself to AlarmManager when
 * autoDispose is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AlarmObject : MonoBehaviour{
	private float _delayTime;
	private Listener _listener;
	private bool _initialized;
	private bool _autoDispose;
	
	public AlarmObject(){
	}

//private method

	IEnumerator updator(){
		// WaitForSeconds uses scaled time, so a timeScale of 0 holds the alarm.
		yield return new WaitForSeconds(_delayTime);
		
		_listener();
		
		if(_autoDispose){
			dispose();
		}
	}

//public method
	/// <summary>
	/// Initialize the specified listener, time and autoDispose.
	/// </summary>
	public void initialize(Listener listener,float time, bool autoDispose = true){
		_listener = listener;
		_delayTime = time;
		_autoDispose = autoDispose;

		// Stopping first means that calling initialize again restarts the wait rather than running
		// two waits.
		StopCoroutine("updator");
		StartCoroutine("updator");
	}

	/// <summary>
	/// stop(false) halts the wait but keeps the object and its listener out of the pool.
	/// </summary>
	public void stop(bool dispose = true){
		if(dispose){
			this.dispose();
		}else{
			StopCoroutine("updator");
		}
	}

	public void dispose(){
		StopCoroutine("updator");
		_listener = null;
		
		AlarmManager.of.returnAlarmObject(this);
	}
}
