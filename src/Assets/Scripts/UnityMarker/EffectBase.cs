/*
 * Base MonoBehaviour for pooled particle effects. Awake caches the child ParticleSystems and
 * applies the sorting settings. start plays them all and, when autoReturn is set, hands the
 * GameObject back to ResourcePool after duration through a coroutine. onEnableStart makes each
 * re-activation replay the effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// エフェクトのベースクラス
/// </summary>
public class EffectBase : MonoBehaviour {

	public float duration = 1;
	public string sortingLayerName = string.Empty;
	public int sortingOrder = 0;
	public bool autoReturn = true;
	public bool onEnableStart;
	/// <summary>
	/// StartCoroutine is called with this name, so it must match the coroutinePlay method.
	/// </summary>
	string _coroutineName = "coroutinePlay";

	private ParticleSystem[] _particles;

	// Use this for initialization
	public virtual void Initialize () {
		_particles = GetComponentsInChildren<ParticleSystem>();
		setLayer();
	}

	/// <summary>
	/// エフェクトの破棄
	/// </summary>
	public virtual void Destroy () {

	}

	void Awake () {

		Initialize();
	}

	/// <summary>
	/// On first activation Awake has already run, so _particles is set before start.
	/// </summary>
	void OnEnable () {

		if (onEnableStart) {

			start ();
		}
	}

	void OnDestroy () {

		Destroy ();
	}

	IEnumerator coroutinePlay () {

		yield return new WaitForSeconds(duration);
		ResourcePool.of.returnResource (gameObject, false);
	}

	//--------- メソッド

	/// <summary>
	/// エフェクトの再生
	/// </summary>
	public void start () {

		// Does nothing on an inactive object, where Unity cannot start a coroutine.
		if (gameObject.activeSelf) {

			setLayer();

			int max = _particles.Length;
			for (int i = 0; i < max; i++) {

				_particles[i].Play();
			}

			if (autoReturn) {

				StartCoroutine (_coroutineName);
			}
		}
	}

	/// <summary>
	/// エフェクトの停止
	/// </summary>
	public void stop () {

		int max = _particles.Length;
		for (int i = 0; i < max; i++) {

			_particles[i].Stop();
		}
	}

	/// <summary>
	/// エフェクトのレイヤーオーダー・名称の適用
	/// </summary>
	public void setLayer () {

		// With both settings at their defaults the renderers keep their own values; if either is
		// set, both are written, so sortingOrder 5 with an empty name also writes the empty layer
		// name.
		if (sortingLayerName != string.Empty || sortingOrder != 0) {

			int max = _particles.Length;
			for (int i = 0; i < max; i++) {

				_particles[i].GetComponent<Renderer>().sortingLayerName = sortingLayerName;
				_particles[i].GetComponent<Renderer>().sortingOrder = sortingOrder;
			}
		}
	}
}
