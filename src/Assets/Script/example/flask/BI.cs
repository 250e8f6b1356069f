using UnityEngine;
using System.Collections.Generic;

public class BI : MonoBehaviour {
	private IAni _tween;
	private IAni _tweenEnd;
	private AudioSource _audio;
	
	//------------------------------------------------------
	// public
	//------------------------------------------------------
	public virtual void Initialize() {
		TEvent<BellezaEvent>.add(BellezaEvent.SCENE_LOAD_COMPLETE, startAni);
		_audio = GetComponent<AudioSource>();
		
		List<IAni> aniList = new List<IAni>();
		
		Transform letters = transform.FindChild("letters");
		// t
		Transform letter = letters.FindChild("T");
		GameObject _go = letter.gameObject;
		// Each letter gets a 0.2 Quad rise to 120 above its current local y, then a 0.5 Elastic
		// return to that same y captured here, so the letter ends where the scene placed it.
		IAni s1 = XTween.to(_go, new Dictionary<TD, float>{ {TD.y, letter.localPosition.y + 120}}, 0.2f, Quad.easeOut);
		IAni s2 = XTween.to(letter.gameObject, new Dictionary<TD, float>{ {TD.y, letter.localPosition.y}}, 0.5f, Elastic.easeOut);
		IAni si_T = XTween.serialTweens(new List<IAni>{s1, s2});
		aniList.Add(si_T);
		
		// F
		letter = letters.FindChild("flask");
		_go = letter.gameObject;
		// Both of the flask's steps also hold TD.rotationZ at 25.7.
		s1 = XTween.to(_go, new Dictionary<TD, float>{ {TD.y, letter.localPosition.y + 120}, {TD.rotationZ, 25.7f} }, 0.2f, Quad.easeOut);
		s2 = XTween.to(letter.gameObject, new Dictionary<TD, float>{ {TD.y, letter.localPosition.y}, {TD.rotationZ, 25.7f} }, 0.5f, Elastic.easeOut);
		IAni si_F = XTween.serialTweens(new List<IAni>{s1, s2});
		si_F = XTween.delay(si_F, 0.09f);
		aniList.Add(si_F);
		
		// K
		letter = letters.FindChild("K");
		_go = letter.gameObject;
		s1 = XTween.to(_go, new Dictionary<TD, float>{ {TD.y, letter.localPosition.y + 120}}, 0.2f, Quad.easeOut);
		s2 = XTween.to(letter.gameObject, new Dictionary<TD, float>{ {TD.y, letter.localPosition.y}}, 0.5f, Elastic.easeOut);
		IAni si_K = XTween.serialTweens(new List<IAni>{s1, s2});
		si_K = XTween.delay(si_K, 0.18f);
		aniList.Add(si_K);
		
		// I
		letter = letters.FindChild("I");
		_go = letter.gameObject;
		s1 = XTween.to(_go, new Dictionary<TD, float>{ {TD.y, letter.localPosition.y + 120}}, 0.2f, Quad.easeOut);
		s2 = XTween.to(letter.gameObject, new Dictionary<TD, float>{ {TD.y, letter.localPosition.y}}, 0.5f, Elastic.easeOut);
		IAni si_I = XTween.serialTweens(new List<IAni>{s1, s2});
		si_I = XTween.delay(si_I, 0.27f);
		aniList.Add(si_I);
		
		// The group runs in parallel, so only the per-letter delays create the stagger.
		_tween = XTween.parallelTweens(aniList);
		
		// add end flask
		GameObject pObj = letters.FindChild("flask").gameObject;
		DisplayObjectParameter param1 = DisplayObjectParameter.create(new Dictionary<TD, float>{{TD.rotationZ, 0f}});
		DisplayObjectParameter param2 = DisplayObjectParameter.create(new Dictionary<TD, float>{{TD.rotationZ, 25.7f}});
		IAni ani1 = XTween.tween(pObj, param1, param2, 1f, Elastic.easeOutWith(1.5f, 0.15f));
		
		_tweenEnd = XTween.delay(ani1, 0.75f, 0.8f);
		// BI_COMPLETE follows this flask tween's completion, not the letters'.
		_tweenEnd.onComplete = new StateListener(biCompleteHandler);
	}
	
	public virtual void Destroy() {
		TEvent<BellezaEvent>.remove(BellezaEvent.SCENE_LOAD_COMPLETE, startAni);
		_tween = null;
		_tweenEnd = null;
	}
	
	//------------------------------------------------------
	// delegate & override
	//------------------------------------------------------
	void Awake() {
		Initialize();
	}
	
	void OnDestroy() {
		Destroy();
	}
	
	void startAni() {
		// It unsubscribes itself, so a later load event does not restart the sequence.
		TEvent<BellezaEvent>.remove(BellezaEvent.SCENE_LOAD_COMPLETE, startAni);
		Alarm.start(play, 1f, true);
	}
	
	void play() {
		soundPlay();
		// Both tweens start in the same call, so the end tween's delay counts from the moment the
		// letters start.
		_tween.play();
		_tweenEnd.play();
	}
	
	void soundPlay() {
		_audio.Play();
	}
	
	void biCompleteHandler() {
		TEvent<BellezaEvent>.execute(BellezaEvent.BI_COMPLETE);
	}
}
