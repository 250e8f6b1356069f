/*
 * Registers each active child AudioSource at Awake, keyed by its clip name, and plays them as
 * effects or as background music. Effects go through SoundData.play, which adds extra AudioSources
 * when a clip is already playing, so the same sound can overlap. A background track change either
 * switches at once or crossfades with an XTween. The tween lowers the old track from its stored
 * volume to 0, raises the new one from 0, and then changeCompleteHandler stops the old track.
 * SoundData.play reaches the manager through the static instance, so Awake must have run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {

	
	//////////////////////////////////////////////////////////////////////////////////////
	//                              static variable
	//////////////////////////////////////////////////////////////////////////////////////
	
	static SoundManager _instance;
	
	
	
	//////////////////////////////////////////////////////////////////////////////////////
	//                              variable
	//////////////////////////////////////////////////////////////////////////////////////
	
	Dictionary<string, SoundData> _audioDic;
	
	/// <summary>
	/// Track fading out during a crossfade; it is null once the fade finishes or when no track was
	/// playing before.
	/// </summary>
	SoundData _bgmBefore;
	
	SoundData _bgmCurrent;
	
	/// <summary>
	/// Non-null only while a crossfade is running.
	/// </summary>
	IAni _tweenFade;
	
	
	
	//////////////////////////////////////////////////////////////////////////////////////
	//                              accessor
	//////////////////////////////////////////////////////////////////////////////////////
	
	public static SoundManager of { get { return _instance; } }
	
	
	
	//////////////////////////////////////////////////////////////////////////////////////
	//                              public method
	//////////////////////////////////////////////////////////////////////////////////////  
	
	public virtual void Initialize() {
		_instance = this;
		
		_audioDic = new Dictionary<string, SoundData>();
		
		List<AudioSource> audioList = new List<AudioSource>(GetComponentsInChildren<AudioSource>());
		int audioLength = audioList.Count;
		AudioSource source;
		SoundData data;
		
		for(int i=0; i < audioLength; i++) {
			source = audioList[i];
			data = new SoundData();
			data.source = source;
			// The authored volume is kept apart from source.volume, because fades change
			// source.volume and later steps restore it from this value.
			data.volume = source.volume;
			
			// A later source with the same clip name replaces an earlier entry, and a source with
			// no clip throws here.
			_audioDic[source.clip.name] = data;
		}
	}
	
	public virtual void Destroy() {
		
	}   
	
	
	
	//////////////////////////////////////////////////////////////////////////////////////
	//                              handler
	//////////////////////////////////////////////////////////////////////////////////////
	
	void Awake() {
		Initialize();
	}
	
	void OnEnable() {
		
	}
	
	void OnDisable() {
		
	}
	
	void OnDestroy () { 
		Destroy();
	} 
	
	
	
	//////////////////////////////////////////////////////////////////////////////////////
	//                              private method
	//////////////////////////////////////////////////////////////////////////////////////
	
	void updateVolume(Dictionary<string, float> dic) {
		// The volumeBefore key exists only when there was a previous track, which matches this
		// null check.
		if(_bgmBefore != null)
			_bgmBefore.source.volume = dic["volumeBefore"];
		
		_bgmCurrent.source.volume = dic["volumeNext"];
	}
	
	void changeCompleteHandler() {
		if(_bgmBefore != null) {
			_bgmBefore.source.volume = _bgmBefore.volume;
			_bgmBefore.source.Stop();
			_bgmBefore = null;
		}
		
		// Reached from the tween's onComplete or when playBGM interrupts a fade that is still
		// running.
		_tweenFade.stop();
		_tweenFade = null;
	}
	
	
	
	//////////////////////////////////////////////////////////////////////////////////////
	//                              public method
	//////////////////////////////////////////////////////////////////////////////////////
	
	public void playEffect(string name) {
		// An unregistered name throws KeyNotFoundException.
		SoundData data = _audioDic[name];
		data.play();
	}
	
	public void stopEffect(string name) {
		SoundData data = _audioDic[name];
		data.source.Stop();
	}
	
	public void playBGM(string name, float fadeTime = 0) {
		SoundData next = _audioDic[name];
		
		// Asking for the track that is already current does nothing, even in the middle of a fade.
		if(_bgmCurrent == next)
			return;		
		
		// A fade still running is cut short, which stops and restores the old track before the new
		// change starts.
		if(_tweenFade != null)
			changeCompleteHandler();
		
		// Only an exact 0 switches instantly; any other value crossfades.
		if(fadeTime == 0) {
			stopBGM();
			
			_bgmCurrent = next;		
			_bgmCurrent.source.volume = _bgmCurrent.volume;	
			_bgmCurrent.source.Play();			
		}
		else {	
			_bgmBefore = _bgmCurrent;
			_bgmCurrent = next;
            
			_bgmCurrent.source.Play();
            
			List<IAni> aniList = new List<IAni>();
			Dictionary<string, float> start = new Dictionary<string, float>();
			Dictionary<string, float> target = new Dictionary<string, float>();
			
			if(_bgmBefore != null) {
				start.Add("volumeBefore", _bgmBefore.volume);
				target.Add("volumeBefore", 0f);
			}

			start.Add("volumeNext", 0f);
			target.Add("volumeNext", _bgmCurrent.volume);
			
			// The target values come first and the start values second. For example, an old track
			// stored at 0.8 and a new one at 0.5 with fadeTime 2 move, over 2 units of fade time,
			// from 0.8 to 0 and from 0 to 0.5.
			_tweenFade = XTween.tween(target, start, updateVolume, fadeTime, null);
			_tweenFade.onComplete = new StateListener(changeCompleteHandler);
			_tweenFade.play();
		}
	}
	
	public void stopBGM() {
		// The stored volume is restored so that the next Play of this source starts at full level.
		if(_bgmCurrent != null) {
			_bgmCurrent.source.volume = _bgmCurrent.volume;		
			_bgmCurrent.source.Stop();		
			_bgmCurrent = null;		
		}
	}
	
	public class SoundData {
		public float volume;
		public AudioSource source;
		public List<AudioSource> sourceList;
		
		/// <summary>
		/// Cached copy of sourceList.Count, updated only when a source is added.
		/// </summary>
		private int sourceLength;
		
		public void play() {
			// When the main source is busy, an idle extra source is reused, or a new AudioSource
			// is added to the manager's GameObject. Nothing here removes extra sources, so the
			// pool grows to the largest number of overlapping plays.
			if(source.isPlaying) {
				if(sourceList == null)
					sourceList = new List<AudioSource>();
				
				AudioSource temp = null;
				
				for(int i=0; i < sourceLength; i++) {		
					if(sourceList[i].isPlaying == false) {
						temp = sourceList[i];
						break;
					}
				}				
				
				if(temp == null) {
					temp = SoundManager.of.gameObject.AddComponent<AudioSource>();
					temp.playOnAwake = false;
					// Extra sources take the stored volume, not the main source's current volume.
					temp.volume = this.volume;
					temp.clip = source.clip;			
					sourceList.Add(temp);
					
					sourceLength = sourceList.Count;
				}
				
				temp.Play();
			}
			else {
				source.Play();
			}
		}
	}
}
