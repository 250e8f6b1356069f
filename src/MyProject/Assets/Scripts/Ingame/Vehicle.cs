/*
 * Controls the player's vehicle, a singleton that changes containers during the intro and runs the
 * balloon ride and random world events. startBalloon raises, enlarges and tilts the vehicle, then
 * hands off to an idle swing that ping-pongs between two prebuilt rotation tweens. Taps replace
 * that swing with a damped shake that returns to it, and balloonStartLanding brings the vehicle
 * back down. eventStart picks either a ball event or a multi-step UFO sequence, which eventUFO
 * advances through _eventStep on each callback. Tweens are stopped and nulled through the
 * initialize*Tween helpers before being replaced.
 */
using UnityEngine;
using System.Collections.Generic;

public class Vehicle : MonoBehaviour
{
	/// <summary>
	/// Holds "balloon" from startBalloon until balloonLandingComplete sets it back to "none".
	/// </summary>
	public static string currentVehicle = "none";
	public GameObject balloon;

	/// <summary>
	/// Set in Initialize, so instance is null until a Vehicle has run Awake, and the most recently
	/// awakened one wins.
	/// </summary>
	private static Vehicle _instance;
	/// <summary>
	/// Resting local position inside "Container Game"; landing, reset and moveToBalloonTapEnd
	/// return to it.
	/// </summary>
	private Vector3 _defaultPos = new Vector3( 683, -255 );
	private IAni _tween;
	private IAni _tweenIdle;
	/// <summary>
	/// _isLeft keeps the side chosen in startBalloon. _isRotateLeft tracks the current swing
	/// direction; balloonRotateLeft/Right set it and shakeBalloon flips it.
	/// </summary>
	private bool _isLeft = false;
	private bool _isRotateLeft = false;
	/// <summary>
	/// Prebuilt swing tweens that rotate between plus and minus balloonRotateDegree in opposite
	/// directions, each chaining to the other on completion.
	/// </summary>
	private IAni _tw0;
	private IAni _tw1;
	private IAni _twBalloon;
	/// <summary>
	/// Index of the next eventUFO case; eventStart resets it to 0.
	/// </summary>
	private int _eventStep = 0;
	/// <summary>
	/// Kept so reset can cancel the pending BALLOON_END alarm.
	/// </summary>
	private AlarmObject _alarmEnd;

	public static Vehicle instance { get { return _instance; } }

	public Vehicle()
	{
	}

	public virtual void Initialize()
	{
		_instance = this;
		balloon.SetActive (false);
		setDefault ();

		TEvent<StartEvent>.add (StartEvent.START_GAME_MOVE_TO_END, startGameMoveToEnd);
		TEvent<StartEvent>.add (StartEvent.START_GAME_ALL_ANIMATION_END, startGameAllAnimationEnd);

		TEvent<VehicleEvent, bool>.add (VehicleEvent.BALLOON_START, startBalloon);
		TEvent<VehicleEvent>.add (VehicleEvent.BALLOON_LANDING_START, balloonStartLanding);
		TEvent<VehicleEvent>.add (VehicleEvent.TAP_VEHICLE, shakeBalloon);

		TEvent<VehicleEvent>.add (VehicleEvent.EVENT_START, eventStart);
		TEvent<GameEvent>.add (GameEvent.INTRO_SKIP, skipIntro);
	}

	public virtual void Destroy()
	{
		setDefault ();

		TEvent<StartEvent>.remove (StartEvent.START_GAME_MOVE_TO_END, startGameMoveToEnd);
		TEvent<StartEvent>.remove (StartEvent.START_GAME_ALL_ANIMATION_END, startGameAllAnimationEnd);

		TEvent<VehicleEvent, bool>.remove (VehicleEvent.BALLOON_START, startBalloon);
		TEvent<VehicleEvent>.remove (VehicleEvent.BALLOON_LANDING_START, balloonStartLanding);
		TEvent<VehicleEvent>.remove (VehicleEvent.TAP_VEHICLE, shakeBalloon);
		TEvent<VehicleEvent>.remove (VehicleEvent.EVENT_START, eventStart);
		TEvent<GameEvent>.remove (GameEvent.INTRO_SKIP, skipIntro);
	}

	void Awake()
	{
		Initialize ();
	}

	void OnDestroy()
	{
		Destroy ();
	}

	/// <summary>
	/// Moves under "World Container" at y = 2365 with neutral rotation and scale.
	/// </summary>
	void startGameMoveToEnd()
	{
		transform.parent = GameObject.Find ("World Container").transform;
		transform.localPosition = new Vector3 (0, 2365, 0);
		transform.localEulerAngles = Vector3.zero;
		transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Returns under "Container Game" at the default position; skipIntro reuses this.
	/// </summary>
	void startGameAllAnimationEnd()
	{
		transform.parent = GameObject.Find ("Container Game").transform;
		transform.localPosition = _defaultPos;
		transform.localEulerAngles = Vector3.zero;
		transform.localScale = Vector3.one;
	}

	private void setDefault()
	{
		initializeTween ();
		initializeIdleTween ();

		transform.localEulerAngles = Vector3.zero;
	}

	/// <summary>
	/// Each initialize*Tween helper stops its tween and nulls the field, so callers can test for
	/// null and two tweens never drive the same property at once.
	/// </summary>
	private void initializeTween()
	{
		if (_tween != null) {
			_tween.stop ();
			_tween = null;
		}
	}

	private void initializeIdleTween()
	{
		if (_tweenIdle != null) {
			_tweenIdle.stop ();
			_tweenIdle = null;
		}
	}

	private void initializeBalloonTween()
	{
		if (_twBalloon != null) {
			_twBalloon.stop ();
			_twBalloon = null;
		}
	}

	private void startBalloon(bool isLeft)
	{
		_isLeft = isLeft;
		_isRotateLeft = isLeft;

		currentVehicle = "balloon";

		balloon.SetActive (true);

		initializeTween ();
		// Rises to y = 193 and scale 1.4 over 5 s; onComplete then clears _tween.
		_tween = XTween.to(gameObject, new Dictionary<TD, float>() { { TD.y, 193 }, { TD.scaleX, 1.4f }, { TD.scaleY, 1.4f } }, 5f, Sine.easeOut);
		_tween.onComplete = new StateListener(initializeTween);
		_tween.play();

		// Tilts to +balloonRotateDegree when isLeft and to the negative value otherwise, over 1 s,
		// then balloonIdle starts the swing from that side.
		var tw = XTween.to(gameObject, new Dictionary<TD, float> () { { TD.rotationZ, isLeft ? VehicleConstants.balloonRotateDegree : -VehicleConstants.balloonRotateDegree } }, 1, Sine.easeOut);
		tw.onComplete = new StateListener(balloonIdle);
		tw.play();

		TEvent<ActionEvent, ActionType>.execute (ActionEvent.FIRED, ActionType.IDLE_NO_BLEND);
		// Schedules ScreenShotEvent.Capture after 5 and BALLOON_END after balloonPlayTime; only
		// the second alarm is kept, so reset can cancel it.
		Alarm<ScreenShotEvent>.start(TEvent<ScreenShotEvent>.execute, ScreenShotEvent.Capture, 5, true);
		_alarmEnd = Alarm<VehicleEvent>.start (TEvent<VehicleEvent>.execute, VehicleEvent.BALLOON_END, VehicleConstants.balloonPlayTime, false);
	}

	private void balloonIdle()
	{
		initializeIdleTween ();

		_tw0 = XTween.tween (gameObject, DisplayObjectParameter.create( new Dictionary<TD, float> () { { TD.rotationZ, -VehicleConstants.balloonRotateDegree } }),
			DisplayObjectParameter.create( new Dictionary<TD, float> () { { TD.rotationZ, VehicleConstants.balloonRotateDegree } }), VehicleConstants.balloonRotateTime, Sine.easeInOut);
		_tw0.onComplete = new StateListener(balloonRotateLeft);

		_tw1 = XTween.tween(gameObject, DisplayObjectParameter.create( new Dictionary<TD, float> () { { TD.rotationZ, VehicleConstants.balloonRotateDegree } }),
			DisplayObjectParameter.create( new Dictionary<TD, float> () { { TD.rotationZ, -VehicleConstants.balloonRotateDegree } }), VehicleConstants.balloonRotateTime, Sine.easeInOut);
		_tw1.onComplete = new StateListener(balloonRotateRight);

		// Like the other tween calls here, these take end values before start values, so _tw0
		// swings from +degree. The isLeft tilt ends at +degree, so balloonRotateRight starts
		// without a jump.
		if (_isLeft) {
			balloonRotateRight ();
		} else {
			balloonRotateLeft ();
		}
	}

	private void balloonRotateRight()
	{
		_isRotateLeft = false;

		// Assigning _tweenIdle lets shakeBalloon and landing stop whichever swing is running;
		// gotoAndPlay(0) restarts the reused tween from its start.
		_tweenIdle = _tw0;
		_tweenIdle.gotoAndPlay (0);
	}

	private void balloonRotateLeft()
	{
		_isRotateLeft = true;

		_tweenIdle = _tw1;
		_tweenIdle.gotoAndPlay (0);
	}

	private void balloonStartLanding()
	{
		initializeTween ();
		initializeIdleTween ();

		_tween = XTween.to(gameObject, new Dictionary<TD, float>() { { TD.y, _defaultPos.y }, { TD.scaleX, 1.0f }, { TD.scaleY, 1.0f } }, 5f, Sine.easeOut);
		_tween.onComplete = new StateListener(balloonLandingComplete);
		_tween.play();

		// localEulerAngles.z arrives in 0..360 and is mapped to -180..180. For example, 350
		// becomes -10, so the return turns 10 degrees rather than 350.
		var angle = gameObject.transform.localEulerAngles.z;
		if (angle > 180)
			angle -= 360;
		if (angle < -180)
			angle += 360;

		var startParams = DisplayObjectParameter.create (new Dictionary<TD, float> {
			{ TD.rotationZ, 0 }
		});

		var endParams = DisplayObjectParameter.create (new Dictionary<TD, float> {
			{ TD.rotationZ, angle }
		});

		// With end values before start values, this rotates from the normalized angle back to 0
		// over 1 s.
		XTween.tween (gameObject, startParams, endParams, 1f, Sine.easeOut).play ();
	}

	private void balloonLandingComplete()
	{
		currentVehicle = "none";

		balloon.SetActive (false);

		initializeTween ();
		initializeIdleTween ();

		// Fired after the state is cleared, so listeners see currentVehicle as "none" and the
		// balloon hidden.
		TEvent<VehicleEvent>.execute (VehicleEvent.BALLOON_LANDING_COMPLETE);
		TEvent<ActionEvent, ActionType>.execute (ActionEvent.FIRED, ActionType.IDLE_NO_BLEND);
		Scene2_InGameManager.checkDayState ();
	}

	private void skipIntro ()
	{
		startGameAllAnimationEnd ();
	}

	private void eventStart ()
	{
		_eventStep = 0;

		// The int overload of Random.Range excludes the maximum. Without a purchase it always
		// yields 0 (ball event); with one it yields 0 or 1.
		var a = Random.Range (0, Scene2_InGameManager.isPurchased ? 2 : 1);

		switch (a) {
		case 0 :
			eventBall ();
			break;
		case 1 :
			// Touch stays disabled until eventUFO step 8 re-enables it.
			Scene2_InGameManager.enableTouch = false;
			(SceneBase.self as Scene2_InGameManager).isLeft = false;
			eventUFO ();
			break;
		}
	}

	/// <summary>
	/// Each call runs the case for the current _eventStep and then increments it, whether it came
	/// from a conditionPlay callback or an Alarm. Cases 5 and 7 queue nothing; they are reached
	/// because step 4 queues both an animation callback and a 1.5 s alarm, and step 6 queues alarms
	/// at 2 s and 7.1 s. Step 8 queues nothing and ends the sequence.
	/// </summary>
	private void eventUFO ()
	{
		switch (_eventStep) {
		case 0 :
			SoundManager.of.playEffect ("ufo");
			AniManager.of.conditionPlay ("ufo_start", null, true, eventUFO);

			if (Pet.current != null) {
				Pet.current.hide ();
			}

			TEvent<ActionEvent, ActionType>.execute (ActionEvent.FIRED, ActionType.UFO_GET_IN);
		break;
		case 1 :
			Alarm.start (eventUFO, 5.58f);
			break;
		case 2 :
			AniManager.of.conditionPlay ("ufo_get_in", null, true, eventUFO);
			break;
		case 3 :
			// Switches world scrolling to the UFO amount; step 8 restores the walk amount.
			World.moveAmount = Constants.worldMoveAmountUFO;

			var sceneManager = (SceneBase.self as Scene2_InGameManager);
			sceneManager.isLeft = true;
			sceneManager.setZoom (Constants.zoomMax);

			//UFO World move up
			Scene2_InGameManager.ufoMove = true;

			AniManager.of.conditionPlay ("ufo_move", null, true, null);
			Alarm.start (eventUFO, 7.5f);
		break;
		case 4 :
			sceneManager = (SceneBase.self as Scene2_InGameManager);
			sceneManager.isLeft = true;

			Scene2_InGameManager.ufoMove = false;

			AniManager.of.conditionPlay ("ufo_down", null, true, eventUFO);
			Alarm.start (eventUFO, 1.5f);
		break;
		case 5 :
			sceneManager = (SceneBase.self as Scene2_InGameManager);
			sceneManager.setZoom (1);
		break;
		case 6 :
			TEvent<ActionEvent, ActionType>.execute (ActionEvent.FIRED, ActionType.UFO_GET_OFF);

			Alarm.start (eventUFO, 2f);
			Alarm.start (eventUFO, 7.1f);
			break;
		case 7 :
			AniManager.of.conditionPlay ("ufo_end", null, true, null);
			break;
		case 8:
			SoundManager.of.stopEffect ("ufo");

			if (Pet.current != null) {
				Pet.current.getStrap ();
			}

			Scene2_InGameManager.enableTouch = true;

			World.moveAmount = Constants.worldMoveAmountWalk;
			break;
		}

		_eventStep++;
	}

	private void eventBall ()
	{
		var sceneManager = (SceneBase.self as Scene2_InGameManager);
		sceneManager.setZoom (1);

		var charType = Single<CharactorPool>.of.charactorType;
		// Bear and fox characters use BALL_EVENT_2; every other type uses BALL_EVENT_1.
		if (charType == "bear" || charType == "fox") {
			TEvent<ActionEvent, ActionType>.execute (ActionEvent.FIRED, ActionType.BALL_EVENT_2);
		} else {
			TEvent<ActionEvent, ActionType>.execute (ActionEvent.FIRED, ActionType.BALL_EVENT_1);
		}
	}

	/// <summary>
	/// 벌룬 타일때	
	/// </summary>
	public void shakeBalloon()
	{
		// Only shakes while an idle swing or earlier shake is running.
		if (_tweenIdle == null)
			return;
		// The position is halved and capped at 1, and only sets the first step's duration:
		// speedRatio * 0.2.
		float speedRatio = _tweenIdle.position / 2.0f;	//0.0 ~ 1.0
		if (speedRatio > 1.0f)
			speedRatio = 1.0f;

		// Swing amplitudes in degrees, shrinking each step; their signs alternate, starting from
		// the side given by _isRotateLeft.
		List<float> count = new List<float>() { 30, 26, 22, 18, 14 };

		initializeIdleTween ();

		float angle = 0;
		float t;

		int cnt = count.Count;
		int index = _isRotateLeft ? 1 : 0;

		List<IAni> serialTweens = new List<IAni>();

		// With _isRotateLeft false, index is 0 and even steps are negated, giving targets -30, 26,
		// -22, 18, -14. Durations are speedRatio * 0.2 for i = 0, then 2 - (5 - i) * 0.4, which is
		// 0.4, 0.8, 1.2 and 1.6 s. Each step starts from the previous target held in angle.
		for (int i = 0; i < cnt; i++) {
			t = count[i];
			if (index == i%2) {
				t *= -1;
			}
		
			DisplayObjectParameter startParams;
			DisplayObjectParameter endParams;

			float time;
			IEasing type;
			if (i == 0) {
				var currentAngle = transform.localEulerAngles;
				currentAngle.z %= 360;
				currentAngle.z %= 360;
				// Maps the current angle into -180..180 (for example, 345 becomes -15), so the
				// first step starts from the actual pose.
				if (180 < System.Math.Abs(currentAngle.z)) {
					currentAngle.z = ( 0 < currentAngle.z ) ? currentAngle.z - 360 : currentAngle.z + 360;
				}
				startParams = DisplayObjectParameter.create (new Dictionary<TD, float> {
					{ TD.rotationZ, currentAngle.z }
				});

				type = Sine.easeOut;
				time = speedRatio * 0.2f;
			} else {
				startParams = DisplayObjectParameter.create (new Dictionary<TD, float> {
					{ TD.rotationZ, angle }
				});
				type = Sine.easeInOut;
				time = 2f - (cnt - i)*0.4f;
			}

			endParams = DisplayObjectParameter.create (new Dictionary<TD, float> {
				{ TD.rotationZ, t }
			});

			serialTweens.Add (XTween.tween (gameObject, endParams, startParams, time, type));

			angle = t;
		}


		// repeat big
		var bigCount = 10f;
		// Flips the direction, then a final 2 s step swings to ±10. In the example above,
		// _isRotateLeft becomes true and the balloon goes from -14 to -10.
		_isRotateLeft = !_isRotateLeft;

		float t2 = _isRotateLeft ? -bigCount : bigCount;

		var startParams2 = DisplayObjectParameter.create (new Dictionary<TD, float> {
			{ TD.rotationZ, angle }
		});

		var endParams2 = DisplayObjectParameter.create (new Dictionary<TD, float> {
			{ TD.rotationZ, t2 }
		});

		serialTweens.Add (XTween.tween (gameObject, endParams2, startParams2, 2f, Sine.easeInOut));

		_tweenIdle = XTween.serialTweens( serialTweens );
		// Hands back to the endless idle swing in the direction just chosen.
		_tweenIdle.onComplete = _isRotateLeft ? new StateListener (balloonRotateLeft) : new StateListener (balloonRotateRight);
		_tweenIdle.play ();
	}

	public void moveToBalloonTapBegin (bool isLeft) 
	{
		float defaultPosX = _defaultPos.x;

		// Drifts 200 units from the default x over 2 s: to 483 when isLeft, otherwise to 883.
		var end = isLeft ? defaultPosX - 200 : defaultPosX + 200;

		initializeBalloonTween ();

		_twBalloon = XTween.to(gameObject, new Dictionary<TD, float> () { { TD.x, end } }, 2, Sine.easeOut);

		_twBalloon.play ();
	}

	public void moveToBalloonTapEnd () 
	{
		initializeBalloonTween ();

		_twBalloon = XTween.to(gameObject, new Dictionary<TD, float> () { { TD.x, _defaultPos.x } }, 2, Sine.easeOut);
		_twBalloon.play ();
	}

	/// <summary>
	/// Restores the resting pose and hides the balloon immediately, stopping the vertical and swing
	/// tweens and the pending BALLOON_END alarm.
	/// </summary>
	public void reset()
	{
		transform.localPosition = _defaultPos;
		transform.localEulerAngles = Vector3.zero;
		transform.localScale = Vector3.one;

		balloon.SetActive (false);

		initializeTween ();
		initializeIdleTween ();

		if (_alarmEnd != null) {
			_alarmEnd.stop ();
			_alarmEnd = null;
		}
	}
}
