/*
 * Plays the "tap_balloon" tween on the child "balloon_vehicle" each time TAP_VEHICLE fires. The
 * handler is subscribed in Awake and unsubscribed in OnDestroy.
 */
using UnityEngine;

public class Balloon : MonoBehaviour
{
	public Balloon()
	{
	}

	void Awake()
	{
		Initialize ();
	}

	void OnDestroy()
	{
		Destroy ();
	}

	void Initialize()
	{
		TEvent<VehicleEvent>.add (VehicleEvent.TAP_VEHICLE, tapHandler);
	}

	void Destroy()
	{
		TEvent<VehicleEvent>.remove (VehicleEvent.TAP_VEHICLE, tapHandler);
	}

	public void tapHandler()
	{
		TweenController tweenCont = transform.FindChild ("balloon_vehicle").GetComponent<TweenController> ();
		tweenCont.play ("tap_balloon", null, 1.0f);
	}

	public void end ()
	{
		Debug.Log ("end");
	}
}
