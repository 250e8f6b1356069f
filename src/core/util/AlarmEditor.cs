using System;
using System.Collections.Generic;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class AlarmEditor:SingleObject<AlarmEditor>{
	private class Target{
		public System.Delegate method;
		public float destTime;
	}

	public AlarmEditor(){
	}

	private static List<Target> _removeList = new List<Target>();
	private static List<Target> _list = new List<Target>();
	private static bool _addedUpdate = false;

	static void updateInEditor(){
		foreach(Target target in _list){
			if(target.destTime < Time.realtimeSinceStartup){
				((Listener)target.method)();

				_removeList.Add(target);
			}
		}

		foreach(Target target in _removeList){
			_list.Remove(target);
		}
		_removeList.Clear();

		if(_list.Count == 0){
			_addedUpdate = false;
		}
	}
}
