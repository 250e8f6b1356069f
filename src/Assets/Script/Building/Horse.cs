/*
 * Runs the horse ride. enterStore parents the character onto the horse container, zooms the
 * camera, hides the NPCs, listens for taps, starts the idle loop and schedules HORSE_END after the
 * ride time. A tap on the horse plays a tap animation and a dizzy or angry reaction, and a tap
 * anywhere else shows a touch effect. horseEnd restores the character, the camera and the NPCs,
 * and START_MAIN cancels any pending end alarm.
 */
using UnityEngine;

public class Horse : Building
{
 private TweenController _tween;
 private AlarmObject _alarm0;
 public GameObject smile;
 public GameObject hurt;

 public override void Initialize()
 {
  base.Initialize();
  // _tween plays the named clips "tap_horse" and "shake_horse" on the horse container.
  _tween = transform.FindChild("Body").FindChild("Horse Container").GetComponent<TweenController>();
  TEvent<VehicleEvent>.add(VehicleEvent.HORSE_END, horseEnd);
  TEvent<GameEvent>.add(GameEvent.START_MAIN, initAlarm);
 }

 public override void Destroy()
 {
  TEvent<VehicleEvent>.remove(VehicleEvent.HORSE_END, horseEnd);
  TEvent<GameEvent>.remove(GameEvent.START_MAIN, initAlarm);
  base.Destroy();
 }

 private void initAlarm()
 {
  if(_alarm0 != null)
  {
   _alarm0.stop(true);
   _alarm0 = null;
  }
 }

 private void touchBeginHandler(TouchData data)
 {
  // A touch with a second target is ignored.
  if(data.getTarget(1) != null) return;
  if(data.getTarget(0) == gameObject)
  {
   _tween.stop();
   // Plays the tap clip once, then startIdle brings back the standing pose and the shake loop.
   _tween.play("tap_horse", startIdle, 1);

   var scene = (Scene2_InGameManager)SceneBase.self;
   // The counter is shared on the scene. Taps 1 and 2 make the character dizzy, and tap 3 makes it
   // angry and resets the counter to 0.
   if(scene.vehicleTapCount < 2)
   {
    scene.vehicleTapCount++;
    Charactor.current.boneAni.Play("Horse_Dizzy");
    Charactor.current.boneFacial.Play("Dizzy");
   }
   else
   {
    scene.vehicleTapCount = 0;
    Charactor.current.boneAni.Play("Horse_Angry");
    Charactor.current.boneFacial.Play("Angry");
   }
   smile.SetActive(false);
   // Shows the hurt face until startIdle calls setSmile.
   hurt.SetActive(true);
  }
  else ((Scene2_InGameManager)SceneBase.self).touchEffect(data.getWorldPoint(0));
 }

 private void startIdle()
 {
  Charactor.current.boneAni.Play("Horse_Stand");
  Charactor.current.boneFacial.Play("Smile2");
  setSmile();
  playIdle();
 }

 /// <summary>
 /// Loops by passing itself as the completion callback of the shake clip.
 /// </summary>
 private void playIdle()
 {
  _tween.stop();
  _tween.play("shake_horse", playIdle, 1);
 }

 private void setSmile()
 {
  smile.SetActive(true);
  hurt.SetActive(false);
 }

 /// <summary>
 /// Runs when the HORSE_END alarm fires. It puts the character back on its default parent and walks
 /// it out.
 /// </summary>
 private void horseEnd()
 {
  Vehicle.currentVehicle = "none";
  _tween.stop();
  setSmile();

  ((Scene2_InGameManager)SceneBase.self).setZoom(1f, 2f, 0f);
  Scene2_InGameManager.enableTouch = true;

  TouchEvent.removeBegin(touchBeginHandler, 0);
  SingleObject<NPCManager>.of.show();

  // Clears any tilt the container kept from the stopped tween.
  transform.FindChild("Body").FindChild("Horse Container").localEulerAngles = Vector3.zero;
  var comp = Charactor.current;
  comp.GetComponent<BoxCollider>().enabled = true;
  comp.isLeft = false;
  comp.setDefaultParent();
  comp.setDefault();
  comp.actionFireHandler(ActionType.WALK_OUT);

  if(Pet.current != null) Pet.current.getStrap();

  Alarm.start(Scene2_InGameManager.checkDayState, 2f, true);
 }

 public override void enterStore()
 {
  Scene2_InGameManager.nextDayState();
  Vehicle.currentVehicle = "horse";

  var chara = Charactor.current;
  // The character rides as a child of the container, so it moves with the horse.
  chara.transform.parent = transform.FindChild("Body").FindChild("Horse Container");
  chara.transform.localPosition = new Vector3(2, 90, -30);
  chara.transform.localEulerAngles = Vector3.zero;
  chara.transform.localScale = Vector3.one;
  chara.GetComponent<BoxCollider>().enabled = false;
  chara.actionFireHandler(ActionType.HORSE_GET_IN);

  ((Scene2_InGameManager)SceneBase.self).setZoom(0.8f, 2f, -60f);
  Scene2_InGameManager.enableTouch = false;

  SingleObject<NPCManager>.of.hide(true);

  TouchEvent.addBegin(touchBeginHandler, 0);
  startIdle();

  TEvent<VehicleEvent>.execute(VehicleEvent.HORSE_START);
  _alarm0 = Alarm<VehicleEvent>.start(TEvent<VehicleEvent>.execute, VehicleEvent.HORSE_END, VehicleConstants.balloonPlayTime, false);
 }
}
