/*
 * Builds the flower shop's idle animation. It applies the idle animation to the three sign objects
 * with "flower_sign2" as the shared color name and to the flower itself, then groups all four
 * tweens into one parallel tween stored in _tweenIdle.
 */
using UnityEngine;
using System.Collections.Generic;

public class Flower : Building
{
 protected override void aniInitIdle()
 {
  var s1 = transform.FindChild("Body").FindChild("Flower_container").FindChild("flower_sign1").gameObject;
  var s2 = transform.FindChild("Body").FindChild("Flower_container").FindChild("flower_sign2").gameObject;
  var s3 = transform.FindChild("Body").FindChild("Flower_container").FindChild("flower_sign3").gameObject;
  var colorName = "flower_sign2";
  var t1 = AniManager.of.targetApplyOther(s1, colorName, aniIdle);
  var t2 = AniManager.of.targetApplyOther(s2, colorName, aniIdle);
  var t3 = AniManager.of.targetApplyOther(s3, colorName, aniIdle);
  var t4 = AniManager.of.targetApply(transform.FindChild("Body").FindChild("Flower_container").FindChild("flower_flower1").gameObject, aniIdle);
  _tweenIdle = XTween.parallelTweens(new List<IAni>() { t1, t2, t3, t4 });
 }
}
