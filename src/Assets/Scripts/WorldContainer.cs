/*
 * Registers listeners for game and start events in Awake and removes them in OnDestroy. START_MAIN
 * places the object at _posStart and tweens its y to _posDefault.y after a delay.
 * START_GAME_MOVE_TO_END waits, then swings rotation Z to 55 and back. INTRO_SKIP stops the
 * current tween and clears rotation. _tween holds the running animation so initializeTween can
 * stop it.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldContainer : MonoBehaviour
{
	IAni _tween;
	/// <summary>
	/// The start position sits 880 units lower than the rest position (-3500 to -2620), with x
	/// fixed at 683.
	/// </summary>
	Vector3 _posDefault = new Vector3(683, -2620);
	Vector3 _posStart = new Vector3(683, -3500);

	public virtual void Initialize() {
		TEvent<GameEvent>.add(GameEvent.START_MAIN, new Listener(startMain));
		TEvent<GameEvent>.add(GameEvent.START_GAME, new Listener(startGame));
		TEvent<GameEvent>.add(GameEvent.START_GAME_END, new Listener(startGameEnd));
		TEvent<GameEvent>.add(GameEvent.INTRO_SKIP, new Listener(skipIntro));

		TEvent<StartEvent>.add(StartEvent.START_GAME_MOVE_TO_END, new Listener(startGameMoveToEnd));
	}

	/// <summary>
	/// Removes the same event and method pairs that Initialize added.
	/// </summary>
	public virtual void Destroy() {
		TEvent<GameEvent>.remove(GameEvent.START_MAIN, new Listener(startMain));
		TEvent<GameEvent>.remove(GameEvent.START_GAME, new Listener(startGame));
		TEvent<GameEvent>.remove(GameEvent.START_GAME_END, new Listener(startGameEnd));
		TEvent<GameEvent>.remove(GameEvent.INTRO_SKIP, new Listener(skipIntro));

		TEvent<StartEvent>.remove(StartEvent.START_GAME_MOVE_TO_END, new Listener(startGameMoveToEnd));
	}

	#region UNITY_CALLBACKS
	void Awake() {
		Initialize ();
	}

	void OnDestroy() {
		Destroy ();
	}
	#endregion

	void startMain() {
		transform.localPosition = _posStart;

		_tween = XTween.to(gameObject, new Dictionary<TD, float> { {TD.y, _posDefault.y} }, 3f, Quint.easeOut);
		// _tween is reassigned to the delayed wrapper, so play and a later stop act on the whole
		// delayed move.
		_tween = XTween.delay(_tween, Scene2_InGameManager.initializeDelayTime + 1.7f);
		_tween.play();
	}

	void startGame() {
	}

	void startGameEnd() {
	}

	void startGameMoveToEnd() {
		Alarm.start(new Listener(startGameMoveToEndDelay), 1.2f);
	}

	void startGameMoveToEndDelay() {
		var tween0 = XTween.to(gameObject, new Dictionary<TD, float> { {TD.rotationZ, 55} }, 5, Sine.easeInOut);
		var tween1 = XTween.to(gameObject, new Dictionary<TD, float> { {TD.rotationZ, 0} }, 5, Sine.easeInOut);
		// Plays the two 5-second halves in order for a 10-second swing, and the completion handler
		// then clears _tween.
		_tween = XTween.serialTweens(new List<IAni>{tween0, tween1});
		_tween.onComplete = new StateListener(new Listener(initializeTween));
		_tween.play();
	}

	/// <summary>
	/// The null check lets this run when no tween exists, such as an intro skip before any
	/// animation has started.
	/// </summary>
	void initializeTween() {
		if(_tween != null) {
			_tween.stop();
			_tween = null;
		}
	}

	///////////////////////////////////////////////////////////////////////////////////////////
	// INTRO
	///////////////////////////////////////////////////////////////////////////////////////////
	void skipIntro() {
		// Stopping the tween first keeps a swing that is still running from overwriting the zero
		// rotation set next.
		initializeTween();
		transform.localEulerAngles = Vector3.zero;
	}
}
