using UnityEngine;

// 캐릭터 기본 베이스 (기본 생성도 이곳)
// player, npc 기본 설정 공통화
public class CharactorBase : MonoBehaviour 
{
	
	// member variables -----
	string _charactorType;
	
	// getter, setter -----
	public string charactorType
	{
		// Set by CharactorPool.getCharactor and read back by pushCharactor when the object goes
		// back to the pool.
		get{ return _charactorType; }
		set{ _charactorType = value; }
	}
	// member functions -----
	// 초기화
	public virtual void Initialize()
	{
		
	}
	
	// 해제
	public virtual void Destroy()
	{
		
	}
	
	void Awake()
	{
		
	}
	
	void OnDestroy()
	{
		
	}
}
