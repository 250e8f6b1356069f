/*
 * Describes one step of a BoneAnimationPlayer sequence: an optional body clip with its crossfade
 * time, an optional facial clip with its duration, a completion callback and an idle flag. Each
 * constructor fills only some of these fields, and the rest keep their defaults of null, zero or
 * false.
 */
using UnityEngine;

public class BoneAnimationProperty
{
	/// <summary>
	/// Read only on the last step of a list passed to play.
	/// </summary>
	public bool isIdle;
	public float bodyCrossFadeTime;
	/// <summary>
	/// Zero makes the facial last as long as the body clip; see BoneAnimationPlayer.play.
	/// </summary>
	public float facialDuration;
	public string facialName;
	public string bodyName;
	public Listener onComplete;

	public BoneAnimationProperty(){}
	public BoneAnimationProperty( string facialName ){ this.facialName = facialName; }
	public BoneAnimationProperty( string bodyName, bool isTagFacial, Listener onComplete = null ){ this.bodyName = bodyName; this.onComplete = onComplete; }
	public BoneAnimationProperty( string facialName, float facialDuration ){ this.facialName = facialName; this.facialDuration = facialDuration; }
	public BoneAnimationProperty( string facialName, float facialDuration, Listener onComplete ){ this.facialName = facialName; this.facialDuration = facialDuration; this.onComplete = onComplete; }
	public BoneAnimationProperty( string facialName, string bodyName ){ this.facialName = facialName; this.bodyName = bodyName; }
	public BoneAnimationProperty( string facialName, string bodyName, float bodyCrossFadeTime ){ this.facialName = facialName; this.bodyName = bodyName; this.bodyCrossFadeTime = bodyCrossFadeTime; }
	public BoneAnimationProperty( string facialName, string bodyName, float bodyCrossFadeTime, float facialDuration ){ this.facialName = facialName; this.bodyName = bodyName; this.bodyCrossFadeTime = bodyCrossFadeTime; this.facialDuration = facialDuration; }
	public BoneAnimationProperty( string facialName, string bodyName, float bodyCrossFadeTime, float facialDuration, Listener onComplete ){ this.facialName = facialName; this.bodyName = bodyName; this.bodyCrossFadeTime = bodyCrossFadeTime; this.facialDuration = facialDuration; this.onComplete = onComplete; }
}
