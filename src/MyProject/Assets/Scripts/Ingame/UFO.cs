/*
 * Shows an NPC riding a UFO. It picks a random character, blinks a light object every 0.5 s, and
 * after 1 s loops an idle pose that is broken every 4 s by an arm animation. Game and intro events
 * move the whole UFO between a raised position and its on-screen position.
 */
using UnityEngine;
using System.Collections;
using SmoothMoves;

public class UFO : MonoBehaviour
{
	public GameObject light;


	GameObject _char;
	BoneAnimation _boneBody;
	BoneAnimation _boneFacial;

	public UFO()
	{
	}

	public virtual void Initialize()
	{
		TEvent<GameEvent>.add (GameEvent.START_GAME, startGame);
		TEvent<StartEvent>.add (StartEvent.END_GAME_ALL_ANIMATION, startGame);

		TEvent<GameEvent>.add (GameEvent.INTRO_SKIP, setDefaultPosition);
		TEvent<StartEvent>.add (StartEvent.START_GAME_ALL_ANIMATION_END, setDefaultPosition);

		StartCoroutine ("coroutineLight");

		// The int overload of Random.Range excludes the upper bound, so any valid index of
		// NPC.charactorList can be chosen and none past its end.
		_char = Single<CharactorCreater>.of.getCharactor(NPC.charactorList[ Random.Range( 0, NPC.charactorList.Count)], 5, 6);
		_char.transform.parent = transform;
		_char.transform.localPosition = new Vector3(0, 27, 0);
		_char.transform.localEulerAngles = Vector3.zero;
		_char.transform.localScale = Vector3.one;

		// Animation update enable
		_char.GetComponent<Animation>().enabled = true;

		_boneBody = _char.GetComponent<BoneAnimation>();
		_boneBody.RegisterUserTriggerDelegate (bodyUserTriggerHandler);

		var facial = _char.transform.FindChild ("Root").FindChild ("MainBody").FindChild ("Charactor").FindChild ("Body").FindChild ("Head").FindChild ("Facial");
		// Offsets the face 100 units along z relative to its parent.
		facial.localPosition = new Vector3 (0, 0, -100);
		_boneFacial = facial.GetComponent<BoneAnimation>();

		Alarm.start(startAni, 1f);
	}

	public virtual void Destroy()
	{
		TEvent<GameEvent>.remove (GameEvent.START_GAME, startGame);
		TEvent<StartEvent>.remove (StartEvent.END_GAME_ALL_ANIMATION, startGame);

		TEvent<GameEvent>.remove (GameEvent.INTRO_SKIP, setDefaultPosition);
		TEvent<StartEvent>.remove (StartEvent.START_GAME_ALL_ANIMATION_END, setDefaultPosition);
	}

	void Awake()
	{
		Initialize ();
	}

	void OnDestroy()
	{
		Destroy ();
	}

	/// <summary>
	/// START_GAME and END_GAME_ALL_ANIMATION lift the UFO to y = 1100; INTRO_SKIP and
	/// START_GAME_ALL_ANIMATION_END lower it to y = 114.
	/// </summary>
	void startGame()
	{
		transform.localPosition = new Vector3 (1700, 1100);
	}

	void setDefaultPosition()
	{
		transform.localPosition = new Vector3 (1700, 114);
	}

	void startAni()
	{
		_boneBody.Play ("UFO_NPC_Idle");
		_boneFacial.Play ("Laugh");

		StartCoroutine ("coroutineBody");
	}

	IEnumerator coroutineLight()
	{
		while (true) {
			// Toggles visibility, so the light is on for 0.5 s and off for 0.5 s.
			if (light.activeSelf) {
				light.SetActive (false);
			} else {
				light.SetActive (true);
			}

			yield return new WaitForSeconds (0.5f);
		}
	}

	/// <summary>
	/// Restarts the arm animation every 4 s. bodyUserTriggerHandler switches back to idle when that
	/// animation fires its "ufo_arm_end" trigger.
	/// </summary>
	IEnumerator coroutineBody()
	{
		while (true) {
			yield return new WaitForSeconds (4f);
			_boneBody.Play ("UFO_NPC_Arm");
		}
	}

	private void bodyUserTriggerHandler(UserTriggerEvent data)
	{
		if (data.tag == "ufo_arm_end") {
			_boneBody.Play ("UFO_NPC_Idle");
		}
	}
}
