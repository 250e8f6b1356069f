/*
 * Animates a water scene under a bridge. Initialization waits for the READY event if the scene
 * manager is not ready yet. It then hides the bubbles, collects two drop tweens and starts three
 * fish tweens that repeat `int.MaxValue` times. Two coroutines then run until the object is
 * destroyed. One releases a bubble every 1.5 s, cycling through `bubbleList`, and plays one of the
 * two drops. The other tilts the water's z angle from 0 up to 7.7 degrees and then snaps it back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Bridge : MonoBehaviour
{
    /// <summary>
    /// Working copy of the water's local rotation. Only its z component is advanced by the flow
    /// coroutine.
    /// </summary>
    Vector3 _angle;

    /// <summary>
    /// Index of the next bubble to release, cycling from 0 to `bubbleList.Count - 1`.
    /// </summary>
    int _bubbleIndex;
    
    List<TweenController> _dropList;
    
    List<IAni> _fishList = new List<IAni>();

    public GameObject water;
    public List<GameObject> bubbleList;
    public float flowSpeed = 2f;

    public virtual void Initialize()
    {
        // Removes itself from READY, so a deferred initialization runs once. When `Awake` calls it
        // directly, the removal finds nothing to remove.
        TEvent<GameEvent>.remove(GameEvent.READY, Initialize);
        setDefault();
        foreach (GameObject go in bubbleList)
        {
            SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
            Color color = sprite.color;
            color.a = 0f;
            sprite.color = color;
            // Bubbles are parked transparent at y -100, where the bubble coroutine later places
            // and releases them.
            go.transform.localPosition = new Vector3(0f, -100f, 0f);
        }
        _dropList = new List<TweenController>();
        _dropList.Add(transform.FindChild("surface_1").FindChild("drop_0").GetComponent<TweenController>());
        _dropList.Add(transform.FindChild("surface_1").FindChild("drop_1").GetComponent<TweenController>());

        _fishList = new List<IAni>();
        List<TweenController> fishTweenList = new List<TweenController>();
        fishTweenList.Add(transform.FindChild("surface_1").FindChild("fish_0").GetComponent<TweenController>());
        fishTweenList.Add(transform.FindChild("surface_1").FindChild("fish_1").GetComponent<TweenController>());
        fishTweenList.Add(transform.FindChild("surface_1").FindChild("fish_2").GetComponent<TweenController>());
        foreach (TweenController fish in fishTweenList)
        {
            IAni fishTween = fish.getTween("default")
                .repeat(int.MaxValue);
            fishTween.play();
            _fishList.Add(fishTween);
        }

        // The coroutines are started by name, so these strings must match the method names.
        StartCoroutine("coroutineBubble");
        StartCoroutine("coroutineFlow");
    }
    
    public virtual void Destroy()
    {
        TEvent<GameEvent>.remove(GameEvent.READY, Initialize);
        foreach (IAni tween in _fishList)
        {
            tween.stop();
        }
    }
    
    void Awake()
    {
        if (Scene2_InGameManager.ready)
        {
            Initialize();
        }
        else
        {
            TEvent<GameEvent>.add(GameEvent.READY, Initialize);
        }
    }

    void OnDestroy()
    {
        Destroy();
    }

    void setDefault()
    {
        water.transform.localPosition = Vector3.zero;
        water.transform.localEulerAngles = Vector3.zero;
        water.transform.localScale = Vector3.one;

        _angle = water.transform.localEulerAngles;
    }

    IEnumerator coroutineBubble()
    {
        while (true)
        {
            GameObject target = bubbleList[_bubbleIndex];
            // Spreads the bubbles horizontally by index: 0 goes to x -7, 1 to 0, and 2 to 7.
            target.transform.localPosition = new Vector3(_bubbleIndex * 7 - 7f, -100f, 0f);
            SpriteRenderer sprite = target.GetComponent<SpriteRenderer>();
            Color color = sprite.color;
            color.a = 1f;
            sprite.color = color;

            // Each bubble rises to y -32 and fades out over 2.5 s. Because a new bubble starts
            // every 1.5 s, consecutive bubbles overlap.
            XTween.to(target, new Dictionary<TD, float>(){
                {TD.y, -32f},
                {TD.alpha, 0f}
            }, 2.5f).play();
            // The modulo lets drops alternate independently of the bubble count. With two drops,
            // bubbles 0, 2, 4 play drop_0 and odd bubbles play drop_1.
            _dropList[_bubbleIndex % _dropList.Count].play("default");

            _bubbleIndex++;
            if (_bubbleIndex == bubbleList.Count)
            {
                _bubbleIndex = 0;
            }
            yield return new WaitForSeconds(1.5f);
        }
    }

    IEnumerator coroutineFlow()
    {
        while (true)
        {
            // Below 7.7 degrees the angle grows by `flowSpeed` degrees per second and is clamped
            // to 7.7. The frame after it reaches 7.7 it resets to 0. At the default speed of 2,
            // one cycle takes about 3.85 s.
            if (_angle.z < 7.7f)
            {
                _angle.z = _angle.z + flowSpeed * Time.deltaTime;
                if (_angle.z > 7.7f)
                {
                    _angle.z = 7.7f;
                }
            }
            else
            {
                _angle.z = 0f;
            }
            water.transform.localEulerAngles = _angle;
            // Yields for one frame, so the angle advances every frame and `Time.deltaTime` keeps
            // the speed independent of frame rate.
            yield return null;
        }
    }
}
