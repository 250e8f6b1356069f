using UnityEngine;
using System.Collections.Generic;
using SmoothMoves;

// NPC용 캐릭터 (FMS ver)
public class NPC : MonoBehaviour 
{
	// const & statics -----
	public static List<string> charactorList = new List<string>(){"bear","dog","fox","rabbit"};
	public static List<string> charaFreeList = new List<string>(){"bear","rabbit"};
	
	// member variables -----
	protected Transform _carEffectContainer;
	protected GameObject _klaxon;
	protected GameObject _light;
	protected bool _isLeft = false; // NPCWalking과 동일
	protected GameObject _facial;
	protected BoneAnimation _boneAni;
	protected BoneAnimation _boneFacial;
	
	// getter, setter -----
	// for config based npc && filter
	// override가 편하도록 해당 요소는 구분해서 코드 작성
	public virtual bool isLeft
	{
		get{ return _isLeft; }
		set{ 
			// True gives a positive x scale and false a negative one, with the magnitude kept. For
			// example 0.9 becomes -0.9.
			_isLeft = value;
			var scale = transform.localScale;
			var absX = Mathf.Abs(scale.x);
			scale.x = _isLeft ? absX : -absX;
			transform.localScale = scale;
		}
	}
	public BoneAnimation boneAni
	{
		get{ return _boneAni; }
	}
	public BoneAnimation boneFacial
	{
		get{ return _boneFacial; }
	}
	// member functions -----
	// 초기화
	public virtual void Initialize()
	{
		_facial = transform.FindChild("Root").FindChild("MainBody").FindChild("Charactor").FindChild("Body").FindChild("Head").FindChild("Facial").gameObject;
		_facial.transform.localPosition = new Vector3(0,0,-10f);
		_carEffectContainer = transform.FindChild("Root").FindChild("MainBody").FindChild("Props").FindChild("Props 0");
		
		_boneAni = GetComponent<BoneAnimation>();
		// Registered here and removed in Destroy. AddComponent<NPC>() runs Awake at once, so the
		// object must already have this hierarchy.
		_boneAni.RegisterUserTriggerDelegate(bodyUserTriggerHandler);
		_boneFacial = _facial.GetComponent<BoneAnimation>();
		
		initializeNPC(); // NPCWalking 에서 체크들 처리해줘야함 -- IAP | SNS etc....
	}
	
	// 해제
	public virtual void Destroy()
	{
		if(_boneAni != null)
		{
			_boneAni.UnregisterUserTriggerDelegate(bodyUserTriggerHandler);
			// Nulling the field makes a second Destroy call skip the unregister.
			_boneAni = null;
		}
	}
	
	// 초기화
	void Awake()
	{
		Initialize();
	}
	
	// 캐릭터 제거 전 함수 실행
	void OnDestroy()
	{
		Destroy();
	}
	
	// 라이트 온
	void turnOnLightPlay()
	{
		if(_light != null)
		{
			_light.GetComponent<BoneAnimation>().Play("Light");
		}
	}
	
	// for npc world
	protected virtual void initializeNPC()
	{
		transform.localEulerAngles = new Vector3(-0.01f,0,0); // for normalize
	}
	
	// 라이트 켜기
	protected void turnOnLight(Vector3 position, bool isNPC = false)
	{
		// 친구 이동 NPC에서 사용함
		
		// get effect
		_light = ResourcePool.of.getResource("Props/Effect");
		_light.GetComponent<Animation>().enabled = true;
		_light.GetComponent<BoneAnimation>().Play("Idle");
		var render = _light.GetComponent<SkinnedMeshRenderer>();
		render.sortingLayerName = string.Empty;
		// 14 is one below the player body depth of 15 set in CharactorPool.
		render.sortingOrder = isNPC ? 4 : 14;
		_light.name = "Light";
		
		_light.transform.parent = _carEffectContainer;
		_light.transform.localPosition = position;
		_light.transform.localEulerAngles = Vector3.zero;
		_light.transform.localScale = Vector3.one;
		
		Alarm.start(turnOnLightPlay,0.5f,true);
	}
	
	// 라이트 끄기
	protected void turnOffLight()
	{
		if(_light != null)
		{
			// The name goes back to Effect, matching the Props/Effect resource it was taken as.
			_light.name = "Effect";
			ResourcePool.of.returnResource(_light,false); // 일단 not local
			_light = null;
		}
	}
	
	// user trigger
	protected virtual void bodyUserTriggerHandler(UserTriggerEvent data)
	{
		
	}
}
