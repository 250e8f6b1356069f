/*
 * Shows and hides a star by fading the alpha of every SpriteRenderer under it, all in parallel,
 * over Scene2_InGameManager.dayChangeDuration. Each call first stops any fade still running, so a
 * hide cut short by show won't deactivate the object later.
 */
using UnityEngine;
using System.Collections.Generic;

// The stars of the night sky (Enviroment's starContainer): each star sprite fades in with the
// night sky and out with the morning, over the sky's change time.
public class Star : MonoBehaviour {
    private IAni _tween;
    
    public void show(bool useTween) {
        initializeTween();
        if (useTween) {
            // Alpha is zeroed first so the fade always starts from invisible, whatever state the
            // star was left in.
            setAlpha(0);
            _tween = fade(1);
            _tween.play();
        } else {
            setAlpha(1);
        }
    }
    
    public void hide() {
        initializeTween();
        _tween = fade(0);
        // Only hide deactivates the object, and only once its fade completes. show never
        // reactivates it.
        _tween.onComplete = new StateListener(hideEnd);
        _tween.play();
    }
    
    private void hideEnd() {
        _tween = null;
        gameObject.SetActive(false);
    }
    
    private IAni fade(float alpha) {
        List<IAni> tweens = new List<IAni>();
        foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>()) {
            tweens.Add(XTween.to(sprite.gameObject, new Dictionary<TD, float>(){{TD.alpha, alpha}}, Scene2_InGameManager.dayChangeDuration));
        }
        return XTween.parallelTweens(tweens);
    }
    
    private void setAlpha(float alpha) {
        foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>()) {
            Color color = sprite.color;
            color.a = alpha;
            sprite.color = color;
        }
    }
    
    private void initializeTween() {
        if (_tween != null) {
            _tween.stop();
            _tween = null;
        }
    }
}
