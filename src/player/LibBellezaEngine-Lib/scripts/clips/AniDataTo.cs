/*
 * Adds to AniData a duration, an easing name and its parameters, and the start and end display
 * states.
 */
using UnityEngine;

public class AniDataTo : AniData
{
	public float duration;
	public float power;
	public float period;
	
	public string ease;
	public string inOut;
	
	public DisplayObjectParameter start;
	public DisplayObjectParameter end;

	public AniDataTo (){}
}
