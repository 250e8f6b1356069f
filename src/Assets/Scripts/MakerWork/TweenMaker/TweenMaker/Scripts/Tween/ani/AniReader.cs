/*
 * Parses the tween XML of the current scene into TweenTarget objects and turns a target's named
 * state into a playable IAni. AniReader.of creates the single reader and loads it on first use.
 * update replaces every target, so it must run again to pick up another scene's data. TweenTarget
 * reads each <state> into blocks of AniData steps plus a default pose, and getTween builds new
 * tweens from these for the given GameObject on every call.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

/*----------------------------------------------------
* AniReader
* The tween data of the current scene (XmlData.tweenData), by target name.
*---------------------------------------------------*/
public class AniReader
{
	private static AniReader _instance;

	private Dictionary<string, TweenTarget> _targets = new Dictionary<string, TweenTarget>();

	public static AniReader of
	{
		get
		{
			if(_instance == null)
			{
				_instance = new AniReader();
				_instance.update();
			}
			return _instance;
		}
	}

	public void update()
	{
		_targets.Clear();
		XmlDocument doc = XmlData.tweenData(SystemUtil.currentScene);
		// With no tween data for the scene the reader stays empty, so lookups return null and
		// state queries return no names.
		if(doc == null) return;
		foreach(XmlElement element in doc.DocumentElement.SelectNodes("target"))
		{
			TweenTarget target = new TweenTarget(element);
			// A later <target> with the same name replaces the earlier one.
			_targets[target.name] = target;
		}
	}

	public TweenTarget getTweenTarget(string name)
	{
		TweenTarget target;
		// TryGetValue leaves target null for an unknown name, so callers get null rather than an
		// exception.
		_targets.TryGetValue(name, out target);
		return target;
	}

	public List<string> getTargetsByStateName(string state)
	{
		List<string> names = new List<string>();
		foreach(TweenTarget target in _targets.Values)
		{
			if(target.hasState(state)) names.Add(target.name);
		}
		return names;
	}
}

/*----------------------------------------------------
* TweenTarget
* One <target>: per state, <parallel> blocks of <tween> steps and the <default> pose. In a block
* the To steps run one after another and Delay, Repeat and Scale wrap the steps before them;
* the blocks run together. relative='true': the end values add to the start.
*---------------------------------------------------*/
public class TweenTarget
{
	private static readonly Dictionary<string, TD> _keys = new Dictionary<string, TD>
	{
		{ "position x", TD.x }, { "position y", TD.y }, { "position z", TD.z },
		{ "rotation x", TD.rotationX }, { "rotation y", TD.rotationY }, { "rotation z", TD.rotationZ },
		{ "scale x", TD.scaleX }, { "scale y", TD.scaleY }, { "scale z", TD.scaleZ },
		{ "color r", TD.red }, { "color g", TD.green }, { "color b", TD.blue }, { "color a", TD.alpha },
	};

	public readonly string name;

	private bool _relative;
	private Dictionary<string, List<List<AniData>>> _states = new Dictionary<string, List<List<AniData>>>();
	private Dictionary<string, DisplayObjectParameter> _defaults = new Dictionary<string, DisplayObjectParameter>();

	public TweenTarget(XmlElement element)
	{
		name = element.GetAttribute("name");
		// Only the exact text "true" turns relative on, and it then applies to every To step in
		// every state of this target.
		_relative = element.GetAttribute("relative") == "true";

		foreach(XmlElement state in element.SelectNodes("state"))
		{
			List<List<AniData>> blocks = new List<List<AniData>>();
			foreach(XmlElement parallel in state.SelectNodes("parallel"))
			{
				List<AniData> block = new List<AniData>();
				foreach(XmlElement tween in parallel.SelectNodes("tween")) block.Add(read(tween));
				blocks.Add(block);
			}
			// A repeated state name replaces the earlier blocks and default.
			_states[state.GetAttribute("name")] = blocks;
			// state["default"] is the first <default> child or null, and null gives an empty pose.
			_defaults[state.GetAttribute("name")] = parameter(state["default"]);
		}
	}

	public bool hasState(string state)
	{
		return _states.ContainsKey(state);
	}

	public DisplayObjectParameter getDefault(string state)
	{
		// The indexer throws KeyNotFoundException for a state this target doesn't have. hasState
		// can be checked first.
		return _defaults[state];
	}

	// A new tween of the state on target.
	public IAni getTween(string state, GameObject target)
	{
		List<IAni> blocks = new List<IAni>();
		foreach(List<AniData> block in _states[state])
		{
			List<IAni> chain = new List<IAni>();
			foreach(AniData data in block)
			{
				switch(data.type)
				{
				case "To":
					AniDataTo to = (AniDataTo)data;
					ObjectTween tween = (ObjectTween)XTween.tween(target, to.end, to.start, to.duration, TweenType.getEasing(to.ease, to.inOut, to.power, to.period));
					// The cast holds because the GameObject overload of XTween.tween returns an
					// ObjectTween. Its updater gets this target's name and the target-wide
					// relative flag.
					tween.updater.targetName = name;
					tween.updater.isRelative = _relative;
					chain.Add(tween);
					break;
				case "Delay":
					// Example: the steps To A, To B, Delay(0.5, 0) leave chain as one tween, A
					// then B, started after 0.5. A following To C then runs after that whole
					// group.
					chain = new List<IAni>{ XTween.delay(one(chain, true), data.delayFront, data.delayAfter) };
					break;
				case "Repeat":
					chain = new List<IAni>{ XTween.repeat(one(chain, true), data.repeat) };
					break;
				case "Scale":
					chain = new List<IAni>{ XTween.scale(one(chain, true), data.scale) };
					break;
				}
			}
			blocks.Add(one(chain, true));
		}
		// Blocks run in parallel, and a state with a single block returns that block's tween
		// directly. A state with no blocks gives a parallel group of nothing, 0 seconds long.
		return one(blocks, false);
	}

	// A single tween stands alone; more run one after another or together.
	private static IAni one(List<IAni> tweens, bool serial)
	{
		// A count of 1 skips the extra group. Zero or several tweens go to serialTweens or
		// parallelTweens.
		if(tweens.Count == 1) return tweens[0];
		return serial ? XTween.serialTweens(tweens) : XTween.parallelTweens(tweens);
	}

	private static AniData read(XmlElement tween)
	{
		XmlElement param = tween["param"];
		AniData data;
		// Only type "To" reads duration, ease and poses. Every other type reads all four wrapper
		// numbers, with absent ones as 0.
		if(tween.GetAttribute("type") == "To")
		{
			AniDataTo to = new AniDataTo();
			to.duration = number(param, "duration");
			to.ease = param.GetAttribute("ease");
			to.inOut = param.GetAttribute("inOut");
			to.power = number(param, "power");
			to.period = number(param, "period");
			to.start = parameter(tween["start"]);
			to.end = parameter(tween["end"]);
			data = to;
		}
		else
		{
			data = new AniData();
			data.delayFront = number(param, "front");
			data.delayAfter = number(param, "after");
			// The cast cuts repeat toward zero, so 2.9 becomes 2.
			data.repeat = (int)number(param, "repeat");
			data.scale = number(param, "scale");
		}
		data.type = tween.GetAttribute("type");
		return data;
	}

	private static DisplayObjectParameter parameter(XmlElement element)
	{
		Dictionary<TD, float> values = new Dictionary<TD, float>();
		if(element != null)
		{
			foreach(XmlElement part in element.SelectNodes("*"))
			{
				// Each attribute of each child element becomes one key, written as element name,
				// space, attribute name. For example, <position x="5" y="2"/> sets TD.x to 5 and
				// TD.y to 2. A pair missing from _keys throws KeyNotFoundException.
				foreach(XmlAttribute attribute in part.Attributes) values[_keys[part.Name + " " + attribute.Name]] = number(part, attribute.Name);
			}
		}
		return DisplayObjectParameter.create(values);
	}

	private static float number(XmlElement element, string attribute)
	{
		string value = element.GetAttribute(attribute);
		// A missing or empty attribute reads 0. InvariantCulture makes "1.5" parse the same under
		// any device locale, and non-numeric text throws FormatException.
		return value == "" ? 0 : float.Parse(value, CultureInfo.InvariantCulture);
	}
}
