/*
 * Tweens built as a tree on one clock. AniBase keeps a position and a playing flag. While playing,
 * its tick is registered with AniTicker, which adds each frame's delta and calls update, which
 * runs the subclass's internalUpdate and then the listeners. ObjectTween and ValueTween are the
 * leaves: one writes TD values to an object through ObjectUpdater, the other hands values to a
 * listener. AniGroup, ReverseAni, RepeatAni and ScaleAni keep children in _tweens and move them by
 * calling their update with a mapped time, not through the ticker, while reset and findDic pass
 * down the tree.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/*----------------------------------------------------
* AniBase
* What every tween shares. A played tween advances with the frame ticker; a wrapper moves the
* tweens it holds with update(time). Playing from the start resets the tweens held, so they
* read the current values again when they begin.
*---------------------------------------------------*/
public abstract class AniBase : IAni
{
	/// <summary>
	/// Times within this of the end snap to the end, so frame deltas that add up to a hair short of
	/// it still complete and stop the tween.
	/// </summary>
	private const float EPSILON = 0.0001f;

	protected float _duration;
	protected float _position;
	protected bool _isPlaying;
	/// <summary>
	/// Set by reset and cleared by the next update, it lets that update fire onComplete even when
	/// the last position already equals the duration; without it a zero-length tween would never
	/// complete.
	/// </summary>
	private bool _restarted;
	protected List<AniBase> _tweens = new List<AniBase>();

	/// <summary>
	/// When false, a tween that reaches its end stays on the ticker and is updated at its duration
	/// every frame without completing again.
	/// </summary>
	private bool _stopOnComplete = true;
	private Dictionary<string, GameObject> _findDic;

	public float duration
	{
		get { return _duration; }
	}

	public float position
	{
		get { return _position; }
	}

	public bool isPlaying
	{
		get { return _isPlaying; }
	}

	public bool stopOnComplete
	{
		get { return _stopOnComplete; }
		set { _stopOnComplete = value; }
	}

	public IStateListener onPlay { get; set; }
	public IStateListener onStop { get; set; }
	public IStateListener onUpdate { get; set; }
	public IStateListener onComplete { get; set; }

	// Name -> object: the tweens held move the object named like their target instead.
	public Dictionary<string, GameObject> findDic
	{
		get { return _findDic; }
		set
		{
			_findDic = value;
			retarget(value);
			// Each child retargets and then passes the map on to its own children, so a whole tree
			// of groups moves onto the objects found.
			foreach(AniBase ani in _tweens) ani.findDic = value;
		}
	}

	public void play()
	{
		if(_isPlaying) return;
		// A tween paused midway resumes where it was; only at either end does it start over, which
		// also makes its ObjectUpdaters read their start values again.
		if(_position <= 0 || _position >= _duration) reset();
		startPlay();
		// Puts the pose of the current position at once instead of waiting for the first tick.
		update(_position);
	}

	public void stop()
	{
		if(!_isPlaying) return;
		// onStop fires only here; advance stops a finished tween with startStop directly, so
		// reaching the end fires onComplete but not onStop.
		startStop();
		if(onStop != null) onStop.call();
	}

	public void togglePause()
	{
		if(_isPlaying) stop();
		else play();
	}

	public void gotoAndPlay(float position)
	{
		if(position <= 0) reset();
		startPlay();
		// Going through advance, a position at or past the end stops the tween again at once when
		// stopOnComplete is set.
		advance(position);
	}

	public void gotoAndStop(float position)
	{
		stop();
		if(position <= 0) reset();
		// The clamp makes gotoAndStop(duration) put the end pose, which TweenController.setEnd
		// uses.
		update(Math.Max(0, Math.Min(position, _duration)));
	}

	private void startPlay()
	{
		if(_isPlaying) return;
		_isPlaying = true;
		AniTicker.of.addTimer(tick);
		if(onPlay != null) onPlay.call();
	}

	private void startStop()
	{
		if(!_isPlaying) return;
		_isPlaying = false;
		AniTicker.of.removeTimer(tick);
	}

	// Moves to a time of this tween; completes when it reaches the end.
	public void update(float time)
	{
		if(time > _duration - EPSILON) time = _duration;
		float last = _position;
		bool restarted = _restarted;
		_restarted = false;
		_position = time;
		internalUpdate(last, time);
		if(onUpdate != null) onUpdate.call();
		// With duration 1 and positions 0.9 then 1.2, time snaps to 1 and 0.9 < 1, so onComplete
		// fires; the next update, from 1 to 1, does not fire it again.
		if((last < _duration || restarted) && time >= _duration && onComplete != null) onComplete.call();
	}

	public abstract IAni clone();

	protected abstract void internalUpdate(float last, float time);

	protected virtual void retarget(Dictionary<string, GameObject> findDic)
	{
	}

	protected virtual void reset()
	{
		_position = 0;
		_restarted = true;
		foreach(AniBase ani in _tweens) ani.reset();
	}

	protected IAni copy(AniBase ani)
	{
		// The clone shares these listener objects; its position and playing state start fresh.
		ani.stopOnComplete = _stopOnComplete;
		ani.onPlay = onPlay;
		ani.onStop = onStop;
		ani.onUpdate = onUpdate;
		ani.onComplete = onComplete;
		return ani;
	}

	protected float factor(IEasing easing, float time)
	{
		// Both ends come out exactly 0 and 1 whatever the easing, and a zero duration never
		// reaches the easing.
		if(time >= _duration) return 1;
		if(time <= 0) return 0;
		return (easing != null ? easing : Linear.linear).calculate(time, 0, 1, _duration);
	}

	private void tick(float delta)
	{
		if(_isPlaying) advance(_position + delta);
	}

	private void advance(float time)
	{
		// Stopping before the update leaves isPlaying false while onComplete runs, so a listener
		// can call play and the tween starts over from 0.
		if(time > _duration - EPSILON && _stopOnComplete) startStop();
		update(time);
	}
}

/*----------------------------------------------------
* ObjectTween
* Moves the TD values of one object.
*---------------------------------------------------*/
public class ObjectTween : AniBase
{
	private ObjectUpdater _updater;
	private IEasing _easing;

	public ObjectTween(ObjectUpdater updater, float time, IEasing easing)
	{
		_updater = updater;
		_duration = time;
		_easing = easing;
	}

	public ObjectUpdater updater
	{
		get { return _updater; }
	}

	public override IAni clone()
	{
		return copy(new ObjectTween(_updater.clone(), _duration, _easing));
	}

	protected override void internalUpdate(float last, float time)
	{
		_updater.update(factor(_easing, time));
	}

	protected override void retarget(Dictionary<string, GameObject> findDic)
	{
		GameObject go;
		// The target changes only when the map holds an object under the name the target had when
		// the updater was made.
		if(findDic != null && _updater.targetName != null && findDic.TryGetValue(_updater.targetName, out go))
		{
			_updater.target = go;
		}
	}

	protected override void reset()
	{
		base.reset();
		// Dropping the resolved values makes the next update read the object's current values
		// again.
		_updater.reset();
	}
}

/*----------------------------------------------------
* ObjectUpdater
* Writes the values of a factor between source and destination. A value given at one end only
* goes from or to the value the object has when the tween begins; relative destinations are
* added to the start.
*---------------------------------------------------*/
public class ObjectUpdater
{
	public Dictionary<TD, List<float>> controlPoints;

	private Dictionary<TD, float> _source = new Dictionary<TD, float>();
	private Dictionary<TD, float> _destination = new Dictionary<TD, float>();
	private Dictionary<TD, float> _from;
	private Dictionary<TD, float> _to;

	public ObjectUpdater(GameObject target, DisplayObjectParameter to, DisplayObjectParameter from)
	{
		this.target = target;
		targetName = target != null ? target.name : null;
		if(to != null) destination = to;
		if(from != null) source = from;
	}

	public bool isRelative { get; set; }
	public string targetName { get; set; }
	public GameObject target { get; set; }

	public DisplayObjectParameter source
	{
		set { _source = new Dictionary<TD, float>(value.values); }
	}

	public DisplayObjectParameter destination
	{
		set { _destination = new Dictionary<TD, float>(value.values); }
	}

	public void update(float factor)
	{
		GameObject go = target;
		// Without a target nothing is written or resolved.
		if(go == null) return;
		if(_from == null) resolve(go);

		Dictionary<TD, float> values = new Dictionary<TD, float>();
		List<float> points;
		foreach(KeyValuePair<TD, float> to in _to)
		{
			float from = _from[to.Key];
			if(controlPoints != null && controlPoints.TryGetValue(to.Key, out points))
			{
				values[to.Key] = bezier(from, points, to.Value, factor);
			}
			else
			{
				values[to.Key] = lerp(from, to.Value, factor);
			}
		}
		TweenMakerUtil.setValues(go, values);
	}

	public void reset()
	{
		_from = null;
	}

	public ObjectUpdater clone()
	{
		ObjectUpdater updater = new ObjectUpdater(target, null, null);
		updater.targetName = targetName;
		updater.isRelative = isRelative;
		// The control point lists are shared, the ends copied; resolved values are not carried, so
		// the clone reads its start when it first updates.
		updater.controlPoints = controlPoints;
		updater._source = new Dictionary<TD, float>(_source);
		updater._destination = new Dictionary<TD, float>(_destination);
		return updater;
	}

	private void resolve(GameObject go)
	{
		// Example: destination {y: 100}, relative, object at y 20: from 20, to 120, and factor 0.5
		// writes 70.
		_from = new Dictionary<TD, float>(_source);
		_to = new Dictionary<TD, float>();
		foreach(KeyValuePair<TD, float> to in _destination)
		{
			if(!_from.ContainsKey(to.Key)) _from[to.Key] = TweenMakerUtil.getValue(go, to.Key);
			_to[to.Key] = isRelative ? _from[to.Key] + to.Value : to.Value;
		}
		// A key given only as a source ends at the value the object has now, so the tween runs
		// from that source to the current pose.
		foreach(TD key in _source.Keys)
		{
			if(!_to.ContainsKey(key)) _to[key] = TweenMakerUtil.getValue(go, key);
		}
	}

	// Exact at both ends.
	public static float lerp(float from, float to, float factor)
	{
		return from * (1 - factor) + to * factor;
	}

	private static float bezier(float from, List<float> controlPoints, float to, float factor)
	{
		List<float> p = new List<float>();
		p.Add(from);
		p.AddRange(controlPoints);
		p.Add(to);
		for(int n = p.Count - 1; n > 0; n--)
		{
			// Repeated lerps of neighbours; from 0, points [10], to 0 at factor 0.5 give [5, 5],
			// then [5]: the curve passes halfway to the control point, not through it.
			for(int i = 0; i < n; i++) p[i] = lerp(p[i], p[i + 1], factor);
		}
		return p[0];
	}
}

/*----------------------------------------------------
* ValueTween
* Hands the values between from and to to a listener.
*---------------------------------------------------*/
public class ValueTween : AniBase
{
	private Dictionary<string, float> _to;
	private Dictionary<string, float> _from;
	private Listener<Dictionary<string, float>> _updater;
	private IEasing _easing;

	public ValueTween(Dictionary<string, float> to, Dictionary<string, float> from, Listener<Dictionary<string, float>> updater, float time, IEasing easing)
	{
		_to = to;
		_from = from;
		_updater = updater;
		_duration = time;
		_easing = easing;
	}

	public override IAni clone()
	{
		return copy(new ValueTween(_to, _from, _updater, _duration, _easing));
	}

	protected override void internalUpdate(float last, float time)
	{
		float f = factor(_easing, time);
		Dictionary<string, float> values = new Dictionary<string, float>();
		foreach(KeyValuePair<string, float> to in _to)
		{
			float from;
			// A key missing from from starts at 0.
			_from.TryGetValue(to.Key, out from);
			values[to.Key] = ObjectUpdater.lerp(from, to.Value, f);
		}
		// The listener gets a new dictionary each update, holding every key of to.
		_updater(values);
	}
}

/*----------------------------------------------------
* AniGroup
* Serial, parallel and delay: tweens that begin at their offsets. The ones met between the
* last time and this one move, in the order of time.
*---------------------------------------------------*/
public class AniGroup : AniBase
{
	private List<float> _offsets;

	public AniGroup(List<IAni> tweens, List<float> offsets, float duration)
	{
		// Each tween must be an AniBase or the cast throws; offsets pair with tweens by index.
		foreach(IAni ani in tweens) _tweens.Add((AniBase)ani);
		_offsets = offsets;
		_duration = duration;
	}

	public override IAni clone()
	{
		List<IAni> tweens = new List<IAni>();
		foreach(AniBase ani in _tweens) tweens.Add(ani.clone());
		return copy(new AniGroup(tweens, new List<float>(_offsets), _duration));
	}

	protected override void internalUpdate(float last, float time)
	{
		float low = Math.Min(last, time);
		float high = Math.Max(last, time);
		int count = _tweens.Count;
		for(int n = 0; n < count; n++)
		{
			// Moving backward visits children last to first, so where several write one value, the
			// one latest in the direction of travel writes last.
			int i = time >= last ? n : count - 1 - n;
			AniBase ani = _tweens[i];
			// A child whose span overlaps the passed interval is updated even if skipped over in
			// one frame: at offset 0.5 with duration 0.5, a jump from 0.1 to 2 updates it to 0.5,
			// so it ends posed and completes.
			if(_offsets[i] <= high && _offsets[i] + ani.duration >= low)
			{
				ani.update(Math.Max(0, Math.Min(time - _offsets[i], ani.duration)));
			}
		}
	}
}

public class ReverseAni : AniBase
{
	public ReverseAni(IAni ani, bool reversePosition)
	{
		_tweens.Add((AniBase)ani);
		_duration = ani.duration;
		// Starting at the mirror of the child's position lets playing continue backward from the
		// child's current pose.
		if(reversePosition) _position = ani.duration - ani.position;
	}

	public override IAni clone()
	{
		return copy(new ReverseAni(_tweens[0].clone(), false));
	}

	protected override void internalUpdate(float last, float time)
	{
		_tweens[0].update(_duration - time);
	}
}

// Each round ends the tween and begins it again.
public class RepeatAni : AniBase
{
	private int _count;

	public RepeatAni(IAni ani, int count)
	{
		_tweens.Add((AniBase)ani);
		_count = count;
		_duration = ani.duration * count;
	}

	public override IAni clone()
	{
		return copy(new RepeatAni(_tweens[0].clone(), _count));
	}

	protected override void internalUpdate(float last, float time)
	{
		AniBase ani = _tweens[0];
		int lastRound = round(last);
		int thisRound = round(time);
		if(thisRound > lastRound)
		{
			// Child of 1 second, count 3, from 0.9 to 1.2: round 0 to 1, so the child goes to 1
			// and completes, then to 0, then to 0.2; a jump over several rounds still wraps only
			// once.
			ani.update(ani.duration);
			ani.update(0);
		}
		else if(thisRound < lastRound)
		{
			ani.update(0);
			ani.update(ani.duration);
		}
		ani.update(time >= _duration ? ani.duration : time - thisRound * ani.duration);
	}

	private int round(float time)
	{
		float d = _tweens[0].duration;
		// Capped at the last round so the end time belongs to it; a zero-length child stays in
		// round 0.
		return d > 0 ? Math.Min((int)(time / d), _count - 1) : 0;
	}
}

public class ScaleAni : AniBase
{
	private float _scale;

	public ScaleAni(IAni ani, float scale)
	{
		_tweens.Add((AniBase)ani);
		_scale = scale;
		_duration = ani.duration * scale;
	}

	public override IAni clone()
	{
		return copy(new ScaleAni(_tweens[0].clone(), _scale));
	}

	protected override void internalUpdate(float last, float time)
	{
		// With scale 2 the group lasts twice as long and time 1 puts the child at 0.5;
		// TweenController passes 1/speed as the scale.
		_tweens[0].update(time / _scale);
	}
}
