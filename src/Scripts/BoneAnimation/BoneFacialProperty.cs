/*
 * One entry in BoneAnimationPlayer's facial queue, built from a BoneAnimationProperty with its
 * duration already resolved.
 */
using UnityEngine;

public class BoneFacialProperty
{
	public float duration;
	public string facialName;
	public Listener onComplete;
	public bool isIdle;

	public BoneFacialProperty(){}
	public BoneFacialProperty( string facialName, float duration )
	{
		this.facialName = facialName;
		this.duration = duration;
	}
}
