/*
 * Lazily created pool of AlarmObject components: getAlarmObject re-enables and hands out the
 * oldest returned object, or adds a new component to DataObject's GameObject when the pool is
 * empty.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アラーム管理クラス
/// </summary>
public class AlarmManager {

	private static AlarmManager _instance = null;
	public static AlarmManager of{
		get{
			if(_instance == null) _instance = new AlarmManager();
			return _instance;
		}
	}

	List<AlarmObject> _list = new List<AlarmObject>();

	/// <summary>
	/// Counts objects taken from the pool instead of newly created.
	/// </summary>
	int reuseCount = 0;

	public AlarmObject getAlarmObject(){

		AlarmObject obj;
		
		if(_list.Count > 0){
			obj = _list[0];
			obj.enabled = true;
			_list.RemoveAt(0);
			reuseCount ++;
		}else{
			obj = DataObject.of.gameObject.AddComponent<AlarmObject>();
		}
		return obj;
	}

	public void returnAlarmObject(AlarmObject alarmObject){

		_list.Add(alarmObject);
	}
}
