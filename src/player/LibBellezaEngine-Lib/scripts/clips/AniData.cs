/*
 * Plain timing and slicing parameters for one animation clip, including repeat, scale and the
 * front and back delays.
 */
using UnityEngine;

public class AniData : IAniData
{
	public int repeat;
	public bool reversePos;
	public float scale;
	
	public float beginTime;
	public float endTime;
	public float delayFront;
	public float delayAfter;
	public float sliceStart;
	public float sliceEnd;
	
	public string type;

	public AniData (){}
}
