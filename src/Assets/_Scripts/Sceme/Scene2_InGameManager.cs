/*
 * Runs the village scene from the title screen through the opening animation into free play, and
 * then through the home-return ending. startMain sets up the title state. The start button plays a
 * fast run of day cycles, rotates the world to the home and zooms in, and startGameFocusedHome
 * then turns on touch input. Static fields carry the day state, zoom, touch gate and purchase
 * flags, which other classes read. Named coroutines, timed Alarm callbacks and TEvent listeners
 * chain each stage to the next. Touch handlers turn taps and long presses into character actions,
 * world movement or MOVE_TO requests, depending on Vehicle.currentVehicle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Scene2_InGameManager : SceneBase
{
	/// <summary>
	/// Upper bound of dayState, inclusive: nextDayState wraps only once the value goes past it, so
	/// 0 through 7 are all reached.
	/// </summary>
	public static int dayStateLength = 7;
	public static int charLength = 4;
	public static float currentZoom = 1.0f;
	/// <summary>
	/// Seconds between ticks of the updateDayState coroutine. startGame switches it to the fast
	/// value for the intro and startGameCheckDayState puts the default back.
	/// </summary>
	public static float dayChangeDuration = Constants.dayChangeDurationDefault;
	public static float airballoonSpeed = Constants.airballoonSpeedDefault;
	/// <summary>
	/// Global input gate, checked by touchBeginHandler and touchEndHandler. It is cleared while a
	/// store, a timed DISABLE_TOUCH or the buy prompt is active.
	/// </summary>
	public static bool enableTouch = true;
	public static float initializeDelayTime = 2.0f;

	/// <summary>
	/// Set once by readyScene after sceneStartDelay and exposed read-only through ready.
	/// </summary>
	private static bool _ready;
	public static bool ready { get { return _ready; } }

	public static bool isPurchased = false;
	public static bool isSNSset = false;

	private float sceneStartDelay = Constants.startDelay;

	/// <summary>
	/// Current day phase index, advanced by nextDayState and reset to 0 when play begins or ends.
	/// </summary>
	public static int dayState;
	public static int charIndex;

	public static bool gameStarted;
	public static bool ufoMove;
	public static float movedDist;
	public static float eventDispatchDist;
	public static GameState currentGameState;

	public static Building currentBuilding;

	/// <summary>
	/// Horizontal screen midpoint in pixels. A touch with x below it counts as the left half. It is
	/// set in startGameFocusedHome.
	/// </summary>
	private float _half;
	/// <summary>
	/// True once a held touch has passed the long-press threshold in update. While it is set, the
	/// world moves every frame.
	/// </summary>
	private bool _tapDownActivate;

	private bool _isLeft = false;
	public bool isLeft
	{
		get
		{
			return _isLeft;
		}
		set
		{
			if (_isLeft != value)
			{
				_isLeft = value;
			}
			TEvent<CharactorEvent, bool>.execute(CharactorEvent.TURN, _isLeft);
		}
	}

	private Transform _world;

	/// <summary>
	/// Set on touch begin and cleared on release or once the long-press threshold passes. While it
	/// is set, update adds frame time to _deltaTime.
	/// </summary>
	private bool _tapBeginCheck;
	private float _deltaTime;

	/// <summary>
	/// Declared here but not used anywhere in this class.
	/// </summary>
	private IAni _tweenZoom;

	/// <summary>
	/// Object touched at touch begin in walk or car mode, either a Building or a target without a
	/// Tappable component. On release it is compared with the object under the finger, and
	/// moveToEndHandler reads it again.
	/// </summary>
	GameObject _tapTarget;
	GameObject _charactor;
	GameObject _currentHome;

	SmoothMoves.BoneAnimation _boneTouch;

	Vector3 _touchWorldPoint;
	/// <summary>
	/// Counts taps on the balloon. Tap counts 0 and 1 give TAP_BALLOON, and the third tap gives
	/// TAP_BALLOON_ANGRY and resets it. enterStore also resets it for vehicle stores.
	/// </summary>
	int _vehicleTapCount;

	public int vehicleTapCount
	{
		get
		{
			return _vehicleTapCount;
		}
		set
		{
			_vehicleTapCount = value;
		}
	}

	Vignetting _vig;
	IAni _tweenMainToGameVig;

	/// <summary>
	/// Position in _eventAlertList of the next alert to show. It is saved to encrypted prefs so the
	/// rotation continues across sessions.
	/// </summary>
	int _eventAlertIndex;
	Alert _alert;
	/// <summary>
	/// Alerts that checkPlayCount cycles through. It is filled by eventAlertCheck and shrinks when
	/// a purchase removes showEventAlert.
	/// </summary>
	List<Listener> _eventAlertList = new List<Listener>();
	/// <summary>
	/// Declined kid checks since the last checkPlayCount. Once it reaches 3, the event alert stops
	/// showing again.
	/// </summary>
	int _failCount = 0;

	public Transform world
	{
		get
		{
			return _world;
		}
	}

	/// <summary>
	/// Starts a new travel interval with a random distance before the next event. It casts
	/// SceneBase.self to this class, so it must only be called while this scene is the active one.
	/// </summary>
	public static void resetMoveDist()
	{
		movedDist = 0.0f;
		eventDispatchDist = Random.Range(Constants.eventDistMin, Constants.eventDistMax);
		((Scene2_InGameManager)SceneBase.self).stopMove();
	}

	/// <summary>
	/// Example: with dayState 7 the increment gives 8, which is past dayStateLength, so it wraps to
	/// 0. Every call sends BackgroundEvent.NEXT, which startGameCheckDayState listens to during the
	/// intro.
	/// </summary>
	public static void nextDayState()
	{
		dayState++;

		if (dayState > dayStateLength)
		{
			dayState = 0;
		}

		TEvent<BackgroundEvent>.execute(BackgroundEvent.NEXT);
	}

	/// <summary>
	/// Ends the game only on exactly the last phase, 7. It hides the NPCs first and then sends
	/// END_GAME.
	/// </summary>
	public static void checkDayState()
	{
		if (dayState == dayStateLength)
		{
			SingleObject<NPCManager>.of.hide(true);
			TEvent<GameEvent>.execute(GameEvent.END_GAME);
		}
	}

	void Start()
	{
	}

	void OnEnable()
	{
	}

	/// <summary>
	/// One-time scene setup. It loads the share prefab for the current locale, reads purchase
	/// state, builds the alert rotation, subscribes to the global events, prepares the vignette
	/// tween and then enters the title state through startMain.
	/// </summary>
	protected override void started()
	{
		Native.twitter.initialize("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");

		string path;

		switch (LocaleManager.of.current)
		{
			case "Japanese":
				path = "Prefabs/UI/share_jp";
				break;
			case "Korean":
				path = "Prefabs/UI/share_kr";
				break;
			default:
				path = "Prefabs/UI/share_en";
				break;
		}
		
		SNSProxy.current.initialize(path, "label_share_normal", LocaleManager.of.getText("label_url"), shareResultHandler);
		
		// iapCheck runs before eventAlertCheck, so isPurchased is already set when the event alert
		// is added or skipped.
		iapCheck(null);
		eventAlertCheck();

		StartCoroutine("readyScene");

		_world = GameObject.Find("World").transform;

		TEvent<ScreenShotEvent>.add(ScreenShotEvent.HideEnd, screenShotEnd);
		TEvent<GameEvent>.add(GameEvent.START_MAIN_PREINIT, startMainPreinit);
		TEvent<VehicleEvent>.add(VehicleEvent.BALLOON_END, endBalloon);
		TEvent<VehicleEvent>.add(VehicleEvent.BALLOON_LANDING_COMPLETE, balloonLandingComplete);
		TEvent<GameEvent>.add(GameEvent.INTRO_SKIP, skipIntro);

		Single<CharactorPool>.of.Initialize();
		
		GameObject burdPrefab = ResourcePool.of.getResource("Animal/Bird");
		Bird bird = burdPrefab.GetComponent<Bird>();
		bird.startWing();

		_vig = cameraGame.GetComponent<Vignetting>();
		// The vignette starts at full strength. The tween built next goes from zero back up to
		// these same values over 5 seconds, and maintoGameVigEndHandler then turns the effect off.
		setVignetting(1.0f, 0.6f, 0.7f);
		_tweenMainToGameVig = XTween.tween(new Dictionary<string, float>(){{"vignetting", 0.0f}, {"blurCorner", 0.0f}, {"blurDist", 0.0f}}, new Dictionary<string, float>(){{"vignetting", 1.0f}, {"blurCorner", 0.6f}, {"blurDist", 0.7f}}, updateVignetting, 5.0f);
		_tweenMainToGameVig.onComplete = new StateListener(maintoGameVigEndHandler);
		
		TEvent<BellezaNativeEvent, string>.add(BellezaNativeEvent.IAP_CHANGED, iapCheck);
		
		startMain();
	}

	/// <summary>
	/// Builds the info-panel data. The purchasable item is listed only when nothing has been
	/// bought, and sharing counts as done when isSNSset is true.
	/// </summary>
	protected InfoComposeData getInfoData()
	{
		InfoComposeData data = new InfoComposeData();
		Dictionary<string, string> iapDic = new Dictionary<string, string>();
		if (!isPurchased)
			iapDic.Add("village002", "info_item_buy_this");

		data.iapDic = iapDic;
		data.isEventComplete = isSNSset;
		return data;
	}

	public void showInfoForMoreApp()
	{
		InfoComposeData data = getInfoData();
		data.forMoreApp = true;
		showInfo(data);
	}

	public void showInfoForBuy(bool forBuy)
	{
		InfoComposeData data = getInfoData();
		data.forBuy = forBuy;
		showInfo(data);
	}

	public void showInfoButtonHandler()
	{
		showInfoForBuy(false);
	}

	/// <summary>
	/// Closing the info panel on the title screen brings the main UI back, while in game it stays
	/// hidden.
	/// </summary>
	public override void hideInfo()
	{
		base.hideInfo();
		if (currentGameState == GameState.Main)
		{
			MainUI mainUI = anchorUI.GetComponentInChildren<MainUI>();
			mainUI.show();
		}
	}

	/// <summary>
	/// Sets the camera size to zoom times cameraDefaultSize and derives a vertical offset from the
	/// zoom. Example: zoom 1.4 gives (0.4 / 0.80628276) * 105, about 52.1. Zoom 0.8 gives about
	/// -26.05, which is made positive and doubled to about 52.1. Zoom 1 gives offset 0. Every call
	/// in this file passes posY 0, so the derived value is always the one used.
	/// </summary>
	public void setZoom(float zoom, float time = 1.0f, float posY = 0)
	{
		currentZoom = zoom;

		float stepCount = 105.0f;
		float retVal = ((zoom - 1.0f) / 0.80628276f) * stepCount;
		
		if (retVal < 0.0f)
		{
			// Zooming out gives a negative offset, which is flipped and doubled so the camera
			// always moves up.
			retVal = Mathf.Abs(retVal) * 2.0f;
		}

		if (posY != 0.0f)
		{
			retVal = posY;
		}

		this.zoom(zoom * cameraDefaultSize, time, new Vector3(0, retVal));
		
		TEvent<GameEvent, float>.execute(GameEvent.ZOOM, time);
	}

	/// <summary>
	/// Static fields are not reset when the object is destroyed, so only the instance references
	/// and event subscriptions are cleaned up here.
	/// </summary>
	void OnDestroy()
	{
		_tapTarget = null;

		_world = null;

		TEvent<GameEvent>.remove(GameEvent.MOVE_TO_END, moveToEndHandler);
		TEvent<GameEvent>.remove(GameEvent.INTRO_SKIP, skipIntro);
		TEvent<ScreenShotEvent>.remove(ScreenShotEvent.HideEnd, screenShotEnd);
		TEvent<GameEvent>.remove(GameEvent.START_MAIN_PREINIT, startMainPreinit);
		TEvent<VehicleEvent>.remove(VehicleEvent.BALLOON_END, endBalloon);
		TEvent<VehicleEvent>.remove(VehicleEvent.BALLOON_LANDING_COMPLETE, balloonLandingComplete);
		TEvent<BellezaNativeEvent, string>.remove(BellezaNativeEvent.IAP_CHANGED, iapCheck);
	}

	/// <summary>
	/// Sent before returning to the title screen. It drops the in-game touch handlers and stops the
	/// vignette tween midway, so the effect is shown again at full strength.
	/// </summary>
	void startMainPreinit()
	{
		TouchEvent.removeBegin(touchBeginHandler, 0);
		TouchEvent.removeMove(touchMoveHandler, 0);
		TouchEvent.removeEnd(tapDownEndHandler, 0);
		_tweenMainToGameVig.stop();
		_vig.enabled = true;
		setVignetting(1.0f, 0.6f, 0.7f);
	}

	/// <summary>
	/// Puts the scene in the title state. It stops the four named coroutines, shows the main UI,
	/// picks a random day phase and restarts slow day cycling with continuous world rotation. It
	/// removes the in-game listeners that startGameFocusedHome adds, so a later game does not
	/// register them twice.
	/// </summary>
	public void startMain()
	{
		SoundManager.of.stopEffect("ufo");
		SoundManager.of.playBGM("village_title_bgm", 2.0f);

		SingleObject<IAPProxy>.of.alertPurchaseSuccess = "label_purchase_complete_main";

		// After 3 seconds, checks play and login counts to decide whether to show an alert. This
		// is the only call that passes checkLogin as true.
		Alarm<bool>.start(checkPlayCount, true, 3.0f);

		StopCoroutine("updateDayState");
		StopCoroutine("rotateWorld");
		StopCoroutine("update");
		StopCoroutine("startGameAnimation");

		_isLeft = false;
		initializeZoom();
		gameStarted = false;

		anchorUI.transform.FindChild("Game UI").gameObject.SetActive(false);
		anchorUI.transform.FindChild("Main UI").gameObject.SetActive(true);

		Alarm.start(startMainAniStart, initializeDelayTime + 1.5f);

		removeHomeTouchEffect();
		// Random.Range with ints excludes the upper bound, so this gives 0 to 5. nextDayState a
		// few lines later moves it at once to 1 to 6.
		dayState = Random.Range(0, 6);
		currentGameState = GameState.Main;
		
		float zoomCX = 6.9f;
		cameraGame.orthographicSize = zoomCX;

		StartCoroutine("updateDayState");
		StartCoroutine("rotateWorld");

		TEvent<GameEvent>.execute(GameEvent.START_MAIN);
		setZoom(Constants.zoomMax, 0.0f, 0.0f);
		nextDayState();

		charactorEnable(false);

		TEvent<GameEvent>.execute(GameEvent.START_MAIN_END);

		TEvent<GameEvent>.remove(GameEvent.MOVE_TO_END, moveToEndHandler);
		TEvent<GameEvent, float>.remove(GameEvent.DISABLE_TOUCH, disableTouchHandler);
		TEvent<StartEvent>.remove(StartEvent.START_GAME_MOVE_TO_END, startGameMoveEnd);
		TEvent<StartEvent>.remove(StartEvent.START_GAME_ALL_ANIMATION_END, startGameAllAnimationEndHandler);
		TEvent<UIEvent, StoreType>.remove(UIEvent.ENTER_STORE, enterStore);
		TEvent<GameEvent>.remove(GameEvent.END_GAME, endGame);
		TEvent<StartEvent, float>.remove(StartEvent.END_GAME_MOVE_TO, endGameMoveTo);
		TEvent<StartEvent>.remove(StartEvent.END_GAME_OPEN_DOOR, endGameOpenDoor);
		TEvent<StartEvent>.remove(StartEvent.END_GAME_ENTER_HOME, endGameEnterHome);
	}

	void startMainAniStart()
	{
		AniManager.of.conditionPlay("main_start", null, true, startMainAniEnd);
	}

	void startMainAniEnd()
	{
		TEvent<StartEvent>.execute(StartEvent.START_MAIN_ANI_END);
	}

	/// <summary>
	/// Resets the main UI tween, plays the main_end animation and then calls startGame. It also
	/// restarts the vignette tween from time 0.
	/// </summary>
	public void startGameButtonHandler()
	{
		anchorUI.transform.FindChild("Main UI").GetComponent<MainUI>().initializeTween();
		AniManager.of.conditionPlay("main_end", null, true, startGame);

		_tweenMainToGameVig.gotoAndPlay(0);
	}

	/// <summary>
	/// Begins the intro. Touch is blocked and day cycling is stopped until a START_GAME_TIME_SETTED
	/// reply arrives, and then the day cycle runs at the fast duration.
	/// </summary>
	public void startGame()
	{
		currentGameState = GameState.InGame;
		SingleObject<IAPProxy>.of.alertPurchaseSuccess = "label_purchase_complete_in_game";

		resetMoveDist();

		enableTouch = false;
		gameStarted = false;
		initializeDelayTime = 0.0f;

		anchorUI.transform.FindChild("Game UI").gameObject.SetActive(true);
		anchorUI.transform.FindChild("Main UI").gameObject.SetActive(false);

		StopCoroutine("updateDayState");

		dayChangeDuration = Constants.dayChangeDurationFast;
		TEvent<StartEvent, float>.add(StartEvent.START_GAME_TIME_SETTED, startGameTimeSetted);
		TEvent<GameEvent>.execute(GameEvent.START_GAME);
	}

	/// <summary>
	/// One-shot listener: it removes itself and then waits the reported duration before the fast
	/// cycling starts.
	/// </summary>
	void startGameTimeSetted(float duration)
	{
		TEvent<StartEvent, float>.remove(StartEvent.START_GAME_TIME_SETTED, startGameTimeSetted);
		Alarm.start(startGameNextDayState, duration);
	}

	/// <summary>
	/// The first increment happens before the NEXT listener is added, so that step is not checked
	/// against the last phase.
	/// </summary>
	void startGameNextDayState()
	{
		StartCoroutine("updateDayState");
		nextDayState();

		TEvent<BackgroundEvent>.add(BackgroundEvent.NEXT, startGameCheckDayState);
	}

	/// <summary>
	/// Once the fast cycle reaches the last phase, this stops the cycle, restores the normal
	/// duration and finishes the intro 0.4 seconds later.
	/// </summary>
	void startGameCheckDayState()
	{
		if (dayState == dayStateLength)
		{
			TEvent<BackgroundEvent>.remove(BackgroundEvent.NEXT, startGameCheckDayState);
			dayChangeDuration = Constants.dayChangeDurationDefault;
			StopCoroutine("updateDayState");
			Alarm.start(startGameEndFastTime, 0.4f);
		}
	}

	/// <summary>
	/// Called at dayState 7, so nextDayState here wraps the phase to 0 before START_GAME_END is
	/// sent.
	/// </summary>
	void startGameEndFastTime()
	{
		TEvent<StartEvent, int>.add(StartEvent.START_GAME_WORLD_ROT, startGameWorldRot);

		StopCoroutine("rotateWorld");

		nextDayState();
		TEvent<GameEvent>.execute(GameEvent.START_GAME_END);
	}

	/// <summary>
	/// Turns the reported rotation depth into an angle for the home. Example: rotDepth 2 gives -((2
	/// + 7) * 15) = -135 degrees. The camera then zooms to 1.4 over 8 seconds.
	/// </summary>
	void startGameWorldRot(int rotDepth)
	{
		TEvent<StartEvent, int>.remove(StartEvent.START_GAME_WORLD_ROT, startGameWorldRot);
		TEvent<StartEvent>.add(StartEvent.START_GAME_FOCUSED_HOME, startGameFocusedHome);
		SingleObject<NPCManager>.of.hide(true);
		initializeHome(-((rotDepth + 7) * 15f));
		setZoom(1.4f, 8.0f, 0.0f);
	}

	/// <summary>
	/// Start of real play. It resets the day phase, spawns the character, resets the home to its
	/// default 90 degree angle, starts the per-frame loop and the door animation, and registers
	/// every in-game touch and event handler that startMain later removes.
	/// </summary>
	void startGameFocusedHome()
	{
		SoundManager.of.playBGM("village_in_game_bgm", 2.0f);

		TEvent<StartEvent>.remove(StartEvent.START_GAME_FOCUSED_HOME, startGameFocusedHome);
		dayState = 0;
		// Screen.width is an int, so the division drops the fraction: a width of 1125 gives 562.
		_half = Screen.width / 2;
		charactorEnable(true);
		initializeHome();

		StartCoroutine("update");
		StartCoroutine("startGameAnimation");

		TouchEvent.addBegin(touchBeginHandler, 0);
		TEvent<GameEvent>.add(GameEvent.MOVE_TO_END, moveToEndHandler);
		TEvent<GameEvent, float>.add(GameEvent.DISABLE_TOUCH, disableTouchHandler);
		TEvent<StartEvent>.add(StartEvent.START_GAME_MOVE_TO_END, startGameMoveEnd);
		TEvent<StartEvent>.add(StartEvent.START_GAME_ALL_ANIMATION_END, startGameAllAnimationEndHandler);
		TEvent<UIEvent, StoreType>.add(UIEvent.ENTER_STORE, enterStore);
		TEvent<GameEvent>.add(GameEvent.END_GAME, endGame);
		TEvent<StartEvent, float>.add(StartEvent.END_GAME_MOVE_TO, endGameMoveTo);
		TEvent<StartEvent>.add(StartEvent.END_GAME_OPEN_DOOR, endGameOpenDoor);
		TEvent<StartEvent>.add(StartEvent.END_GAME_ENTER_HOME, endGameEnterHome);
	}

	/// <summary>
	/// Schedules the camera tour: zoom out to zoomMax at 1.2 seconds, back to 1 at 9 seconds, and
	/// the end of the show-around at 12 seconds.
	/// </summary>
	void startGameMoveEnd()
	{
		Alarm.start(startGameMoveEndDelay, 1.2f);
		Alarm.start(startGameShowAround, 9.0f);
		Alarm.start(startGameShowAroundEnd, 12.0f);
	}

	void startGameMoveEndDelay()
	{
		setZoom(Constants.zoomMax, 3.0f, 0.0f);
	}

	void startGameShowAround()
	{
		setZoom(1f, 3.0f, 0.0f);
	}

	void startGameShowAroundEnd()
	{
		TEvent<StartEvent>.execute(StartEvent.START_GAME_SHOW_AROUND_END);
	}

	/// <summary>
	/// Returns the pooled home object. The next initializeHome or endGameMoveTo call fetches a new
	/// one.
	/// </summary>
	void startGameAllAnimationEndHandler()
	{
		GameUI.current.shareButton.show();

		ResourcePool.of.returnResource(_currentHome);
		_currentHome = null;
	}

	/// <summary>
	/// Scripted intro: zoom in, open the home door, play the character's start animation and close
	/// the door. The intro then waits for startGameTouchHandler to get a tap on the character. Both
	/// this method and initializeStartGame run it, so _currentHome must already exist.
	/// </summary>
	IEnumerator startGameAnimation()
	{
		yield return new WaitForSeconds(1f);

		float time = 4.0f;
		setZoom(1f, 2.0f, 0.0f);
		
		yield return new WaitForSeconds(time);
		
		time = 1.0f;
		Building build = _currentHome.GetComponentInChildren<Building>();
		build.handleDoor(true);
		
		yield return new WaitForSeconds(time);
		
		time = 2.0f;
		Charactor chara = _charactor.GetComponent<Charactor>();
		chara.isLeft = false;
		chara.startGameAnimation();

		yield return new WaitForSeconds(time);

		chara.setTouchEffect();
		build.handleDoor(false);
		TouchEvent.addBegin(startGameTouchHandler, 0);
	}

	void endGame()
	{
	}

	/// <summary>
	/// Places the home at the world origin, turned by -degree. It reuses the held home first, then
	/// a Home_Part already under World, and only then a new one from the pool.
	/// </summary>
	void endGameMoveTo(float degree)
	{
		Transform world = GameObject.Find("World").transform;

		if (_currentHome == null)
		{
			Transform mainHome = world.FindChild("Home_Part");
			
			if (mainHome == null)
			{
				_currentHome = ResourcePool.of.getResource("Object/Home_Part");
			}
			else
			{
				_currentHome = mainHome.gameObject;
			}
		}

		_currentHome.transform.parent = world;
		_currentHome.transform.localPosition = Vector3.zero;
		_currentHome.transform.localEulerAngles = new Vector3(0f, 0f, -degree);
		_currentHome.transform.localScale = Vector3.one;
	}

	void endGameOpenDoor()
	{
		Transform home = _currentHome.transform.FindChild("Home");
		home.GetComponent<Building>().handleDoor(true);
	}

	void endGameEnterHome()
	{
		Transform home = _currentHome.transform.FindChild("Home");
		home.GetComponent<Building>().handleDoor(false);

		Alarm.start(endGameAllAnimation, 0.4f);
	}

	/// <summary>
	/// Counts a finished play and resets the home, zoom and day phase. It then waits for a tap on
	/// the home to restart. The home collider stays disabled until screenShotEnd turns it back on,
	/// and the screenshot is requested 1.6 seconds later.
	/// </summary>
	void endGameAllAnimation()
	{
		AppDataManager.of.addPlayCount();

		GameUI.current.shareButton.hide();

		initializeHome();
		dayState = 0;
		setZoom(1.4f, 2.0f, 0.0f);
		gameStarted = false;

		TouchEvent.addBegin(initializeStartGame, 0);
		TEvent<StartEvent>.execute(StartEvent.END_GAME_ALL_ANIMATION);
		Transform home = _currentHome.transform.FindChild("Home");
		
		home.GetComponent<BoxCollider>().enabled = false;

		Alarm<ScreenShotEvent>.start(TEvent<ScreenShotEvent>.execute, ScreenShotEvent.Show, 1.6f);
	}

	/// <summary>
	/// After the screenshot it checks the play count for alerts and turns the home collider back
	/// on. It then attaches a star effect to the home, and its burst trigger adds a burst effect at
	/// the same spot.
	/// </summary>
	void screenShotEnd()
	{
		checkPlayCount();

		Transform home = _currentHome.transform.FindChild("Home");
		
		home.GetComponent<BoxCollider>().enabled = true;

		GameObject touchPrefab = ResourcePool.of.getResource("Props/Effect");
		touchPrefab.transform.parent = _currentHome.transform.FindChild("Home");
		touchPrefab.transform.localPosition = new Vector3(0, 4000f);
		touchPrefab.transform.localScale = new Vector3(2f, 2f);

		_boneTouch = touchPrefab.GetComponent<SmoothMoves.BoneAnimation>();
		_boneTouch.RegisterUserTriggerDelegate(boneTouchUserTrigger);

		SkinnedMeshRenderer smr = touchPrefab.GetComponent<SkinnedMeshRenderer>();
		smr.sortingLayerName = "Depth1";
		smr.sortingOrder = 13;

		BoneAnimationUtil.delayPlay(_boneTouch, "Star", 0.1f, new Vector3(-89f, 94f));
	}

	void boneTouchUserTrigger(SmoothMoves.UserTriggerEvent data)
	{
		switch (data.tag)
		{
			case "burst":
				GameObject prefab = ResourcePool.of.getResource("Effect/StarTouchBurstLarge");
				prefab.transform.parent = _boneTouch.transform.parent;
				prefab.transform.localPosition = _boneTouch.transform.localPosition;
				prefab.transform.localScale = Vector3.one;
				break;	
		}
	}

	/// <summary>
	/// Does nothing when no effect is held, so calling it twice or before any effect exists is
	/// harmless.
	/// </summary>
	void removeHomeTouchEffect()
	{
		if (_boneTouch != null)
		{
			_boneTouch.Stop();
			_boneTouch.UnregisterUserTriggerDelegate(boneTouchUserTrigger);
			ResourcePool.of.returnResource(_boneTouch.gameObject);
			_boneTouch = null;
		}
	}

	/// <summary>
	/// The restart only fires when getTarget(1) is null and the object under touch 0 is the home's
	/// Home child. The handler then removes itself, so it fires only once.
	/// </summary>
	void initializeStartGame(TouchData data)
	{
		if (data.getTarget(1) == null && data.getTarget(0) == _currentHome.transform.FindChild("Home").gameObject)
		{
			TouchEvent.removeBegin(initializeStartGame, 0);
			TEvent<GameEvent>.execute(GameEvent.RESTART);

			StartCoroutine("startGameAnimation");

			removeHomeTouchEffect();
		}
	}

	/// <summary>
	/// Fetches and sets up a pooled home only when none is held. Either way the home is reset to
	/// the world origin at the given angle.
	/// </summary>
	void initializeHome(float angle = 90.0f)
	{
		if (_currentHome == null)
		{
			_currentHome = ResourcePool.of.getResource("Object/Home_Part");
			Transform home = _currentHome.transform.FindChild("Home");
			home.GetComponent<BoxCollider>().enabled = true;
			_currentHome.transform.parent = GameObject.Find("World").transform;
		}

		_currentHome.transform.localPosition = Vector3.zero;
		_currentHome.transform.localEulerAngles = new Vector3(0f, 0f, angle);
		_currentHome.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Ends the intro's waiting step when the character is tapped. It removes the touch marker,
	/// pushes the character and removes itself.
	/// </summary>
	void startGameTouchHandler(TouchData data)
	{
		if (data.getTarget(1) == null && data.getTarget(0) == _charactor)
		{
			TEvent<ActionEvent, ActionType>.execute(ActionEvent.FIRED, ActionType.CHRACTOR_PUSH);

			if (_charactor != null)
			{
				Charactor chara = _charactor.GetComponent<Charactor>();
				if (chara != null)
				{
					chara.removeTouchEffect();
				}
			}
			TouchEvent.removeBegin(startGameTouchHandler, 0);
			Charactor.current.hit(data.getWorldPoint(0));
		}
	}

	/// <summary>
	/// Gets the character from the pool under the Vehicle container, or gives it back. The null
	/// check makes disabling safe to call when no character exists.
	/// </summary>
	void charactorEnable(bool enable)
	{
		if (enable)
		{
			Transform vehicle = anchorGame.transform.FindChild("Container Game").FindChild("Vehicle");
			_charactor = Single<CharactorPool>.of.getCharactor(vehicle);
			_charactor.transform.localScale = Vector3.one;
			vehicle = null;
		}
		else
		{
			if (_charactor != null)
			{
				_charactor.GetComponent<Charactor>().returnCharactor();
				Single<CharactorPool>.of.returnCharactor(_charactor);
				_charactor = null;
			}
		}
	}

	/// <summary>
	/// Endless loop that advances the day phase every dayChangeDuration seconds. It reads the field
	/// on each wait, so a change takes effect from the next tick.
	/// </summary>
	IEnumerator updateDayState()
	{
		while (true)
		{
			yield return new WaitForSeconds(dayChangeDuration);
			nextDayState();
		}
	}

	/// <summary>
	/// Sends MOVE every frame in the current direction. It runs on the title screen and during
	/// balloon flight.
	/// </summary>
	IEnumerator rotateWorld()
	{
		while (true)
		{
			yield return null;
			TEvent<GameEvent, bool>.execute(GameEvent.MOVE, _isLeft);
		}
	}

	IEnumerator readyScene()
	{
		yield return new WaitForSeconds(sceneStartDelay);
		_ready = true;
		TEvent<GameEvent>.execute(GameEvent.READY);
	}

	/// <summary>
	/// In-game per-frame loop. A touch held longer than 0.3 seconds becomes a long press: the tap
	/// target is dropped, a pending MOVE_TO stops, and move and end handlers are added. Any later
	/// frame with a long press or ufoMove sends MOVE, unless the vehicle is ferris or horse.
	/// </summary>
	IEnumerator update()
	{
		while (true)
		{
			if (_tapBeginCheck)
			{
				_deltaTime += Time.deltaTime;

				if (_deltaTime > 0.3f)
				{
					if (_tapTarget != null)
					{
						Building build = _tapTarget.GetComponent<Building>();
						if (build != null)
						{
							// The Wood store gets no firework effect on a long press.
							if (build.storeType != StoreType.Wood)
							{
								touchEffect(_touchWorldPoint);
							}
						}
						build = null;
					}

					_tapBeginCheck = false;
					_tapDownActivate = true;
					_tapTarget = null;
					_deltaTime = 0.0f;

					if (World.moveTo == true)
					{
						World.moveTo = false;
					}
				
					if (Vehicle.currentVehicle == "balloon" || Vehicle.currentVehicle == "balloons")
					{
						World.moveAmount = Constants.worldMoveAmountBalloonTapped; // 풍선에서 길게 누를 경우 늘어나거나 되돌아 가는데 이때 이동 양을 증가 시킴
					}

					TouchEvent.addMove(touchMoveHandler, 0);
					TouchEvent.addEnd(tapDownEndHandler, 0);
				}
			}

			if (_tapDownActivate || ufoMove)
			{
				if (Vehicle.currentVehicle != "ferris" && Vehicle.currentVehicle != "horse")
				{
					TEvent<GameEvent, bool>.execute(GameEvent.MOVE, _isLeft);
				}
			}

			yield return null;
		}
	}

	/// <summary>
	/// Handles touch down for every vehicle. The touch-state reset only happens while touch is
	/// enabled, but the firework effect can still play when it is not. A later long press or
	/// release is decided by update and touchEndHandler.
	/// </summary>
	void touchBeginHandler(TouchData data)
	{
		bool touchEffectExecute = true;

		if (enableTouch)
		{
			_tapDownActivate = false;
			_deltaTime = 0.0f;
			currentBuilding = null;
			_tapTarget = null;
			World.moveTo = false;

			TEvent<NPCEvent>.execute(NPCEvent.STOP_ANI);
		}

		// Only a touch with getTarget(1) null is handled past this point.
		if (data.getTarget(1) == null && enableTouch)
		{
			TEvent<UIEvent>.execute(UIEvent.LEAVE_STORE);

			bool touchLeft = data.x < _half;
			bool moveEnable = true;

			_tapBeginCheck = true;
			_deltaTime = 0;

			GameObject targetObj = data.getTarget(0);

			if (targetObj != null)
			{
				if (Vehicle.currentVehicle == "none" || Vehicle.currentVehicle == "car")
				{
					// In walk or car mode, touching an object suppresses the firework effect. It
					// still plays for empty taps and in the other vehicle modes.
					touchEffectExecute = false;
				}

				_touchWorldPoint = data.getWorldPoint(0);

				Tappable tappable = targetObj.GetComponent<Tappable>();

				if (tappable != null)
				{
					tappable.tapBegin();

					if (tappable is Building)
					{
					}
					else
					{
						// A Tappable that is not a Building still gets tapBegin, but it is not
						// kept as a tap target.
						targetObj = null;
					}
				}
			}

			// In walk or car mode, touching the character pushes it or sounds the horn and returns
			// early. Any other touch zooms out to the move zoom and starts running, and it keeps a
			// target for the release check.
			if (Vehicle.currentVehicle == "none" || Vehicle.currentVehicle == "car")
			{
				if (targetObj != null)
				{
					if (targetObj == _charactor)
					{
						if (Vehicle.currentVehicle == "none")
						{
							_tapBeginCheck = false;
							SoundManager.of.playEffect("pillow3");
							TEvent<ActionEvent, ActionType>.execute(ActionEvent.FIRED, ActionType.CHRACTOR_PUSH);
							Charactor.current.hit(data.getWorldPoint(0));
							return;
						}
						else if (Vehicle.currentVehicle == "car")
						{
							_tapBeginCheck = false;
							SoundManager.of.playEffect("horn");
							TEvent<ActionEvent, ActionType>.execute(ActionEvent.CUSTOM, ActionType.CAR_TAP);
							return;
						}
					}
					else
					{
						_tapTarget = targetObj;
					}
				}

				setZoom(Constants.zoomMove, 1.0f, 0.0f);
				TEvent<ActionEvent, ActionType>.execute(ActionEvent.FIRED, ActionType.RUN);
			}
			else if (Vehicle.currentVehicle == "balloon")
			{
				bool onTap = true;

				if (targetObj != null)
				{
					if (targetObj.name == "Balloon")
					{
						moveEnable = false;
						SoundManager.of.playEffect("pillow3");
						TEvent<VehicleEvent>.execute(VehicleEvent.TAP_VEHICLE);

						// Tap counts 0 and 1 give a normal reaction. The third tap gives the angry
						// reaction and resets the count.
						if (_vehicleTapCount < 2)
						{
							_vehicleTapCount++;
							TEvent<ActionEvent, ActionType>.execute(ActionEvent.FIRED, ActionType.TAP_BALLOON);
						}
						else
						{
							_vehicleTapCount = 0;
							TEvent<ActionEvent, ActionType>.execute(ActionEvent.FIRED, ActionType.TAP_BALLOON_ANGRY);
						}

						Charactor.current.hit(data.getWorldPoint(0));

						onTap = false;
					}
				}

				if (onTap)
				{
					Vehicle.instance.moveToBalloonTapBegin(touchLeft);
				}
			}
			else if (Vehicle.currentVehicle == "balloons")
			{
				if (targetObj != null)
				{
					if (targetObj.name == "Main Charactor")
					{
						moveEnable = false;
						Charactor.current.tapBalloons();
						Charactor.current.hit(data.getWorldPoint(0));
					}
				}
			}

			// Taps on the vehicle itself do not change the facing direction.
			if (moveEnable)
			{
				isLeft = touchLeft;
			}

			TouchEvent.addEnd(touchEndHandler, 0);
		}

		if (touchEffectExecute)
		{
			touchEffect(data.getWorldPoint(0));
		}
	}

	/// <summary>
	/// During a long press the facing follows the side of the screen under the finger. In balloon
	/// mode the balloon is only steered again when the side actually changes.
	/// </summary>
	void touchMoveHandler(TouchData data)
	{
		bool turnState = _isLeft;
		isLeft = data.x < _half;

		if (Vehicle.currentVehicle == "balloon")
		{
			if (turnState != _isLeft)
			{
				Vehicle.instance.moveToBalloonTapBegin(_isLeft);
			}
		}
	}

	/// <summary>
	/// Ends a long press. In walk mode the zoom goes back to 1, and the handler removes itself.
	/// </summary>
	void tapDownEndHandler(TouchData data)
	{
		_tapDownActivate = false;

		if (Vehicle.currentVehicle == "none")
		{
			setZoom(1.0f, 1.0f, 0.0f);
		}

		TouchEvent.removeEnd(tapDownEndHandler, 0);
	}

	/// <summary>
	/// Handles release. A short tap on the same Building that was touched at begin sends MOVE_TO
	/// toward that building's angle. A short tap on an NPC makes it react. A short tap on empty
	/// space, or on a Tappable that allows movement, moves toward the tapped angle. A long press
	/// ends in idle.
	/// </summary>
	void touchEndHandler(TouchData data)
	{
		_tapBeginCheck = false;
		bool returnToHome = false;
		bool normalProcess = true;
		float degree = 0.0f;
		// The long-press flag is read before it is cleared, because it decides whether this
		// release counts as a tap.
		bool tapDown = _tapDownActivate;
		_tapDownActivate = false;

		TouchEvent.removeMove(touchMoveHandler, 0);
		TouchEvent.removeEnd(touchEndHandler, 0);
		
		// The move and end handlers are removed before this check, so they are unhooked even while
		// touch is disabled.
		if (!enableTouch)
		{
			return;
		}
		if (Vehicle.currentVehicle == "none" || Vehicle.currentVehicle == "car")
		{
			if (tapDown == false)
			{
				GameObject target = (data != null) ? data.getTarget(0) : null;

				if (_tapTarget != null)
				{
					if (_tapTarget == target)
					{
						Building build = _tapTarget.GetComponent<Building>();

						if (build != null)
						{
							returnToHome = true;
							build.tapEnd();
							degree = MathSupporter.getAbsDegree(build.buildInfo.degree * -1f);
						}
						else
						{
							NPCWorld npc = _tapTarget.GetComponent<NPCWorld>();
							
							if (npc != null)
							{
								isLeft = data.x < _half;
								npc.tapped();

								if (Vehicle.currentVehicle == "none")
								{
									TEvent<ActionEvent, ActionType>.execute(ActionEvent.FIRED, ActionType.NPC_TAP);
									normalProcess = false;
								}
							}
						}
					}
				}
				else
				{
					returnToHome = true;
					
					if (target != null)
					{
						Tappable tappable = target.GetComponent<Tappable>();

						if (tappable != null)
						{
							if (tappable.moveEnable == false)
							{
								returnToHome = false;
							}
						}
					}

					if (returnToHome)
					{
						// Angle of the touch point in world-local space, measured from up. Values
						// above 180 are negated before getAbsDegree, so the two halves of the
						// circle go through different paths.
						degree = MathSupporter.getDegree(Vector3.up, _world.InverseTransformPoint(data.getWorldPoint(0)));

						if (degree > 180.0f)
						{
							degree = MathSupporter.getAbsDegree(-degree);
						}
						else
						{
							degree = MathSupporter.getAbsDegree(degree);
						}
					}
				}
			}

			if (returnToHome)
			{
				TEvent<GameEvent, float>.execute(GameEvent.MOVE_TO, degree);
			}
			else
			{
				if (normalProcess)
				{
					TEvent<ActionEvent, ActionType>.execute(ActionEvent.FIRED, ActionType.IDLE);
				}

				if (Vehicle.currentVehicle == "none")
				{
					setZoom(1.0f, 1.0f, 0.0f);
				}
			}
		}
		else if (Vehicle.currentVehicle == "balloon")
		{
			Vehicle.instance.moveToBalloonTapEnd();
			World.moveAmount = Constants.worldMoveAmountBalloonDefault;
		}
		else if (Vehicle.currentVehicle == "balloons")
		{
			World.moveAmount = Constants.worldMoveAmountBalloonDefault;
		}
	}

	/// <summary>
	/// Blocks touch for the given number of seconds and then turns it back on through an Alarm.
	/// </summary>
	void disableTouchHandler(float duration)
	{
		enableTouch = false;
		Alarm.start(enableTouchHandler, duration);
	}

	void enableTouchHandler()
	{
		enableTouch = true;
	}

	/// <summary>
	/// Overload with no arguments, so the handler can be registered for MOVE_TO_END and removed
	/// again.
	/// </summary>
	void moveToEndHandler()
	{
		moveToEndHandler(true);
	}
	
	/// <summary>
	/// Runs after a MOVE_TO arrives. If the tap target was a Building, this either asks to buy the
	/// app and blocks touch when the store is not enabled, or drops the target for Wood or for a
	/// Car while driving. Otherwise it stores the building and sends FRONT_OF_STORE.
	/// </summary>
	void moveToEndHandler(bool setIdle)
	{
		if (setIdle)
		{
			TEvent<ActionEvent, ActionType>.execute(ActionEvent.FIRED, ActionType.IDLE);
		}

		setZoom(1.0f, 1.0f, 0.0f);

		if (_tapTarget != null)
		{
			Building build = _tapTarget.GetComponent<Building>();
			if (build != null)
			{
				if (build.enableStore == false)
				{
					TEvent<ActionEvent, ActionType>.execute(ActionEvent.FIRED, ActionType.BUY_APP);
					enableTouch = false;
					return;
				}
				else
				{
					if ((Vehicle.currentVehicle == "car" && build is Car) || build.storeType == StoreType.Wood)
					{
						currentBuilding = null;
						_tapTarget = null;
						return;
					}

					currentBuilding = build;
					TEvent<UIEvent, StoreType>.execute(UIEvent.FRONT_OF_STORE, build.storeType);
				}
			}
			build = null;
		}
	}

	/// <summary>
	/// Only works when moveToEndHandler has recorded a building. Touch stays off, and balloon
	/// landing turns it back on. For the balloon base it sends BALLOON_START and TURN at once, then
	/// starts the zoom and world rotation 0.2 seconds later.
	/// </summary>
	void enterStore(StoreType storeType)
	{
		if (currentBuilding != null)
		{
			if (storeType == StoreType.Car || storeType == StoreType.Balloonbase || storeType == StoreType.Ballooncart || 
			    storeType == StoreType.Horse || storeType == StoreType.Ferriswheel)
			{
				_vehicleTapCount = 0;
			}

			enableTouch = false;
			currentBuilding.enterStore();

			if (currentBuilding is Balloonbase)
			{
				Alarm.start(startBalloonAni, 0.2f);
				TEvent<VehicleEvent, bool>.execute(VehicleEvent.BALLOON_START, _isLeft);
				TEvent<CharactorEvent, bool>.execute(CharactorEvent.TURN, _isLeft);
			}
		}
	}

	void startBalloonAni()
	{
		setZoom(Constants.zoomBalloon, 5.0f, 0.0f);
		StartCoroutine("rotateWorld");
	}

	void endBalloon()
	{
		StopCoroutine("rotateWorld");
	}

	void balloonLandingComplete()
	{
		World.moveAmount = Constants.worldMoveAmountWalk;
		enableTouch = true;
		setZoom(1.0f, 2.0f, 0.0f);
	}

	/// <summary>
	/// Skipping the intro removes both intro tap listeners and stops the animation coroutine. It
	/// then snaps the zoom to 1 and does the same cleanup as the end of the full intro.
	/// </summary>
	void skipIntro()
	{
		TouchEvent.removeBegin(initializeStartGame, 0);
		TouchEvent.removeBegin(startGameTouchHandler, 0);
		StopCoroutine("startGameAnimation");

		setZoom(1f, 0f, 0.0f);
		startGameAllAnimationEndHandler();
		Charactor.current.removeTouchEffect();
	}

	void setVignetting(float vignetting, float blurCorner, float blurDist)
	{
		_vig.intensity = vignetting;
		_vig.blur = blurCorner;
		_vig.blurSpread = blurDist;
	}

	void updateVignetting(Dictionary<string, float> dic)
	{
		setVignetting(dic["vignetting"], dic["blurCorner"], dic["blurDist"]);
	}

	/// <summary>
	/// Runs at start and on every IAP_CHANGED. Either product counts as purchased, and a purchase
	/// also counts as sharing done. A purchase during play starts the return to the title screen
	/// and drops the event alert from the rotation.
	/// </summary>
	void iapCheck(string productId)
	{
		List<string> list = SingleObject<IAPProxy>.of.boughtItemList;

		isPurchased = (list.Contains("village002") || list.Contains("village001")) ? true : false;
		isSNSset = (EncryptedPlayerPrefs.GetInt("store_shared_sns", 0) == 1 || isPurchased) ? true : false;

		if (currentGameState == GameState.InGame && isPurchased)
		{
			Alarm.start(UIManager.of.info.hide, 0.5f);
			anchorUI.GetComponent<ContainerUI>().startMainPreinit();
		}

		if (isPurchased && _eventAlertList.Contains(showEventAlert))
		{
			_eventAlertList.Remove(showEventAlert);
		}
		
		TEvent<VillageNativeEvent>.execute(VillageNativeEvent.IAP_CHANGED);
	}

	void checkPlayCount()
	{
		checkPlayCount(false);
	}

	/// <summary>
	/// Returns without doing anything when there is no network. On the 2nd, 4th, 8th or 12th play,
	/// or on those login counts when checkLogin is set, it shows the next alert in the rotation.
	/// Example: with 2 alerts and a saved index of 2, the index wraps to 0, the first alert shows
	/// and 1 is saved.
	/// </summary>
	void checkPlayCount(bool checkLogin)
	{
		if (Native.networkEnable == false)
		{
			return;
		}

		Debug.Log("playCount : " + AppDataManager.data.playCount + ", loginCount : " + AppDataManager.data.loginCount);
		// Resets the kid-check failure count, so each new alert gets three tries.
		_failCount = 0;

		List<int> playCountList = new List<int>() { 2, 4, 8, 12 };
		List<int> loginCountList = new List<int>() { 2, 4, 8, 12 };

		if (playCountList.Contains(AppDataManager.data.playCount) ||
		    checkLogin && loginCountList.Contains(AppDataManager.data.loginCount))
		{
			if (_eventAlertIndex >= _eventAlertList.Count)
			{
				_eventAlertIndex = 0;
			}

			if (_eventAlertList.Count > 0)
			{
				_eventAlertList[_eventAlertIndex]();
			}

			// The index goes up and is saved even when the list is empty.
			_eventAlertIndex++;
			EncryptedPlayerPrefs.SetInt("event_alert_index", _eventAlertIndex);
		}
	}

	/// <summary>
	/// The event alert is offered only when nothing is bought and DataUtil.getLeftDays for the
	/// install date and 3 is above 0. The rate alert is offered only until the app has been rated.
	/// </summary>
	void eventAlertCheck()
	{
		if (!isPurchased)
		{
			if (DataUtil.getLeftDays(AppDataManager.data.installDate, 3) > 0)
			{
				_eventAlertList.Add(showEventAlert);
			}
		}
		
		if (!AppDataManager.data.rated)
		{
			_eventAlertList.Add(showRateAlert);
		}
		
		_eventAlertIndex = EncryptedPlayerPrefs.GetInt("event_alert_index", 0);
	}

	void showWebAlert()
	{
		Alert.show("label_web_recommend", AlertType.OK);
	}

	void showEventAlert()
	{
		_alert = Alert.show("label_event_alert_content", AlertType.YesNo, buyEventAlertResult, "Prefabs/UI/EventAlert");
		_alert.labelLocaleIDYes = "label_buy_now";
		_alert.labelLocaleIDNo = "label_next";
	}

	void buyEventAlertResult(AlertResult result)
	{
		if (result == AlertResult.Yes)
		{
			UIManager.of.showKidCheck(buyEventKidChecked);
		}
	}

	/// <summary>
	/// A declined kid check shows the alert again after 0.5 seconds. The third decline in a row
	/// stops it.
	/// </summary>
	void buyEventKidChecked(bool success)
	{
		if (success)
		{
			Alarm<string>.start(SingleObject<IAPProxy>.of.purchase, "village001", 0.5f);
		}
		else
		{
			_failCount++;

			if (_failCount < 3)
			{
				Alarm.start(showEventAlert, 0.5f);
			}
		}
	}

	void showRateAlert()
	{
		Alert.show("label_rate", AlertType.YesNo, rateAlertResult);
	}

	void rateAlertResult(AlertResult result)
	{
		if (result == AlertResult.Yes)
		{
			Native.rate();
		}
	}

	/// <summary>
	/// Works like buyEventKidChecked, but on success it rates the app and removes the rate alert
	/// from the rotation.
	/// </summary>
	void rateKidChecked(bool success)
	{
		if (success)
		{
			Native.rate();
			_eventAlertList.Remove(showRateAlert);
		}
		else
		{
			_failCount++;
			
			if (_failCount < 3)
			{
				Alarm.start(showRateAlert, 0.5f);
			}
		}
	}

	/// <summary>
	/// Called when sharing finishes. The info panel refreshes its shared state after the user
	/// dismisses the alert.
	/// </summary>
	void shareResultHandler(Result result)
	{
		shareCompleteAlertHandler(result, shareCommonAlertResultHandler);
	}

	void shareCommonAlertResultHandler(AlertResult result)
	{
		UIManager.of.info.updateView(isSNSset);
	}

	void maintoGameVigEndHandler()
	{
		_vig.enabled = false;
	}

	/// <summary>
	/// Acts only while gameStarted is true. It ends any long press, settles the character as if a
	/// MOVE_TO had just finished, and removes the pending move and end handlers.
	/// </summary>
	public void stopMove()
	{
		if (gameStarted)
		{
			_tapDownActivate = false;
			moveToEndHandler(true);
			TouchEvent.removeMove(touchMoveHandler, 0);
			TouchEvent.removeEnd(tapDownEndHandler, 0);
			TouchEvent.removeEnd(touchEndHandler, 0);
		}
	}

	/// <summary>
	/// Spawns a pooled firework under the game anchor. The world point is converted to the anchor's
	/// local space so it lines up with the touch.
	/// </summary>
	public void touchEffect(Vector3 worldPoint)
	{
		GameObject touchEffect = ResourcePool.of.getResource("Effect/Firework");
		Transform anchorGame = SceneBase.self.anchorGame.transform;
		touchEffect.transform.parent = anchorGame;
		touchEffect.transform.localPosition = anchorGame.InverseTransformPoint(worldPoint);
		touchEffect.transform.localEulerAngles = Vector3.zero;
		touchEffect.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// On the first successful share, the flag is saved and the complete alert shows with no
	/// callback. A second alert carries the callback, so it still runs only once. Cancel calls the
	/// callback at once with OK, and failure shows the fail alert with it.
	/// </summary>
	public void shareCompleteAlertHandler(Result result, Listener<AlertResult> alertResult)
	{
		switch (result)
		{
			case Result.SUCCESS:
				Listener<AlertResult> tempHandler = alertResult;
				bool first = false;
				if (isSNSset == false)
				{
					first = true;
					isSNSset = true;
					EncryptedPlayerPrefs.SetInt("store_shared_sns", 1);
					tempHandler = null;
				}
				Alert.show("label_share_complete", AlertType.OK, tempHandler);
				if (first)
				{
					Alert.show("label_share_first", AlertType.OK, alertResult);
				}
			break;
			
			case Result.CANCEL:
				alertResult(AlertResult.OK);
			break;
			
			case Result.FAIL:
				Alert.show("label_share_fail", AlertType.OK, alertResult);
			break;
		}
	}
}
