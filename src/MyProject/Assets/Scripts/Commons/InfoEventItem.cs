/*
 * Shows a single bone-animated rabbit on the UI layer inside a promo panel. Initialize creates it
 * at zero scale and prepares a 1 s show tween to scale (-1, 1) and a 0.3 s hide tween back to 0.
 * It also schedules initAni, which dresses the rabbit after 0.2 s. show starts a looping animation
 * coroutine, and hideEnd stops it along with the bone animations. Destroy runs hideEnd, returns
 * the character to ResourcePool and drops the tweens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmoothMoves;

public class InfoEventItem : InfoEventItemBase
{
	GameObject _chara;

	BoneAnimation _boneBody;
	BoneAnimation _boneFacial;

	public InfoEventItem()
	{
	}

	public override void Initialize()
	{
		base.Initialize ();

		_chara = Single<CharactorCreater>.of.getCharactor("rabbit", 0, 1);
		_chara.layer = Layer.UI;
		_chara.transform.parent = transform;
		_chara.transform.localPosition = new Vector3(220, -424);
		_chara.transform.localEulerAngles = Vector3.zero;
		_chara.transform.localScale = Vector3.zero;

		// A missing node on this path makes the next FindChild call throw.
		GameObject facial = _chara.transform.FindChild ("Root").FindChild ("MainBody").FindChild ("Charactor").FindChild ("Body").FindChild ("Head").FindChild ("Facial").gameObject;
		facial.layer = Layer.UI;

		_boneBody = _chara.GetComponent<BoneAnimation>();
		_boneFacial = facial.GetComponent<BoneAnimation>();

		var startParams = DisplayObjectParameter.create (new Dictionary<TD, float> {
			{ TD.scaleX, 0 },
			{ TD.scaleY, 0 },
		});

		// Negative x mirrors the rabbit; coroutinePlay negates it again after each loop so the
		// rabbit turns around.
		var endParams = DisplayObjectParameter.create (new Dictionary<TD, float> {
			{ TD.scaleX, -1 },
			{ TD.scaleY, 1 },
		});

		_tweenShow = XTween.tween (_chara, endParams, startParams,  1f, Quint.easeOut);
		_tweenShow.onComplete = new StateListener (showEnd);

		startParams = DisplayObjectParameter.create (new Dictionary<TD, float> {
			{ TD.scaleX, 1 },
			{ TD.scaleY, 1 },
		});

		endParams = DisplayObjectParameter.create (new Dictionary<TD, float> {
			{ TD.scaleX, 0 },
			{ TD.scaleY, 0 },
		});

		_tweenHide = XTween.tween (_chara, endParams, startParams,  0.3f, Quint.easeOut);
		_tweenHide.onComplete = new StateListener (hideEnd);

		// After 0.2 s, applies cloth 1 with flag false to the body bones.
		Alarm.start (initAni, 0.2f);
	}

	public override void Destroy()
	{
		base.Destroy();

		// Stops the coroutine and animations before the character goes back to the pool.
		hideEnd ();
		ResourcePool.of.returnResource (_chara);

		_tweenShow.stop ();
		_tweenHide.stop ();

		_tweenShow = null;
		_tweenHide = null;

		_boneBody = null;
		_boneFacial = null;
	}

	public override void Enable ()
	{
		base.Enable ();
	}

	public override void Disable ()
	{
		base.Disable ();
	}

	private void initAni()
	{
		Charactor.changeClothBone (_boneBody, 1, false);
	}

	/// <summary>
	/// One loop takes 3 + 5 + 2 + 2 = 12 s before the character flips.
	/// </summary>
	IEnumerator coroutinePlay()
	{
		while(true) {
			_boneBody.Play ("Stand");
			_boneFacial.Play ("Smile1");
			yield return new WaitForSeconds (3f);

			_boneBody.Play ("Walk2");
			_boneFacial.Play ("Smile1");
			yield return new WaitForSeconds (5f);

			_boneBody.Play ("SwingArm");
			_boneFacial.Play ("Smile2");
			yield return new WaitForSeconds (2f);

			_boneBody.Play ("Go");
			_boneFacial.Play ("Smile2");
			yield return new WaitForSeconds (2f);

			var scale = _chara.transform.localScale;
			scale.x *= -1f;
			_chara.transform.localScale = scale;
		}
	}

	protected override void showEnd ()
	{
	}

	protected override void hideEnd ()
	{
		// Stopped by name because show starts it by name; the string overload of StopCoroutine
		// only matches coroutines started that way.
		StopCoroutine ("coroutinePlay");

		_boneBody.Stop ();
		_boneFacial.Stop ();
	}

	public override void show()
	{
		base.show ();
		StartCoroutine ("coroutinePlay");
	}
}
