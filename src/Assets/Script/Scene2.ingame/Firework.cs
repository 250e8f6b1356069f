/*
 * Plays one firework burst. It grows to targetScale while fading in over 0.5–1 s, fades out over
 * 2.5–3 s, then destroys its own GameObject. targetScale must be set before startFirework is
 * called.
 */
using UnityEngine;
using System.Collections.Generic;

public class Firework : MonoBehaviour {
    private IAni _tween;
    public float targetScale;
    
    public virtual void Initialize() {
    }
    public virtual void Destroy() {
        if (_tween != null) {
            _tween.stop();
            _tween = null;
        }
    }

    void Awake() {
        Initialize();
    }
    void OnDestroy() {
        Destroy();
    }
    
    /// <summary>
    /// With an argument, this resolves to UnityEngine.Object.Destroy, which removes the object;
    /// OnDestroy then stops the tween.
    /// </summary>
    private void fireworkEndHandler() {
        Destroy (gameObject);
    }
    
    public void startFirework() {
        float showTime = Random.Range(0.5f, 1f);
        float fadeTime = Random.Range(2.5f, 3f);
        
        var tween1 = XTween.to(gameObject, new Dictionary<TD, float>(){{TD.scaleX, targetScale},{TD.scaleY, targetScale},{TD.alpha, 1f}}, showTime, Sine.easeOut);
        var tween2 = XTween.to(gameObject, new Dictionary<TD, float>(){{TD.alpha, 0}}, fadeTime, Sine.easeIn);

        _tween = XTween.serialTweens(new List<IAni>(){tween1, tween2});
        _tween.onComplete = new StateListener(fireworkEndHandler);
        _tween.play();
    }
}
