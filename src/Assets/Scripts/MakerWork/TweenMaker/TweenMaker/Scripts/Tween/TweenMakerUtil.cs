/*
 * Moves TD-keyed float values between dictionaries and a GameObject's transform, NGUI UIWidget and
 * SpriteRenderer. DisplayObjectParameter copies the dictionary it is given, so later edits by the
 * caller don't reach a stored parameter. setValues gathers changes into local copies and assigns
 * each transform part and the colour at most once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// TD values of an object: a pose, a tween's start or end.
public class DisplayObjectParameter : IObjectParameter
{
	public Dictionary<TD, float> values;

	public static DisplayObjectParameter create(Dictionary<TD, float> values)
	{
		DisplayObjectParameter param = new DisplayObjectParameter();
		param.values = new Dictionary<TD, float>(values);
		return param;
	}
}

/*----------------------------------------------------
* TweenMakerUtil
* Reads and writes TD values: local position, rotation (raw angles) and scale, the size of an
* NGUI widget, and the colour of the widget or else of the SpriteRenderer.
*---------------------------------------------------*/
public class TweenMakerUtil
{
	public static void setDisplayParamToGameObject(DisplayObjectParameter param, GameObject go)
	{
		setValues(go, param.values);
	}

	// Angles read between -180 and 180.
	public static float getValue(GameObject go, TD key)
	{
		Transform t = go.transform;
		UIWidget widget = go.GetComponent<UIWidget>();
		Color color = getColor(go);
		switch(key)
		{
		case TD.x: return t.localPosition.x;
		case TD.y: return t.localPosition.y;
		case TD.z: return t.localPosition.z;
		case TD.scaleX: return t.localScale.x;
		case TD.scaleY: return t.localScale.y;
		case TD.scaleZ: return t.localScale.z;
		// Example: a stored euler angle of 270 comes back as -90 through DeltaAngle(0, 270).
		case TD.rotationX: return Mathf.DeltaAngle(0, t.localEulerAngles.x);
		case TD.rotationY: return Mathf.DeltaAngle(0, t.localEulerAngles.y);
		case TD.rotationZ: return Mathf.DeltaAngle(0, t.localEulerAngles.z);
		// Width and height read 0 on objects without a UIWidget, and setValues ignores them there.
		case TD.width: return widget != null ? widget.width : 0;
		case TD.height: return widget != null ? widget.height : 0;
		case TD.red: return color.r;
		case TD.green: return color.g;
		case TD.blue: return color.b;
		// Every remaining key, TD.alpha included, reads the alpha. With neither a widget nor a
		// sprite that is white's 1.
		default: return color.a;
		}
	}

	public static void setValues(GameObject go, Dictionary<TD, float> values)
	{
		Transform t = go.transform;
		UIWidget widget = go.GetComponent<UIWidget>();
		Vector3 position = t.localPosition;
		// Rotation starts from the current euler angles, so setting only rotationZ keeps the
		// stored x and y.
		Vector3 rotation = t.localEulerAngles;
		Vector3 scale = t.localScale;
		Color color = getColor(go);
		bool moved = false, turned = false, scaled = false, colored = false;

		foreach(KeyValuePair<TD, float> v in values)
		{
			switch(v.Key)
			{
			case TD.x: position.x = v.Value; moved = true; break;
			case TD.y: position.y = v.Value; moved = true; break;
			case TD.z: position.z = v.Value; moved = true; break;
			case TD.scaleX: scale.x = v.Value; scaled = true; break;
			case TD.scaleY: scale.y = v.Value; scaled = true; break;
			case TD.scaleZ: scale.z = v.Value; scaled = true; break;
			case TD.rotationX: rotation.x = v.Value; turned = true; break;
			case TD.rotationY: rotation.y = v.Value; turned = true; break;
			case TD.rotationZ: rotation.z = v.Value; turned = true; break;
			// Widget size is an int. Math.Round rounds halves to even, so 10.5 becomes 10 and 11.5
			// becomes 12.
			case TD.width: if(widget != null) widget.width = (int)Math.Round(v.Value); break;
			case TD.height: if(widget != null) widget.height = (int)Math.Round(v.Value); break;
			case TD.red: color.r = v.Value; colored = true; break;
			case TD.green: color.g = v.Value; colored = true; break;
			case TD.blue: color.b = v.Value; colored = true; break;
			case TD.alpha: color.a = v.Value; colored = true; break;
			}
		}

		// Only the touched parts are assigned, so a colour-only tween never rewrites the
		// transform.
		if(moved) t.localPosition = position;
		if(turned) t.localEulerAngles = rotation;
		if(scaled) t.localScale = scale;
		if(colored) setColor(go, color);
	}

	private static Color getColor(GameObject go)
	{
		UIWidget widget = go.GetComponent<UIWidget>();
		if(widget != null) return widget.color;
		SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
		// White is returned when the object has neither a widget nor a sprite, and setColor then
		// writes nowhere.
		return sprite != null ? sprite.color : Color.white;
	}

	private static void setColor(GameObject go, Color color)
	{
		UIWidget widget = go.GetComponent<UIWidget>();
		SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
		// A widget wins over a sprite, as in getColor, so reads and writes hit the same component.
		if(widget != null) widget.color = color;
		else if(sprite != null) sprite.color = color;
	}
}
