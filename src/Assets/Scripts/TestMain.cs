/*
 * Uses Alarm to create a "bear" character 2 seconds after Awake, then returns it to the pool 3
 * seconds later and schedules "fox". Because test always schedules "fox", the later cycles keep
 * swapping in fox characters.
 */
using UnityEngine;
using System;

public class TestMain : MonoBehaviour
{
	GameObject _chara;

	public virtual void Initialize() {
		Alarm<string>.start(start, "bear", 2f);
	}

	public virtual void Destroy() {
	}

	#region UNITY_CALLBACKS
	void Awake() {
		Initialize ();
	}

	void OnDestroy() {
		Destroy ();
	}
	#endregion

	void start(string type) {
		var model = Single<CharactorCreater>.of.getCharactor(type, 0, 1);
		model.transform.parent = transform;
		model.transform.localPosition = Vector3.zero;
		// Shrinks the model to one hundredth of its size on x and y.
		model.transform.localScale = new Vector3(0.01f, 0.01f);
		_chara = model;

		Alarm.start(new Listener(test), 3f);
	}

	void test() {
		Debug.Log("test");
		ResourcePool.of.returnResource(_chara, false);
		Alarm<string>.start(start, "fox", 2f);
	}
}
