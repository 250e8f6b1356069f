/*
 * Animates one smoke puff. start shrinks it to scale 0.2, then moves it along a bezier toward
 * (185, 250) through the control point (25, 175). At the same time it grows to 0.4 and fades out
 * over the given time. On completion the stored handler receives this object's Smoke component,
 * and Destroy stops any running tween.
 */
using UnityEngine;
using System.Collections.Generic;

public class HomeSmoke : MonoBehaviour, ISmoke
{
 private IAni _tween;
 private Smoke _smoke;
 private Listener<Smoke> _endHandler;

 public virtual void Initialize()
 {
  transform.localEulerAngles = Vector3.zero;
  _smoke = GetComponent<Smoke>();
 }

 public virtual void Destroy()
 {
  if(_tween != null)
  {
   _tween.stop();
   _tween = null;
  }
 }

 public void start(Listener<Smoke> endHandler, float time)
 {
  _endHandler = endHandler;

  transform.localScale = new Vector3(0.2f, 0.2f);
  var dic0 = new Dictionary<TD, float> {{TD.x, 185}, {TD.y, 250}};
  var dic1 = new Dictionary<TD, List<float>>();
  dic1.Add(TD.x, new List<float> {25});
  dic1.Add(TD.y, new List<float> {175});
  var t1_0 = XTween.bezierTo(gameObject, dic0, dic1, time);
  var t1_1 = XTween.to(gameObject, new Dictionary<TD, float> {{TD.scaleX, 0.4f}, {TD.scaleY, 0.4f}, {TD.alpha, 0f}}, time);
  _tween = XTween.parallelTweens(new List<IAni> {t1_0, t1_1});
  _tween.onComplete = new StateListener(completeHandler);
  _tween.play();
 }

 private void completeHandler()
 {
  _endHandler(_smoke);
 }

 void Awake()
 {
  Initialize();
 }

 void OnDestroy()
 {
  Destroy();
 }
}
