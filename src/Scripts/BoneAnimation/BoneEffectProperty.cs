/*
 * One timed effect step for BoneAnimationPlayer: wait delay seconds, position and scale the effect
 * object, play the named clip for duration seconds, then return the object to Idle.
 */
using UnityEngine;

public class BoneEffectProperty
{
	public float delay;
	public float duration;
	public string name;
	/// <summary>
	/// These defaults apply when the shorter constructors are used.
	/// </summary>
	public Vector3 position = new Vector3( 0, 0, -10 );
	public Vector3 scale = Vector3.one;

	public BoneEffectProperty( float delay, float duration, string name )
	{
		this.delay = delay;
		this.duration = duration;
		this.name = name;
	}

	public BoneEffectProperty( float delay, float duration, string name, Vector3 position )
	{
		this.delay = delay;
		this.duration = duration;
		this.name = name;
		this.position = position;
	}

	public BoneEffectProperty( float delay, float duration, string name, Vector3 position, Vector3 scale )
	{
		this.delay = delay;
		this.duration = duration;
		this.name = name;
		this.position = position;
		this.scale = scale;
	}
}
