/*
 * Builds the cart's idle animation. The body's "ballooncart_idle" tween starts after a random 0–2
 * s delay and runs in parallel with balloons 1 through 16. Each balloon gets a copy of balloon1's
 * idle tween, randomly reversed half the time, with a random delay of 0–4 s.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ballooncart : Building
{
  protected override void aniInitIdle()
  {
    Transform body = transform.FindChild("Body").FindChild("ballooncart_body");
    IAni tween = body.GetComponent<TweenController>().getTween("ballooncart_idle").delay(Random.Range(0f, 2f));

    int num = 17;
    body = body.FindChild("ballooncart_cont");
    List<IAni> list = new List<IAni>();
    // The loop starts at 1 and stops before `num`, so 16 balloons are animated; `num` itself is
    // never used as an index.
    for (int i = 1; i < num; i++)
    {
      GameObject go = body.FindChild("ballooncart_balloon" + i).gameObject;
      IAni balloonTween = AniManager.of.targetApplyOther(go, "ballooncart_balloon1", "ballooncart_idle");
      bool isReverse = Random.Range(0, 2) == 0;
      if (isReverse)
      {
        balloonTween = balloonTween.reverse(true);
      }
      list.Add(balloonTween.delay(Random.Range(0f, 4f)));
    }
    IAni balloonsTween = XTween.parallelTweens(list);

    _tweenIdle = XTween.parallelTweens(new List<IAni>(){tween, balloonsTween});
  }
}
