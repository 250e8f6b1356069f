/*
 * Declares the contracts of a tweening system. IAni is the public playback surface: play, stop,
 * pause, seek by position, clone and lifecycle listeners. IIAni adds a ticker-driven update(time)
 * step, and IAniGroup keeps IIAni members reachable by index. The two object-tween variants pair a
 * time and an IEasing curve with a property writer: IIAniObject uses IUpdating, keyed by the TD
 * enum, and IIObjectTween uses IUpdater, keyed by property-name strings.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Property keys for IUpdating. Values run 0 to 14 in declaration order, with red=11, blue=12 and
/// green=13, so code that stores these as ints must not reorder the members.
/// </summary>
public enum TD
{
	x,
	y,
	z,
	scaleX,
	scaleY,
	scaleZ,
	rotationX,
	rotationY,
	rotationZ,
	width,
	height,
	red,
	blue,
	green,
	alpha,
}

public interface IStateListener
{
	void call();
}

public interface IEasing
{
	/// <summary>
	/// Parameters follow the common easing convention: elapsed time t, start value b, total change
	/// c and duration d. A linear curve would give b + c*t/d, so t=0.5, b=10, c=20, d=1 gives 20.
	/// </summary>
	float calculate(float t, float b, float c, float d);
}

public interface IAni
{
	float duration { get; }
	float position { get; }
	bool isPlaying { get; }
	bool stopOnComplete { get; set; }
	IStateListener onPlay { get; set; }
	IStateListener onStop { get; set; }
	IStateListener onUpdate { get; set; }
	IStateListener onComplete { get; set; }
	Dictionary<string, GameObject> findDic { get; set; }
	void play();
	void stop();
	void togglePause();
	void gotoAndPlay(float position);
	void gotoAndStop(float position);
	IAni clone();
}

public interface IAniGroup : IAni
{
	bool contains(IAni tween);
	IAni getTweenAt(int index);
	int getTweenIndex(IAni tween);
	List<IIAni> tweens { get; }
}

public interface IIAni : IAni
{
	ITimer ticker { get; }
	void startPlay();
	void startStop();
	void update(float time);
}

public interface IIAniObject : IAni, IAniObject, IIAni
{
	float time { get; set; }
	IEasing easing { get; set; }
	IUpdating updater { get; set; }
}

public interface IIObjectTween : IAni, IIAni, IObjectTween
{
	float time { get; set; }
	IEasing easing { get; set; }
	IUpdater updater { get; set; }
}

public interface IUpdater
{
	bool isRelative { get; set; }
	string targetName { get; set; }
	GameObject target { get; set; }
	DisplayObjectParameter source { set; }
	DisplayObjectParameter destination { set; }
	void setSourceValue(string propertyName, float value, bool isRelative = false);
	void setDestinationValue(string propertyName, float value, bool isRelative = false);
	object getObject(string propertyName);
	void setObject(string propertyName, object value);
	void update(float factor);
	IUpdater clone();
}

public interface IUpdating
{
	bool relative { get; set; }
	string targetName { get; set; }
	GameObject target { get; set; }
	IObjectParameter start { set; }
	IObjectParameter finish { set; }
	IUpdating clone();
	void updating(float factor);
	object getValue(TD propertyName);
	void setValue(TD propertyName, object value);
	void putStartValue(TD propertyName, float value, bool isRelative = false);
	void putFinishValue(TD propertyName, float value, bool isRelative = false);
}

public interface ITicker
{
	float time { get; set; }
	void addTickerListener(TickerListener listener);
	void removeTickerListener(TickerListener listener);
	void start();
	void stop();
}

public interface ITimer
{
	float time { get; set; }
	void start();
	void stop();
	void addTimer(TimerListener listener);
	void removeTimer(TimerListener listener);
}
