/*
 * Spawns fireworks at random while the day state is past Day4, toggled by day changes and by
 * fireworks events. A single named coroutine creates one firework every 0.5–1 s from a cycled
 * prefab list. Each firework is placed in a zoom-dependent rectangle and scaled by the current
 * zoom. The _playing flag keeps start and end idempotent, so only one spawn loop exists at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class FireworksContainer : MonoBehaviour {
    private bool _playing;
    private float _nextCreateTime;
    private Rect _rectMax = new Rect(-1300f, 305f, 2600f, 500f);
    private Rect _rectMin = new Rect(-700f, 0, 1400f, 450f);
    private int _listIndex;
	public List<GameObject> list;
    
    public virtual void Initialize() {
        TEvent<BackgroundEvent>.add(BackgroundEvent.NEXT, next);
        TEvent<EnviromentEvent>.add(EnviromentEvent.START_FIREWORKS, startFireworks);
        TEvent<EnviromentEvent>.add(EnviromentEvent.END_FIREWORKS, endFireworks);
        TEvent<StartEvent>.add(StartEvent.END_GAME_ALL_ANIMATION, endFireworks);
    }
    
    public virtual void Destroy() {
        TEvent<BackgroundEvent>.remove(BackgroundEvent.NEXT, next);
        TEvent<EnviromentEvent>.remove(EnviromentEvent.START_FIREWORKS, startFireworks);
        TEvent<EnviromentEvent>.remove(EnviromentEvent.END_FIREWORKS, endFireworks);
        TEvent<StartEvent>.remove(StartEvent.END_GAME_ALL_ANIMATION, endFireworks);
    }

    void Awake() {
        Initialize();
    }
    void OnDestroy() {
        Destroy();
    }
    
    /// <summary>
    /// Past Day4, fireworks that are playing stop. Otherwise they start with about 70% chance,
    /// activating the container first, since coroutines cannot start on an inactive object. At Day4
    /// or earlier they always stop.
    /// </summary>
    private void next() {
        if (Scene2_InGameManager.dayState > DayState.Day4) {
            if (_playing) {
                endFireworks();
            } else {
                bool play  = Random.Range(0f, 1f) > 0.3f;
                if (play) {
                    if (!gameObject.activeSelf) {
                        gameObject.SetActive(true);
                    }
                    startFireworks();
                }
            }
        } else {
            endFireworks();
        }
    }
    
    private void startFireworks() {
        if (!_playing) {
            _playing = true;
            // Started by name so that endFireworks can stop it with StopCoroutine by the same
            // name.
            StartCoroutine("coroutinePlayFirework");
        }
    }
    
    private void endFireworks() {
        if (_playing) {
            _playing = false;
            StopCoroutine("coroutinePlayFirework");
        }
    }
    
    private IEnumerator coroutinePlayFirework() {
        while(true) {
            _nextCreateTime = Random.Range(0.5f, 1f);
            // Base scale 0.7–1 multiplied by the zoom, so fireworks grow with zoom.
            float scale = Random.Range(0.7f, 1f)*Scene2_InGameManager.currentZoom;
            
            // The wide rectangle is used only at exactly zoomMax. x then falls in -1300..1300,
            // against -700..700 for the smaller rectangle. y is drawn with rect.y and -rect.yMax
            // as its bounds.
            Rect rect = Scene2_InGameManager.currentZoom == Constants.zoomMax ? _rectMax : _rectMin;
            var posX = Random.Range(rect.x, rect.xMax);
            var posY = Random.Range(rect.y, -rect.yMax);
            
            GameObject firework = (GameObject) Instantiate(list[_listIndex]);
            firework.transform.parent = transform;
            firework.transform.localPosition = new Vector3(posX, posY);
            // Starts at zero scale, so the Firework tween grows it up to targetScale.
            firework.transform.localScale = Vector3.zero;
            
            Firework fire = firework.GetComponent<Firework>();
            fire.targetScale = scale;
            fire.startFirework();
            
            _listIndex += 1;
            if (_listIndex == list.Count) {
                _listIndex = 0;
            }
            
            yield return new WaitForSeconds(_nextCreateTime);
        }
    }
}
