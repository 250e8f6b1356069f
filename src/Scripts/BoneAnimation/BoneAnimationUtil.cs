/*
 * Static helpers for bone animations: clip length lookup, atlas and texture index searches by
 * name, and delayed playback. Each delayPlay overload packs its arguments into a BonePlayData and
 * hands it to Alarm. The callback, delayPlayHandler, plays the clip and moves the object when a
 * position was given.
 */
using System;
using UnityEngine;

using SmoothMoves;

public class BonePlayData
{
	/// <summary>
	/// Set only by the delayPlay overloads that take a position, so a zero Vector3 can still be a
	/// real target.
	/// </summary>
	public bool settedPosition;
	public BoneAnimation boneAni;
	public string animationName;
	public Vector3 position;
}
public class BoneAnimationUtil
{
	public static float getAnimationTime( BoneAnimation boneAni, string animationName )
	{
		float time = -1;
		Debug.Log( boneAni.animationData );
		int index = boneAni.animationData.GetClipIndexFromName( animationName );
		if ( index != -1 )
		{
			// Returns -1 for an unknown clip name. Otherwise it divides the source asset's length
			// by the clip's fps, so 45 at 30 fps gives 1.5.
			time = boneAni.animationData.animationClipSourceAssets[index].length / (float)boneAni.animationData.animationClips[index].fps;
		}
		return time;
	}
	
	public static int indexOfAtlasByName( BoneAnimation boneAni, string atlasName )
	{
		TextureAtlas[] atlasHolders = boneAni.textureAtlases;
		int count = atlasHolders.Length;
		int index = -1;
		// A linear search: the first atlas with a matching name wins, and -1 means no match.
		for ( int i=0; i<count; i++ )
		{
			if ( atlasHolders[i].name == atlasName )
			{
				index = i;
				break;
			}
		}
		return index;
	}
	
	public static bool existAltlasByName( BoneAnimation boneAni, string atlasName )
	{
		return indexOfAtlasByName( boneAni, atlasName ) == -1 ? false : true;
	}
	
	public static int indexOfTexture( BoneAnimation boneAni, string atlasName, string textureName )
	{
		int index = -1;
		int atlasIndex = indexOfAtlasByName( boneAni, atlasName );
		if ( atlasIndex != -1 )
		{
			TextureAtlas atlas = boneAni.textureAtlases[atlasIndex];
			// Yields -1 either when the atlas is missing or when its name list lacks the texture.
			index = atlas.textureNames.IndexOf( textureName );
		}
		return index;
	}
	
	public static bool existTexture( BoneAnimation boneAni, string atlasName, string textureName )
	{
		return indexOfTexture( boneAni, atlasName, textureName ) == -1 ? false : true;
	}

	public static void delayPlay( GameObject boneObject, string animationName, float delay )
	{
		delayPlay( boneObject.GetComponent<BoneAnimation>(), animationName, delay );
	}

	public static void delayPlay( GameObject boneObject, string animationName, float delay, Vector3 position )
	{
		delayPlay( boneObject.GetComponent<BoneAnimation>(), animationName, delay, position );
	}

	public static void delayPlay( BoneAnimation boneAni, string animationName, float delay )
	{
		BonePlayData bpd = new BonePlayData();
		bpd.boneAni = boneAni;
		bpd.animationName = animationName;
		Alarm<BonePlayData>.start( delayPlayHandler, bpd, delay );
	}

	public static void delayPlay( BoneAnimation boneAni, string animationName, float delay, Vector3 position )
	{
		BonePlayData bpd = new BonePlayData();
		bpd.boneAni = boneAni;
		bpd.animationName = animationName;
		bpd.settedPosition = true;
		bpd.position = position;
		Alarm<BonePlayData>.start( delayPlayHandler, bpd, delay );
	}

	static void delayPlayHandler( BonePlayData data )
	{
		data.boneAni.Play( data.animationName );

		if ( data.settedPosition == true )
		{
			data.boneAni.transform.localPosition = data.position;
		}
	}
}
