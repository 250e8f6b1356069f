/*
 * Drives one body bone animation, a set of facial bone animations and one effect bone animation as
 * a timed sequence. play queues the body clips by crossfade, builds a list of facial steps and
 * starts coroutineFacial, which plays each facial, waits its duration and then runs its callback.
 * coroutineEffect runs the effect steps alongside. User triggers on the body whose tag has a
 * facial prefix also switch the facials. boneBody must be assigned before play or Destroy, since
 * both use it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using SmoothMoves;

public class BoneAnimationPlayer : MonoBehaviour
{
	private BoneAnimation _boneBody;
	public BoneAnimation boneBody
	{
		set
		{
			_boneBody = value;
			// Each assignment registers the trigger handler on the new body, but Destroy
			// unregisters it only from the body held at that moment.
			_boneBody.RegisterUserTriggerDelegate( userTriggerHandler );
		}
	}

	private BoneAnimation _boneEffect;
	public BoneAnimation boneEffect
	{
		set
		{
			_boneEffect = value;
		}
	}

	private List<SmoothMoves.BoneAnimation> _boneFacials;
	public List<BoneAnimation> boneFacials
	{
		set
		{
			_boneFacials = value;
		}
	}
	
	private int _facialIndex;
	private Listener<bool> _idleHandler;
	private List<BoneFacialProperty> _facialList;
	private List<BoneEffectProperty> _effectList;

	public virtual void Initialize(){}
	public virtual void Destroy()
	{
		_boneBody.UnregisterUserTriggerDelegate( userTriggerHandler );

		_boneBody = null;
		_boneEffect = null;
		_boneFacials = null;
	}

	void Awake()
	{
	}

	void OnDestroy()
	{
		Destroy();
	}

	IEnumerator coroutineFacial()
	{
		while ( true )
		{
			if ( _facialList.Count > _facialIndex )
			{
				BoneFacialProperty facialProp = _facialList[_facialIndex];
				string facialName = facialProp.facialName;
				if ( facialName != null )
				{
					playFacial( facialName );
				}

				// Only the last step can carry isIdle, so the idle handler receives true as that
				// final step starts, before its wait.
				if ( facialProp.isIdle == true && _idleHandler != null )
				{
					_idleHandler( true );
				}

				_facialIndex++;

				yield return new WaitForSeconds( facialProp.duration );

				if ( facialProp.onComplete != null )
				{
					facialProp.onComplete();
				}
			}
			else
			{
				_facialList = null;
				StopCoroutine( "coroutineFacial" );
				break;
			}
		}
	}
	void playFacial( string animationName )
	{
		foreach ( BoneAnimation ba in _boneFacials )
		{
			ba.Play( animationName );
		}
	}
	
	void userTriggerHandler( UserTriggerEvent trigger )
	{
		// A tag such as facial-Smile splits into facial and Smile, and Smile is then played on
		// every facial animation.
		if ( trigger.tag != null && trigger.tag != string.Empty )
		{
			string[] split = trigger.tag.Split('-');
			if ( split[0] == "facial" )
			{
				playFacial( split[1] );
			}
		}
	}

	IEnumerator coroutineEffect()
	{
		int length = _effectList.Count;
		for ( int i=0; i<length; i++ )
		{
			BoneEffectProperty effect = _effectList[i];
			// A zero delay plays the effect at once, without yielding first.
			if ( effect.delay != 0 )
			{
				yield return new WaitForSeconds( effect.delay );
			}
			_boneEffect.transform.localPosition = effect.position;
			_boneEffect.transform.localScale = effect.scale;
			_boneEffect.Play( effect.name );
			yield return new WaitForSeconds( effect.duration );
			// After its duration each effect returns to the Idle clip, before the next step's
			// delay begins.
			_boneEffect.Play( "Idle" );
		}
		_effectList = null;
	}

	public void play( List<BoneAnimationProperty> aniList,  List<BoneEffectProperty> effectList = null, Listener<bool> idleHandler = null )
	{
		if ( aniList == null )
		{
			return;
		}

		_idleHandler = idleHandler;
		if ( _idleHandler != null )
		{
			_idleHandler( false );
		}

		// Stopping by name halts only coroutines that were started by name, which is why both
		// coroutines are started with strings below. A new play cancels any sequence that is still
		// running.
		StopCoroutine( "coroutineFacial" );
		StopCoroutine( "coroutineEffect" );
		
		_facialList = new List<BoneFacialProperty>();
		int length = aniList.Count;
		for ( int i=0; i<length; i++ )
		{
			BoneAnimationProperty property = aniList[i];
			float crossFadeTime = property.bodyCrossFadeTime;
			float aniTime = -1;
			string bodyName = property.bodyName;
			if ( bodyName != null )
			{
				aniTime = BoneAnimationUtil.getAnimationTime( _boneBody, property.bodyName );
				// The first clip crossfades immediately and later clips queue behind it, so the
				// body plays aniList in order.
				if ( i == 0 )
				{
					_boneBody.CrossFade( bodyName, crossFadeTime );
				}
				else
				{
					_boneBody.CrossFadeQueued( bodyName, crossFadeTime );
				}
			}

			BoneFacialProperty fProp = new BoneFacialProperty();
			fProp.facialName = property.facialName;
			// A facialDuration of 0 means the facial lasts as long as this step's body clip. For
			// example, a source length of 30 at 15 fps gives 2. With no body name, aniTime stays
			// -1.
			fProp.duration = property.facialDuration == 0 ? aniTime : property.facialDuration;
			fProp.onComplete = property.onComplete;

			// isIdle is honoured only on the final entry.
			if ( i == length-1 && property.isIdle == true )
			{
				fProp.isIdle = true;
			}
			
			_facialList.Add( fProp );
		}

		// The facial list has one entry per aniList item, so an empty aniList starts no facial
		// coroutine.
		if ( _facialList.Count > 0 )
		{
			_facialIndex = 0;
			StartCoroutine( "coroutineFacial" );
		}

		_effectList = effectList;
		if ( _effectList != null && _effectList.Count > 0 )
		{
			StartCoroutine( "coroutineEffect" );
		}
	}
}
