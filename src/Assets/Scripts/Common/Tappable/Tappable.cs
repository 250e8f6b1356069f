using UnityEngine;
using System.Collections.Generic;

// Base of what the player can tap in the village: buildings, the bird, the air balloon.
// Scene2_InGameManager calls tapBegin on whatever the touch hits, and tapEnd on a building when
// the touch ends on it. By default both squash the body (aniScale).
public class Tappable : MonoBehaviour {

	// false: a tap on this object does not walk the player to it.
	public bool moveEnable = true;

	// What aniScale squashes: the child "Body" of a building, else the object itself.
	protected Transform _body;

	// The squash played by aniScale; a subclass may set its own.
	protected IAni _tweenScale;

	public virtual void Initialize() {
		if (_body == null) {
			// This looks for a direct child named "Body".
			_body = transform.FindChild("Body");
			if (_body == null) {
				_body = transform;
			}
		}
	}

	/// <summary>
	/// Stops the squash so the ticker no longer moves this body once it is destroyed.
	/// </summary>
	public virtual void Destroy() {
		if (_tweenScale != null) {
			_tweenScale.stop();
			_tweenScale = null;
		}
	}

	void Awake() {
		Initialize();
	}

	void OnDestroy() {
		Destroy();
	}

	public virtual void tapBegin() {
		aniScale();
	}

	public virtual void tapEnd() {
		aniScale();
	}

	// Stretches the body up, then lets it spring back to its height.
	protected void aniScale() {
		// The tween is built once, at the first tap, from the height at that time. With y = 1 the
		// body stretches to 1.1 in 0.15 s and springs back to 1 in 1.2 s.
		if (_tweenScale == null) {
			GameObject body = _body.gameObject;
			float y = _body.localScale.y;
			var stretch = XTween.to(body, new Dictionary<TD, float>(){{TD.scaleY, y * 1.1f}}, 0.15f, Quint.easeOut);
			var back = XTween.to(body, new Dictionary<TD, float>(){{TD.scaleY, y}}, 1.2f, Elastic.easeOutWith(1.4f, 0.2f));
			_tweenScale = XTween.serialTweens(new List<IAni>(){stretch, back});
		}
		// play is ignored while playing, so stop comes first. A squash still running carries on
		// from its position; a finished one starts over.
		_tweenScale.stop();
		_tweenScale.play();
	}
}
