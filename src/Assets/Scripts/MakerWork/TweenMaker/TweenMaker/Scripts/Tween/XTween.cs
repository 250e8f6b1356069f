/*
 * Builds IAni tweens from GameObjects or from plain named values, and combines them. serialTweens
 * and parallelTweens work out each child's start offset and the group's length before handing them
 * to AniGroup. delay reuses AniGroup with one child plus padding, while reverse, repeat and scale
 * wrap a tween in another IAni. StateListener adapts a parameterless or two-argument callback to
 * IStateListener, with the arguments bound at construction.
 */
using System.Collections.Generic;
using UnityEngine;

public delegate void TimerListener(float time);
public delegate void TickerListener(float time);

public interface IObjectTween {}
public interface IAniObject {}
public interface IAniData {}
public interface IObjectParameter {}

/*----------------------------------------------------
* XTween
* Makes tweens. They move with the frame once played; the wrappers (serial, parallel, delay,
* reverse, repeat, scale) drive the tweens they hold, whose own listeners still fire.
*---------------------------------------------------*/
public static class XTween
{
	// From the current values to the given ones (or by them, relative).
	public static IAni to(GameObject target, Dictionary<TD, float> values, float time, IEasing easing = null, bool relative = false)
	{
		// create copies values, so later edits to the caller's dictionary don't change this tween.
		ObjectUpdater updater = new ObjectUpdater(target, DisplayObjectParameter.create(values), null);
		updater.isRelative = relative;
		return new ObjectTween(updater, time, easing);
	}

	// Values missing in one parameter go from or to the current value.
	public static IAni tween(GameObject target, DisplayObjectParameter to, DisplayObjectParameter from, float time, IEasing easing = null)
	{
		return new ObjectTween(new ObjectUpdater(target, to, from), time, easing);
	}

	public static IAni tween(Dictionary<string, float> to, Dictionary<string, float> from, Listener<Dictionary<string, float>> updater, float time, IEasing easing = null)
	{
		return new ValueTween(to, from, updater, time, easing);
	}

	public static IAni bezierTo(GameObject target, Dictionary<TD, float> to, Dictionary<TD, List<float>> controlPoints, float time, IEasing easing = null)
	{
		ObjectUpdater updater = new ObjectUpdater(target, DisplayObjectParameter.create(to), null);
		updater.controlPoints = controlPoints;
		return new ObjectTween(updater, time, easing);
	}

	public static IAni serialTweens(List<IAni> tweens)
	{
		// Each child starts where the previous ones end. Example: durations 1, 2 and 0.5 give
		// offsets 0, 1 and 3 and a total of 3.5.
		List<float> offsets = new List<float>();
		float time = 0;
		foreach(IAni ani in tweens)
		{
			offsets.Add(time);
			time += ani.duration;
		}
		return new AniGroup(tweens, offsets, time);
	}

	public static IAni parallelTweens(List<IAni> tweens)
	{
		List<float> offsets = new List<float>();
		// Every child starts at 0 and the group lasts as long as its longest child. Durations 1, 2
		// and 0.5 give 2, and an empty list gives 0.
		float time = 0;
		foreach(IAni ani in tweens)
		{
			offsets.Add(0);
			time = Mathf.Max(time, ani.duration);
		}
		return new AniGroup(tweens, offsets, time);
	}

	public static IAni delay(this IAni ani, float front, float after = 0)
	{
		// Example: a 1-second tween with front 0.5 and after 0.25 starts at 0.5 in a group 1.75
		// long.
		return new AniGroup(new List<IAni>{ ani }, new List<float>{ front }, front + ani.duration + after);
	}

	// Plays backwards; reversePosition starts it where the tween stands.
	public static IAni reverse(this IAni ani, bool reversePosition)
	{
		return new ReverseAni(ani, reversePosition);
	}

	public static IAni repeat(this IAni ani, int count)
	{
		return new RepeatAni(ani, count);
	}

	// Multiplies the duration.
	public static IAni scale(this IAni ani, float scale)
	{
		return new ScaleAni(ani, scale);
	}
}

public class StateListener : IStateListener
{
	private Listener _listener;

	public StateListener(Listener listener)
	{
		_listener = listener;
	}

	public void call()
	{
		_listener();
	}

	public static implicit operator Listener(StateListener listener)
	{
		// A null StateListener converts to a null Listener instead of throwing when its call
		// method is bound.
		return listener != null ? listener.call : (Listener)null;
	}
}

public class StateListener<T0, T1> : IStateListener
{
	private Listener<T0, T1> _listener;
	private T0 _arg0;
	private T1 _arg1;

	/// <summary>
	/// The arguments are captured once here, and every call passes these same values.
	/// </summary>
	public StateListener(Listener<T0, T1> listener, T0 arg0, T1 arg1)
	{
		_listener = listener;
		_arg0 = arg0;
		_arg1 = arg1;
	}

	public void call()
	{
		_listener(_arg0, _arg1);
	}
}
