/*
 * Builds an animated promo panel that shows a bone-animated character and a pet, both parented
 * under this panel on the UI layer. Initialize creates the two objects at zero scale and prepares
 * two tweens that drive both objects in parallel: a 1 s show tween and a 0.3 s hide tween. It also
 * schedules initAni, which 0.2 s later dresses the character and freezes its animations. show
 * starts two looping coroutines that cycle animations, turn the figures around and swap breeds.
 * hideEnd stops those loops, and Destroy also returns both objects to ResourcePool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmoothMoves;

public class InfoBuyItem : InfoBuyItemBase
{
	private GameObject _chara;
	private GameObject _pet;

	private BoneAnimation _boneBody;
	private BoneAnimation _boneFacial;
	private BoneAnimation _bonePet;

	public InfoBuyItem()
	{
	}

	public override void Initialize()
	{
		base.Initialize ();

		// Subscribed here and removed in Destroy with the same handler, so product-list updates
		// reach the panel only between those two calls.
		TEvent<BellezaNativeEvent>.add (BellezaNativeEvent.IAP_PRODUCT_LIST_COMPLETE, productUpdate);

		// Starts as the dog, matching index 0 of the lists in coroutineCharaPlay, so the first
		// swap there moves on to the rabbit.
		_chara = Single<CharactorCreater>.of.getCharactor("dog", 0, 1);
		_chara.layer = Layer.UI;
		_chara.transform.parent = transform;
		_chara.transform.localPosition = new Vector3(172, -443);
		_chara.transform.localEulerAngles = Vector3.zero;
		// Zero scale keeps the character invisible until the show tween grows it.
		_chara.transform.localScale = Vector3.zero;

		// Each FindChild step must find its node; a missing one returns null and the next call
		// throws, ending Initialize early.
		GameObject facial = _chara.transform.FindChild ("Root").FindChild ("MainBody").FindChild ("Charactor").FindChild ("Body").FindChild ("Head").FindChild ("Facial").gameObject;
		facial.layer = Layer.UI;

		_boneBody = _chara.GetComponent<BoneAnimation>();
		_boneFacial = facial.GetComponent<BoneAnimation>();

		_pet = ResourcePool.of.getResource("Animal/Pet");
		_pet.layer = Layer.UI;
		_pet.transform.parent = transform;
		_pet.transform.localPosition = new Vector3(397, -452);
		_pet.transform.localEulerAngles = Vector3.zero;
		_pet.transform.localScale = Vector3.zero;

		_bonePet = _pet.GetComponent<BoneAnimation>();

		var startParams = DisplayObjectParameter.create (new Dictionary<TD, float> {
			{ TD.scaleX, 0 },
			{ TD.scaleY, 0 },
		});

		// The show target is scale (-1, 1); the negative x mirrors both figures, and the
		// coroutines negate x again after each loop.
		var endParams = DisplayObjectParameter.create (new Dictionary<TD, float> {
			{ TD.scaleX, -1 },
			{ TD.scaleY, 1 },
		});

		IAni ani0 = XTween.tween (_chara, endParams, startParams,  1f, Quint.easeOut);
		IAni ani1 = XTween.tween (_pet, endParams, startParams,  1f, Quint.easeOut);

		// Both figures scale together, and showEnd runs when the parallel group completes.
		_tweenShow = XTween.parallelTweens(new List<IAni>(){ ani0, ani1});
		_tweenShow.onComplete = new StateListener (showEnd);

		startParams = DisplayObjectParameter.create (new Dictionary<TD, float> {
			{ TD.scaleX, 1 },
			{ TD.scaleY, 1 },
		});

		endParams = DisplayObjectParameter.create (new Dictionary<TD, float> {
			{ TD.scaleX, 0 },
			{ TD.scaleY, 0 },
		});

		ani0 = XTween.tween (_chara, endParams, startParams,  0.3f, Quint.easeOut);
		ani1 = XTween.tween (_pet, endParams, startParams,  0.3f, Quint.easeOut);

		// Hide shrinks both figures from (1, 1) to 0 in 0.3 s and then runs hideEnd.
		_tweenHide = XTween.parallelTweens(new List<IAni>(){ ani0, ani1});
		_tweenHide.onComplete = new StateListener (hideEnd);

		// Deferred by 0.2 s, so initAni runs after the objects and tweens above are set up.
		Alarm.start(initAni, 0.2f);
	}

	public override void Destroy()
	{
		TEvent<BellezaNativeEvent>.remove (BellezaNativeEvent.IAP_PRODUCT_LIST_COMPLETE, productUpdate);

		// Stops the coroutines and bone animations first, because hideEnd uses the bone references
		// that are cleared below.
		hideEnd ();

		_tweenHide.stop ();
		_tweenShow.stop ();

		_tweenHide = null;
		_tweenShow = null;

		ResourcePool.of.returnResource (_chara);
		ResourcePool.of.returnResource (_pet);

		_bonePet = null;
		_boneBody = null;
		_boneFacial = null;

		base.Destroy ();
	}

	public override void Enable ()
	{
	}

	public override void Disable ()
	{
	}

	private void initAni()
	{
		// Cloth 4 with flag true are the same values as index 0 (dog) in coroutineCharaPlay.
		Charactor.changeClothBone (_boneBody, 4, true);
		_boneBody.Stop ();
		_boneFacial.Stop ();
		_bonePet.Stop ();
	}

	/// <summary>
	/// One loop lasts 2 + 3 + 2 + 6 = 13 s. charaList, clothList and sexList are read at the same
	/// index and must stay equal in length. For example, after the first loop index becomes 1, so
	/// _chara is swapped to rabbit with cloth 2 and flag false.
	/// </summary>
	IEnumerator coroutineCharaPlay()
	{
		var charaList = new List<string>(){ "dog", "rabbit", "fox" };
		var clothList = new List<int>(){ 4, 2, 3 };
		var sexList = new List<bool>(){ true, false, false };
		int index = 0;

		while (true) {
			_boneBody.Play ("Stand");
			_boneFacial.Play ("Smile1");
			yield return new WaitForSeconds (2f);

			_boneBody.Play ("SwingArm");
			_boneFacial.Play ("Smile2");
			yield return new WaitForSeconds (3f);

			_boneBody.Play ("Go");
			_boneFacial.Play ("Smile2");
			yield return new WaitForSeconds (2f);

			_boneBody.Play ("Walk2");
			_boneFacial.Play ("Smile1");
			yield return new WaitForSeconds (6f);

			// Negating x each loop turns the character around, so consecutive walks face opposite
			// ways.
			var scale = _chara.transform.localScale;
			scale.x *= -1f;
			_chara.transform.localScale = scale;

			/// 캐릭터교체
			index ++;
			// Wraps after the last entry, so the order repeats dog, rabbit, fox.
			if (index == charaList.Count)
			{
				index = 0;
			}

			Single<CharactorCreater>.of.swapCharactor( charaList[index], 0, 1, _chara);
			Charactor.changeClothBone(_boneBody, clothList [index], sexList [index]);
		}
	}

	/// <summary>
	/// Each loop plays the breed name plus "_Idle" for 3 s, then plus "_Walk" for 5 s, then flips
	/// the pet and moves on. For example, Schnauzer_Idle and Schnauzer_Walk are followed by
	/// Dachshund.
	/// </summary>
	IEnumerator coroutinePetPlay()
	{
		var petList = new List<string>(){
			PetType.Schnauzer.ToString (),
			PetType.Dachshund.ToString (),
			PetType.Poodle.ToString ()
		};

		int index = 0;

		while (true) {
			_bonePet.Play (petList [index]+"_Idle");
			yield return new WaitForSeconds (3f);

			_bonePet.Play (petList [index]+"_Walk");
			yield return new WaitForSeconds (5f);

			var scale = _pet.transform.localScale;
			scale.x *= -1f;
			_pet.transform.localScale = scale;

			index ++;
			if (index == petList.Count)
			{
				index = 0;
			}
		}
	}

	protected override void showEnd ()
	{
	}

	protected override void hideEnd ()
	{
		// Stopped by name because show starts them by name; Unity's string overload of
		// StopCoroutine only stops coroutines started that way.
		StopCoroutine ("coroutineCharaPlay");
		StopCoroutine ("coroutinePetPlay");
		_boneBody.Stop ();
		_boneFacial.Stop ();
		_bonePet.Stop ();
	}

	public override void show()
	{
		base.show ();
		// Each call to show starts another copy of both loops, so hideEnd should run before show
		// is called again.
		StartCoroutine ("coroutineCharaPlay");
		StartCoroutine ("coroutinePetPlay");
	}
}
