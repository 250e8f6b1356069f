/*
 * Runs a store building in the village scene: its idle tweens and sprite cross-fades, its pooled
 * clerk NPC with body and facial animation loops, its door, its tap effect and its locked or
 * unlocked state. Initialize subscribes to game, vehicle and character events that Destroy removes
 * again. start() waits for the game to be ready, then starts the idle loops and takes a clerk from
 * the pool once the pool is initialized. enterStore chains timed steps through Alarm: the clerk's
 * sell animation or the door opening, then the store-animation-end event, then closing the door.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Building : Tappable {
	/// <summary>
	/// Per store and per clerk animation, an ordered loop of facial names with the seconds each is
	/// held. Stores without an entry, or animations without one, play only the body animation.
	/// </summary>
	private static Dictionary<StoreType, Dictionary<NPCAnimationType, List<BoneFacialProperty>>> _facialList = new Dictionary<StoreType, Dictionary<NPCAnimationType, List<BoneFacialProperty>>>{
		{StoreType.Hatshop, new Dictionary<NPCAnimationType, List<BoneFacialProperty>>{
			{NPCAnimationType.Idle, new List<BoneFacialProperty>{new BoneFacialProperty("Smile2", 1f)}},
			{NPCAnimationType.Sell, new List<BoneFacialProperty>{new BoneFacialProperty("Smile1", 8.73f), new BoneFacialProperty("Embarrassed", 3.67f), new BoneFacialProperty("Normal", 1.33f)}}
		}},
		{StoreType.Clothshop, new Dictionary<NPCAnimationType, List<BoneFacialProperty>>{
			{NPCAnimationType.Idle, new List<BoneFacialProperty>{new BoneFacialProperty("Laugh", 2.5f)}},
			{NPCAnimationType.Sell, new List<BoneFacialProperty>{new BoneFacialProperty("Laugh", 6.33f), new BoneFacialProperty("Impressive1", 0.83f), new BoneFacialProperty("Impressive2", 6.04f)}}
		}},
		{StoreType.Fruitscart, new Dictionary<NPCAnimationType, List<BoneFacialProperty>>{
			{NPCAnimationType.Idle, new List<BoneFacialProperty>{new BoneFacialProperty("Smile1", 1.38f), new BoneFacialProperty("Smile2", 2.06f)}},
			{NPCAnimationType.Sell, new List<BoneFacialProperty>{new BoneFacialProperty("Smile1", 3.19f), new BoneFacialProperty("Smile2", 8.06f), new BoneFacialProperty("Impressive2", 8.44f)}}
		}},
		{StoreType.Ballooncart, new Dictionary<NPCAnimationType, List<BoneFacialProperty>>{
			{NPCAnimationType.Idle, new List<BoneFacialProperty>{new BoneFacialProperty("Smile1", 1.35f), new BoneFacialProperty("Smile2", 2.41f), new BoneFacialProperty("Smile1", 1.36f), new BoneFacialProperty("Smile2", 2.71f)}},
			{NPCAnimationType.Sell, new List<BoneFacialProperty>{new BoneFacialProperty("Smile1", 5.34f), new BoneFacialProperty("Impressive1", 0.83f), new BoneFacialProperty("Impressive2", 4f)}}
		}},
		{StoreType.Flowershop, new Dictionary<NPCAnimationType, List<BoneFacialProperty>>{
			{NPCAnimationType.Idle, new List<BoneFacialProperty>{new BoneFacialProperty("Smile2", 6.79f)}},
			{NPCAnimationType.Sell, new List<BoneFacialProperty>{new BoneFacialProperty("Smile1", 9.75f), new BoneFacialProperty("Laugh", 3.06f), new BoneFacialProperty("Impressive2", 1.69f)}}
		}},
	};
	public GameObject lockImage;
	public GameObject charactor;
	public GameObject door;
	public GameObject effect;
	public string aniIdle;
	/// <summary>
	/// Seconds between replays of the idle tween; zero means the tween coroutine is never started.
	/// </summary>
	public float delayTween;
	/// <summary>
	/// Seconds between cross-fade steps; zero disables the cross-fade coroutine.
	/// </summary>
	public float delayCross;
	public List<GameObject> crossList;
	public List<GameObject> items;
	public StoreType storeType;
	public float npcActionDelay;
	public bool strictSex;
	private int _index;
	private List<BoneFacialProperty> _currentFacialList;
	/// <summary>
	/// Stores that stay unlocked without a purchase, checked in checkPurchase.
	/// </summary>
	protected static List<StoreType> freeStoreList = new List<StoreType>{StoreType.Flowershop, StoreType.Ballooncart, StoreType.Clothshop, StoreType.Fruitscart, StoreType.Ferriswheel, StoreType.Hatshop};
	
	protected IAni _tweenIdle;
	protected IAni _tweenDoor;
	protected List<SpriteRenderer> _crossList;
	protected bool _enableStore = true;
	protected bool _started;
	protected bool _destroyed;
	
	protected BuildInfo _buildInfo;
	protected NPC _npc;
	protected AlarmObject _alarm;
	protected ParticleSystem _particle;
	
	public static Building currentBuilding;
	public float fixedWidth = -1;
	/// <summary>
	/// A position of x = 0 and y = 0 means the store gets no clerk from the pool.
	/// </summary>
	public Vector3 charactorPos = Vector3.zero;
	public bool isMale = true;
	
	/// <summary>
	/// fixedWidth wins whenever it is not -1. Otherwise the BoxCollider's x size is used, and
	/// without a collider the width of the ControlSprite on the child named "Building".
	/// </summary>
	public float width {
		get {
			BoxCollider b = GetComponent<BoxCollider>();
			if(fixedWidth != -1)
				return fixedWidth;
			else
			if(b == null) {
				Transform building = transform.FindChild("Building");
				var cs = building.GetComponent<ControlSprite>();
				return cs.width;
			}
			return b.size.x;
		}
	}
	
	public virtual BuildInfo buildInfo {
		get { return _buildInfo; }
		set { _buildInfo = value; }
	}
	
	public bool enableStore {
		get { return _enableStore; }
	}
	
	public override void Initialize() {
		base.Initialize();
		if (lockImage != null) 
			lockImage.SetActive(false);
		
		// Only the first cross sprite starts opaque; the others start transparent so
		// aniPlayIdleCross can fade them in one at a time.
		int count = crossList.Count;
		if(count > 0) {
			_crossList = new List<SpriteRenderer>();
			for(int i = 0; i < count; i++) {
				var go = crossList[i];
				var sprite = go.GetComponent<SpriteRenderer>();
				var color = sprite.color;
				color.a = i == 0 ? 1 : 0;
				sprite.color = color;
				_crossList.Add(sprite);
			}
		}
		
		if(effect != null)
			_particle = effect.GetComponent<ParticleSystem>();
			
		// Each handler added here has a matching remove in Destroy; a handler added without its
		// remove stays registered after the building is gone.
		TEvent<VillageNativeEvent>.add(VillageNativeEvent.IAP_CHANGED, checkPurchase);
		TEvent<GameEvent>.add(GameEvent.START_MAIN, startMain);
		TEvent<StartEvent>.add(StartEvent.START_GAME_FOCUSED_HOME, startGame);
		TEvent<VehicleEvent>.add(VehicleEvent.FERRIS_START, startFerris);
		TEvent<VehicleEvent>.add(VehicleEvent.FERRIS_END, endFerris);
		TEvent<CharactorEvent>.add(CharactorEvent.STORE_ANIMATION_END, charactorStoreAnimationEnd);
		
		TEvent<CharactorEvent>.add(CharactorEvent.RESETTED, resetCharactor);
	}
	
	public virtual void Destroy() {
		base.Destroy();
		StopCoroutine("coroutineIdleFacial");
		StopCoroutine("coroutineIdleTween");
		StopCoroutine("coroutineIdleCross");
		end();
		_destroyed = true;
		door = null;
		_buildInfo = null;
		initializeAlarm();
		if(_tweenIdle != null) {
			_tweenIdle.stop();
			_tweenIdle = null;
		}
		
		TEvent<VillageNativeEvent>.remove(VillageNativeEvent.IAP_CHANGED, checkPurchase);
		TEvent<GameEvent>.remove(GameEvent.START_MAIN, startMain);
		TEvent<StartEvent>.remove(StartEvent.START_GAME_FOCUSED_HOME, startGame);
		TEvent<VehicleEvent>.remove(VehicleEvent.FERRIS_START, startFerris);
		TEvent<VehicleEvent>.remove(VehicleEvent.FERRIS_END, endFerris);
		TEvent<CharactorEvent>.remove(CharactorEvent.STORE_ANIMATION_END, charactorStoreAnimationEnd);
		TEvent<CharactorEvent>.remove(CharactorEvent.RESETTED, resetCharactor);
	}
	
	void Awake() {
		gameObject.name = gameObject.name.Replace("(Clone)", string.Empty);
	}
	
	void OnEnable() {
		// Initialize runs only while _body is null, and every run adds another set of event
		// handlers.
		if(_body == null)
			Initialize();
	}
	
	void OnDisable() {
		stop();
	}
	
	void OnDestroy() {
		StopAllCoroutines();
		Destroy();
	}
	
	private void startMain() {
		if (lockImage != null) 
		lockImage.SetActive(false);
	}
	
	private void startGame() {
		if(lockImage == null)
			return;
		
		checkPurchase();
	}
	
	private void resetCharactor() {
		if(charactor != null) {
			returnCharactor();
			createCharactor();
		}
	}
	
	private void returnCharactor() {
		if(charactor != null) {
			initializeAlarm();
			Single<CharactorPool>.of.returnNPC(charactor);
			charactor = null;
			_npc = null;
		}
	}
	
	private void createCharactor() {
		if(charactor == null) {
			// Clerks come from CharactorPool, and play starts the idle animation after 0.5 through
			// Alarm. A clerk that is already assigned is not replaced; it only gets its idle
			// scheduled.
			if(charactorPos.x != 0 || charactorPos.y != 0) {
				charactor = Single<CharactorPool>.of.getNPC(transform, charactorPos, strictSex, isMale);
				_npc = charactor.GetComponent<NPC>();
				_alarm = Alarm<NPCAnimationType>.start(play, NPCAnimationType.Idle, 0.5f, false);
			}
		}
		else {
			_alarm = Alarm<NPCAnimationType>.start(play, NPCAnimationType.Idle, 0.5f, false);
		}
		
		// Resets the clerk's MainBody and Charactor children to the origin and unit scale,
		// whatever they held before.
		if(charactor != null) {
			Transform cTr = charactor.transform.FindChild("Root").FindChild("MainBody");
			cTr.localPosition = Vector3.zero;
			cTr.localScale = Vector3.one;
			cTr = cTr.FindChild("Charactor");
			cTr.localPosition = Vector3.zero;
			cTr.localScale = Vector3.one;
		}
		
		// Removes the SETTED handler that animationStart adds while the pool is not yet
		// initialized, so the clerk is created only once.
		TEvent<CharactorEvent>.remove(CharactorEvent.SETTED, createCharactor);
	}
	
	private void startIdle() {
		if(!_destroyed) {
			aniInitIdle();
			if(delayTween != 0)
				StartCoroutine("coroutineIdleTween");
				
			if(delayCross != 0)
				StartCoroutine("coroutineIdleCross");
		}
	}
	
	private void stop() {
		stopIdleCross();
		stopIdleTween();
	}
	
	private IEnumerator coroutineIdleTween() {
		while(true) {
			aniPlayIdleTween();
			yield return new WaitForSeconds(delayTween);
		}
	}
	
	private IEnumerator coroutineIdleCross() {
		while(true) {
			aniPlayIdleCross();
			yield return new WaitForSeconds(delayCross);
		}
	}

	private void startFerris() {
		if(charactor != null) {
			// Moves the clerk to y = -1000, out of view, while the Ferris wheel runs; endFerris
			// puts it back at charactorPos.
			charactor.transform.localPosition = new Vector3(0, -1000);
		}
	}

	private void endFerris() {
		if(charactor != null) {
			charactor.transform.localPosition = charactorPos;
		}
	}

	protected virtual void aniInitIdle() {
		// A tween from AniManager is used first. Otherwise one tween is taken per TweenController
		// in the children: a single tween is used directly, several are run in parallel, and with
		// none _tweenIdle stays null so aniPlayIdleTween does nothing.
		_tweenIdle = AniManager.of.conditionGetTween(aniIdle);
		if(_tweenIdle == null) {
			TweenController newTC;
			TweenController[] arrayTC = GetComponentsInChildren<TweenController>();
			List<IAni> listTween = new List<IAni>();
			int count = arrayTC.Length;
			for(int i = 0; i < count; i++) {
				newTC = arrayTC[i];
				listTween.Add(newTC.getTween(aniIdle));
			}
			
			if(listTween.Count > 0) {
				if(listTween.Count == 1)
					_tweenIdle = listTween[0];
				else
					_tweenIdle = XTween.parallelTweens(listTween);
			}
		}
	}
	
	protected virtual void aniPlayIdleTween() {
		if(_tweenIdle != null)
			_tweenIdle.play();
	}
	
	protected virtual void aniPlayIdleCross() {
		if(_crossList != null) {
			// Hides the current sprite, steps the index with wrap-around and shows the next. With
			// three sprites and _index 2, sprite 2 is hidden and sprite 0 is shown.
			var sprite = _crossList[_index];
			var color = sprite.color;
			color.a = 0;
			sprite.color = color;
			_index++;
			if(_index >= _crossList.Count)
				_index = 0;
			
			sprite = _crossList[_index];
			color = sprite.color;
			color.a = 1;
			sprite.color = color;
		}
	}
	
	protected void animationStart() {
		// Removes the READY handler first, so this runs once whether it came from start() or from
		// the event.
		TEvent<GameEvent>.remove(GameEvent.READY, animationStart);
		if(gameObject.activeSelf) {
			startIdle();
			if(Single<CharactorPool>.of.initialized) {
				createCharactor();
			}
			else {
				TEvent<CharactorEvent>.add(CharactorEvent.SETTED, createCharactor);
			}
		}
	}
	
	private void startStoreAnimationPlaying() {
		Alarm.start(storeAnimationEnd, 1f, true);
	}
	
	private void closeDoor() {
		handleDoor(false);
	}
	
	private void play(NPCAnimationType type) {
		if(gameObject.activeSelf && _npc != null) {
			StopCoroutine("coroutineNPCFacial");
			// Body animation names are built from store and type; Hatshop with Sell gives
			// "Hatshop_Clerk_Sell". The earlier facial loop is stopped first, so only one facial
			// coroutine runs.
			_npc.boneAni.Play(storeType.ToString() + "_Clerk_" + type.ToString());
			if(_facialList.ContainsKey(storeType)) {
				var dic = _facialList[storeType];
				if(dic.ContainsKey(type)) {
					_currentFacialList = dic[type];
					StartCoroutine("coroutineNPCFacial");
				}
			}
		}
	}
	
	private IEnumerator coroutineNPCFacial() {
		while(true) {
			// Loops forever through the current list. Hatshop Sell holds Smile1 for 8.73,
			// Embarrassed for 3.67 and Normal for 1.33 seconds, then starts over.
			int length = _currentFacialList.Count;
			for(int i = 0; i < length; i++) {
				var facial = _currentFacialList[i];
				_npc.boneFacial.Play(facial.facialName);
				yield return new WaitForSeconds(facial.duration);
			}
		}
	}
	
	private void initializeAlarm() {
		if(_alarm != null) {
			_alarm.stop(true);
			_alarm = null;
		}
	}
	
	public override void tapBegin() {
	}
	
	public override void tapEnd() {
		base.tapEnd();
		if(_particle != null) {
			// A second tap replays the particles; the first tap only activates the effect object.
			if(effect.activeSelf) {
				_particle.Play();
			}
			else {
				effect.SetActive(true);
			}
		}
	}
	
	public void start() {
		if(!_started) {
			// When the game is not ready yet, starting waits for GameEvent.READY; _started keeps
			// repeated calls from stacking handlers.
			if(Scene2_InGameManager.ready) {
				animationStart();
			}
			else {
				TEvent<GameEvent>.add(GameEvent.READY, animationStart);
			}
			_started = true;
		}
	}
	
	public void end() {
		returnCharactor();
		StopCoroutine("coroutineNPCFacial");
		StopCoroutine("coroutineIdleFacial");
		StopCoroutine("coroutineIdleTween");
		StopCoroutine("coroutineIdleCross");
		_started = false;
	}
	
	public void handleDoor(bool open) {
		if(door != null) {
			if(_tweenDoor != null) {
				_tweenDoor.stop();
				_tweenDoor = null;
			}
			// The door is first snapped to the opposite angle and then tweened over 0.4 s, so
			// opening always runs from 0 to 90 and closing from 90 to 0. Any running door tween is
			// stopped first so two tweens don't fight over the rotation.
			float r1 = open ? 90 : 0;
			float r2 = open ? 0 : 90;
			var euler = door.transform.localEulerAngles;
			euler.y = r2;
			door.transform.localEulerAngles = euler;
			_tweenDoor = XTween.to(door, new Dictionary<TD, float>{{TD.rotationY,r1}}, 0.4f, Sine.easeIn);
			_tweenDoor.play();
		}
	}
	
	public void stopIdleTween() {
		StopCoroutine("coroutineIdleTween");
	}
	
	public void stopIdleCross() {
		StopCoroutine("coroutineIdleCross");
	}
	
	public virtual void enterStore() {
		// Schedules startStoreAnimationPlaying, which schedules storeAnimationEnd 1 later, which
		// schedules closeDoor 1.5 after that.
		Alarm.start(startStoreAnimationPlaying, 3.3f, true);
		Scene2_InGameManager.nextDayState();
		// Without a clerk the door opens, except for an Apartment; with a clerk the sell animation
		// starts after npcActionDelay.
		if(charactor == null) {
			if(storeType != StoreType.Apartment)
				handleDoor(true);
		}
		else {
			_alarm = Alarm.start(playNPCAction, npcActionDelay, false);
		}
	}
	
	private void playNPCAction() {
		play (NPCAnimationType.Sell);
	}
	
	private void charactorStoreAnimationEnd() {
		if(_npc != null) {
			Alarm<NPCAnimationType>.start(play, NPCAnimationType.Idle, 0.5f, true);
		}
	}
	
	public virtual void storeAnimationEnd() {
		Alarm.start(closeDoor, 1.5f, true);
		
		TEvent<StoreEvent>.execute(StoreEvent.STORE_ANIMATION_END);
	}
	
	public void changeFlower(int target) {
		var root = "Props";
		// Needs a clerk, since _npc is used directly. Replaces flower_pot3 on bone "Item L" of the
		// Flowershop sell animation; target 2 gives "flower2".
		_npc.boneAni.SwapAnimationBoneTexture("Flowershop_Clerk_Sell", "Item L", root, "flower_pot3", root, "flower" + target);
	}
	
	public void changeIcecream(int target) {
		var root = "Props";
		_npc.boneAni.SwapAnimationBoneTexture("Icecream_Clerk_Sell", "Item R 1", root, "icecream1", root, "icecream" + target);
	}
	
	public void checkPurchase() {
		// At dawn only the clerk's look is changed, to a random name from NPC.charactorList
		// without "bear". Under strictSex, male clerks also lose "rabbit" and "fox" and female
		// clerks lose "dog". The lock state is left as it is.
		if(Scene2_InGameManager.currentGameState == GameState.DAWN)
		{
			if(charactor != null) {
				List<string> arr = DataUtil.copy(NPC.charactorList);
				arr.Remove("bear");
				if(strictSex) {
					if(isMale) {
						arr.Remove("rabbit");
						arr.Remove("fox");
					}
					else {
						arr.Remove("dog");
					}
				}
				string changeName = arr[UnityEngine.Random.Range(0, arr.Count)];
				Single<CharactorCreater>.of.swapCharactor(changeName, 0, 1, charactor);
			}
			return;
		}
		
		if(lockImage != null) {
			// Unlocked when the game is purchased or the store type is in freeStoreList; unlocking
			// also enables the BoxCollider.
			_enableStore = Scene2_InGameManager.isPurchased || freeStoreList.Contains(storeType);
			if(_enableStore) {
				lockImage.SetActive(false);
				GetComponent<BoxCollider>().enabled = true;
			}
			else {
				lockImage.SetActive(true);
			}
		}
	}
}
