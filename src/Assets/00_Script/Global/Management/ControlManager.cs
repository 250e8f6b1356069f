using UnityEngine;
using System.Collections;

public class ControlManager : SingleObject<ControlManager>
{
	// [상하좌우 스와이프]
	// 해당 스와이프 방향의 Beigin에서 End를 TouchData로 변환시켜 해당 터치 데이타에 대한 행동을 한다.

	// [탭]
	// ( 탭 판정 기준 시간 + 0.1 ) 만큼 해당 위치에서 손가락을 떼어내지 않아야 하며 떼어내는 행동이 탭 체크의 종요한 기준이 된다.

	// [드래그 & 드롭]
	// 기준시간 이상 손가락을 떼어내지 않으면 해당 시간 순간 판정으로 Move로 등록 되며 터치로 발생되는 Move와 별개로 진행 된다. 터치의 개념에서는 End가 발생되지 않는 점을 유의한다.
	private bool			_tapDownCheck;
	private bool			_tapActivate;
	private float			_tapDownTime;
	private float			_threshold	= 0.2f;
	private AlarmObject		_disableAlarm;
	public bool				enable		= true;
	private string			_coroutineName	= "coroutineTapDownCheck";
	private TouchData		_currentTouchData;

	/// <summary>
	/// Only Begin is subscribed here. End is added per touch and Move only after a hold.
	/// </summary>
	public virtual	void	Initialize( float threshold )
	{
		_threshold		= threshold;
		TouchEvent.addBegin( touchBeginHandler );
	}

	public virtual	void	Destroy()
	{
		StopCoroutine( _coroutineName );
		TouchEvent.removeBegin( touchBeginHandler );
		TouchEvent.removeMove( touchMoveHandler );
		TouchEvent.removeEnd( touchEndHandler );
	}

	void	Awake()	{}
	
	void	OnDestroy()
	{
		Destroy();
	}

	/// <summary>
	/// A hold longer than _threshold turns the touch into a drag. Example: threshold 0.2 at 24 fps
	/// (about 0.042 s a frame) activates on the 5th frame.
	/// </summary>
	private IEnumerator	coroutineTapDownCheck()
	{
		while( true )
		{
			if( _tapDownCheck )
			{
				_tapDownTime		+= Time.deltaTime;
				if( _tapDownTime > _threshold )
				{
					_tapActivate	= true;
					_tapDownCheck	= false;
					_tapDownTime	= 0;
					TouchEvent.addMove( touchMoveHandler );
					TEvent<TapPhase, TouchData>.execute( TapPhase.DOWN_ACTIVATE, _currentTouchData );
				}
			}
			yield return null;
		}
	}

	// ------------------------------------------------------------------------
	// touch event. ( on )
	// ------------------------------------------------------------------------
	private void		touchBeginHandler( TouchData data )
	{
		if( enable )
		{
			_tapActivate		= false;
			_tapDownCheck		= true;
			_tapDownTime		= 0;
			_currentTouchData	= data;
			TEvent<TapPhase, TouchData>.execute( TapPhase.BEGIN, _currentTouchData );
			
			TouchEvent.addEnd( touchEndHandler );
			
			// Restarting by name keeps a single timer running; _coroutineName must equal the
			// method name.
			StopCoroutine( _coroutineName );
			StartCoroutine( _coroutineName );
		}
	}

	private void		touchMoveHandler( TouchData data )
	{
		if( enable )
		{
			_currentTouchData	= data;
			TEvent<TapPhase, TouchData>.execute( TapPhase.MOVE, _currentTouchData );
		}
	}

	private void		touchEndHandler( TouchData data )
	{
		if( enable )
		{
			StopCoroutine( _coroutineName );
			_tapDownCheck	= false;
			_tapDownTime	= 0;
			TouchEvent.removeEnd( touchEndHandler );
			TouchEvent.removeMove( touchMoveHandler );

			// An activated hold ends as DOWN_DEACTIVATE; anything shorter ends as END.
			if( _tapActivate )
			{
				_tapActivate	= false;
				TEvent<TapPhase, TouchData>.execute( TapPhase.DOWN_DEACTIVATE, data );
			}
			else
			{
				TEvent<TapPhase, TouchData>.execute( TapPhase.END, data );
			}
		}
	}

	private void	disableEndHandler()
	{
		enable	= true;
		disableStop();
	}

	// 특정 시간을 지정하여 컨트롤러 드랍시키기.
	public void disalbeTime( float time )
	{
		// Stops any earlier alarm so it cannot re-enable input before the new time is up.
		disableStop();
		enable			= false;
		_disableAlarm	= Alarm.start( disableEndHandler, time, false );
	}

	// 가능한 안쓰지만 상황 종료시 컨트롤러 다이얼 강제 종료시키기.
	public void disableStop()
	{
		if( _disableAlarm != null )
		{
			_disableAlarm.stop( true );
			_disableAlarm	= null;
		}
	}
}
