/*
 * Builds the world's moving background creatures once: three pooled riders, each in its own
 * container under the World transform, and three butterflies loaded as props. Each rider gets one
 * entry of _moveRange by loop index and a type cycled from _npcTypeList, while butterflies get
 * consecutive 120-degree slices. A single playLeft flag is flipped after every creature, so facing
 * alternates across all six. show and hide are forwarded only to the riders in _npcList; the
 * butterflies are set up in Initialize and not touched again here.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPCManager : SingleObject<NPCManager>
{
	bool _initialized;
	List<NPCWorld> _npcList;
	List<ButterflyWorld> _butterflyList;
	
	List<NPCType> _npcTypeList = new List<NPCType>() { NPCType.Bicycle, NPCType.Skateboard };
	/// <summary>
	/// Bounds, in degrees, of the container's z rotation for each rider, picked by loop index, so
	/// rider 0 sweeps 232 to 338 and rider 2 sweeps -8 to 98.
	/// </summary>
	List<List<float>> _moveRange = new List<List<float>>()
	{
		new List<float>() { 232, 338 },
		new List<float>() { 112, 218 },
		new List<float>() { -8, 98 }
	};
	
	public virtual void Initialize()
	{
		// Guard so a second call does not create duplicate containers and creatures.
		if(!_initialized)
		{
			_initialized = true;
			
			_npcList = new List<NPCWorld>();
			_butterflyList = new List<ButterflyWorld>();
			
			var normalNPC = null as GameObject;
			
			var normalNPCWorld = null as NPCWorld;
			var specialNPCWorld = null as ButterflyWorld;
			
			bool playLeft = false;
			
			Transform world = GameObject.Find("World Container").transform.FindChild("World");
			
			var npcTypeIndex = 0;
			
			for(int index=0; index<3; index++)
			{
				var npcCon = new GameObject("NPC Container");
				npcCon.transform.parent = world;
				npcCon.transform.localPosition = Vector3.zero;
				npcCon.transform.localScale = Vector3.one;
				
				normalNPC = CharactorPool.of.getNPCWorld(npcCon.transform, _npcTypeList[npcTypeIndex]);
				normalNPC.GetComponent<Animation>().enabled = false;
				
				normalNPCWorld = normalNPC.GetComponent<NPCWorld>();
				normalNPCWorld.moveRange = _moveRange[index];
				normalNPCWorld.initialize();
				normalNPCWorld.play();
				// playLeft starts false, so the riders face false, true, false and the butterflies
				// continue with true, false, true.
				normalNPCWorld.playLeft = playLeft;
				_npcList.Add(normalNPCWorld);
				
				playLeft = !playLeft;
				
				npcTypeIndex++;
				
				// Wraps the type index over the two-entry list, giving Bicycle, Skateboard,
				// Bicycle for the three riders.
				if(npcTypeIndex == _npcTypeList.Count)
				{
					npcTypeIndex = 0;
				}
			}
			
			float butterflyMoveRangePoint1 = 0;
			float butterflyMoveRangePoint2 = 120;
			string[] butterflyNameArray = new string[3] { "Pink_Normal", "Blue_Normal", "Yellow_Normal" };
			
			for(int index=0; index<3; index++)
			{
				var butterflyCon = new GameObject("Butterfly Container");
				butterflyCon.transform.parent = world;
				butterflyCon.transform.localPosition = Vector3.zero;
				butterflyCon.transform.localScale = Vector3.one;
				
				normalNPC = ResourcePool.of.getResource("Props/Butterfly");
				normalNPC.GetComponent<SkinnedMeshRenderer>().sortingOrder = 18;
				normalNPC.transform.parent = butterflyCon.transform;
				
				specialNPCWorld = normalNPC.AddComponent<ButterflyWorld>();
				// The upper bound is one less than the next slice start, giving 0 to 119, 120 to
				// 239 and 240 to 359 for the three butterflies.
				specialNPCWorld.moveRange = new List<float>() { butterflyMoveRangePoint1, butterflyMoveRangePoint2 - 1 };
				specialNPCWorld.playLeft = playLeft;
				specialNPCWorld.aniName = butterflyNameArray[index];
				specialNPCWorld.initialize();
				
				playLeft = !playLeft;
				
				_butterflyList.Add(specialNPCWorld);
				
				butterflyMoveRangePoint1 += 120;
				butterflyMoveRangePoint2 += 120;
			}
		}
	}
	
	public virtual void Destroy()
	{
	}
	
	//Monobehaviour
	void Awake()
	{
		
	}
	
	void OnDestroy()
	{
		Destroy();
	}
	
	public void show()
	{
		foreach(var npc in _npcList)
		{
			npc.show();
		}
	}
	
	public void hide(bool useSmooth = false)
	{
		foreach(var npc in _npcList)
		{
			npc.hide(useSmooth);
		}
	}
}
