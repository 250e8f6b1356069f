using System.Collections.Generic;
using UnityEngine;

/*----------------------------------------------------
* AniTicker
* The frame clock of the playing tweens: each frame it hands them the frame's time.
* Lives on the DataObject.
*---------------------------------------------------*/
public class AniTicker : MonoBehaviour
{
	private static AniTicker _instance;

	private List<TimerListener> _listeners = new List<TimerListener>();

	public static AniTicker of
	{
		get
		{
			if(_instance == null) _instance = DataObject.of.add<AniTicker>();
			return _instance;
		}
	}

	public void addTimer(TimerListener listener)
	{
		if(!_listeners.Contains(listener)) _listeners.Add(listener);
	}

	public void removeTimer(TimerListener listener)
	{
		_listeners.Remove(listener);
	}

	void Update()
	{
		foreach(TimerListener listener in _listeners.ToArray()) listener(Time.deltaTime);
	}
}
