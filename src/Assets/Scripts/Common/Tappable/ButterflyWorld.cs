/*
 * Animates a butterfly with two independent swings. It rotates its parent around z between
 * moveRange[0] and moveRange[1] at _speedX per second. It also bobs its own local y between a
 * random low target near _minY and a random high target near _maxY. Callers set moveRange and
 * playLeft, then call initialize. initialize places the butterfly, picks the first y target and
 * passes playAni to Alarm. playAni plays the animation set through aniName and starts
 * coroutineMove.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmoothMoves;

public class ButterflyWorld : MonoBehaviour {

	public string ani;

	private float _maxY = 2250;

	private float _minY = 2100;

	private float _speedY = 40f;

	private float _speedX = 2f;

	private float _targetY = 0;

	private bool _playLeft;

	private bool _playTop;

	private List<float> _moveRange;

	private BoneAnimation _boneAni;

	private string _aniName;

	private Vector3 _pos;

	private Vector3 _angle;

	public string aniName {
		set {
			_aniName = value;
			ani = value;
		}
	}

	public bool playLeft {
		set {
			_playLeft = value;
			// One value seeds both the horizontal direction and the vertical direction.
			_playTop = value;
		}
	}	

	public List<float> moveRange {
		set {
			_moveRange = value;
		}
	}

	public virtual void Initialize() {
	}
	
	public virtual void Destroy() {
	}

	// Use this for initialization
	private void Awake () {
		Initialize();
	}
	
	private void  OnDestroy () {
		Destroy();
	}

	private IEnumerator coroutineMove() {
		while (true) {
			if (_playLeft) {
				_angle.z -= _speedX * Time.deltaTime;
				// At each rotation limit the butterfly turns to face the other way by flipping its
				// own z rotation between 80 and -80.
				if (_angle.z < _moveRange[0]) {
					_playLeft = false;
					_angle.z = _moveRange[0];
					transform.localEulerAngles = new Vector3(10f,0f,80f);
				}
			}else{
				_angle.z += _speedX * Time.deltaTime;
				if (_angle.z > _moveRange[1]) {
					_playLeft = true;
					_angle.z = _moveRange[1];
					transform.localEulerAngles = new Vector3(10f,0f,-80f);
				}
			}
			transform.parent.localEulerAngles = _angle;

			if (_playTop) {
				_pos.y += _speedY * Time.deltaTime;
				if (_pos.y > _targetY) {
					_playTop = false;
					_pos.y = _targetY;
					// After reaching a high target, the next target is 2100–2150, so it sinks.
					// After a low target, the next is 2200–2250.
					_targetY = Random.Range(_minY, _minY + 50);
				}
			}else {
				_pos.y -= _speedY * Time.deltaTime;
				if (_pos.y < _targetY) {
					_playTop = true;
					_pos.y = _targetY;
					_targetY = Random.Range(_maxY - 50, _maxY);
				}
			}

			transform.localPosition = _pos;
			yield return null;
		}
	}

	private void playAni() {
		_boneAni.Play(_aniName);
		transform.localEulerAngles = new Vector3(10f,0f,_playLeft ? -80f :80f);

		StartCoroutine("coroutineMove");
	}

	public void initialize() {
		transform.localPosition = new Vector3(0f,2100f,-1500f);
		transform.localScale = new Vector3(0.7f, 0.7f);
		_pos = transform.localPosition;
		// The start y is 2100. When falling, the first frame drops below the 2100–2120 target, so
		// it snaps to that target and turns upward.
		_targetY = _playTop ? Random.Range(_maxY - 20, _maxY) : Random.Range(_minY, _minY + 20);
		// The integer Random.Range returns 0 to 119, so the parent starts that many degrees past
		// moveRange[0].
		transform.parent.localEulerAngles = new Vector3(0f,0f,_moveRange[0] + Random.Range(0,120));
		_angle = transform.parent.localEulerAngles;

		_boneAni = GetComponent<BoneAnimation>();
		Alarm.start(playAni, 0.5f, true);
	}
}
