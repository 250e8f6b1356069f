/*
 * Drives one background rider that orbits the world by rotating its parent container back and
 * forth between two z angles. moveRange must be assigned before initialize, which reads both
 * bounds to pick the start angle and the destination. play then schedules start after a random
 * delay, and start launches the per-frame rotation coroutine. Tapping speeds the rider up and
 * makes the coroutine broadcast its angle until an animation trigger tagged end restores normal
 * speed; bicycle riders also switch a light with the day state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmoothMoves;

public class NPCWorld : NPC
{
	List<float> _moveRange;
	
	NPCType _npcType;
	
	/// <summary>
	/// The rider rests 2000 units out along the container's y axis, so rotating the container
	/// carries it along an arc; hidden riders sit at the origin instead.
	/// </summary>
	Vector3 _defaultPos = new Vector3(0, 2000, -15);
	
	bool _playLeft;
	
	Vector3 _angle;
	float _speed;
	float _destination;
	
	AlarmObject _alarm;
	
	bool _isLeft;
	
	IAni _tween;
	
	bool _startedTapAni;
	
	public NPCType npcType
	{
		get
		{
			return _npcType;
		}
		set
		{
			_npcType = value;
		}
	}
	
	/// <summary>
	/// Positive x scale faces one way and negative the other; the coroutine sets this at each turn,
	/// and it also resets the facial object's depth.
	/// </summary>
	public bool playLeft
	{
		set
		{
			_playLeft = value;
			
			Vector3 scale;
			
			if(value)
			{
				scale = new Vector3(0.9f, 0.9f, 1);
			}
			else
			{
				scale = new Vector3(-0.9f, 0.9f, 1);
			}
			
			transform.localScale = scale;
			
			_facial.transform.localPosition = new Vector3(0, 0, -10);
		}
	}
	
	public List<float> moveRange
	{
		set
		{
			_moveRange = value;
		}
	}
	
	public override void Initialize ()
	{
		base.Initialize ();
		
		transform.localPosition = Vector3.zero;
		
		TEvent<BackgroundEvent>.add(BackgroundEvent.NEXT, dayStateChanged);
		TEvent<GameEvent>.add(GameEvent.START_GAME, startGame);
		TEvent<GameEvent>.add(GameEvent.START_GAME_END, startGameEnd);
		TEvent<NPCEvent>.add(NPCEvent.STOP_ANI, stopAni);
	}
	
	public override void Destroy()
	{
		base.Destroy();
		
		TEvent<BackgroundEvent>.remove(BackgroundEvent.NEXT, dayStateChanged);
		TEvent<GameEvent>.remove(GameEvent.START_GAME, startGame);
		TEvent<GameEvent>.remove(GameEvent.START_GAME_END, startGameEnd);
		TEvent<NPCEvent>.remove(NPCEvent.STOP_ANI, stopAni);
	}
	
	void startGame()
	{
	}
	
	void startGameEnd()
	{
		turnOffLight();
	}
	
	IEnumerator coroutineToDestination()
	{
		while(true)
		{
			if(_playLeft)
			{
				_angle.z += _speed * Time.deltaTime;
				
				// Passing the destination reverses direction. At speed 8.5, a rider sweeping from
				// 232 to 338 takes about 12.5 seconds per leg.
				if(_angle.z > _destination)
				{
					_destination = _moveRange[0];
					playLeft = false;
				}
			}
			else
			{
				_angle.z -= _speed * Time.deltaTime;
				
				if(_angle.z < _destination)
				{
					_destination = _moveRange[1];
					playLeft = true;
				}
			}
			
			transform.parent.localEulerAngles = _angle;
			
			if(_startedTapAni)
			{
				// While a tap animation runs, the current angle is sent every frame.
				TEvent<NPCEvent, float>.execute(NPCEvent.TAP_ANI_PLAY, _angle.z);
			}
			
			yield return null;
		}
	}
	
	void changeAnimation()
	{
		switch(_npcType)
		{
		case NPCType.Bicycle:
			_speed = 8.5f;
			_boneAni.Play("Bicycle_Run");
			_boneFacial.Play("Smile2");
			break;
		
		case NPCType.Skateboard:
			_speed = 7.0f;
			_boneAni.Play("Skateboard_Run");
			_boneFacial.Play("Laugh");
			break;
		}
	}
	
	void start()
	{
		_alarm = null;
		
		GetComponent<Animation>().enabled = true;
		transform.localPosition = _defaultPos;
		
		GetComponent<BoxCollider>().enabled = true;
		
		// Stopping first keeps a single copy of the coroutine running when start is reached again
		// through show.
		StopCoroutine("coroutineToDestination");
		StartCoroutine("coroutineToDestination");
	}
	
	void dayStateChanged()
	{
		if(_npcType == NPCType.Bicycle)
		{
			if(Scene2_InGameManager.dayState < DayState.Night3)
			{
				turnOffLight();
			}
			else
			{
				if(_light == null)
				{
					turnOnLight(new Vector3(-53, 35));
				}
			}
		}
	}
	
	void stopAni()
	{
		_startedTapAni = false;
	}
	
	protected override void bodyUserTriggerHandler(UserTriggerEvent data)
	{
		// The end trigger of a tap clip returns the rider to its normal speed and clips.
		if(data.tag == "end")
		{
			_startedTapAni = false;
			
			changeAnimation();
		}
	}
	
	public void initialize()
	{
		transform.localPosition = Vector3.zero;
		
		playLeft = Random.Range(0f, 1f) > 0.5f;
		
		if(_playLeft)
		{
			_destination = _moveRange[1];
			_angle = new Vector3(0, 0, _moveRange[0]);
		}
		else
		{
			_destination = _moveRange[0];
			_angle = new Vector3(0, 0, _moveRange[1]);
		}
		
		transform.parent.localEulerAngles = _angle;
		
		// Sets the speed and the run clips half a second later; until then _speed is zero unless
		// tapped has run, so the coroutine does not move the rider.
		Alarm.start(changeAnimation, 0.5f, true);
	}
	
	public void play()
	{
		_alarm = Alarm.start(start, Random.Range(0, 7f), false);
	}
	
	public void show()
	{
		// A pending delayed start is rescheduled with a fresh random delay of 0 to 7 seconds. Once
		// start has run it clears _alarm, so the rider restarts at once.
		if(_alarm != null)
		{
			_alarm.stop(true);
			_alarm = null;
			_alarm = Alarm.start(start, Random.Range(0, 7f), false);
		}
		else
		{
			start();
		}
		
		playLeft = _playLeft;
		
		Vector3 pos = transform.localPosition;
		// Restores the resting height in case a smooth hide left the rider at 1895.
		pos.y = _defaultPos.y;
		transform.localPosition = pos;
	}
	
	public void hide(bool useSmooth)
	{
		if(_alarm != null)
		{
			_alarm.stop(false);
		}
		
		if(useSmooth)
		{
			float targetPosY = 1895;
			if(_tween == null)
			{
				// The tween is created once and replayed from its start on later hides; over 0.2
				// seconds it shrinks the rider to zero scale while moving y to 1895.
				_tween = XTween.to(gameObject, new Dictionary<TD, float>() { {TD.y, targetPosY}, {TD.scaleX, 0}, {TD.scaleY, 0} }, 0.2f, Quad.easeOut);
				_tween.onComplete = new StateListener(hideComplete);
			}
			
			_tween.gotoAndPlay(0);
		}
		else
		{
			hideComplete();
		}
	}
	
	void hideComplete()
	{
		GetComponent<Animation>().enabled = false;
		transform.localPosition = Vector3.zero;
		
		StopCoroutine("coroutineToDestination");
	}
	
	public void tapped()
	{
		_startedTapAni = true;
		
		if(_npcType == NPCType.Bicycle)
		{
			_speed = 12;
			
			_boneAni.Play("Bicycle_Run_Faster");
			_boneFacial.Play("Laugh");
		}
		else
		{
			_speed = 10;
			
			_boneAni.Play("Skateboard_Run_faster");
			_boneFacial.Play("Laugh");
		}
	}
}
