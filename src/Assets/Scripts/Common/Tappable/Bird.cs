/*
 * Drives a tappable bird that has two unrelated modes. startWing parents it under "Container
 * Game", plays Fly with a feather effect and runs coroutineMove. That coroutine paces the bird
 * between the x values of _leftPos and _rightPos and mirrors it at each end. A tap makes it fly
 * faster with more feathers until it reaches the next end. startCatchBread instead parents it to
 * "Vehicle", swaps the bread texture and hands playCatchBread to Alarm. Initialize must run before
 * tapBegin, and startWing must run before it too so that _bone is set.
 */
using UnityEngine;
using System.Collections;
using SmoothMoves;

public class Bird : Tappable {

	public float speed = 10;
	public float speedTouch = 200;

	private Vector3 _pos;
	
	private BoneAnimation _bone;

	private bool _isLeft;

	private float _speed;

	private GameObject _featherMore;

	private BoxCollider _collider;

	private Vector3 _leftPos = new Vector3(-820f, -200f, -10f);

	private Vector3 _rightPos = new Vector3(2400f, -200f, -10f);

	public bool isLeft {
		set {
			_isLeft = value;
			// Mirrors the sprite by the sign of x scale: 1 while moving left, -1 while moving
			// right.
			transform.localScale = new Vector3(_isLeft ? 1 : -1,1);
		}
	}
		
	public override void Initialize() {
		_body = transform;
		_speed = speed;
		_collider = GetComponent<BoxCollider>();
		base.Initialize();	
	}
	
	public override void Destroy() {
		base.Destroy();
	}

	/// <summary>
	/// Moves _pos by _speed per second, for example 10 × 0.02 s = 0.2 units a frame, and reverses
	/// direction once _pos passes an end x.
	/// </summary>
	private IEnumerator coroutineMove() {
		bool isDelay = false;
		while(true) {
			if (_isLeft) {
				_pos.x -= _speed * Time.deltaTime;
				if (_pos.x < _leftPos.x) {
					_pos.x = _leftPos.x;
					isLeft = false;
					isDelay = true;
				}
			}else {
				_pos.x += _speed * Time.deltaTime;
				if (_pos.x > _rightPos.x) {
					_pos.x = _rightPos.x;
					isLeft = true;
					isDelay = true;
				}
			}

			transform.localPosition = _pos;

			// Reaching an end undoes a tap: it turns the collider back on, restores the normal
			// speed and Fly, and returns the extra feather effect to the pool.
			if (isDelay) {
				isDelay = false;

				_collider.enabled = true;
				_speed = speed;
				_bone.Play("Fly");
				if (_featherMore != null) {
					ResourcePool.of.returnResource(_featherMore, false);
					_featherMore = null;
				}

				// The bird waits 5 to 10 seconds at the end before it flies back. Every other
				// frame yields for just one frame.
				yield return new WaitForSeconds(Random.Range(5f,10f));
			}else{
				yield return null;
			}
		}
	}

	/// <summary>
	/// Fires from the Catch_Bread animation's "end_bird" trigger. It returns the bird to the pool
	/// and unregisters, so the handler does not run on a later reuse.
	/// </summary>
	private void userTriggerHandler(UserTriggerEvent triggerEvent) {
		if (triggerEvent.tag == "end_bird") {
			ResourcePool.of.returnResource(gameObject, false);
			_bone.UnregisterUserTriggerDelegate(userTriggerHandler);
		}
	}

	private void playCatchBread() {
		transform.localPosition = new Vector3(94f,-300f,-35f);
		_bone.Play("Catch_Bread");
		_bone.RegisterUserTriggerDelegate(userTriggerHandler);
	}

	public void startWing() {
		GetComponent<SkinnedMeshRenderer>().sortingOrder = 18;
		transform.parent = GameObject.Find("Container Game").transform;
		transform.localPosition = _leftPos;
		isLeft = false;
		_pos = transform.localPosition;
		_bone = GetComponent<BoneAnimation>();
		_speed = speed;
		_bone.Play("Fly");
		
		GameObject particle = ResourcePool.of.getResource("Effect/Feather");
		particle.transform.parent = transform;
		particle.transform.localPosition = Vector3.zero;
		particle.transform.localEulerAngles = new Vector3(-90f,0);
		particle.transform.localScale = Vector3.one;
		ParticleSystem feather = particle.GetComponent<ParticleSystem>();
		feather.Play();

		StartCoroutine("coroutineMove");
	}

	public void startCatchBread(int bread) {
		GetComponent<SkinnedMeshRenderer>().sortingOrder = 18;
		transform.parent = GameObject.Find("Vehicle").transform;
		transform.localPosition = new Vector3(0f,-13000f);
		transform.localEulerAngles = Vector3.zero;
		transform.localScale = Vector3.one;
		_bone = GetComponent<BoneAnimation>();
		// Replaces the "bread1_2" texture in Catch_Bread with the chosen bread, for example 3
		// gives "bread3_2".
		_bone.SwapAnimationBoneTexture("Catch_Bread","Bread","Props","bread1_2","Props","bread" + bread + "_2");

		Alarm.start(playCatchBread, 0.7f, true);
	}

	public override void tapBegin () {
		// Disabling the collider stops further taps until coroutineMove re-enables it at the next
		// end.
		_collider.enabled = false;
		_speed = speedTouch;
		_bone.Play("Fly_touch");

		_featherMore = ResourcePool.of.getResource("Effect/FeatherMore");
		_featherMore.transform.parent = transform;
		_featherMore.transform.localPosition = Vector3.zero;
		_featherMore.transform.localEulerAngles = new Vector3(-90f,0);
		_featherMore.transform.localScale = Vector3.one;
		ParticleSystem feather = _featherMore.GetComponent<ParticleSystem>();
		feather.Play();
	}

}
