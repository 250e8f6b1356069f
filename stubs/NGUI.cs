// Stand-in for NGUI (the UI library): widgets that hold their values, a button whose click
// ("OnClick", the message NGUI's camera sends) runs its EventDelegates, and the few helpers the
// project calls. Nothing is drawn. The project's own copy of NGUI's AnimationOrTween.cs stays in src/.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public Pivot pivot = Pivot.Center;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public UIFont bitmapFont;
	public UIFont ambigiousFont;
}

public class UISprite : UIWidget
{
}

public class UIFont : MonoBehaviour
{
	public bool isDynamic;
}

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	Callback _callback;

	public EventDelegate( Callback callback )
	{
		_callback = callback;
	}

	// Instantiate keeps NGUI's serialized target and method: the same method on the target's copy.
	internal EventDelegate copy( Dictionary<Object, Object> map )
	{
		Object mapped;
		if ( !(_callback.Target is Object) || !map.TryGetValue( (Object)_callback.Target, out mapped ) )
			return this;
		return new EventDelegate( (Callback)System.Delegate.CreateDelegate( typeof( Callback ), mapped, _callback.Method ) );
	}

	public static void Execute( List<EventDelegate> list )
	{
		foreach ( EventDelegate d in list.ToArray() )
			d._callback();
	}
}

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	// A press reaches the button only while it and its collider, where it has one, are enabled.
	void OnClick()
	{
		Collider box = GetComponent<Collider>();
		if ( enabled && (box == null || box.enabled) )
			EventDelegate.Execute( onClick );
	}
}

public class UIPanel : MonoBehaviour
{
	public Vector2 clipOffset;
}

public class UIScrollView : MonoBehaviour
{
	public void InvalidateBounds()
	{
	}
}

public class UIGrid : MonoBehaviour
{
	// Lays the active children out in one column, 100 units apart.
	public void Reposition()
	{
		int row = 0;
		foreach ( Transform child in transform )
			if ( child.gameObject.activeSelf )
				child.localPosition = new Vector3( 0, -100 * row++, 0 );
	}
}

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
}

public class UIInput : MonoBehaviour
{
	public string value = string.Empty;
	public Color activeTextColor = Color.white;
}

public class TweenAlpha : MonoBehaviour
{
	float _from;
	float _to;
	float _duration;
	float _time;

	// Fades the object's widget to alpha over duration seconds.
	public static TweenAlpha Begin( GameObject go, float duration, float alpha )
	{
		TweenAlpha tween = go.GetComponent<TweenAlpha>() ?? go.AddComponent<TweenAlpha>();
		UIWidget widget = go.GetComponent<UIWidget>();
		tween._from = widget != null ? widget.alpha : 1f;
		tween._to = alpha;
		tween._duration = duration;
		tween._time = 0;
		tween.enabled = true;
		return tween;
	}

	void Update()
	{
		_time += Time.deltaTime;
		float factor = _duration <= 0 ? 1 : Mathf.Min( _time / _duration, 1f );
		UIWidget widget = GetComponent<UIWidget>();
		if ( widget != null )
			widget.alpha = _from + (_to - _from) * factor;
		if ( factor >= 1 )
			enabled = false;
	}
}

public static class NGUITools
{
	// Instantiates the prefab under parent with a reset local transform and the parent's layer.
	public static GameObject AddChild( GameObject parent, GameObject prefab )
	{
		GameObject go = (GameObject)Object.Instantiate( prefab );
		go.transform.SetParent( parent.transform, false );
		go.transform.localPosition = Vector3.zero;
		go.transform.localEulerAngles = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}
}
