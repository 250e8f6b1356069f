/*
 * Builds a character GameObject from the resource pool and reskins it as one of four animal types.
 * The constructor fills four fixed tables: body part names, base colors per type and part, facial
 * texture suffixes per facial bone, and face container offsets per type. getCharactor takes the
 * base prefab and hands it to swapCharactor, which sets sort depths, makes sure a Facial object
 * sits under Head, and then calls changeCharactor. changeCharactor restores the bear art, swaps
 * textures to the requested type, moves the face containers and applies the colors through
 * setBoneColor.
 */
using UnityEngine;
using System.Collections.Generic;
using SmoothMoves;

// 캐릭터 생성기
public class CharactorCreater : Single<CharactorCreater>
{

	// member variables -----
	List<string> _partsList;
	
	/// <summary>
	/// Keyed by character type, then by part name; each component is divided by 255 into Unity's
	/// 0–1 range, e.g. 137/255 ≈ 0.537. Every inner table must contain every name in _partsList,
	/// because setBoneColor indexes it by those names.
	/// </summary>
	Dictionary<string,Dictionary<string,Color>> _charaColorDic;
	/// <summary>
	/// Maps a facial bone name to texture suffixes: "bear" plus the suffix gives the texture to
	/// replace, and the type plus the suffix gives the new one. For example, "Nose" with
	/// "_smell_nose" and type "fox" swaps "bear_smell_nose" for "fox_smell_nose".
	/// </summary>
	Dictionary<string,List<string>> _facialBonePartsDic;
	
	// charaevents -----
	Dictionary<string,Dictionary<string,Vector3>> _faceOffset;
	
	// 생성자
	public CharactorCreater()
	{
		// 파츠명
		_partsList = new List<string>{"Body","Arm R","Arm L","Hand R","Hand L","Leg L","Leg R","Foot L","Foot R"};
		
		// 캐릭터별 기본 색상
		_charaColorDic = new Dictionary<string, Dictionary<string, Color>>()
		{
			{// 곰
				"bear",
				new Dictionary<string,Color>()
				{
					{"Body",new Color(137,208,88,255f)/255},
					{"Arm R",new Color(138,207,88,255f)/255},
					{"Arm L",new Color(138,207,88,255f)/255},
					{"Hand R",new Color(138,207,88,255f)/255},
					{"Hand L",new Color(138,207,88,255f)/255},
					{"Leg L",new Color(138,207,88,255f)/255},
					{"Leg R",new Color(138,207,88,255f)/255},
					{"Foot L",new Color(138,207,88,255f)/255},
					{"Foot R",new Color(138,207,88,255f)/255}
				}
			},
			{// 개
				"dog",
				new Dictionary<string,Color>()
				{
					{"Body",new Color(254,249,224,255f)/255},
					{"Arm R",new Color(254,249,224,255f)/255},
					{"Arm L",new Color(254,249,224,255f)/255},
					{"Hand R",new Color(254,249,224,255f)/255},
					{"Hand L",new Color(254,249,224,255f)/255},
					{"Leg L",new Color(254,249,224,255f)/255},
					{"Leg R",new Color(254,249,224,255f)/255},
					{"Foot L",new Color(254,249,224,255f)/255},
					{"Foot R",new Color(254,249,224,255f)/255}
				}
			},
			{// 여우
				"fox",
				new Dictionary<string,Color>()
				{
					{"Body",new Color(254,252,200,255f)/255},
					{"Arm R",new Color(254,252,200,255f)/255},
					{"Arm L",new Color(254,252,200,255f)/255},
					{"Hand R",new Color(254,252,200,255f)/255},
					{"Hand L",new Color(254,252,200,255f)/255},
					{"Leg L",new Color(254,252,200,255f)/255},
					{"Leg R",new Color(254,252,200,255f)/255},
					{"Foot L",new Color(254,252,200,255f)/255},
					{"Foot R",new Color(254,252,200,255f)/255}
				}
			},
			{// 토끼
				"rabbit",
				new Dictionary<string,Color>()
				{
					{"Body",new Color(254,179,255,255f)/255},
					{"Arm R",new Color(254,179,255,255f)/255},
					{"Arm L",new Color(254,179,255,255f)/255},
					{"Hand R",new Color(254,179,255,255f)/255},
					{"Hand L",new Color(254,179,255,255f)/255},
					{"Leg L",new Color(254,179,255,255f)/255},
					{"Leg R",new Color(254,179,255,255f)/255},
					{"Foot L",new Color(254,179,255,255f)/255},
					{"Foot R",new Color(254,179,255,255f)/255}
				}
			}
		};
		
		// facial parts setting
		_facialBonePartsDic = new Dictionary<string, List<string>>()
		{
			{"Eyebrow L",new List<string>(){
					"_normal_eyebrow_l"}},
			{"Eyebrow R",new List<string>(){
					"_normal_eyebrow_r"}},
			{"Eye L",new List<string>(){
					"_normal_eye_l_white","_laugh_eye_l_black","_happy_eye_l_white","_refuse_eye_l_black","_surprise_eye_l_white","_smell_eye_l_black","_eat_eye_l_black","_lovely_eye_l","_embarrassed_eye_l_white","_angry_eye_l_white","_tease_eye_l"}},
			{"Eye R",new List<string>(){
					"_normal_eye_r_white","_laugh_eye_r_black","_happy_eye_r_white","_refuse_eye_r_black","_surprise_eye_r_white","_smell_eye_r_black","_eat_eye_r_black","_lovely_eye_r","_embarrassed_eye_r_white","_angry_eye_r_white","_tease_eye_r"}},
			{"Eyeball L",new List<string>(){
					"_normal_eye_l_black","_happy_eye_l_black","_surprise_eye_l_black","_embarrassed_eye_l_black","_angry_eye_l_black","_dizzy_eye_l_black"}},
			{"Eyeball R",new List<string>(){
					"_normal_eye_r_black","_happy_eye_r_black","_surprise_eye_r_black","_embarrassed_eye_r_black","_angry_eye_r_black","_dizzy_eye_r_black"}},
			{"Nose",new List<string>(){
					"_normal_nose","_smell_nose","_laugh_nose"}},
			{"Naris L",new List<string>(){
					"_smell_naris_l"}},
			{"Naris R",new List<string>(){
					"_smell_naris_r"}},
			{"Philtrum",new List<string>(){
					"_normal_philtrum","_happy_philtrum","_laugh_philtrum","_refuse_philtrum","_smell_philtrum","_eat_philtrum","_tease_philtrum"}},
			{"Mouse1",new List<string>(){
					"_normal_mouth","_happy_mouth","_laugh_mouth","_refuse_mouth","_surprise_mouth","_smell_mouth","_eat_mouth1","_eat_mouth2_m","_tease_mouth","_cry_mouth","_lovely_mouth1","_embarrassed_mouth","_angry_mouth","_dizzy_mouth_1","_dizzy_mouth_2"}},
			{"Mouse2",new List<string>(){
					"_eat_mouth2_l","_tease_tongue_2","_tease_tongue_3"}},
			{"Mouse3",new List<string>(){
					"_eat_mouth2_r"}}
		};
		
		// 캐릭터별 얼굴 이펙트 위치 오프셋
		_faceOffset = new Dictionary<string, Dictionary<string, Vector3>>()
		{
			{// 곰
				"bear",
				new Dictionary<string,Vector3>()
				{
					{"Eyebrow",Vector3.zero},
					{"Eye Left",Vector3.zero},
					{"Eye Right",Vector3.zero},
					{"Nose",Vector3.zero},
					{"Mouse",Vector3.zero},
					{"Props",Vector3.zero},
					{"Glasses",Vector3.zero}
				}
			},
			{// 개
				"dog",
				new Dictionary<string,Vector3>()
				{
					{"Eyebrow",new Vector3(2f,-3f,0f)},
					{"Eye Left",new Vector3(5f,0f,0f)},
					{"Eye Right",new Vector3(-2f,0f,0f)},
					{"Nose",new Vector3(12f,0f,0f)},
					{"Mouse",new Vector3(12f,0f,0f)},
					{"Props",new Vector3(12f,0f,0f)},
					{"Glasses",new Vector3(9f,-0.5f,0f)}
				}
			},
			{// 여우
				"fox",
				new Dictionary<string,Vector3>()
				{
					{"Eyebrow",new Vector3(-7f,-11.6f,0f)},
					{"Eye Left",new Vector3(-8.5f,-6f,0f)},
					{"Eye Right",new Vector3(-6.5f,-5.83f,0f)},
					{"Nose",new Vector3(1.53f,-3.8f,0f)},
					{"Mouse",new Vector3(-1.88f,-1.65f,0f)},
					{"Props",new Vector3(1.53f,-3.8f,0f)},
					{"Glasses",new Vector3(-1f,-5f,0f)}
				}
			},
			{// 토끼
				"rabbit",
				new Dictionary<string,Vector3>()
				{
					{"Eyebrow",new Vector3(-7.1f,-12.6f,0f)},
					{"Eye Left",new Vector3(-4.8f,-8.3f,0f)},
					{"Eye Right",new Vector3(-7.9f,-7.6f,0f)},
					{"Nose",new Vector3(3.2f,-5.5f,0f)},
					{"Mouse",new Vector3(-0.8f,-1.2f,0f)},
					{"Props",new Vector3(3.2f,-5.5f,0f)},
					{"Glasses",new Vector3(0.5f,-7f,0f)}
				}
			}
		};
	}
	
	// 캐릭터 생성
	public GameObject getCharactor(string charaType, int depthBody, int depthFacial)
	{
		// 캐릭터 생성
		GameObject charactor = ResourcePool.of.getResource("CharactorPool/CharactorBase");
		// swapCharactor returns the object it was given, so this assignment keeps the same
		// instance.
		charactor = swapCharactor(charaType,depthBody,depthFacial,charactor);
		
		// drop -- props(쇼핑 드롭 등)도 그룹으로 넣어줘야 같이 쓸 수 있게 됨 
		charactor.GetComponent<Animation>().enabled = true;
		
		// face 설정
		var facial = charactor.transform.FindChild("Root").FindChild("MainBody").FindChild("Charactor").FindChild("Body").FindChild("Head").FindChild("Facial");
		// Facial can be found here because swapCharactor attaches one under Head when it is
		// missing.
		facial.GetComponent<Animation>().enabled = true;
		
		return charactor;
	}
	
	// 캐릭터 교체
	public GameObject swapCharactor(string charaType, int depthBody, int depthFacial, GameObject charactor)
	{
		// 깊이값
		charactor.GetComponent<SkinnedMeshRenderer>().sortingOrder = depthBody;
		// Transform.FindChild returns null for a missing child, so any break in this path throws
		// on the next call.
		var head = charactor.transform.FindChild("Root").FindChild("MainBody").FindChild("Charactor").FindChild("Body").FindChild("Head");
		
		// 얼굴 표정
		GameObject facial = null;
		var facialTarget = head.FindChild("Facial");
		// A pooled character that was reused may already carry its Facial child, so a new one is
		// fetched and parented only when none exists.
		if(facialTarget == null)
		{ // 기본 -- no use before
			facial = ResourcePool.of.getResource("CharactorPool/Facial");
			facial.transform.parent = head;
			
		}
		else
		{
			facial = facialTarget.gameObject;
		}
		// The pool callers pass a facial depth one above the body depth (15/16, 0/1, 5/6), so the
		// face draws over the body.
		facial.GetComponent<SkinnedMeshRenderer>().sortingOrder = depthFacial;
		// Resets the local transform so the facial sits at the head origin, whatever state the
		// pool or an earlier parent left it in.
		facial.transform.localPosition = Vector3.zero;
		facial.transform.localEulerAngles = Vector3.zero;
		facial.transform.localScale = Vector3.one;
		
		// 색상 변경
		var boneAni = charactor.GetComponent<BoneAnimation>();
		// The face has its own BoneAnimation, which swaps textures in the "Facial" atlas
		// separately from the body.
		var boneFacial = facial.GetComponent<BoneAnimation>(); // 얼굴 이미지 체인지
		
		// 캐릭터 텍스처 교체
		changeCharactor(charaType, facial, boneAni, boneFacial);
		
		return charactor;
	}
	
	// 캐릭터 교체
	void changeCharactor(string type, GameObject facial, BoneAnimation boneAni, BoneAnimation boneFacial)
	{
		// 텍스트 교체 위치 정보 아틀라스
		var atlasName = "Charactor";
		var targetAtlas = boneAni.textureAtlases[BoneAnimationUtil.indexOfAtlasByName(boneAni,atlasName)];
		
		// 몸
		boneAni.RestoreTextures(); // 초기화 ( 이전 이미지 복구 )
		
		// 머리
		if(type != "bear")
		{
			// Bear is the base art, so bear needs no swap. For other types the head and ears
			// change, e.g. "dog" gives "dog_face", "dog_ear_l" and "dog_ear_r". RestoreTextures
			// runs first, so a later swap always starts again from the bear names.
			boneAni.SwapBoneTexture("Head",atlasName,"bear_face","Charactor",type+"_face");
			boneAni.SwapBoneTexture("Ear L",atlasName,"bear_ear_l","Charactor",type+"_ear_l");
			boneAni.SwapBoneTexture("Ear R",atlasName,"bear_ear_r","Charactor",type+"_ear_r");
		}
		
		// 얼굴
		boneFacial.RestoreTextures(); // 초기화 ( 이전 이미지 복구 )
		
		// These counters and key are reused by both the facial swap loop and the offset loop
		// below.
		int len, keyLen;
		string key;
			
			// bear -> (대상)
		if(type != "bear")
		{
			len = _facialBonePartsDic.Keys.Count;
			// The dictionary keys are copied to an array so they can be indexed by position.
			var keyArr = DataUtil.getArrayFromCollection(_facialBonePartsDic.Keys);
			for(int i=0;i<len;i++)
			{
				key = keyArr[i]; // bone name
				var inList = _facialBonePartsDic[key];
				keyLen = inList.Count;
				// Swaps every expression texture of this bone, so all expressions match the type
				// and not only the current one.
				for(int j=0;j<keyLen;j++)
					boneFacial.SwapBoneTexture(key,"Facial","bear"+inList[j],"Facial",type+inList[j]);
			}
		}
		// 이펙트 부분
		if(_faceOffset.ContainsKey(type))
		{
			var offsetDic = _faceOffset[type];
			// "Cheek" has no entry in any offset table, so the ContainsKey check skips it.
			var keys = new List<string>(){"Eyebrow","Eye Left","Eye Right","Nose","Cheek","Mouse","Props","Glasses"};
			Vector3 vec3;
			// Eyebrow, eye, nose and mouth containers sit under Root/Head, while Props and Glasses
			// sit directly under Root.
			var root = facial.transform.FindChild("Root").FindChild("Head");
			len = keys.Count;
			Transform container;
			for(int i=0;i<len;i++)
			{
				key = keys[i];
				if(offsetDic.ContainsKey(key))
				{
					vec3 = offsetDic[key];
					if(key == "Props" || key == "Glasses")
						container = facial.transform.FindChild("Root").FindChild(key+" Container");
					else
						container = root.FindChild(key+" Container");
					
					// The offset is assigned, not added. Switching from fox back to bear therefore
					// returns every container to zero, because bear's entries are all zero.
					container.localPosition = vec3;
				}
			}
			
			// This call sits inside the _faceOffset guard, so a type missing from that table gets
			// neither offsets nor colors.
			setBoneColor(type,boneAni);
		}
	}
	
	// 색상 변경
	public void setBoneColor(string type, BoneAnimation boneAni)
	{
		// 기본 색상으로 변경
		var len = _partsList.Count;
		string key;
		// The type must be a key of _charaColorDic (bear, dog, fox or rabbit), or the indexer
		// throws KeyNotFoundException.
		var colorDic = _charaColorDic[type];
		for(var i=0;i<len;i++)
		{
			key = _partsList[i];
			// Every one of the nine parts in _partsList gets its color from the table, so both
			// tables must use the same part names.
			boneAni.SetBoneColor(key,colorDic[key],1f);
		}
	}
	
}
