using System.Collections.Generic;
using UnityEngine;

/*----------------------------------------------------
* AniTicker
* The frame clock of the playing tweens: each frame it hands them the frame's time.
* Lives on the DataObject.
*---------------------------------------------------*/
public class AniTicker : MonoBehaviour, ITimer
{
	private static AniTicker _instance;

	private List<TimerListener> _listeners = new List<TimerListener>();
	private float _time;

	public static AniTicker of
	{
		get
		{
			if(_instance == null) _instance = DataObject.of.add<AniTicker>();
			return _instance;
		}
	}

	public float time
	{
		get { return _time; }
		set { _time = value; }
	}

	public void start()
	{
		enabled = true;
	}

	public void stop()
	{
		enabled = false;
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
		_time += Time.deltaTime;
		foreach(TimerListener listener in _listeners.ToArray()) listener(Time.deltaTime);
	}
}
