/*
 * Plays a scripted NPC scene for the apartment, chained through alarms that start 0.94 seconds
 * after Initialize. swingArmShow pops the NPC in with a scale tween and an arm-swing animation.
 * The tween's completion calls swingArm, and 2.82 seconds later hide moves the NPC off screen and
 * asks the parent Building to handle its door. After another 1.2 seconds playBall places it in
 * front and plays the ball animation with a timed run of facial expressions. Bone animation
 * triggers either end the scene or play sounds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NPCApartment : NPC
{
 public override void Initialize()
 {
  base.Initialize();
  _boneAni.RegisterUserTriggerDelegate(userTriggerHandler);
  Alarm.start(swingArmShow, 0.94f, true);
 }

 public override void Destroy()
 {
  _boneAni.UnregisterUserTriggerDelegate(userTriggerHandler);
  base.Destroy();
 }

 void userTriggerHandler(SmoothMoves.UserTriggerEvent triggerEvent)
 {
  if(triggerEvent.tag == "end")
  {
   ResourcePool.of.returnResource(gameObject);
   // The GameObject goes back to the resource pool, and only this component is removed.
   Destroy(this);
  }

  // A tag "fx_X" plays the sound effect named "X".
  if(triggerEvent.tag.IndexOf("fx") != -1) SoundManager.of.playEffect(triggerEvent.tag.Replace("fx_", string.Empty));
 }

 void swingArmShow()
 {
  transform.localPosition = new Vector3(70, 306, 10);
  transform.localEulerAngles = new Vector3(0.01f, 0, 0);
  // Starts at scale 0 so the Back-eased tween grows it past 1 and settles at 1, after a 0.5-second
  // delay.
  transform.localScale = Vector3.zero;
  var tween = XTween.to(gameObject, new Dictionary<TD, float> {{TD.scaleX, 1f}, {TD.scaleY, 1f}}, 0.5f, Back.easeOut);
  tween = XTween.delay(tween, 0.5f);
  tween.onComplete = new StateListener(swingArm);
  tween.play();
  changeCharaDepth(0, 1);

  _boneAni.Play("NPC_SwingArm");
  _boneFacial.Play("Smile2");
 }

 void swingArm()
 {
  Alarm.start(hide, 2.82f, true);
 }

 void hide()
 {
  // Moved far below the view instead of being deactivated.
  transform.localPosition = new Vector3(0, -1000);
  transform.localScale = Vector3.one;
  transform.parent.GetComponent<Building>().handleDoor(true);
  Alarm.start(playBall, 1.2f, true);
 }

 private void changeCharaDepth(int depthBody, int depthFacial)
 {
  // The facial mesh is always given an order above the body, so the face draws on top.
  var renderer = _boneAni.GetComponent<SkinnedMeshRenderer>();
  renderer.sortingOrder = depthBody;
  renderer = _boneFacial.GetComponent<SkinnedMeshRenderer>();
  renderer.sortingOrder = depthFacial;
 }

 private void playBall()
 {
  transform.localPosition = new Vector3(-10, 9, -30);
  // Orders 7 and 8 put the NPC in front of the building parts for the ball scene.
  changeCharaDepth(7, 8);
  _boneAni.Play("NPC_PlayBall");
  StartCoroutine("coroutinePlayFacial");
 }

 /// <summary>
 /// Switches facial expressions over about 12.5 seconds in total (5 + 0.83 + 0.83 + 1.67 + 0.83 +
 /// 0.83 + 0.83 + 1.67) and ends on Smile1.
 /// </summary>
 private IEnumerator coroutinePlayFacial()
 {
  _boneFacial.Play("Smile1");
  yield return new WaitForSeconds(5f);
  _boneFacial.Play("Impressive1");
  yield return new WaitForSeconds(0.83f);
  _boneFacial.Play("Impressive2");
  yield return new WaitForSeconds(0.83f);
  _boneFacial.Play("Smile1");
  yield return new WaitForSeconds(1.67f);
  _boneFacial.Play("Impressive1");
  yield return new WaitForSeconds(0.83f);
  _boneFacial.Play("Impressive2");
  yield return new WaitForSeconds(0.83f);
  _boneFacial.Play("Smile1");
  yield return new WaitForSeconds(0.83f);
  _boneFacial.Play("Smile2");
  yield return new WaitForSeconds(1.67f);
  _boneFacial.Play("Smile1");
 }
}
