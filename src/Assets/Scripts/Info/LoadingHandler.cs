/*
 * Cross-fades a list of sprites in an endless cycle. Each sprite has a 0.4 s fade-in, whose
 * completion calls showEnd to start the next sprite, and a 0.4 s fade-out. play raises the current
 * sprite above the previous one, fades the current one in, and fades the previous one out only if
 * it is visible. stop halts the tweens and resets every sprite to alpha 0 at the base depth.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadingHandler : MonoBehaviour {
	private List<IAni> _tweenShowList;
	private List<IAni> _tweenHideList;

	private IAni _tweenShow,_tweenHide;
	public int index;
	public List<SpriteRenderer> renderList;

	/// <summary>
	/// Static, so every handler uses the same base sorting order; the sprite fading in sits at one
	/// above it.
	/// </summary>
	private static int _defaultDepth = 100;
	
	public LoadingHandler(){
	}
	
	public virtual void Initialize(){
		_tweenShowList = new List<IAni>();
		_tweenHideList = new List<IAni>();

		DisplayObjectParameter param,param1;
		IAni tween;

		int length = renderList.Count;
		for(int i = 0; i < length;i++){
			param = DisplayObjectParameter.create(new Dictionary<TD,float>{{TD.alpha,0}});
			param1 = DisplayObjectParameter.create(new Dictionary<TD,float>{{TD.alpha,1}});
			// Tween arguments follow the order (target, to, from, duration), so this fades the
			// sprite from alpha 0 to 1.
			tween = XTween.tween(renderList[i].gameObject,param1,param,0.4f);
			tween.onComplete = new StateListener(showEnd);
			_tweenShowList.Add(tween);

			param = DisplayObjectParameter.create(new Dictionary<TD,float>{{TD.alpha,1}});
			param1 = DisplayObjectParameter.create(new Dictionary<TD,float>{{TD.alpha,0}});
			tween = XTween.tween(renderList[i].gameObject,param1,param,0.4f);
			_tweenHideList.Add(tween);
		}
	}
	
	public virtual void Destroy(){
	}
	
//system
	private void Awake(){
		Initialize();
	}
	
	/// <summary>
	/// Each enable starts with all sprites invisible at the base depth, so the first play fades out
	/// no previous sprite.
	/// </summary>
	private void OnEnable(){
		SpriteRenderer render; Color color;
		int length = renderList.Count;
		for(int i = 0;i < length;i++){
			render = renderList[i];
			color = render.color;
			color.a = 0;
			render.color = color;
			render.sortingOrder = _defaultDepth;
		}
	}
	
	private void OnDisable(){
	}
	
	private void OnDestroy(){
		Destroy();
	}

//event
	void showEnd(){
		// Wraps back to 0 after the last sprite, so the chain started by play keeps running until
		// stop.
		int index = this.index + 1;

		if(index == renderList.Count){
			index = 0;
		}
		play(index);
	}

//-public method
	public void play(int index){
		int currentIndex = this.index = index;
		// Example: with 4 sprites, play(0) treats sprite 3 as the previous one.
		int backIndex = index - 1;
		if(backIndex < 0){
			backIndex = renderList.Count - 1;
		}

		renderList[currentIndex].sortingOrder = _defaultDepth + 1;
		renderList[backIndex].sortingOrder = _defaultDepth;

		_tweenShow = _tweenShowList[currentIndex];
		_tweenShow.play();

		// Skips the fade-out when the previous sprite is already invisible, as on the first play
		// after an enable.
		if(renderList[backIndex].color.a != 0){
			_tweenHide = _tweenHideList[backIndex];
			_tweenHide.play();
		}
	}

	public void stop(){
		if(_tweenShow != null){
			_tweenShow.stop();
		}
		if(_tweenHide != null){
			_tweenHide.stop();
		}

		Color color;
		int length = renderList.Count;
		for(int i = 0;i < length;i++){
			color = renderList[i].color;
			color.a = 0;
			renderList[i].color = color;
			renderList[i].sortingOrder = _defaultDepth;
		}
	}
}
