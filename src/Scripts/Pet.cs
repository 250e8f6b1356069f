/*
 * Controls the pet that walks beside the player character on a leash. Awake picks a random pet
 * type different from the one held in the static _type, parents the pet to the Pet Container, and
 * subscribes to game, action and turn events that select animations. Every clip name is built from
 * the pet type plus an animation name. The leash is made of two objects, one parented to the
 * character's hand and one to the pet's body, plus a line renderer on Chains Holder coloured by
 * pet type. The vehicle methods reparent the pet onto the character or vehicle, and destroy hides
 * the pet and removes the component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmoothMoves;

public class Pet : MonoBehaviour
{
	/// <summary>
	/// Initialize sets this and Destroy clears it, so it holds whichever pet ran one of them last.
	/// </summary>
	static Pet _current;
	
	/// <summary>
	/// This is static, so the type survives from one pet instance to the next, which lets changePet
	/// avoid repeating the previous pet.
	/// </summary>
	static PetType _type;
	List<PetType> _petList;
	
	Dictionary<PetType, Color> _strapColorDic;
	
	Vector3 _defaultPos;
	
	bool _isLeft;
	
	public static Pet current
	{
		get
		{
			return _current;
		}
	}
	
	bool _standBy;
	
	public bool isLeft
	{
		get
		{
			return _isLeft;
		}
		set
		{
			// While the pet is standing by, turn events are ignored, so it keeps its facing.
			if(!_standBy)
			{
				_isLeft = value;
				
				if(Vehicle.currentVehicle == "none" || Vehicle.currentVehicle == "ferris" || Vehicle.currentVehicle == "balloon") {
					Vector3 scale = transform.localScale;
					
					// Only the sign of x changes, so a reduced size is kept; for example, with
					// isLeft false a scale of 0.6 becomes -0.6.
					float curValue = Mathf.Abs(scale.x);
					
					scale.x = _isLeft ? curValue : -curValue;
					transform.localScale = scale;
				}
			}
		}
	}
	
	BoneAnimation _bone;
	
	GameObject _petContainer;
	GameObject _strapHand;
	GameObject _strapPet;
	
	int _index;
	
	public Pet()
	{
		_petList = new List<PetType>() { PetType.Poodle, PetType.Schnauzer, PetType.Duck, PetType.Dachshund };
		
		// Leash colour for each pet type, looked up by showStrap through the static _type.
		_strapColorDic = new Dictionary<PetType, Color>()
		{
			{PetType.Poodle, DisplayUtil.getTrueColor(184, 101, 255, 255)},
			{PetType.Schnauzer, DisplayUtil.getTrueColor(255, 24, 24, 255)},
			{PetType.Duck, DisplayUtil.getTrueColor(8, 153, 255, 255)},
			{PetType.Dachshund, DisplayUtil.getTrueColor(255, 240, 0, 255)}
		};
		
		_defaultPos = new Vector3(-160, 0, -40);
	}
	
	public virtual void Initialize()
	{
		_current = this;
		_bone = GetComponent<BoneAnimation>();
		_bone.RegisterUserTriggerDelegate(userTriggerHandler);
		
		// changePet must run before anything calls play, because clip names are built from _type.
		// setDefaultPosition must come before the strap lookups, which search under _petContainer.
		setDepth(10);
		changePet();
		
		setDefaultPosition();
		
		_strapHand = _petContainer.transform.FindChild("Strap Hand").gameObject;
		_strapPet = _petContainer.transform.FindChild("Strap Pet").gameObject;
		
		TEvent<ActionEvent, ActionType>.add(ActionEvent.FIRED, actionFireHandler);
		TEvent<CharactorEvent, bool>.add(CharactorEvent.TURNED, turnedHandler);
		TEvent<GameEvent>.add(GameEvent.START_MAIN, startMain);
		TEvent<GameEvent>.add(GameEvent.END_GAME, endGame);
		TEvent<StartEvent>.add(StartEvent.END_GAME_MOVE_TO_END, endGameMoveToEnd);
		TEvent<StartEvent>.add(StartEvent.END_GAME_ENTER_HOME, endGameEnterHome);
	}
	
	public virtual void Enable()
	{
		GetComponent<Animation>().enabled = true;
	}
	
	public virtual void Destroy()
	{
		_current = null;
		
		_bone.UnregisterUserTriggerDelegate(userTriggerHandler);
		_bone = null;
		
		_strapHand = null;
		_strapPet = null;
		
		TEvent<ActionEvent, ActionType>.remove(ActionEvent.FIRED, actionFireHandler);
		TEvent<CharactorEvent, bool>.remove(CharactorEvent.TURNED, turnedHandler);
		TEvent<GameEvent>.remove(GameEvent.START_MAIN, startMain);
		TEvent<GameEvent>.remove(GameEvent.END_GAME, endGame);
		TEvent<StartEvent>.remove(StartEvent.END_GAME_MOVE_TO_END, endGameMoveToEnd);
		TEvent<StartEvent>.remove(StartEvent.END_GAME_ENTER_HOME, endGameEnterHome);
	}
	
	//Monobehaviour
	void Awake()
	{
		Initialize();
	}
	
	void OnEnable()
	{
		Enable();
	}
	
	void OnDestroy()
	{
		Destroy();
	}
	
	void startMain()
	{
		destroy();
	}
	
	void endGame()
	{
		isLeft = false;
		
		Alarm.start(endGameStart, 2.98f, true);
	}
	
	void endGameStart()
	{
		play(PetAnimationType.Walk);
	}
	
	void endGameMoveToEnd()
	{
		play(PetAnimationType.Idle);
	}
	
	void endGameEnterHome()
	{
		destroy();
	}
	
	void setDefaultPosition()
	{
		_petContainer = GameObject.Find("Pet Container");
		
		transform.parent = _petContainer.transform;
		transform.localPosition = _defaultPos;
		transform.localEulerAngles = new Vector3(0, 0, 5);
		transform.localScale = Vector3.one;
	}
	
	void changePet()
	{
		var len = _petList.Count;
		var idx = -1;
		
		// Draws again until the index names a type other than the current _type. With four
		// distinct entries, each draw succeeds with a chance of at least three in four.
		while(idx == -1)
		{
			idx = Random.Range(0, len);
			
			if(_type == _petList[idx])
			{
				idx = -1;
			}
		}
		
		_type = _petList[idx];
	}
	
	IEnumerator coroutineCheckPosition()
	{
		yield return null;
	}
	
	void playWalkOut()
	{
		play(PetAnimationType.Walk_Out, false);
		play(PetAnimationType.Idle, true);
	}
	
	void play(PetAnimationType type, bool queued = false)
	{
		if(queued)
		{
			// Clip names join the type and the animation, for example Duck with Walk gives
			// Duck_Walk. The queued form lets playWalkOut and standBy follow a one-shot clip with
			// the next one.
			_bone.PlayQueued(_type.ToString() + "_" + type.ToString());
		}
		else
		{
			_bone.Play(_type.ToString() + "_" + type.ToString());
		}
	}
	
	void turnedHandler(bool isLeft)
	{
		this.isLeft = isLeft;
	}
	
	void setStrapToHand()
	{
		_strapHand.transform.parent = Charactor.current.getHand();
		_strapHand.transform.localPosition = Vector3.zero;
		_strapHand.transform.localEulerAngles = Vector3.zero;
		_strapHand.transform.localScale = Vector3.one;
	}
	
	void setStrapToGround()
	{
		_strapHand.transform.parent = GameObject.Find("Pet Container").transform;
		_strapHand.transform.localPosition = Vector3.zero;
		_strapHand.transform.localEulerAngles = Vector3.zero;
		_strapHand.transform.localScale = Vector3.one;
	}
	
	void setStrapToPet()
	{
		_strapPet.transform.parent = transform.FindChild("Root").FindChild("Pet").FindChild("Body").FindChild("Strap");
		_strapPet.transform.localPosition = Vector3.zero;
		_strapPet.transform.localEulerAngles = Vector3.zero;
		_strapPet.transform.localScale = Vector3.one;
	}
	
	void setDepth(int depth)
	{
		var renderer = GetComponent<SkinnedMeshRenderer>();
		
		renderer.sortingOrder = depth;
	}
	
	void userTriggerHandler(UserTriggerEvent data)
	{
		// Trigger tags containing fx_ name a sound effect; the prefix is removed, so fx_step plays
		// step.
		if(data.tag.IndexOf("fx_") != -1)
		{
			SoundManager.of.playEffect(data.tag.Replace("fx_", string.Empty));
		}
	}
	
	public void actionFireHandler(ActionType type)
	{
		// Walk and idle clips driven by actions apply only on foot; on a vehicle the pet keeps its
		// vehicle pose.
		if(Vehicle.currentVehicle == "none")
		{
			switch(type)
			{
			case ActionType.IDLE:
			case ActionType.IDLE_NO_BLEND:
				play(PetAnimationType.Idle);
				break;
			
			case ActionType.RUN:
				play(PetAnimationType.Walk);
				break;
			}
		}
	}
	
	public void show()
	{
		setDefaultPosition();
		setStrapToPet();
		setStrapToHand();
		showStrap();
		
		isLeft = Charactor.current.isLeft;
		
		Alarm.start(playWalkOut, 0.01f, true);
	}
	
	public void playStoreAnimation()
	{
		isLeft = false;
		play(PetAnimationType.Store);
	}
	
	public void standBy()
	{
		_standBy = true;
		setStrapToGround();
		
		play(PetAnimationType.Stand_By_Start, false);
		play(PetAnimationType.Stand_By, true);
	}
	
	public void getStrap()
	{
		_standBy = false;
		setDefaultPosition();
		setStrapToPet();
		setStrapToHand();
		
		showStrap();
		
		isLeft = Charactor.current.isLeft;
		
		play(PetAnimationType.Idle);
	}
	
	public void hide()
	{
		var petContainer = GameObject.Find("Pet Container").transform;
		
		setStrapToGround();
		
		_strapPet.transform.parent = petContainer;
		_strapPet.transform.localPosition = new Vector3(-167, 0, 0);
		_strapPet.transform.localEulerAngles = Vector3.zero;
		_strapPet.transform.localScale = Vector3.one;
		
		// A y of -1000 marks the pet as hidden; changeHeight checks for exactly this value.
		transform.localPosition = new Vector3(0, -1000);
		
		hideStrap();
	}
	
	public void destroy()
	{
		hide();
		
		// Removes only this component; its OnDestroy then runs Destroy to unsubscribe from events.
		// The game object goes back to the pool unless its parent is named Animal.
		Destroy(this);
		
		if(transform.parent.name != "Animal") {
			ResourcePool.of.returnResource(gameObject);
		}
	}
	
	public void showStrap()
	{
		var strap = GameObject.Find("Chains Holder");
		var pos = strap.transform.localPosition;
		// hideStrap moves the same holder to z -100 and turns both renderers off; these two
		// methods switch the leash line between the two states.
		pos.z = -0.2f;
		
		strap.transform.localPosition = pos;
		
		strap.GetComponent<UseLineRenderer>().enabled = true;
		
		var line = strap.GetComponent<LineRenderer>();
		line.enabled = true;
		
		var col = _strapColorDic[_type];
		
		line.SetColors(col, col);
	}
	
	public void hideStrap()
	{
		var strap = GameObject.Find("Chains Holder");
		var pos = strap.transform.localPosition;
		pos.z = -100;
		
		strap.transform.localPosition = pos;
		
		strap.GetComponent<UseLineRenderer>().enabled = false;
		
		var line = strap.GetComponent<LineRenderer>();
		line.enabled = false;
	}
	
	public void getOnVehicle(Transform vehicle = null)
	{
		Debug.Log("get on vehicle");
		
		hideStrap();
		
		play(PetAnimationType.Vehicle_Stand);
		
		var go = Charactor.current.gameObject;
		float y = 0;
		
		// A duck on a character wearing hat 0 or 14 sits on the head instead of on the vehicle.
		// Its height follows the hair: hair 1 gives y 211, hair 2 or 3 gives 146, and any other
		// gives 126.
		if(_type == PetType.Duck && (Charactor.current.currentHat == 0 || Charactor.current.currentHat == 14))
		{
			switch(Charactor.current.currentHair)
			{
			case 1:
				y = 211;
				break;
			
			case 2:
			case 3:
				y = 146;
				break;
			
			default:
				y = 126;
				break;
			}
			
			transform.parent = go.transform.FindChild("Root").FindChild("MainBody").FindChild("Charactor").FindChild("Body").FindChild("Head");
			transform.localPosition = new Vector3(0, y, -33);
			transform.localEulerAngles = Vector3.zero;
			transform.localScale = Vector3.one;
		}
		else
		{
			switch(Vehicle.currentVehicle)
			{
			case "car":
				setDepth(10);
				
				transform.parent = go.transform.FindChild("Root").FindChild("MainBody").FindChild("Props").FindChild("Props 0");
				transform.localPosition = new Vector3(75, 8, 0);
				transform.localEulerAngles = Vector3.zero;
				transform.localScale = Vector3.one;
				break;
			
			// Unlike the other cases, the balloon keeps the current parent. It only moves the pet,
			// shrinks it to 0.6 scale and draws it at depth 17.
			case "balloon":
				setDepth(17);
				
				transform.localPosition = new Vector3(0, 75.5f, -40);
				transform.localEulerAngles = Vector3.zero;
				transform.localScale = new Vector3(0.6f, 0.6f, 1);
				break;
			
			case "ferris":
				setDepth(10);
				
				transform.parent = vehicle;
				transform.localPosition = new Vector3(0, -53, -30);
				transform.localEulerAngles = Vector3.zero;
				transform.localScale = new Vector3(0.7f, 0.7f);
				break;
			}
		}
	}
	
	public void getOffVehicle()
	{
		setDepth(10);
		
		_standBy = false;
		setDefaultPosition();
		setStrapToPet();
		setStrapToHand();
		
		// The leash line reappears half a second after the pet has been repositioned and
		// reattached.
		Alarm.start(showStrap, 0.5f, true);
		
		play(PetAnimationType.Idle);
	}
	
	public void changeHeight(float targetY)
	{
		// Skipped while the pet is hidden at y -1000, so a height change does not bring a hidden
		// pet back into view.
		if(transform.localPosition.y != -1000) {
			Vector3 pos = transform.localPosition;
			pos.y = targetY;
			transform.localPosition = pos;
		}
	}
}
