/*
 * Drives the player character's bone rigs. On Awake it attaches a pooled effect rig, registers its
 * body, facial and effect animations with BoneAnimationManager under "Charactor", and subscribes
 * handlers to game, store, vehicle and action events; Destroy removes the same handlers again.
 * Most behaviour goes through actionFireHandler, which hands the manager the animation and effect
 * lists for an ActionType, and the manager reports idleness back through idleHandler for the
 * seven-second swing-arm loop. Entering a store sets facing and outfit, often through a timed
 * coroutine that hides the character until STORE_ANIMATION_END shows it again. The balloon ride
 * chains tweens step by step until the last balloon is tapped away.
 */
using UnityEngine;
using System.Collections;
using SmoothMoves;
using System.Collections.Generic;
using System;

public class Charactor : NPC
{
    #region constants

    /// <summary>
    /// Default outfit indices. Destroy reverts to these, and changeHat and changeHair use them to
    /// stay exclusive: choosing a non-default hat resets the hair to default, and the other way
    /// round.
    /// </summary>
    const int _defaultHair = 4;
    const int _defaultHat = 15;
    const int _defaultGlasses = 9;

    #endregion

    #region variables

    /// <summary>
    /// Backing field for the static current property; Destroy sets it back to null.
    /// </summary>
    private static Charactor _current;
    /// <summary>
    /// Flipped on every balloonsUpStep3 call, so the bobbing alternates between the upper band (0
    /// to 150) and the lower band (-250 to -100).
    /// </summary>
    private bool _isBalloonUp = false;
    private AlarmObject _alarmAni;
    private AlarmObject _alarmFacial;
    private int _facialSequenceIndex;
    private List<BoneFacialProperty> _facialSequenceList;
    private List<BoneEffectProperty> _effectList;

    /// <summary>
    /// The last store entered. The store coroutine, storeAnimationEnd and checkCharactorTouch all
    /// switch on it to choose the per-store step.
    /// </summary>
    private StoreType _currentStore;

    /// <summary>
    /// Outfit indices. Hat, hair, glasses and the food and flower items start at 0, so their first
    /// change always passes the inequality check. Cloth and shoes start at 1, the index baked into
    /// the source texture names ("cloth1", "shoes_l1") that their swaps replace.
    /// </summary>
    private int _currentHat;
    private int _currentHair;
    private int _currentCloth = 1;
    private int _currentShoes = 1;

    private int _currentGlasses;
    private int _currentFlower;
    private int _currentDonut;
    private int _currentBread;
    private int _currentIcecream;

	/// <summary>
	/// Written by idleHandler whenever the animation manager reports a state; coroutineIdle only
	/// fires SWING_ARM while it is true. startGameAnimation clears it and skipIntro sets it.
	/// </summary>
	private bool _isIdle = true;
	private string _idleAni = "Stand";
	private string _idleFacial = "Normal";

    /// <summary>
    /// _tween moves the balloon container up and down; _tween1 springs the character's tilt back
    /// after a balloon pop. initializeTween and initializeTween1 stop and clear them.
    /// </summary>
    private IAni _tween;
    private IAni _tween1;

    /// <summary>
    /// Resting local position restored by show(). changeHeight offsets its y from this value rather
    /// than from the current position, so repeated height changes do not add up.
    /// </summary>
    private Vector3 _defaultPos = new Vector3(0, -365, -30);
    private Vector3 _defaultRot = new Vector3(0, 0);

    /// <summary>
    /// Default collider box. The balloon ride swaps in a larger box, and balloonUpStep5 and Destroy
    /// restore these values.
    /// </summary>
    private Vector3 _defaultCenter = new Vector3(-7.9f, 123f, 0f);
    private Vector3 _defaultSize = new Vector3(164.9f, 259.8f, 1f);

    /// <summary>
    /// Maps an ActionType to the animation and effect lists that actionFireHandler passes to the
    /// manager.
    /// </summary>
    private AnimationList _aniList = new AnimationList();

    /// <summary>
    /// Balloons left on the ride. The balloon_up trigger resets it to 3, and tapBalloons hides
    /// "Balloon 3", then "Balloon 2", then "Balloon 1" as it counts down.
    /// </summary>
    private int _balloonCount = 3;

    private SmoothMoves.BoneAnimation _boneEffect;
    private GameObject _balloonContainer;
    private GameObject _npc;
    private SmoothMoves.BoneAnimation _touchEffect;
	/// <summary>
	/// Bone part names whose textures are swapped for each outfit category; shoes cover both feet.
	/// </summary>
	private List<string> _shoesPartsList = new List<string>{"Shoes L","Shoes R"};
	private List<string> _hatPartsList = new List<string>{"Hat"};
	private List<string> _hairPartList = new List<string>{"Hair"};
	private List<string> _glassesPartList = new List<string>{"Glasses"};

    /// <summary>
    /// Pop-effect colour and local position per balloon, read by hit using the current
    /// _balloonCount as index.
    /// </summary>
    private static List<Color> _balloonPopColorList = new List<Color>{new Color(112/255f,143/255f,205/255f),new Color(255/255f,32/255f,31/255f),new Color(255/255f,144/255f,0/255f)};
    private static List<Vector3> _balloonPopPosList = new List<Vector3>{new Vector3(0.5f,111),new Vector3(35,100),new Vector3(-32,101)};

    #endregion

    #region properties

    /// <summary>
    /// Every body animation that takes part in outfit swaps. Hat, hair, cloth and shoe changes loop
    /// over all of them, so an animation left out of this list keeps the old textures.
    /// </summary>
    static List<string> _changeList = new List<string>{"Stand","Walk1","Walk2","Jump1","Jump2","SwingArm","Push","Sleep_Walk","Sleep","Wake_Up","Yawn","Enter_Home","Walk2_Start","Car_Stand","Car_SwingArm","Car_Run","Vehicle_Stand","Impressive","Go","Walk_Out","Cloth_Look","Walk_Around","Walk_In","Hat_Drop","Hat_Fix","Brag","Hair_Inflate","Shoes_Look","Dumpling","Walk_Out_Hair","Impressive_Ferris","Pet_Look","Icecream_Eat","Balloons_Tap","Balloons_Get","Balloons_Stand","Balloons_Drop","Get_Object","Flower_Smell","Fruits_Eat","Hotdog_Eat","Donut_Eat","Glasses_Put_On","PlayBall","Bread_Eat","Horse_Stand","Horse_Dizzy","Charlie_Chaplin","Marilyn_Monroe","Shoes_Dumpling","Balloons_DropDown","Vehicle_Shake","Horse_Angry","Fruits_Eat_Fail","UFO_Get_In","UFO_Get_Off","Ball_Event_1","Ball_Event_2","Buy_App"};
	/// <summary>
	/// Facial animations whose glasses bone is swapped by changeGlasses.
	/// </summary>
	static List<string> _changeFacialList = new List<string>{"Adjust_Glasses1","Angry","Crooked_Glasses_Embarrassed","Crouch","Cry","Dizzy","Eat1","Eat2","Embarrassed","Happy","Impressive1","Impressive2","Laugh","Lick","Look_Down_Around","Look_Up","Look_Up_End","Lovely","Normal","Pain","Proud","Refuse","Sleep","Smell","Smile1","Smile2","Smile3","Surprise","Wake_Up","Whistle","Yawn","Crooked_Glasses_Laugh","Adjust_Glasses2","Eat_Embarressed","Charlie_Chaplin","Frown","Serious","Concentrate","Buy_App"};
	/// <summary>
	/// Body parts visited by changeClothBone; each part gets all ten cloth, pants and sleeve swaps
	/// tried on it.
	/// </summary>
	static List<string> _clothPartsList = new List<string>{"Sleeve L","Sleeve L 2","Sleeve R","Sleeve R 2","Cloth","Pants","Leg L Pants","Leg L Pants 2","Leg R Pants","Leg R Pants 2"};

    #endregion

    #region methods

    #region initialize

    /// <summary>
    /// Parks the character off screen at y -1000 and attaches a pooled effect rig at z -10, drawn
    /// on the "Depth1" layer with order 16. It then hooks user triggers and registers all three
    /// rigs with the manager before any handler can fire. Awake calls this, so it runs once per
    /// instance.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        // 초기화
        transform.localPosition = new Vector3(0, -1000);

        GameObject effectObject = ResourcePool.of.getResource("Props/Effect");
        effectObject.GetComponent<Animation>().enabled = true;
        effectObject.GetComponent<BoneAnimation>().Play("Idle");
        effectObject.transform.parent = transform;
        effectObject.transform.localPosition = new Vector3(0, 0, -10);
        effectObject.transform.localEulerAngles = Vector3.zero;
        effectObject.transform.localScale = Vector3.one;
        _boneEffect = effectObject.GetComponent<BoneAnimation>();
        SkinnedMeshRenderer bodyEffectMeshRenderer = effectObject.GetComponent<SkinnedMeshRenderer>();
        bodyEffectMeshRenderer.sortingLayerName = "Depth1";
        bodyEffectMeshRenderer.sortingOrder = 16;
        // Body animations carry tagged user triggers (balloon, butterfly, theater, sound);
        // userTriggerHandler dispatches on the tag.
        _boneAni.RegisterUserTriggerDelegate(userTriggerHandler);

        // 매니저에 등록
        Single<BoneAnimationManager>.of.regist("Charactor",_boneAni,new List<BoneAnimation>{_boneFacial},_boneEffect);

        // 방향 전환 초기화
        isLeft = false;

        // 이벤트 등록
        TEvent<BellezaUIEvent>.add(BellezaUIEvent.INFO_HIDE,infoHideHandler);
        TEvent<CharactorEvent,bool>.add(CharactorEvent.TURN,changedDirection);
        TEvent<CharactorEvent,float>.add(CharactorEvent.CHANGE_HEIGHT,changeHeight);
        TEvent<NPCEvent,float>.add(NPCEvent.TAP_ANI_PLAY,npcAniPlayHandler);
        TEvent<StoreEvent>.add(StoreEvent.STORE_ANIMATION_END,storeAnimationEnd);
        TEvent<ActionEvent,ActionType>.add(ActionEvent.FIRED,actionFireHandler);
        TEvent<ActionEvent,ActionType>.add(ActionEvent.CUSTOM,customActionHandler);
        TEvent<UIEvent,StoreType>.add(UIEvent.ENTER_STORE,enterStoreHandler);
        TEvent<VehicleEvent,bool>.add(VehicleEvent.BALLOON_START,startBalloon);
        TEvent<VehicleEvent>.add(VehicleEvent.BALLOON_END,endBalloon);
        TEvent<GameEvent>.add(GameEvent.START_GAME,startGame);
        TEvent<GameEvent>.add(GameEvent.END_GAME,endGame);
        TEvent<GameEvent>.add(GameEvent.INTRO_SKIP,skipIntro);
        TEvent<StartEvent>.add(StartEvent.START_GAME_ALL_ANIMATION_END,startGameAllAnimationEnd);
        TEvent<StartEvent>.add(StartEvent.END_GAME_MOVE_TO_END,endGameMoveToEnd);
        TEvent<StartEvent>.add(StartEvent.END_GAME_ENTER_HOME,endGameEnterHome);
    }

	/// <summary>
	/// Undoes Initialize: it reverts the outfit, resets the vehicle, drops the touch effect, tweens
	/// and balloon container, and unregisters every handler. The outfit reverts must come first
	/// because they swap textures on _boneAni, which is cleared further down.
	/// </summary>
	public virtual void Destroy()
    {
        // 기본 치장으로 돌아가기
        if(_currentHair != 0 && _currentHair != _defaultHair) { changeHair(_defaultHair); }
        if(_currentHat != 0 && _currentHat != _defaultHat) { changeHat(_defaultHat); }
        if(_currentCloth != 1) { changeCloth(1,true); }
        if(_currentShoes != 1) { changeShoes(1,true); }
        if(_currentGlasses != 0 && _currentGlasses != _defaultGlasses) { changeGlasses(_defaultGlasses); }

        // 이동수단 초기화
        Vehicle.currentVehicle = "none";
        Vehicle.instance.reset();

        // 터치 이펙트 삭제
        removeTouchEffect();

        initializeTween();
        initializeTween1();

        // BoxCollider
        BoxCollider boxCollider = GetComponent<BoxCollider>();
        boxCollider.center = _defaultCenter;
        boxCollider.size = _defaultSize;

        // The container only exists while a balloon ride is active. Its pooled "Balloons" child
        // goes back to the pool before the container is destroyed.
        if(_balloonContainer != null)
        {
            ResourcePool.of.returnResource(_balloonContainer.transform.FindChild("Balloons").gameObject);
            Destroy(_balloonContainer);
        }

        // 이벤트 삭제
        _boneAni.UnregisterUserTriggerDelegate(userTriggerHandler);

        // Cleared only after the outfit reverts and the trigger unregistration above, both of
        // which still use the rigs.
        _boneAni = null;
        _boneFacial = null;
        _boneEffect = null;

        Single<BoneAnimationManager>.of.unregist("Charactor");

        initializeTween();

        current = null;

        base.Destroy();

        TouchEvent.removeBegin(checkCharactorTouch,0);

        // 이벤트 삭제
        TEvent<BellezaUIEvent>.remove(BellezaUIEvent.INFO_HIDE,infoHideHandler);
        TEvent<CharactorEvent,bool>.remove(CharactorEvent.TURN,changedDirection);
        TEvent<CharactorEvent,float>.remove(CharactorEvent.CHANGE_HEIGHT,changeHeight);
        TEvent<NPCEvent,float>.remove(NPCEvent.TAP_ANI_PLAY,npcAniPlayHandler);
        TEvent<StoreEvent>.remove(StoreEvent.STORE_ANIMATION_END,storeAnimationEnd);
        TEvent<ActionEvent,ActionType>.remove(ActionEvent.FIRED,actionFireHandler);
        TEvent<ActionEvent,ActionType>.remove(ActionEvent.CUSTOM,customActionHandler);
        TEvent<UIEvent,StoreType>.remove(UIEvent.ENTER_STORE,enterStoreHandler);
        TEvent<VehicleEvent,bool>.remove(VehicleEvent.BALLOON_START,startBalloon);
        TEvent<VehicleEvent>.remove(VehicleEvent.BALLOON_END,endBalloon);
        TEvent<GameEvent>.remove(GameEvent.START_GAME,startGame);
        TEvent<GameEvent>.remove(GameEvent.END_GAME,endGame);
        TEvent<GameEvent>.remove(GameEvent.INTRO_SKIP,skipIntro);
        TEvent<StartEvent>.remove(StartEvent.START_GAME_ALL_ANIMATION_END,startGameAllAnimationEnd);
        TEvent<StartEvent>.remove(StartEvent.END_GAME_MOVE_TO_END,endGameMoveToEnd);
        TEvent<StartEvent>.remove(StartEvent.END_GAME_ENTER_HOME,endGameEnterHome);
    }

    private void Awake()
    {
        Initialize();
    }

    void OnDestroy()
    {
        Destroy();
    }

    #endregion

    #region set

    /// <summary>
    /// Static accessor for the active character; Destroy sets it to null.
    /// </summary>
    public static Charactor current { get { return _current; } set { _current = value; } }

    /// <summary>
    /// The base class applies the direction first, then TURNED is broadcast with the new value.
    /// changedDirection writes this property when a TURN event arrives, so a TURN request always
    /// produces a TURNED notice.
    /// </summary>
    public override bool isLeft { get { return base.isLeft; } set 
    {
            base.isLeft = value;

            TEvent<CharactorEvent,bool>.execute(CharactorEvent.TURNED,value);
        } 
    }

    public int currentHair { get { return _currentHair; } }
    public int currentHat { get { return _currentHat; } }

    #endregion

    #region get

    #endregion

    #region public

    #region eventHandler

    private void startGame()
    {
    }

    /// <summary>
    /// Not subscribed to any event in Initialize; it only forwards to initializeStartGame.
    /// </summary>
    private void startGameEnd()
    {
        initializeStartGame();
    }

    /// <summary>
    /// Resets to the pre-game pose: facing right, moved off screen, body on Stand and face on
    /// Sleep. endGameEnterHome reuses it after the end-of-game walk home.
    /// </summary>
    private void initializeStartGame()
    {
        isLeft = false;

        // 위치 초기화
        hide();

        // 초기화
        _boneAni.Play("Stand");
        _boneFacial.Play("Sleep");
    }

    void hide()
    {
        transform.localPosition = new Vector3(0,-1000);
    }

    void show()
    {
        transform.localPosition = _defaultPos;
    }

    /// <summary>
    /// Leaves the car first so world speed and lights are reset, faces right, then defers the
    /// END_GAME action by 0.01 s through Alarm.
    /// </summary>
    void endGame()
    {
        if(Vehicle.currentVehicle == "car")
        {
            getOffCar();
        }

        isLeft = false;

        Alarm.start(endGameStart,0.01f);
    }

    void endGameStart()
    {
        actionFireHandler(ActionType.END_GAME);
    }

    /// <summary>
    /// Stopping by name before starting keeps a single idle loop running even if this event arrives
    /// again or after skipIntro.
    /// </summary>
    void startGameAllAnimationEnd()
    {
        StopCoroutine("coroutineIdle");
        StartCoroutine("coroutineIdle");
    }

    void endGameMoveToEnd()
    {
        // Faces left for the walk home before firing the enter-home action.
        isLeft = true;

        actionFireHandler(ActionType.END_GAME_ENTER_HOME);
    }

    void endGameEnterHome()
    {
        initializeStartGame();
    }

    /// <summary>
    /// Waits 7 s, then fires SWING_ARM through the event bus if the character is idle, and repeats
    /// until stopped by name or until the object is destroyed.
    /// </summary>
    IEnumerator coroutineIdle()
    {
		while(true)
		{
			yield return new WaitForSeconds(7f);

			if(_isIdle)
			{
            	TEvent<ActionEvent,ActionType>.execute(ActionEvent.FIRED,ActionType.SWING_ARM);
            }
        }
    }

	/// <summary>
	/// Callback given to the animation manager by actionFireHandler; it records whether the current
	/// animation counts as idle.
	/// </summary>
	void idleHandler(bool idle)
	{
		_isIdle = idle;
	}

    void changedDirection(bool isLeft)
    {
        this.isLeft = isLeft;
    }

    /// <summary>
    /// Moves only y, relative to the resting height. For example, a value of 50 gives y = -365 + 50
    /// = -315, and a value of 0 puts the character back at rest.
    /// </summary>
    void changeHeight(float value)
    {
        Vector3 pos = transform.localPosition;
        pos.y = _defaultPos.y + value;
        transform.localPosition = pos;
    }

    /// <summary>
    /// Only CAR_TAP is handled: it plays "Klaxon" on the horn effect that getOnCar created, if one
    /// exists.
    /// </summary>
    void customActionHandler(ActionType action)
    {
        switch(action)
        {
            case ActionType.CAR_TAP:
            if(_klaxon != null)
            {
                _klaxon.GetComponent<BoneAnimation>().Play("Klaxon");
            }
            break;
        }
    }

    /// <summary>
    /// Runs on every store entry. It ends fireworks, steps out of any car, records the store, and
    /// then for each store sets facing and either fires an action right away or starts
    /// coroutineStoreAnimationPlaying. Afterwards it positions the pet: vehicle stores seat it on
    /// the vehicle, and other stores except Ferriswheel and Puppy put it on standby.
    /// </summary>
    void enterStoreHandler(StoreType storeType)
    {
		TEvent<EnviromentEvent>.execute(EnviromentEvent.END_FIREWORKS);

        // getOffCar clears a car before the switch, so in the Car case below the vehicle check
        // passes and getOnCar recreates the horn effect.
        getOffCar();

        var isVehicleOut = false;
        var isNotPet = true;

        _currentStore = storeType;

        switch(_currentStore)
        {
            case StoreType.Car :
            // Remounting marks this as a vehicle store, so the pet boards it.
            if(Vehicle.currentVehicle != "car")
            {
                isVehicleOut = true;
                getOnCar();
            }
            break;

            // No car or animation here; the flag only makes the pet board the vehicle instead of
            // standing by.
            case StoreType.Balloonbase :
            isVehicleOut = true;
            break;

            case StoreType.Clothshop :
            case StoreType.Glass:
            case StoreType.Hairshop :
            isLeft = true;
            StartCoroutine("coroutineStoreAnimationPlaying");
            break;

            case StoreType.Hatshop :
            case StoreType.Shoes :
            case StoreType.Theater :
            isLeft = false;
            StartCoroutine("coroutineStoreAnimationPlaying");
            break;

            case StoreType.Ferriswheel :
            isNotPet = false;
            isLeft = false;
            // Fixed spot in front of the wheel, offset from the resting (0,-365) position.
            transform.localPosition = new Vector3(80,-373,-30);
            actionFireHandler(ActionType.FERRIS_WHEEL_IN);
            break;

            case StoreType.Puppy :
            isLeft = false;
            isNotPet = false;
            StartCoroutine("coroutineStoreAnimationPlaying");
            break;

            case StoreType.Icecream :
            isLeft = true;
            // Draws the flavour from 1 to 3 with MathSupporter.randomIndex, passing the current
            // flavour. The store building shows the same flavour through changeIcecream.
            changeIcecream(MathSupporter.randomIndex(new List<int>{1,2,3},_currentIcecream));
            actionFireHandler(ActionType.ICECREAM);
            break;

            case StoreType.Ballooncart :
            // Touch stays off while the balloons lift off; balloonsUpStep2 turns it back on.
            Scene2_InGameManager.enableTouch = false;
            isLeft = true;
            actionFireHandler(ActionType.BALLOONS_UP);
            break;

            case StoreType.Bakery :
            isLeft = true;
            changeBread(MathSupporter.randomIndex(new List<int>{1,2,3},_currentBread));
            StartCoroutine("coroutineStoreAnimationPlaying");
            break;

            case StoreType.Donut :
            isLeft = false;
            changeDonut(MathSupporter.randomIndex(new List<int>{1,2,3},_currentDonut));
            StartCoroutine("coroutineStoreAnimationPlaying");
            break;

            case StoreType.Flowershop :
            isLeft = false;
            changeFlower(MathSupporter.randomIndex(new List<int>{1,2,3},_currentFlower));
            actionFireHandler(ActionType.FLOWER_SMELL);
            break;

            case StoreType.Hotdog :
            isLeft = true;
            actionFireHandler(ActionType.HOTDOG_EAT);
            break;

            case StoreType.Fruitscart :
            isLeft = true;
            actionFireHandler(ActionType.FRUITS_EAT);
            break;

            case StoreType.Apartment :
            isLeft = true;
            var building = Scene2_InGameManager.currentBuilding;
            // Spawns a helper NPC off screen under the current building. The NPCApartment
            // component added next drives it during PLAY_BALL.
            _npc = Single<CharactorPool>.of.getNPC(building.transform,new Vector3(0,-1000),false,true);
            _npc.AddComponent<NPCApartment>();
            actionFireHandler(ActionType.PLAY_BALL);
            break;
        }

        // Vehicle stores take the pet along, which also overrides the standby below.
        if(isVehicleOut)
        {
            isNotPet = false;

            if(Pet.current != null)
            {
                Pet.current.getOnVehicle(null);
            }
        }

        if(isNotPet && Pet.current != null)
        {
            Pet.current.standBy();
        }
    }

    /// <summary>
    /// Disables touch, waits 1 s, plays WALK_IN, then waits 2.3 s for the character to reach the
    /// door. It then hides the character and applies the store's change while it is out of view.
    /// The matching storeAnimationEnd, raised by STORE_ANIMATION_END, shows it again.
    /// </summary>
    IEnumerator coroutineStoreAnimationPlaying()
    {
        Scene2_InGameManager.enableTouch = false;

        yield return new WaitForSeconds(1f);

        actionFireHandler(ActionType.WALK_IN);

        yield return new WaitForSeconds(2.3f);

        switch(_currentStore)
        {
            case StoreType.Clothshop :
            hide();
            isLeft = false;
            var index = 0;

            // Buyers draw from the range 1 to 7 through randomIndex with the current cloth passed
            // in. Free play only offers a gender-specific pair.
            if(Scene2_InGameManager.isPurchased)
            {
                index = MathSupporter.randomIndex(1,7,new List<int>{_currentCloth});
            }
            else
            {
                var clothIndexList = new List<int>();

                if(Single<CharactorPool>.of.isMale)
                {
                    clothIndexList = new List<int>{4,5};
                    // Removing the worn outfit forces a change whenever one of the pair is worn.
                    // For example, a male wearing 4 leaves {5}; Random.Range(0,1) with an integer
                    // upper bound that is exclusive returns 0, so the result is 5. Wearing
                    // anything else leaves two candidates.
                    clothIndexList.Remove(_currentCloth);
                    index = clothIndexList[UnityEngine.Random.Range(0,clothIndexList.Count)];
                }
                else
                {
                    clothIndexList = new List<int>{2,3};
                    clothIndexList.Remove(_currentCloth);
                    index = clothIndexList[UnityEngine.Random.Range(0,clothIndexList.Count)];
                }
            }

            changeCloth(index);
            actionFireHandler(ActionType.IDLE_NO_BLEND);
            break;

            case StoreType.Shoes :
            hide();
            isLeft = true;
            changeShoes(MathSupporter.randomIndex(1,7,new List<int>{_currentShoes}));
            break;

            case StoreType.Hatshop :
            hide();
            isLeft = true;
            List<int> indexList;

            if(Scene2_InGameManager.isPurchased)
            {
                // Hat pools by gender. The purchased sets differ by gender, and free play gets
                // only two hats.
                indexList = Single<CharactorPool>.of.isMale ? new List<int>{1,2,3,4,5,6,9,12,13} : new List<int>{4,5,6,7,8,10,11,12,13};
            }
            else
            {
                indexList = Single<CharactorPool>.of.isMale ? new List<int>{4,5} : new List<int>{8,10};
            }

            changeHat(MathSupporter.randomIndex(indexList,_currentHat));
            // Only the hat shop waits for a tap on the character. checkCharactorTouch removes this
            // listener after the first valid hit.
            TouchEvent.addBegin(checkCharactorTouch,0);
            break;

            case StoreType.Hairshop :
            hide();
            isLeft = false;
            changeHair(MathSupporter.randomIndex(new List<int>{1,2,3},_currentHair));
            break;

            case StoreType.Theater :
            hide();
            isLeft = true;
            break;

            case StoreType.Puppy :
            hide();
            // The old pet is removed here; storeAnimationEnd creates the new one from the pool.
            if(Pet.current != null) Pet.current.destroy();
            isLeft = true;
            break;

            case StoreType.Glass :
            hide();
            isLeft = true;
            // Index 5 is left out of the glasses pool.
            changeGlasses(MathSupporter.randomIndex(new List<int>{1,2,3,4,6,7,8},_currentGlasses));
            break;

            case StoreType.Donut :
            hide();
            isLeft = true;
            break;

            case StoreType.Bakery :
            hide();
            isLeft = false;
            break;
        }
    }

    /// <summary>
    /// Reacts only to a single-target touch whose first hit is this object; a second target
    /// disqualifies it. Only the hat shop acts on it: the hat push plays, the listener is removed,
    /// and a hit effect appears at the touch point.
    /// </summary>
    void checkCharactorTouch(TouchData data)
    {
        if(data.getTarget(1) == null && data.getTarget(0) == gameObject)
        {
            switch(_currentStore)
            {
                case StoreType.Hatshop :
                actionFireHandler(ActionType.HAT_PUSH);
                TouchEvent.removeBegin(checkCharactorTouch,0);
                hit(data.getWorldPoint(0));
                break;
            }
        }
    }

    /// <summary>
    /// Shows the character again and plays the store's result action. Theater also broadcasts
    /// THEATER_START, zooms to 3.65 over 2 s toward (400,434), and freezes the rigs 0.1 s later.
    /// Stores without a case go to endStoreAnimation, which does nothing.
    /// </summary>
    void storeAnimationEnd()
    {
        show();

        switch(_currentStore)
        {
            case StoreType.Clothshop :
            actionFireHandler(ActionType.CLOTH_SHOP);
            break;

            case StoreType.Shoes :
            actionFireHandler(ActionType.SHOES_SHOP);
            break;

            case StoreType.Hatshop :
            actionFireHandler(ActionType.HAT_SHOP);
            break;

            case StoreType.Hairshop :
            actionFireHandler(ActionType.HAIR_SHOP);
            break;

            case StoreType.Puppy :
            // Takes a pet object from the pool, adds a fresh Pet component and shows it; its store
            // animation starts 2 s later.
            var original = ResourcePool.of.getResource("Animal/Pet");
            var pet = original.AddComponent<Pet>();
            pet.show();
            Alarm.start(pet.playStoreAnimation,2);
            actionFireHandler(ActionType.PET_SHOP);
            break;

            case StoreType.Donut :
            actionFireHandler(ActionType.DONUT_SHOP);
            break;

            case StoreType.Glass :
            // Turns back to face right for the glasses result, since the coroutine left it facing
            // left.
            isLeft = false;
            actionFireHandler(ActionType.GLASSES_SHOP);
            break;

            case StoreType.Bakery :
            actionFireHandler(ActionType.BREAD_EAT);
            break;

            case StoreType.Theater :
            TEvent<StoreEvent>.execute(StoreEvent.THEATER_START);
            actionFireHandler(Single<CharactorPool>.of.isMale ? ActionType.CHARLIE_CHAPLIN : ActionType.MARILYN_MONROE);
            Alarm.start(theaterStep1,0.1f);
            SceneBase.self.zoom(3.65f,2,new Vector3(400,434,0),Quad.easeOut);
            break;

            default :
            endStoreAnimation();
            break;
        }
    }

    /// <summary>
    /// Stops both rigs mid-pose 0.1 s into the theater act. playTheater can start them again.
    /// </summary>
    void theaterStep1()
    {
        _boneAni.Stop();
        _boneFacial.Stop();
    }

    void endStoreAnimation()
    {
    }

    /// <summary>
    /// Attaches a pooled effect rig renamed "Klaxon" at x -107 in the car effect container, and
    /// turns on headlights when the day state is past Day4. It then sets car world speed and the
    /// vehicle flag, and fires IDLE_NO_BLEND through the event bus.
    /// </summary>
    void getOnCar()
    {
        _klaxon = ResourcePool.of.getResource("Props/Effect");
        _klaxon.GetComponent<Animation>().enabled = true;
        _klaxon.GetComponent<BoneAnimation>().Play("Idle");
        _klaxon.name = "Klaxon";
        _klaxon.transform.parent = _carEffectContainer;
        _klaxon.transform.localPosition = new Vector3(-107,0);
        _klaxon.transform.localEulerAngles = Vector3.zero;
        _klaxon.transform.localScale = Vector3.one;

        if(Scene2_InGameManager.dayState > DayState.Day4)
        {
            turnOnLight(new Vector3(-126,-18),false);
        }

        World.moveAmount = Constants.worldMoveAmountCar;
        Vehicle.currentVehicle = "car";
        TEvent<ActionEvent,ActionType>.execute(ActionEvent.FIRED,ActionType.IDLE_NO_BLEND);
    }

    /// <summary>
    /// Does nothing unless the character is in the car. Otherwise it restores walking speed, raises
    /// CAR_END and switches off the lights. The horn object gets its pooled name "Effect" back
    /// before it is returned, and the pet steps off too.
    /// </summary>
    void getOffCar()
    {
        if(Vehicle.currentVehicle == "car")
        {
            World.moveAmount = Constants.worldMoveAmountWalk;
            Vehicle.currentVehicle = "none";
            actionFireHandler(ActionType.IDLE_NO_BLEND);

            TEvent<VehicleEvent>.execute(VehicleEvent.CAR_END);

            turnOffLight();

            if(_klaxon != null)
            {
                _klaxon.name = "Effect";

                ResourcePool.of.returnResource(_klaxon);
            }

            if(Pet.current != null)
            {
                Pet.current.getOffVehicle();
            }
        }
    }

    /// <summary>
    /// Swaps the "hat0" texture on the Hat bone in every animation of _changeList for "hat" plus
    /// the target, for example "hat12". The source name is always "hat0", not the current index. A
    /// non-default hat first resets the hair; that call cannot call back here, because the default
    /// hair is exempt.
    /// </summary>
    void changeHat(int target)
    {
        if(_currentHat != target)
        {
            if(target != _defaultHat)
            {
                changeHair(_defaultHair);
            }

            var targetSource = _currentHat.ToString();
            var targetDest = target.ToString();
            var folderName = "Cloth";

            foreach(string animationName in _changeList)
            {
                foreach(string partName in _hatPartsList)
                {
					_boneAni.SwapAnimationBoneTexture(animationName,partName,folderName,"hat0",folderName,"hat"+targetDest);
                }
            }

            _currentHat = target;
        }
    }

    /// <summary>
    /// Swaps both hair frames ("hair0_1", "hair0_2") in every animation of _changeList. A
    /// non-default hair first resets the hat to default. For example, changeHair(2) with hat 5
    /// calls changeHat(15), which is the default and so leaves the hair alone, and then swaps in
    /// hair 2.
    /// </summary>
    void changeHair(int target)
    {
        if(_currentHair != target)
        {
            if(target != _defaultHair) 
            { 
                changeHat(_defaultHat); 
            }

            var targetSource = _currentHair.ToString();
            var targetDest = target.ToString();
            var folderName = "Cloth";
            // Male textures never take a prefix. Female ones add "girl_" except for the default
            // hair. For example, a female with target 2 gets "girl_hair2_1", and with target 4
            // gets "hair4_1".
            var texturePrefix = Single<CharactorPool>.of.isMale ? string.Empty : target == _defaultHair ? string.Empty : "girl_";
            
            foreach(string animationName in _changeList)
            {
                foreach(string partName in _hairPartList)
                {
					_boneAni.SwapAnimationBoneTexture(animationName,partName,folderName,"hair0_1",folderName,texturePrefix+"hair"+targetDest+"_1");
					_boneAni.SwapAnimationBoneTexture(animationName,partName,folderName,"hair0_2",folderName,texturePrefix+"hair"+targetDest+"_2");
                }
            }

            _currentHair = target;
        }
    }

    /// <summary>
    /// Glasses live on the facial rig, so this swaps "glasses0" across the facial animations of
    /// _changeFacialList from the Props folder.
    /// </summary>
    void changeGlasses(int target)
    {
        if(_currentGlasses != target)
        {
            var targetSource = _currentGlasses.ToString();
            var targetDest = target.ToString();
            var folderName = "Props";
            
            foreach(string animationName in _changeFacialList)
            {
                foreach(string partName in _glassesPartList)
                {
                    _boneFacial.SwapAnimationBoneTexture(animationName,partName,folderName,"glasses0",folderName,"glasses"+targetDest);
                }
            }

            _currentGlasses = target;
        }
    }

    /// <summary>
    /// Only the "Flower_Smell" animation's right-hand item is swapped. The current building shows
    /// the same flower index.
    /// </summary>
    void changeFlower(int target)
    {
        if(_currentFlower != target)
        {
            var targetDest = target.ToString();
            var folderName = "Props";

            _boneAni.SwapAnimationBoneTexture("Flower_Smell","Item R 1",folderName,"flower_pot3",folderName,"flower"+targetDest);
            Scene2_InGameManager.currentBuilding.changeFlower(target);
            
            _currentFlower = target;
        }
    }

    /// <summary>
    /// The donut appears on the left hand in two frames, and once on the right hand and on "Props
    /// 0", all within "Donut_Eat".
    /// </summary>
    void changeDonut(int target)
    {
        if(_currentDonut != target)
        {
            var targetDest = target.ToString();
            var folderName = "Props";

            _boneAni.SwapAnimationBoneTexture("Donut_Eat","Item L 1",folderName,"donut1_1",folderName,"donut"+targetDest+"_1");
            _boneAni.SwapAnimationBoneTexture("Donut_Eat","Item L 1",folderName,"donut1_2",folderName,"donut"+targetDest+"_2");
            _boneAni.SwapAnimationBoneTexture("Donut_Eat","Item R 1",folderName,"donut1_1",folderName,"donut"+targetDest+"_1");
            _boneAni.SwapAnimationBoneTexture("Donut_Eat","Props 0",folderName,"donut1_1",folderName,"donut"+targetDest+"_1");
            
            _currentDonut = target;
        }
    }

    /// <summary>
    /// Both bread frames on the right hand in "Bread_Eat". The index is also handed to the bird on
    /// the start_bird trigger.
    /// </summary>
    void changeBread(int target)
    {
        if(_currentBread != target)
        {
            var targetDest = target.ToString();
            var folderName = "Props";

            _boneAni.SwapAnimationBoneTexture("Bread_Eat","Item R 1",folderName,"bread1_1",folderName,"bread"+targetDest+"_1");
            _boneAni.SwapAnimationBoneTexture("Bread_Eat","Item R 1",folderName,"bread1_2",folderName,"bread"+targetDest+"_2");
            
            _currentBread = target;
        }
    }

    /// <summary>
    /// Swaps the left-hand and "Props 0" cone in "Icecream_Eat" and tells the current building to
    /// show the same flavour.
    /// </summary>
    void changeIcecream(int target)
    {
        if(_currentIcecream != target)
        {
            var targetDest = target.ToString();
            var folderName = "Props";

            _boneAni.SwapAnimationBoneTexture("Icecream_Eat","Item L",folderName,"icecream1",folderName,"icecream"+targetDest);
            _boneAni.SwapAnimationBoneTexture("Icecream_Eat","Props 0",folderName,"icecream1",folderName,"icecream"+targetDest);

            Scene2_InGameManager.currentBuilding.changeIcecream(target);
            
            _currentIcecream = target;
        }
    }

    void setDefaultCloth()
    {
        changeCloth(1);
    }

    /// <summary>
    /// The collider is off for the balloon vehicle sequence and back on when BALLOON_END arrives;
    /// the direction argument is ignored.
    /// </summary>
    void startBalloon(bool isLeft)
    {
        GetComponent<BoxCollider>().enabled = false;
    }

    void endBalloon()
    {
        GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// Jumps straight to play: marks the character idle, restores the resting position and
    /// rotation, starts the idle loop and plays IDLE_NO_BLEND.
    /// </summary>
    void skipIntro()
    {
        _isIdle = true;

        setDefault();
        startGameAllAnimationEnd();
        actionFireHandler(ActionType.IDLE_NO_BLEND);
    }

    /// <summary>
    /// Each tag is tested separately rather than with else, so one tag can match several branches.
    /// The last branch plays a sound for any tag containing "fx", named by the tag with "fx_"
    /// removed; for example, "fx_jump" plays "jump".
    /// </summary>
    void userTriggerHandler(UserTriggerEvent trigger)
    {
        // Starts the balloon ride. The character is reparented into a container at (683,-620,-30)
        // under "Container Game", gets an enlarged collider, and rises to y -400 over 2 s before
        // balloonsUpStep1.
        if(trigger.tag == "balloon_up")
        {
            Vehicle.currentVehicle = "balloons";

            // Three balloons per ride, matching the "Balloon 1" to "Balloon 3" children that
            // balloonsUpStep1 reactivates.
            _balloonCount = 3;

            if(_balloonContainer == null)
            {
                _balloonContainer = new GameObject("Balloons");
                _balloonContainer.transform.parent = GameObject.Find("Container Game").transform;
                _balloonContainer.transform.localPosition = new Vector3(683,-620,-30);
                _balloonContainer.transform.localEulerAngles = Vector3.zero;
                _balloonContainer.transform.localScale = Vector3.one;
            }

            transform.parent = _balloonContainer.transform;
            transform.localPosition = new Vector3(0,0,-30);
            transform.localEulerAngles = Vector3.zero;
            transform.localScale = Vector3.one;

            BoxCollider boxCollider = GetComponent<BoxCollider>();
            boxCollider.center = new Vector3(-54,-34,0);
            boxCollider.size = new Vector3(165,285,1);

            _balloonContainer.transform.localScale = Vector3.one;

            _tween = XTween.to(_balloonContainer,new Dictionary<TD,float>{{TD.y,-400}},2,Sine.easeOut);
            _tween.onComplete = new StateListener(balloonsUpStep1);
            _tween.play();
        }

        if(trigger.tag == "start_bird")
        {
            // The bird receives the current bread index.
            var bird = ResourcePool.of.getResource("Animal/Bird").GetComponent<Bird>();
            bird.startCatchBread(_currentBread);
        }

        if(trigger.tag == "start_butterfly")
        {
            // One pooled butterfly per colour, parked at y -1500 under the character and started
            // 0.01 s later at z -35 with the colour as its animation name.
            var colorList = new List<string>{"Pink","Blue","Yellow"};

            foreach(string color in colorList)
            {
                var modelObject = ResourcePool.of.getResource("Props/Butterfly");
                modelObject.GetComponent<SkinnedMeshRenderer>().sortingOrder = 18;
                modelObject.transform.parent = transform;
                modelObject.transform.localPosition = new Vector3(0,-1500);
                modelObject.transform.localEulerAngles = Vector3.zero;
                modelObject.transform.localScale = Vector3.one;

                var animation = modelObject.GetComponent<BoneAnimation>();

                BoneAnimationUtil.delayPlay(animation,color,0.01f,new Vector3(0,0,-35));
            }
        }

        if(trigger.tag == "end_butterfly")
        {
            // Three passes match the three butterflies spawned by start_butterfly; each pass looks
            // up a child named "Butterfly" and returns it to the pool.
            for(var i = 0; i < 3; i++)
            {
                var butterflyObject = transform.FindChild("Butterfly").gameObject;
                ResourcePool.of.returnResource(butterflyObject);
            }
        }

        if(trigger.tag == "end_theater")
        {
            TEvent<StoreEvent>.execute(StoreEvent.THEATER_END);
        }

        if(trigger.tag == "theater_change_pos")
        {
            TEvent<StoreEvent>.execute(StoreEvent.THEATER_CHANGE_POS);
        }
        
        if(trigger.tag == "end_idle")
        {
            TEvent<ActionEvent,ActionType>.execute(ActionEvent.FIRED,ActionType.IDLE_NO_BLEND);
            AnimationList.storeAnimationEnd();
        }

        if(trigger.tag == "buy_app_end")
        {
            // Freezes touch and hides the home UI while the purchase info is shown;
            // infoHideHandler restores both when INFO_HIDE fires.
            TouchEvent.enable = false;

            ContainerUI.current.home.hide();
            (SceneBase.self as Scene2_InGameManager).showInfoForBuy(true);
        }

		if(trigger.tag.IndexOf("fx") != -1)
		{
			SoundManager.of.playEffect(trigger.tag.Replace("fx_",string.Empty));
		}
    }

    /// <summary>
    /// Undoes the buy_app_end state: shows the home UI again, returns to idle, ends the store
    /// animation and turns touch back on.
    /// </summary>
    void infoHideHandler()
    {
        ContainerUI.current.home.show();
        TEvent<ActionEvent,ActionType>.execute(ActionEvent.FIRED,ActionType.IDLE_NO_BLEND);
        AnimationList.storeAnimationEnd();
        TouchEvent.enable = true;
    }

    /// <summary>
    /// Runs when the first rise finishes. It hides the pet and attaches a pooled balloon set, sets
    /// balloon world speed, plays BALLOONS_STAND, starts the world rotation and zooms. It then
    /// tweens the container back to y 0 at scale 1.15 over 2 s, after which balloonsUpStep2 runs.
    /// </summary>
    private void balloonsUpStep1()
    {
        initializeTween();

        if(Pet.current != null)
        {
            Pet.current.hide();
        }

        GameObject container = ResourcePool.of.getResource("Object/Balloons");

        // Reactivates "Balloon 1" to "Balloon 3", since tapBalloons deactivates them one by one
        // and the set comes from the pool.
        for(var i = 1; i < 4; i++)
        {
            container.transform.FindChild("Balloon "+i).gameObject.SetActive(true);
        }

        container.transform.parent = _balloonContainer.transform;
        container.transform.localPosition = Vector3.zero;
        container.transform.localEulerAngles = Vector3.zero;
        container.transform.localScale = Vector3.one;

        World.moveAmount = Constants.worldMoveAmountBalloonDefault;

        actionFireHandler(ActionType.BALLOONS_STAND);

        (SceneBase.self as Scene2_InGameManager).isLeft = false;
        (SceneBase.self as Scene2_InGameManager).StartCoroutine("rotateWorld");
        (SceneBase.self as Scene2_InGameManager).setZoom(Constants.zoomBalloon,2f,0);

        isLeft = false;

        var downScale = 1.15f;

        _tween = XTween.to(_balloonContainer,new Dictionary<TD,float>{{TD.y,0},{TD.scaleX,downScale},{TD.scaleY,downScale}},2);
        _tween.onComplete = new StateListener(balloonsUpStep2);
        _tween.play();
    }

    /// <summary>
    /// Announces the end of the store animation, re-enables touch, places the star touch hint at
    /// (-70,-77) and starts the bobbing loop.
    /// </summary>
    private void balloonsUpStep2()
    {
        TEvent<CharactorEvent>.execute(CharactorEvent.STORE_ANIMATION_END);

        Scene2_InGameManager.enableTouch = true;

        setTouchEffect(new Vector3(-70,-77));

        balloonsUpStep3();
    }

    /// <summary>
    /// Self-repeating: each tween's onComplete calls this method again, until balloonUpStep4
    /// replaces _tween. Duration scales with distance at 4 s per 400 units. For example, going from
    /// y 0 to -200 gives a gap of 200 and a delay of (200/400)*4 = 2 s.
    /// </summary>
    private void balloonsUpStep3()
    {
        initializeTween();

        float maxSpeed = 400f;
        float maxDelay = 4f;
        float gap,targetY,delay;

        Vector3 pos = transform.parent.localPosition;
        gap = pos.y;

        if(_isBalloonUp)
        {
            targetY = UnityEngine.Random.Range(0f,150f);
            gap = Mathf.Abs(targetY-gap);
        }
        else
        {
            targetY = UnityEngine.Random.Range(-250f,-100f);
            gap = Mathf.Abs(targetY-gap);
        }

        delay = (gap/maxSpeed)*maxDelay;

        _tween = XTween.to(_balloonContainer,new Dictionary<TD,float>{{TD.y,targetY}},delay,Sine.easeInOut);
        _tween.onComplete = new StateListener(balloonsUpStep3);
        _tween.play();

        _isBalloonUp = !_isBalloonUp;
    }

    /// <summary>
    /// Runs after the last balloon pops. It locks touch and drops the container to y -350 at scale
    /// 1 with ease-in, at 1 s per 500 units; for example, from y 100 the gap is 450, so the drop
    /// takes 0.9 s. It also stops the world rotation and zooms back to 1 over 1.2 s.
    /// </summary>
    private void balloonUpStep4()
    {
        Scene2_InGameManager.enableTouch = false;

        initializeTween();

        // Declared as integers, but gap is a float, so the division below is not integer division.
        var maxSpeed = 500;
        var maxDelay = 1;
        var targetY = -350;

        float gap,delay;
        Vector3 pos = transform.parent.localPosition;
        gap = pos.y;

        gap = Mathf.Abs(targetY-gap);

        delay = (gap/maxSpeed)*maxDelay;

        _tween = XTween.to(_balloonContainer,new Dictionary<TD,float>{{TD.y,targetY},{TD.scaleX,1},{TD.scaleY,1}},delay,Sine.easeIn);
        _tween.onComplete = new StateListener(balloonUpStep5);
        _tween.play();

        (SceneBase.self as Scene2_InGameManager).StopCoroutine("rotateWorld");
        (SceneBase.self as Scene2_InGameManager).setZoom(1,1.2f,0);
    }

    /// <summary>
    /// Runs when the descent ends. It tears the ride down: clears the touch hint and both tweens,
    /// sets walking speed, reparents under "Vehicle" and restores pose and collider. The pooled
    /// balloons go back and the container is destroyed and cleared, so the next balloon_up builds a
    /// new one.
    /// </summary>
    private void balloonUpStep5()
    {
        removeTouchEffect();

        initializeTween();
        initializeTween1();

        Vehicle.currentVehicle = "none";

        World.moveAmount = Constants.worldMoveAmountWalk;

        setDefaultParent();

        setDefault();

        // BoxCollider
        BoxCollider boxCollider = GetComponent<BoxCollider>();
        boxCollider.center = _defaultCenter;
        boxCollider.size = _defaultSize;

        ResourcePool.of.returnResource(_balloonContainer.transform.FindChild("Balloons").gameObject);
        Destroy(_balloonContainer);
        _balloonContainer = null;

        actionFireHandler(ActionType.BALLOONS_DROP);
    }

    /// <summary>
    /// Stops and forgets the main tween; does nothing when none is set. Each balloon step calls it
    /// before starting its own tween.
    /// </summary>
    void initializeTween()
    {
        if(_tween != null)
        {
            _tween.stop();
            _tween = null;
        }
    }

    void initializeTween1()
    {
        if(_tween1 != null)
        {
            _tween1.stop();
            _tween1 = null;
        }
    }

    /// <summary>
    /// Turns the collider off and schedules enableCharactorTouch after the given duration through
    /// Alarm.
    /// </summary>
    void disableCharactorTouch(float duration)
    {
        GetComponent<BoxCollider>().enabled = false;
        Alarm.start(enableCharactorTouch,duration);
    }

    void enableCharactorTouch()
    {
        GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// Compares the tapped NPC's angle (negated and normalised) with the world's z rotation. If the
    /// NPC's angle is smaller the scene turns left, if it is larger it turns right, in each case
    /// only when the character is not already facing that way. Equal angles change nothing.
    /// </summary>
    void npcAniPlayHandler(float angle)
    {
        var targetAngle = MathSupporter.getAbsDegree(-angle);
        var direction = MathSupporter.getAbsDegree((SceneBase.self as Scene2_InGameManager).world.localEulerAngles.z);

        if(targetAngle < direction)
        {
            if(!isLeft)
            {
                (SceneBase.self as Scene2_InGameManager).isLeft = true;
            }
        }
        else if(targetAngle > direction)
        {
            if(isLeft)
            {
                (SceneBase.self as Scene2_InGameManager).isLeft = false;
            }
        }
    }

    #endregion

    protected override void initializeNPC()
    {
    }

    /// <summary>
    /// Intro pose: sleeping face, resting position, marked not idle so the swing-arm loop stays
    /// quiet, and "Sleep" queued after "Sleep_Walk".
    /// </summary>
    public void startGameAnimation()
    {
        _boneFacial.Play("Sleep");
        
        setDefault();

        _isIdle = false;
        _boneAni.Play("Sleep_Walk");
        _boneAni.PlayQueued("Sleep");
    }

    /// <summary>
    /// Returns the effect rig created in Initialize to the pool and clears the reference.
    /// </summary>
    public void returnCharactor()
    {
        ResourcePool.of.returnResource(_boneEffect.gameObject);
        _boneEffect = null;
    }

    /// <summary>
    /// Puts the character back under the scene's "Vehicle" object, for example after the balloon
    /// container is torn down.
    /// </summary>
    public void setDefaultParent()
    {
        transform.parent = GameObject.Find("Vehicle").transform;
    }

    public void setDefault()
    {
        show();
        transform.localEulerAngles = _defaultRot;
    }

    /// <summary>
    /// Central dispatch for actions: looks up the animation and effect lists for the action and
    /// plays them on the "Charactor" entry registered in Initialize, with idleHandler receiving the
    /// idle state.
    /// </summary>
    public void actionFireHandler(ActionType action)
    {
        Single<BoneAnimationManager>.of.get("Charactor").play(_aniList.getAnimationList(action),_aniList.getEffectList(action),idleHandler);
    }

    /// <summary>
    /// Walks a fixed bone path from "Root" down to the left-hand item slot.
    /// </summary>
    public Transform getHand()
    {
        return transform.FindChild("Root").FindChild("MainBody").FindChild("Charactor").FindChild("Body").FindChild("Arm L").FindChild("Hand L").FindChild("Item L");
    }

    /// <summary>
    /// Only works during a balloon ride. It plays the pop sound, hides the highest-numbered
    /// remaining balloon and counts down; for example, 3 hides "Balloon 3" and leaves 2. The last
    /// pop starts the descent. Otherwise the character tilts to 40° and springs back to 0 over 3.25
    /// s with elastic easing, with touch off for the same time.
    /// </summary>
    public void tapBalloons()
    {
        if(Vehicle.currentVehicle == "balloons")
        {
            SoundManager.of.playEffect("balloon_pop");

            var balloonObject = _balloonContainer.transform.FindChild("Balloons").FindChild("Balloon "+_balloonCount).gameObject;
            balloonObject.SetActive(false);
            _balloonCount--;

            removeTouchEffect();

            if(_balloonCount == 0)
            {
                balloonUpStep4();
            }
            else
            {
                var duration = 3.25f;
                var easing = Elastic.easeOutWith(2,0.5f);

                var currentAngle = transform.localEulerAngles;
                currentAngle.z = 40;
                transform.localEulerAngles = currentAngle;

                _tween1 = XTween.to(gameObject,new Dictionary<TD,float>{{TD.rotationZ,0}},duration,easing);
                _tween1.play();

                actionFireHandler(ActionType.BALLOONS_TAP);

                Scene2_InGameManager.enableTouch = false;

                Alarm.start(setBalloonsTouchEnable,duration);
            }
        }
    }

    /// <summary>
    /// Re-enables touch after the tilt settles and places the star hint again.
    /// </summary>
    void setBalloonsTouchEnable()
    {
        Scene2_InGameManager.enableTouch = true;

        setTouchEffect(new Vector3(-70,-77));
    }

    /// <summary>
    /// force reapplies the swaps even when the index matches; Destroy uses it to restore cloth 1.
    /// </summary>
    public void changeCloth(int target,bool force = false)
    {
        if(_currentCloth != target || force)
        {
            changeClothBone(_boneAni,target,Single<CharactorPool>.of.isMale);

            _currentCloth = target;
        }
    }

	/// <summary>
	/// Static, so any body rig can be dressed with the gender passed in. Every part in
	/// _clothPartsList gets ten swaps in each of the 59 animations in _changeList, 5900 calls in
	/// all. For example, male target 3 maps "cloth1" to "cloth3" and "pants_l1_1" to "pants_l3_1".
	/// </summary>
	public static void changeClothBone(BoneAnimation boneBody, int target, bool isMale)
	{
        var targetDest = target.ToString();
        var folderName = "Cloth";

        if(isMale)
        {
            foreach(string animationName in _changeList)
            {
                foreach(string partName in _clothPartsList)
                {
                    boneBody.SwapAnimationBoneTexture(animationName,partName,folderName,"cloth1",folderName,"cloth"+targetDest);
                    boneBody.SwapAnimationBoneTexture(animationName,partName,folderName,"pants1",folderName,"pants"+targetDest);
                    boneBody.SwapAnimationBoneTexture(animationName,partName,folderName,"pants_l1_1",folderName,"pants_l"+targetDest+"_1");
                    boneBody.SwapAnimationBoneTexture(animationName,partName,folderName,"pants_l1_2",folderName,"pants_l"+targetDest+"_2");
                    boneBody.SwapAnimationBoneTexture(animationName,partName,folderName,"pants_r1_1",folderName,"pants_r"+targetDest+"_1");
                    boneBody.SwapAnimationBoneTexture(animationName,partName,folderName,"pants_r1_2",folderName,"pants_r"+targetDest+"_2");
                    boneBody.SwapAnimationBoneTexture(animationName,partName,folderName,"sleeve_l1_1",folderName,"sleeve_l"+targetDest+"_1");
                    boneBody.SwapAnimationBoneTexture(animationName,partName,folderName,"sleeve_l1_2",folderName,"sleeve_l"+targetDest+"_2");
                    boneBody.SwapAnimationBoneTexture(animationName,partName,folderName,"sleeve_r1_1",folderName,"sleeve_r"+targetDest+"_1");
                    boneBody.SwapAnimationBoneTexture(animationName,partName,folderName,"sleeve_r1_2",folderName,"sleeve_r"+targetDest+"_2");
                }
            }
        }
        else
        {
            // Female outfits use a skirt in place of pants, and the leg textures are fixed
            // ("girl_pants_l1" and so on) whatever the target. Only the top, skirt and sleeves
            // follow the index; for example, target 3 gives "girl_cloth3" and "girl_skirt3".
            foreach(string animationName in _changeList)
            {
                foreach(string partName in _clothPartsList)
                {
                    boneBody.SwapAnimationBoneTexture(animationName,partName,folderName,"cloth1",folderName,"girl_cloth"+targetDest);
                    boneBody.SwapAnimationBoneTexture(animationName,partName,folderName,"pants1",folderName,"girl_skirt"+targetDest);
                    boneBody.SwapAnimationBoneTexture(animationName,partName,folderName,"pants_l1_1",folderName,"girl_pants_l1");
                    boneBody.SwapAnimationBoneTexture(animationName,partName,folderName,"pants_l1_2",folderName,"girl_pants_l2");
                    boneBody.SwapAnimationBoneTexture(animationName,partName,folderName,"pants_r1_1",folderName,"girl_pants_r1");
                    boneBody.SwapAnimationBoneTexture(animationName,partName,folderName,"pants_r1_2",folderName,"girl_pants_r2");
                    boneBody.SwapAnimationBoneTexture(animationName,partName,folderName,"sleeve_l1_1",folderName,"girl_sleeve_l"+targetDest+"_1");
                    boneBody.SwapAnimationBoneTexture(animationName,partName,folderName,"sleeve_l1_2",folderName,"girl_sleeve_l"+targetDest+"_2");
                    boneBody.SwapAnimationBoneTexture(animationName,partName,folderName,"sleeve_r1_1",folderName,"girl_sleeve_r"+targetDest+"_1");
                    boneBody.SwapAnimationBoneTexture(animationName,partName,folderName,"sleeve_r1_2",folderName,"girl_sleeve_r"+targetDest+"_2");
                }
            }
        }
	}

    /// <summary>
    /// The source is always index 1, so both feet map from "shoes_l1"/"shoes_r1" to the target,
    /// with "girl_" added for females. force behaves as in changeCloth.
    /// </summary>
    public void changeShoes(int target, bool force = false)
    {
        if(_currentShoes != target || force)
        {
            var targetSource = "1";
            var targetDest = target.ToString();
            var folderName = "Cloth";

            if(Single<CharactorPool>.of.isMale)
            {
                foreach(string animationName in _changeList)
                {
                    foreach(string partName in _shoesPartsList)
                    {
                        _boneAni.SwapAnimationBoneTexture(animationName,partName,folderName,"shoes_l"+targetSource,folderName,"shoes_l"+targetDest);
                        _boneAni.SwapAnimationBoneTexture(animationName,partName,folderName,"shoes_r"+targetSource,folderName,"shoes_r"+targetDest);
                    }
                }
            }
            else
            {
                foreach(string animationName in _changeList)
                {
                    foreach(string partName in _shoesPartsList)
                    {
                        _boneAni.SwapAnimationBoneTexture(animationName,partName,folderName,"shoes_l"+targetSource,folderName,"girl_shoes_l"+targetDest);
                        _boneAni.SwapAnimationBoneTexture(animationName,partName,folderName,"shoes_r"+targetSource,folderName,"girl_shoes_r"+targetDest);
                    }
                }
            }

            _currentShoes = target;
        }
    }

    /// <summary>
    /// Spawns a hit effect under the scene root, using the world point as its local position.
    /// During a balloon ride it also plays a pop effect in the container, with colour and position
    /// chosen by _balloonCount.
    /// </summary>
    public void hit(Vector3 worldPoint)
    {
        var effectObject = ResourcePool.of.getResource("Effect/Hit");
        effectObject.transform.parent = transform.root;
        effectObject.transform.localPosition = worldPoint;
        effectObject.transform.localEulerAngles = Vector3.zero;
        effectObject.transform.localScale = Vector3.one;

        if(Vehicle.currentVehicle == "balloons")
        {
            var i = _balloonCount;
            var balloonPopEffectObject = ResourcePool.of.getResource("Effect/BalloonPop");
            balloonPopEffectObject.transform.parent = _balloonContainer.transform;
            balloonPopEffectObject.transform.localPosition = _balloonPopPosList[i];
            balloonPopEffectObject.transform.localEulerAngles = Vector3.zero;
            balloonPopEffectObject.transform.localScale = Vector3.one;
            balloonPopEffectObject.GetComponent<SpriteRenderer>().color = _balloonPopColorList[i];

            var anim = balloonPopEffectObject.GetComponent<Animator>();
            anim.enabled = true;
            anim.Play("balloon_pop");
        }
    }

    /// <summary>
    /// Restarts the act frozen by theaterStep1. The male plays the Charlie Chaplin pair; the female
    /// plays Marilyn Monroe with the "Proud" face.
    /// </summary>
    public void playTheater()
    {
        if(Single<CharactorPool>.of.isMale)
        {
            _boneAni.Play("Charlie_Chaplin");
            _boneFacial.Play("Charlie_Chaplin");
        }
        else
        {
            _boneAni.Play("Marilyn_Monroe");
            _boneFacial.Play("Proud");
        }
    }

    /// <summary>
    /// Default hint position, above the character's body.
    /// </summary>
    public void setTouchEffect()
    {
        setTouchEffect(new Vector3(-35,70,0));
    }

    /// <summary>
    /// Replaces any existing hint. The pooled rig starts at y 4000, out of view, on "Depth1" with
    /// order 18, and BoneAnimationUtil.delayPlay receives "Star", a 0.1 s delay and the real
    /// position.
    /// </summary>
    public void setTouchEffect(Vector3 position)
    {
        removeTouchEffect();

        var effectObject = ResourcePool.of.getResource("Props/Effect");
        effectObject.transform.parent = transform;
        effectObject.transform.localPosition = new Vector3(0,4000);
        effectObject.transform.localEulerAngles = Vector3.zero;
        effectObject.transform.localScale = Vector3.one;
        SkinnedMeshRenderer bodyEffectMeshRenderer = effectObject.GetComponent<SkinnedMeshRenderer>();
        bodyEffectMeshRenderer.sortingLayerName = "Depth1";
        bodyEffectMeshRenderer.sortingOrder = 18;
        _touchEffect = effectObject.GetComponent<BoneAnimation>();
        _touchEffect.RegisterUserTriggerDelegate(effectUserTrigger);

        BoneAnimationUtil.delayPlay(_touchEffect,"Star",0.1f,position);
    }

    /// <summary>
    /// A "burst" trigger from the star animation spawns a burst effect at the hint's current local
    /// position.
    /// </summary>
    void effectUserTrigger(UserTriggerEvent data)
    {
        switch(data.tag)
        {
            case "burst" :
            var burstEffectObject = ResourcePool.of.getResource("Effect/StarTouchBurst");
            burstEffectObject.transform.parent = transform;
            burstEffectObject.transform.localPosition = _touchEffect.transform.localPosition;
            burstEffectObject.transform.localScale = Vector3.one;
            break;
        }
    }

    /// <summary>
    /// Stops the hint and unhooks this instance's trigger handler before returning the rig to the
    /// pool, so the pooled rig no longer calls effectUserTrigger here; does nothing when no hint is
    /// active.
    /// </summary>
    public void removeTouchEffect()
    {
        if(_touchEffect != null)
        {
            _touchEffect.Stop();
            _touchEffect.UnregisterUserTriggerDelegate(effectUserTrigger);
            ResourcePool.of.returnResource(_touchEffect.gameObject);
            _touchEffect = null;
        }
    }

    #endregion

    #endregion
}
