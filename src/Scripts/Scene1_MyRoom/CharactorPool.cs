using UnityEngine;
using System.Collections.Generic;
using SmoothMoves;

// 캐릭터 풀
public class CharactorPool : Single<CharactorPool>
{
	// member variables -----
	string _currentCharactorType;
	/// <summary>
	/// This is the event fired by setCharactor. startMain switches it to RESETTED before its call,
	/// and nothing sets it back.
	/// </summary>
	CharactorEvent _dispatchEvent = CharactorEvent.SETTED;
	bool _initialized = false;
	
	int _npcSelectIndex;
	
	// getter, setter -----
	public bool isMale
	{
		// A null or unrecognised type counts as not male.
		get{ return checkIsMale(_currentCharactorType); }
	}
	public string charactorType
	{
		get{ return _currentCharactorType; }
		set{ _currentCharactorType = value; }
	}
	public bool initialized
	{
		get{ return _initialized; }
	}
	
	// 초기화
	public virtual void Initialize()
	{
		// The guard keeps the handlers from being added more than once. Every getter calls
		// Initialize.
		if(!_initialized)
		{
			_initialized = true;
			TEvent<VillageNativeEvent>.add(VillageNativeEvent.IAP_CHANGED,iapCheck);
			TEvent<GameEvent>.add(GameEvent.START_MAIN,startMain);
		}
	}
	
	// 해제
	public virtual void Destroy()
	{
		
	}
	
	void Awake()
	{
		
	}
	
	// 캐릭터 제거 전 함수 실행
	void OnDestroy()
	{
		Destroy();
	}

	// iap체크
	void iapCheck()
	{
		// With the four-entry list this leaves dog and fox. An empty list would throw, because
		// Random.Range(0,0) returns 0.
		var charaList = DataUtil.copy(NPC.charactorList);
		charaList.Remove("bear");
		charaList.Remove("rabbit");
		_currentCharactorType = charaList[Random.Range(0,charaList.Count)];
		
	}

	// 남성 여부
	bool checkIsMale(string type)
	{
		var isMale = false;
		switch(type)
		{
			case "bear":case "dog":
				isMale = true;
				break;
			case "fox":case "rabbit":
				isMale = false;
				break;
		}
		return isMale;
	}
	
	// 메인 시작무렵
	void startMain()
	{
		_dispatchEvent = CharactorEvent.RESETTED;
		setCharactor();
		
		SingleObject<NPCManager>.of.Initialize(); // npcmanager start timing -- getNpcBase()전에 먼저 와야 npc setting에 문제 없음
	}
	
	// 캐릭터 변경
	void setCharactor()
	{
		// 캐릭터 리스트 가져오기
		var charaList = DataUtil.copy(NPC.charactorList);
		
		// dog, fox remove && dropd chara remove
		if(!Scene2_InGameManager.isPurchased)
		{
			// Without a purchase only bear and rabbit remain, and rabbit only when SNS is set. The
			// Count > 1 check below then keeps bear even if it is the current type.
			charaList.Remove("dog");
			charaList.Remove("fox");
			
			if(!Scene2_InGameManager.isSNSset)
				charaList.Remove("rabbit");
		}
		
		// 캐릭터 목록 중 현재 사용중이지 않은 것 추출
		if(charaList.Count > 1)
			charaList.Remove(_currentCharactorType);
		
		// 변경 캐릭터
		_currentCharactorType = charaList[Random.Range(0,charaList.Count)];
		
		// Fired after _currentCharactorType changes, so listeners read the new type.
		TEvent<CharactorEvent>.execute(_dispatchEvent);
	}
	
	// player용 charactor 반환
	void pushCharactor(GameObject chara)
	{
		// Must be read before the component state is cleared. getCharactor sets this value, but
		// NPCs never do.
		var cachedName = chara.GetComponent<CharactorBase>().charactorType;
		chara.name = cachedName;
		// getCharactor and getNPC re-enable both animations, so the pooled copy stays idle.
		chara.GetComponent<Animation>().enabled = false;
		var root = chara.transform.FindChild("Root");
		root.localScale = Vector3.one;
		
		Transform facial = root.FindChild("MainBody").FindChild("Charactor").FindChild("Body").FindChild("Head").FindChild("Facial");
		facial.GetComponent<Animation>().enabled = false;
		
		// 위치 정리
		Transform part = chara.transform.FindChild("Root").FindChild("MainBody");
		// MainBody and Charactor go back to their defaults so the next user of the pooled object
		// starts clean.
		part.localPosition = Vector3.zero;
		part.localScale = Vector3.one;
		part = part.FindChild("Charactor");
		part.localPosition = Vector3.zero;
		part.localScale = Vector3.one;
		
		// Pooled objects keep the name CharactorBase. The getters rename them on the way out.
		chara.name = "CharactorBase";
		ResourcePool.of.returnResource(chara,true);
	}
	
	// npc matter -----
	// npc base setting
	GameObject getNPCBase(int depthBody, int depthFacial, bool strictSex = false, bool isMale = true)
	{
		// Without a purchase plus strictSex, only bear (male) or only rabbit (female) remains. The
		// list never becomes empty with the four types.
		var charaList = DataUtil.copy(NPC.charactorList);
		
		// dog,fox 제거
		if(!Scene2_InGameManager.isPurchased)
		{
			charaList.Remove("dog");
			charaList.Remove("fox");
		}
		
		// 성별 체크
		if(strictSex)
		{
			if(isMale)
			{
				charaList.Remove("fox");
				charaList.Remove("rabbit");
			}
			else
			{
				charaList.Remove("bear");
				charaList.Remove("dog");
			}
		}
		
		var charaType = charaList[Random.Range(0,charaList.Count)];
		
		return Single<CharactorCreater>.of.getCharactor(charaType,depthBody,depthFacial);
	} // getNPCBase
	
	// 캐릭터 반환
	public GameObject getCharactor(Transform parent)
	{
		Initialize();
		// The facial depth is one above the body so the face draws over it. NPCs use 0/1 and 5/6.
		var charactor = Single<CharactorCreater>.of.getCharactor(_currentCharactorType,15,16);
		charactor.name = "Main Charactor";
		charactor.transform.parent = parent;
		
		charactor.GetComponent<CharactorBase>().charactorType = _currentCharactorType; // save chara type info
		charactor.GetComponent<BoxCollider>().enabled = true;
		charactor.GetComponent<Animation>().enabled = true;
		var player = charactor.AddComponent<Charactor>();
		// Overwritten on every call, so it always points at the latest player.
		Charactor.current = player;
		
		// 여자 주인공일 시에 스커트, 여성 구두 처리
		if(!isMale)
		{
			// isMale comes from _currentCharactorType, so fox and rabbit get the skirt and shoes.
			player.changeCloth(1,true);
			player.changeShoes(1,true);
		}
		
		return charactor;
	}
	
	// npc 반환
	public GameObject getNPC(Transform parent, Vector3 position, bool strictSex = false, bool isMale = true)
	{
		Initialize();
		
		// get base npc
		var npc = getNPCBase(0,1,strictSex,isMale); // character depend on starttime
		
		// setting
		if(npc != null)
		{
			npc.name = "NPC";
			npc.transform.parent = parent;
			npc.transform.localPosition = position;
			// The two-argument Vector3 leaves the z scale at 0.
			npc.transform.localScale = new Vector3(0.9f,0.9f);
			npc.transform.localEulerAngles = Vector3.zero;
			npc.AddComponent<NPC>();
			
			npc.GetComponent<Animation>().enabled = true;
		}
		
		return npc;
	}
	
	// npc world 반환
	public GameObject getNPCWorld(Transform parent, NPCType npcType)
	{
		Initialize();
		
		// get base npc
		var npc = getNPCBase(5,6); // character depend on starttime
		
		// setting
		if(npc != null)
		{
			npc.name = "NPC World";
			npc.transform.parent = parent;
			npc.transform.localPosition = new Vector3(0,2000f,-15f);
			npc.transform.localEulerAngles = Vector3.zero;
			npc.transform.localScale = new Vector3(0.9f,0.9f);
			
			var world = npc.AddComponent<NPCWorld>();
			world.npcType = npcType;
			
			npc.GetComponent<Animation>().enabled = true;
		}
		
		return npc;
	}
	
	// 캐릭터 반환
	public void returnCharactor(GameObject chara)
	{
		if(chara != null)
		{
			// class and event remove
			Object.Destroy(chara.GetComponent<Charactor>());
			
			// off property
			chara.GetComponent<BoxCollider>().enabled = false;
			
			// push
			pushCharactor(chara);
		}
	}
	
	// npc 반환
	public void returnNPC(GameObject chara)
	{
		if(chara != null)
		{
			// class and event remove
			Object.Destroy(chara.GetComponent<NPC>());
			
			// push
			pushCharactor(chara);
		}
	}
	
	
}
