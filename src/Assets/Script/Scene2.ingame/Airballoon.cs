/*
 * Drives a tappable hot-air balloon that drifts across the scene, wraps back to the right edge
 * after a pause, and speeds off when tapped. Set-up runs once, either in Start or on the
 * scene-load event, and starts a move loop, a 6-second idle-animation loop and the game-event
 * listeners. The move loop and tapBegin both change the shared
 * Scene2_InGameManager.airballoonSpeed. Crossing the left bound hands control to delayStart and
 * coroutineWait, which reset position, collider and animations before the loops start again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Airballoon : Tappable {
    private IAni _all;
    private IAni _rotate;
    private Vector3 _pos;
	private BoxCollider _collider;
	public GameObject windEffect;
    
    /// <summary>
    /// Removes its own SCENE_LOAD_COMPLETE listener so the set-up runs only once, even when Start
    /// subscribed it. The scale tween squashes scaleY to 1.1 over 0.15 s, then springs to 0.7 over
    /// 1.2 s.
    /// </summary>
    public virtual void initialize() {
        _body = transform;
		_collider = GetComponent<BoxCollider>();

		GameObject body = _body.gameObject;
		
		var targetY = 1.1f;
		var tween1 = XTween.to(body, new Dictionary<TD, float>(){{TD.scaleY, targetY}}, 0.15f, Quint.easeOut);

		targetY = 0.7f;
		var tween2 = XTween.to(body, new Dictionary<TD, float>(){{TD.scaleY, targetY}}, 1.2f, Elastic.easeOutWith(1.4f, 0.2f));

        _tweenScale = XTween.serialTweens(new List<IAni>(){tween1, tween2});

        TEvent<BellezaEvent>.remove(BellezaEvent.SCENE_LOAD_COMPLETE, initialize);
        
        // The cached _pos is the one value the move loop advances, so it must be read before
        // coroutineMove starts.
        _pos = transform.localPosition;
        
        Transform trans = transform.FindChild("airballoon_all");     
        TweenController ani1 = trans.GetComponent<TweenController>();
        _all = ani1.getTween ("airballoon_idle");
        _all.play();
        
        Transform r = trans.FindChild("airballoon_rotate");
        TweenController ani2 = r.GetComponent<TweenController>();
        _rotate = ani2.getTween ("airballoon_rotate");
        _rotate.play();
        
        StartCoroutine("coroutineMove");
        StartCoroutine("coroutinePlayIdle");
        TEvent<GameEvent>.add(GameEvent.START_GAME, startGame);
        TEvent<GameEvent>.add(GameEvent.START_GAME_END, startGameEnd);
        TEvent<StartEvent>.add(StartEvent.START_GAME_ALL_ANIMATION_END, startGameMoveEnd);
    }
    
    /// <summary>
    /// Every step is guarded or idempotent, so this can run even if initialize never did.
    /// </summary>
    public virtual void Destroy() {
        if (_all != null) {
            _all.stop();
            _all = null;
        }
        if (_rotate != null) {
        	_rotate.stop();
            _rotate = null;
        }
        
        StopAllCoroutines();
        TEvent<BellezaEvent>.remove(BellezaEvent.SCENE_LOAD_COMPLETE, initialize);
        TEvent<GameEvent>.remove(GameEvent.START_GAME, startGame);
        TEvent<GameEvent>.remove(GameEvent.START_GAME_END, startGameEnd);
        TEvent<StartEvent>.remove(StartEvent.START_GAME_ALL_ANIMATION_END, startGameMoveEnd);
    }

    void Start() {
        if (AniManager.ready) {
            initialize();
        } else {
            TEvent<BellezaEvent>.add(BellezaEvent.SCENE_LOAD_COMPLETE, initialize);
        }
    }
    
    void OnDestroy() {
        Destroy();
    }
    
	private void startGame() {
		Scene2_InGameManager.airballoonSpeed = Constants.airballoonSpeedFast;
	}
    
    /// <summary>
    /// Puts the balloon back at x = 2100 at default speed and halts movement until
    /// START_GAME_ALL_ANIMATION_END restarts it. The loop must be started by name for this
    /// StopCoroutine call to find it.
    /// </summary>
    private void startGameEnd() {
		Scene2_InGameManager.airballoonSpeed = Constants.airballoonSpeedDefault;

        _pos.x = 2100;
        transform.localPosition = _pos;
        
        StopCoroutine("coroutineMove");
    }
    
    private void startGameMoveEnd() {
        StartCoroutine("coroutineMove");
    }
    
    /// <summary>
    /// x advances by speed × frame time. The trigger is x &lt; -740 and the reset is x = 2100, so
    /// the balloon wraps only while the speed carries x below -740.
    /// </summary>
    private IEnumerator coroutineMove() {
        while(true) {
            if (_pos.x < -740) {
                delayStart();
            }
            _pos.x += Scene2_InGameManager.airballoonSpeed * Time.deltaTime;
            transform.localPosition = _pos;
            yield return null;
        }
    }
    
    private IEnumerator coroutinePlayIdle() {
	    while(true) {
            _all.play();
            yield return new WaitForSeconds(6);
        }
    }
    
    /// <summary>
    /// Runs from inside the move loop, so StopAllCoroutines ends that loop at its next yield along
    /// with the idle loop. The balloon sits hidden from play until coroutineWait brings it back.
    /// </summary>
    private void delayStart() {
		Scene2_InGameManager.airballoonSpeed = Constants.airballoonSpeedDefault;
		transform.localScale = new Vector3(0.8f, 0.8f);
        if (windEffect.activeSelf) {
            EffectBase effect = windEffect.GetComponent<EffectBase>();
            effect.stop();
        }
        _all.stop();
        _rotate.stop();
        StopAllCoroutines();
        StartCoroutine(coroutineWait());
    }
        
    /// <summary>
    /// Re-enabling the collider here is the only way a balloon that was tapped can be tapped again.
    /// </summary>
    private IEnumerator coroutineWait() {
        yield return new WaitForSeconds(Constants.airballoonDelay);
		windEffect.SetActive(false);
        _pos.x = 2100;
        _collider.enabled = true;
        transform.localPosition = _pos;
        _rotate.play();
        StartCoroutine("coroutineMove");
        StartCoroutine(coroutinePlayIdle());
    }
    
    /// <summary>
    /// Disabling the collider blocks repeat taps until the balloon has wrapped. The star burst is
    /// parented to the balloon, so it travels with it at offset (0, -15, 30).
    /// </summary>
    public override void tapBegin() {
        base.tapBegin();
        _collider.enabled = false;
        SoundManager.of.playEffect("pillow3");
        GameObject obj = ResourcePool.of.getResource("Effect/StarBurst");
        obj.transform.parent = transform;
        obj.transform.localPosition = new Vector3(0, -15, 30);
        obj.transform.localEulerAngles = Vector3.zero;
        obj.transform.localScale = Vector3.one;
		windEffect.SetActive(true);
		Scene2_InGameManager.airballoonSpeed = Constants.airballoonSpeedFastest;
    }

    public override void tapEnd() {
    }
}
