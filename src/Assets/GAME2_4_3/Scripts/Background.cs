/*
 * Shows one background per day state from `list`, where each entry's first child carries the
 * SpriteRenderer and ControlSprite that are changed. On START_MAIN the background for
 * `Scene2_InGameManager.dayState` is shown at once and every other one is hidden. On
 * BackgroundEvent.NEXT, or on RESTART, the previous day's background is drawn under the current
 * one and the current one fades in. When that fade completes, the previous background is hidden.
 * After START_GAME_END, the next START_GAME_FOCUSED_HOME fires a single `next()` one second later.
 */
using UnityEngine;
using System.Collections.Generic;

public class Background : MonoBehaviour
{
  /// <summary>
  /// Holds the previous day's entry between `next()` and the end of its fade, so the completion
  /// handler can hide it. It is cleared once hidden.
  /// </summary>
  GameObject _beforeGo;
  /// <summary>
  /// The running fade, or its rescaled copy after `startGame`. It is null when no fade is running.
  /// </summary>
  IAni _tween;

  public List<GameObject> list;
  public int baseDepth = -500;

  // Public
  #region method.

  public virtual void Initialize()
  {
    TEvent<GameEvent>.add(GameEvent.START_MAIN, startMain);
    TEvent<GameEvent>.add(GameEvent.START_GAME, startGame);
    TEvent<GameEvent>.add(GameEvent.START_GAME_END, startGameEnd);
    TEvent<BackgroundEvent>.add(BackgroundEvent.NEXT, next);
    TEvent<GameEvent>.add(GameEvent.RESTART, initializeStartGame);
  }

  public virtual void Destory()
  {
    TEvent<GameEvent>.remove(GameEvent.START_MAIN, startMain);
    TEvent<GameEvent>.remove(GameEvent.START_GAME, startGame);
    TEvent<GameEvent>.remove(GameEvent.START_GAME_END, startGameEnd);
    TEvent<BackgroundEvent>.remove(BackgroundEvent.NEXT, next);
    TEvent<GameEvent>.remove(GameEvent.RESTART, initializeStartGame);
    // `startGameEnd` adds this listener and it removes itself when it fires. Removing it here as
    // well covers an object that is destroyed while the listener is armed but has not fired yet.
    TEvent<StartEvent>.remove(StartEvent.START_GAME_FOCUSED_HOME, startGameFocusedHome);
  }

  #endregion

  // Private
  #region event handler.

  //----------------
  void Awake()
  {
    Initialize();
  }
  //----------------
  void OnDestroy()
  {
    Destory();
  }
  //----------------
  void startMain()
  {
    // 처음 한번만 들어옴.
    setTime(Scene2_InGameManager.dayState);
  }
  //----------------
  void startGame()
  {
    // The old tween's `position` is read before `stop()`, so the new tween resumes from that
    // point. For example, a position of 2.5 gives a frame of 0.5, and the scaled tween starts at
    // 0.2.
    if (_tween != null)
    {
      IAni tween = _tween;
      float frame = tween.position / 5f;
      _tween = XTween.scale(tween, 0.08f);
      tween.stop();
      _tween.gotoAndPlay(0.4f * frame);
    }
  }
  //----------------
  void startGameEnd()
  {
    TEvent<StartEvent>.add(StartEvent.START_GAME_FOCUSED_HOME, startGameFocusedHome);
  }
  //----------------
  void startGameFocusedHome()
  {
    TEvent<StartEvent>.remove(StartEvent.START_GAME_FOCUSED_HOME, startGameFocusedHome);
    Alarm.start(startGameAnimation, 1f);
  }
  //----------------
  void startGameAnimation()
  {
    next();
  }
  //----------------
  void initializeStartGame()
  {
    next();
  }

  #endregion

  // Private
  #region method.

  void setTime(int index)
  {
    // Hides every entry first, so only the entry at `index` ends up visible. `index` must be a
    // valid position in `list`.
    foreach (GameObject go in list)
    {
      setAlpha(go, 0f);
    }
    GameObject target = list[index];
    setAlpha(target, 1f);
  }
  //---------------
  SpriteRenderer getSprite(GameObject target)
  {
    Transform trans = target.transform.GetChild(0);
    return trans.GetComponent<SpriteRenderer>();
  }
  //---------------
  GameObject getBackground(GameObject target)
  {
    return target.transform.GetChild(0).gameObject;
  }
  //---------------
  void setDepth(GameObject target, int depth)
  {
    GameObject background = getBackground(target);
    ControlSprite controlSprite = background.GetComponent<ControlSprite>();
    controlSprite.sortOrderValue = depth;
  }
  //---------------
  void setAlpha(GameObject target, float alpha)
  {
    SpriteRenderer sprite = getSprite(target);
    // `Color` is a struct, so the alpha is changed on a copy and the copy has to be written back
    // to the renderer.
    Color c = sprite.color;
    c.a = alpha;
    sprite.color = c;
  }
  //---------------
  void next()
  {
    initializeTween();
    int currentDayState = Scene2_InGameManager.dayState;
    // At day state 0 the previous index wraps to `dayStateLength`, so `list` needs at least
    // `dayStateLength + 1` entries.
    int beforeDayState = currentDayState - 1;
    if (beforeDayState < 0)
    {
      beforeDayState = Scene2_InGameManager.dayStateLength;
    }
    GameObject before = list[beforeDayState];
    GameObject current = list[currentDayState];
    _beforeGo = before;

    // If both indices resolve to the same object there is nothing to fade, so no tween starts.
    // `_beforeGo` is still set, though.
    if (before != current)
    {
      // The incoming background gets a sort order one above the outgoing one, so its alpha fade
      // draws over the old image.
      setDepth(before, baseDepth);
      setDepth(current, baseDepth + 1);
      before = getBackground(before);
      current = getBackground(current);
      // Only the alpha of the current background's first child is tweened toward 1. The old
      // background stays opaque underneath until the tween completes.
      _tween = XTween.to(current, new Dictionary<TD, float>(){
        {TD.alpha, 1f}
      }, Scene2_InGameManager.dayChangeDuration);
      _tween.onComplete = new StateListener(nextBackgroundEndHandler);
      _tween.play();
    }
  }
  //---------------
  void initializeTween()
  {
    // Stops any running fade before a new one starts, so two fades never drive the backgrounds at
    // the same time.
    if (_tween != null)
    {
      _tween.stop();
      _tween = null;
    }
  }
  //---------------
  void nextBackgroundEndHandler()
  {
    // Hides the background stored by the last `next()` call. The next fade can then raise its own
    // alpha from zero.
    setAlpha(_beforeGo, 0f);
    _beforeGo = null;
  }

  #endregion
}
