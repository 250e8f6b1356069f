/*
 * Routes button clicks into string-named events. Each instance adds buttonPressed to its UIButton
 * in Awake, and a click broadcasts BUTTON_PRESSED with buttonEvent, plus param when that is
 * non-empty. The static side subscribes execute to the one-string form and calls every listener
 * added under that name with regist. ButtonEventHandler<T> does the same for the form that carries
 * a T payload.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonEventHandler : MonoBehaviour {

	public string buttonEvent;
	public string param = string.Empty;
	/// <summary>
	/// Static, so it is shared by every button; entries stay until unregist removes them.
	/// </summary>
	private static Dictionary<string, List<Listener>> _listenerDic = new Dictionary<string, List<Listener>>();

	#region - public
	public virtual void Initialize() {
		UIButton btn = GetComponent<UIButton>();
		btn.onClick.Add(new EventDelegate(buttonPressed));
	}

	public virtual void Destroy() {
	}
	#endregion

	#region - delegate & override
	void Awake() {
		Initialize();
	}

	void OnEnable() {

	}

	void OnDisable () {
		
	}

	void OnDestroy() {
		Destroy();
	}
	#endregion

	#region - public
	/// <summary>
	/// Runs once, before the first instance is created or any static member is used, so the
	/// subscription exists as soon as the first button wakes.
	/// </summary>
	static ButtonEventHandler() {
		TEvent<BellezaUIEvent, string>.add(BellezaUIEvent.BUTTON_PRESSED, execute);
	}

	static void execute(string eventName) {
		if (_listenerDic.ContainsKey(eventName)) {
			List<Listener> list = _listenerDic[eventName];
			// The count is taken at the start, so listeners added during dispatch are not called
			// this time. A listener registered twice runs twice.
			for (int i=0, length =list.Count; i<length; i++) {
				list[i]();
			}
		}
	}

	public static void regist(string eventName,Listener listener) {
		if (!_listenerDic.ContainsKey(eventName)) {
			_listenerDic[eventName] = new List<Listener>();
		}
		_listenerDic[eventName].Add(listener);
	}
	
	public static void unregist(string eventName,Listener listener) {
		if (_listenerDic.ContainsKey(eventName)) {
			_listenerDic[eventName].Remove(listener);
			// The key goes away with its last listener, so ContainsKey means that listeners exist.
			if (_listenerDic[eventName].Count == 0) {
				_listenerDic.Remove(eventName);
			}
		}
	}


	public void buttonPressed() {
		// An empty param uses the one-string event. Otherwise the three-argument form reaches
		// ButtonEventHandler<string> listeners, whose subscription exists only after that type's
		// static constructor has run on first use.
		if (param == string.Empty) {
			TEvent<BellezaUIEvent, string>.execute (BellezaUIEvent.BUTTON_PRESSED, buttonEvent);
		} else {
			TEvent<BellezaUIEvent, string, string>.execute (BellezaUIEvent.BUTTON_PRESSED, buttonEvent, param);
		}
	}
	#endregion
}

public static class ButtonEventHandler<T> {
	
	private static Dictionary<string, List<Listener<T>>> _listenerDic = new Dictionary<string, List<Listener<T>>>();

	/// <summary>
	/// Runs once for each T, on first use of this closed type.
	/// </summary>
	static ButtonEventHandler() {
		TEvent<BellezaUIEvent, string, T>.add(BellezaUIEvent.BUTTON_PRESSED, execute);
	}

	static void execute(string eventName,T param) {
		if (_listenerDic.ContainsKey(eventName)) {
			List<Listener<T>> list = _listenerDic[eventName];
			for (int i=0, length =list.Count; i<length; i++) {
				list[i](param);
			}
		}
	}

	public static void regist(string eventName,Listener<T> listener) {
		if (!_listenerDic.ContainsKey(eventName)) {
			_listenerDic[eventName] = new List<Listener<T>>();
		}
		_listenerDic[eventName].Add(listener);
	}

	public static void unregist(string eventName,Listener<T> listener) {
		if (_listenerDic.ContainsKey(eventName)) {
			_listenerDic[eventName].Remove(listener);
			if (_listenerDic[eventName].Count == 0) {
				_listenerDic.Remove(eventName);
			}
		}
	}
}
