// Stand-in for SmoothMoves (the bone animation renderer). Plain: a BoneAnimation keeps the clip
// that plays, the texture swaps set on it and the user trigger delegates the code registers; a test
// may fire a trigger as the animation data would (fireUserTrigger). Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
	public class UserTriggerEvent
	{
		public string tag;
	}

	public delegate void UserTriggerDelegate( UserTriggerEvent triggerEvent );

	public class TextureAtlas : Object
	{
		public List<string> textureNames = new List<string>();
	}

	[System.Serializable]
	public class AnimationClipSourceAsset
	{
		public float length;
	}

	[System.Serializable]
	public class AnimationClipSM
	{
		public string animationName;
		public int fps = 30;
	}

	[System.Serializable]
	public class AnimationData
	{
		public List<AnimationClipSM> animationClips = new List<AnimationClipSM>();
		public List<AnimationClipSourceAsset> animationClipSourceAssets = new List<AnimationClipSourceAsset>();

		public int GetClipIndexFromName( string clipName )
		{
			return animationClips.FindIndex( c => c.animationName == clipName );
		}
	}

	public class BoneAnimation : MonoBehaviour
	{
		UserTriggerDelegate _triggers;

		public AnimationData animationData = new AnimationData();
		public TextureAtlas[] textureAtlases = new TextureAtlas[ 0 ];
		public string clip { get; private set; }
		public readonly Dictionary<string, string> swaps = new Dictionary<string, string>();

		public void Play( string clipName ) { clip = clipName; }

		public void CrossFade( string clipName, float fadeLength ) { Play( clipName ); }
		public void PlayQueued( string clipName ) { }
		public void CrossFadeQueued( string clipName, float fadeLength ) { }
		public void Stop() { clip = null; }

		public void RegisterUserTriggerDelegate( UserTriggerDelegate handler ) { _triggers += handler; }
		public void UnregisterUserTriggerDelegate( UserTriggerDelegate handler ) { _triggers -= handler; }

		// The stand-in's own entry point: fires a user trigger as the animation data would.
		public void fireUserTrigger( string tag )
		{
			if ( _triggers != null )
				_triggers( new UserTriggerEvent() { tag = tag } );
		}

		public void SwapAnimationBoneTexture( string animationName, string boneName, string originalAtlas, string originalTexture, string newAtlas, string newTexture )
		{
			swaps[ animationName + "/" + boneName + "/" + originalTexture ] = newAtlas + "/" + newTexture;
		}

		public void SwapBoneTexture( string boneName, string originalAtlas, string originalTexture, string newAtlas, string newTexture )
		{
			swaps[ boneName + "/" + originalTexture ] = newAtlas + "/" + newTexture;
		}

		public void RestoreTextures() { swaps.Clear(); }
		public void SetBoneColor( string boneName, Color color, float blendWeight ) { }
	}
}
