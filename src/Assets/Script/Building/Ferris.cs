/*
 * Runs the Ferris wheel. Initialize clones the template car five times around one circle and tints
 * each copy. It also starts the rotate coroutine, which spins the body and both hubs and re-places
 * every car on that circle each frame. enterStore zooms the camera, hides the NPCs and sets an
 * alarm that calls start. start seats the main character, the pet and two pooled NPCs, turns on
 * tap handling and schedules FERRIS_END. ferrisEnd undoes the seating, the depths and the tap
 * handler, and restores the camera and character only on a normal end. _alarm0 holds whichever
 * alarm is pending, and initAlarm cancels it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ferris : Building
{
 /// <summary>
 /// Spin direction: true adds to the z angle and false subtracts from it. Each tap that misses
 /// every car flips it.
 /// </summary>
 private bool _isLeft;

 public GameObject center1;
 public GameObject center2;
 public GameObject body;
 public GameObject car;

 private float _radius;
 private int _currentCarIndex;
 private Vector3 _rot;
 private Transform _bodyTrans;
 private Transform _center1Trans;
 private Transform _center2Trans;

 /// <summary>
 /// Degrees per second for the wheel. Initialize replaces this with the normal speed, and touches
 /// switch it between normal and full speed.
 /// </summary>
 private float _moveAmount = -10;
 /// <summary>
 /// -1 means no pet is seated, and ferrisEnd only unseats a pet when this is not -1.
 /// </summary>
 private int _currentPetIndex = -1;

 private List<GameObject> _carList;
 private List<GameObject> _carBaseList;
 private List<IAni> _carTweenList;
 private Vector3 _center = new Vector3(0, 264, 20);
 /// <summary>
 /// Collider size after a ride; ferrisEnd restores it.
 /// </summary>
 private Vector3 _size = new Vector3(435, 525, 1);
 /// <summary>
 /// Larger collider size used during a ride, set in enterStore.
 /// </summary>
 private Vector3 _sizeFull = new Vector3(1083, 684, 1);

 public List<GameObject> npcList = new List<GameObject>();
 private AlarmObject _alarm0;

 public override void Initialize()
 {
  _bodyTrans = body.transform;
  _center1Trans = center1.transform;
  _center2Trans = center2.transform;
  _rot = _bodyTrans.localEulerAngles;

  _carList = new List<GameObject>();
  _carBaseList = new List<GameObject>();
  _carTweenList = new List<IAni>();
  _carList.Add(car);

  // The template car becomes index 0 and gets its own red, not an entry from the colors list.
  var trans = car.transform.FindChild("ferris_car_cont");
  var sprite = trans.FindChild("ferris_car_color").GetComponent<SpriteRenderer>();
  var color = new Color(254/255f, 78/255f, 78/255f, 1f);
  sprite.color = color;
  sprite = trans.FindChild("ferris_car_frame").GetComponent<SpriteRenderer>();
  sprite.color = color;

  var easing = Elastic.easeOutWith(4, 0.5f);
  // Each car container gets an elastic tween back to rotation 0 over 5. _carTweenList stays
  // index-aligned with _carList, so touchBegin can play the tween of the tapped car.
  _carTweenList.Add(XTween.to((trans).gameObject, new Dictionary<TD, float> {{TD.rotationZ, 0f}}, 5, easing));
  // The circle radius is the template's local y offset, and rotate reuses it for every car.
  _radius = car.transform.localPosition.y;

  float amount;
  GameObject temp;
  var holdTrans = transform.FindChild("Body").FindChild("ferris_car_cont");
  var count = 6;
  var colors = new List<Color>() {
   Color.red,
   new Color(255/255f, 137/255f, 59/255f, 1),
   new Color(255/255f, 223/255f, 53/255f, 1),
   new Color(34/255f, 189/255f, 60/255f, 1),
   new Color(75/255f, 162/255f, 251/255f, 1),
   new Color(189/255f, 97/255f, 238/255f, 1)
  };

  // Index 0 is the template, so the loop makes cars 1 to 5 at 60, 120, 180, 240 and 300 degrees,
  // each tinted with colors[i].
  for(var i = 1; i < count; i++)
  {
   amount = i * 60;

   temp = GameObject.Instantiate(car) as GameObject;
   temp.name = car.name;
   temp.transform.parent = holdTrans;
   temp.transform.localPosition = MathSupporter.getDegreePositionVec2(_radius, amount);
   temp.transform.localEulerAngles = Vector3.zero;
   temp.transform.localScale = Vector3.one;

   trans = temp.transform.FindChild("ferris_car_cont");
   sprite = trans.FindChild("ferris_car_color").GetComponent<SpriteRenderer>();
   sprite.color = colors[i];
   sprite = trans.FindChild("ferris_car_frame").GetComponent<SpriteRenderer>();
   sprite.color = colors[i];
   _carTweenList.Add(XTween.to((trans).gameObject, new Dictionary<TD, float> {{TD.rotationZ, 0f}}, 5, easing));

   _carList.Add(temp);
  }

  _moveAmount = Constants.ferrisNormalSpeed;
  // Started by name so that Destroy and startFerris can stop or restart it by the same string.
  StartCoroutine("rotate");

  // START_MAIN ends any ride with normalEnd false and cancels any pending alarm.
  TEvent<GameEvent>.add(GameEvent.START_MAIN, startMain);
  TEvent<VehicleEvent>.add(VehicleEvent.FERRIS_END, ferrisEnd);

  base.Initialize();
 }

 /// <summary>
 /// Clearing _carList lets startFerris tell that it must run Initialize again when the object is
 /// re-enabled.
 /// </summary>
 public override void Destroy()
 {
  _carList = null;
  _carBaseList = null;
  _center1Trans = null;
  _center2Trans = null;
  _bodyTrans = null;
  _carTweenList = null;
  npcList = null;

  StopCoroutine("rotate");
  TEvent<GameEvent>.remove(GameEvent.START_MAIN, startMain);
  TEvent<VehicleEvent>.remove(VehicleEvent.FERRIS_END, ferrisEnd);

  base.Destroy();
 }

 void OnEnable()
 {
  StartCoroutine("startFerris");
 }

 /// <summary>
 /// After half a second this either rebuilds everything (after Destroy) or just resumes spinning.
 /// </summary>
 private IEnumerator startFerris()
 {
  yield return new WaitForSeconds(0.5f);
  if(_carList == null) Initialize();
  else StartCoroutine("rotate");
 }

 private void startMain()
 {
  initAlarm();
  ferrisEnd(false);
 }

 private IEnumerator rotate()
 {
  while(true)
  {
   var direct = _isLeft ? 1 : -1;

   // Example: speed 10, frame time 0.02 and _isLeft false lower z by 0.2 degrees in that frame.
   _rot.z += _moveAmount * Time.deltaTime * direct;
   _bodyTrans.localEulerAngles = _rot;

   // One hub turns three times as fast as the body and the other turns against it.
   _center1Trans.localEulerAngles = _rot * 3;
   _center2Trans.localEulerAngles = _rot * -1;

   var defaultDegree = _rot.z;
   var length = _carList.Count;

   for(var i = 0; i < length; i++)
   {
    // Car i always sits i*60 degrees ahead of the body angle, so the spacing never drifts.
    var targetDegree = defaultDegree + i * 60;
    var go = _carList[i];
    go.transform.localPosition = MathSupporter.getDegreePositionVec3(_radius, targetDegree);
   }
   yield return null;
  }
 }

 private void touchBegin(TouchData data)
 {
  // A touch with a second target is ignored.
  if(data.getTarget(1) != null) return;

  var target = data.getTarget(0);
  if(target == null) return;
  // Only a hit on a car's root object gives an index here; any other target counts as a tap off
  // the wheel.
  var index = _carList.IndexOf(target);
  if(index != -1)
  {
   var tween = _carTweenList[index];
   var trans = _carList[index].transform.FindChild("ferris_car_cont");
   var tempRot = trans.localEulerAngles;
   // Tilts the container to 20 degrees, and the elastic tween swings it back to 0.
   tempRot.z = 20;
   trans.localEulerAngles = tempRot;

   SoundManager.of.playEffect("button_05");

   if(tween.isPlaying) tween.gotoAndPlay(0);
   else tween.play();

   if(index == _currentCarIndex)
   {
    var scene = (Scene2_InGameManager)SceneBase.self;
    // The counter is shared on the scene. Taps 1 and 2 on the character's car fire TAP_BALLOON,
    // and tap 3 fires TAP_BALLOON_ANGRY and resets the counter to 0.
    if(scene.vehicleTapCount < 2)
    {
     scene.vehicleTapCount++;
     TEvent<ActionEvent, ActionType>.execute(ActionEvent.FIRED, ActionType.TAP_BALLOON);
    }
    else
    {
     scene.vehicleTapCount = 0;
     TEvent<ActionEvent, ActionType>.execute(ActionEvent.FIRED, ActionType.TAP_BALLOON_ANGRY);
    }
   }
  }
  else {
   // A tap off the cars reverses the spin and runs at full speed until the touch ends. touchEnd
   // then unregisters itself and restores normal speed.
   TouchEvent.addEnd(touchEnd, 0);
   _isLeft = !_isLeft;
   _moveAmount = Constants.ferrisFullSpeed;
  }
 }

 private void touchEnd(TouchData data)
 {
  TouchEvent.removeEnd(touchEnd, 0);
  _moveAmount = Constants.ferrisNormalSpeed;
 }

 /// <summary>
 /// Puts the car's color sprite at the given depth and its base sprite one below it. Seated cars
 /// use 18, NPC cars 2, and a reset uses 1.
 /// </summary>
 private void changeCarDepth(int carIndex, int depth)
 {
  var car = _carList[carIndex];
  var trans = car.transform.FindChild("ferris_car_cont").FindChild("ferris_car_color");
  var sprite = trans.GetComponent<SpriteRenderer>();
  sprite.sortingOrder = depth;
  trans = car.transform.FindChild("ferris_car_cont").FindChild("ferris_car_color_base");
  sprite = trans.GetComponent<SpriteRenderer>();
  sprite.sortingOrder = depth - 1;
 }

 private void start()
 {
  initAlarm();

  ((Scene2_InGameManager)SceneBase.self).vehicleTapCount = 0;
  // Integer Range excludes the maximum, so this picks a car from 0 to 5.
  _currentCarIndex = UnityEngine.Random.Range(0,  _carList.Count);
  var car = _carList[_currentCarIndex];
  changeCarDepth(_currentCarIndex, 18);

  var pos = new Vector3(0, -125, -30);
  var go = GameObject.Find("Main Charactor");
  go.transform.parent = car.transform.FindChild("ferris_car_cont");
  go.transform.localPosition = pos;
  go.GetComponent<BoxCollider>().enabled = false;
  go.GetComponent<Charactor>().isLeft = false;

  if(Pet.current != null)
  {
   var pet = Pet.current;
   var petNode = pet.gameObject;

   _currentPetIndex = _currentCarIndex + 1;
   // The pet rides in the next car and wraps from the last car to car 0.
   if(_currentPetIndex >= _carList.Count) _currentPetIndex = 0;
   var petCar = _carList[_currentPetIndex];

   pet.getOnVehicle(petCar.transform.FindChild("ferris_car_cont"));
   changeCarDepth(_currentPetIndex, 18);

   StartCoroutine("coroutineTurnPet");
  }

  var currentIndex = _currentCarIndex;
  var totalLength = _carList.Count;
  // The two NPCs take the cars 2 and 4 after the character's car. Example: character in car 3
  // gives cars 5 and 1 (3+2=5, 5+2=7-6=1). The pet's car is character+1, so no car gets two
  // riders.
  for(var i = 0; i < 2; i++)
  {
   currentIndex += 2;
   if(currentIndex >= totalLength) currentIndex -= totalLength;

   changeCarDepth(currentIndex, 2);

   var npc = Single<CharactorPool>.of.getNPC(_carList[currentIndex].transform.FindChild("ferris_car_cont"), new Vector3(0, -4000), false, true);
   var npcComp = npc.GetComponent<NPC>();
   BoneAnimationUtil.delayPlay(npcComp.boneAni, "NPC_Vehicle_Stand", 0.3f, pos);
   BoneAnimationUtil.delayPlay(npcComp.boneFacial, "Smile1", 0.3f);

   npcList.Add(npc);
  }

  TouchEvent.addBegin(touchBegin, 0);
  TEvent<VehicleEvent>.execute(VehicleEvent.FERRIS_START);
  // The ride ends by itself when this alarm fires FERRIS_END after the ride time.
  _alarm0 = Alarm<VehicleEvent>.start(TEvent<VehicleEvent>.execute, VehicleEvent.FERRIS_END, VehicleConstants.balloonPlayTime, false);

  StartCoroutine("coroutineTurnCharactor");
 }

 /// <summary>
 /// Parameterless form that the FERRIS_END event calls; it counts as a normal end.
 /// </summary>
 private void ferrisEnd()
 {
  ferrisEnd(true);
 }

 /// <summary>
 /// With normalEnd false (from startMain) only the seating, depth, tap and NPC cleanup runs. The
 /// camera, NPC manager, vehicle state and character stay as they are.
 /// </summary>
 private void ferrisEnd(bool normalEnd)
 {
  var collider = GetComponent<BoxCollider>();
  collider.size = _size;
  changeCarDepth(_currentCarIndex, 1);

  if(_currentPetIndex != -1)
  {
   Pet.current.getOffVehicle();
   changeCarDepth(_currentPetIndex, 1);
   _currentPetIndex = -1;
   StopCoroutine("coroutineTurnPet");
  }

  TouchEvent.removeBegin(touchBegin, 0);
  StopCoroutine("coroutineTurnCharactor");

  if(normalEnd)
  {
   var scene = ((Scene2_InGameManager)SceneBase.self);
   scene.setZoom(1f, 1.5f, 0f);
   SingleObject<NPCManager>.of.show();
   Vehicle.currentVehicle = "none";

   var go = GameObject.Find("Main Charactor");
   go.GetComponent<BoxCollider>().enabled = true;
   var comp = go.GetComponent<Charactor>();
   comp.isLeft = false;
   comp.setDefaultParent();
   comp.setDefault();
   comp.actionFireHandler(ActionType.WALK_OUT);

   Alarm.start(Scene2_InGameManager.checkDayState, 2f, true);
  }

  foreach(var go in npcList)
  {
   // Each NPC sits under a car's ferris_car_cont, so its grandparent is the car root whose index
   // is reset.
   var i = _carList.IndexOf(go.transform.parent.parent.gameObject);
   changeCarDepth(i, 1);
   Single<CharactorPool>.of.returnNPC(go);
  }
  // Empties the list after all NPCs go back to the pool, so the next ride starts with none.
  npcList.RemoveRange(0, npcList.Count);
 }

 private IEnumerator coroutineTurnCharactor()
 {
  var isLeft = false;
  while(true)
  {
   // The integer Range gives a wait of 5, 6 or 7 seconds between turns.
   yield return new WaitForSeconds(UnityEngine.Random.Range(5, 8));
   isLeft = !isLeft;
   TEvent<CharactorEvent, bool>.execute(CharactorEvent.TURN, isLeft);
  }
 }

 private IEnumerator coroutineTurnPet()
 {
  var isLeft = true;
  while(true)
  {
   yield return new WaitForSeconds(UnityEngine.Random.Range(5, 8));
   isLeft = !isLeft;
   Pet.current.isLeft = isLeft;
  }
 }

 private void initAlarm()
 {
  if(_alarm0 != null)
  {
   _alarm0.stop(true);
   _alarm0 = null;
  }
 }

 protected override void aniInitIdle(){}
 protected override void aniPlayIdleTween(){}

 /// <summary>
 /// Starts a ride; the riders are seated 6.92 seconds later, when the alarm calls start.
 /// </summary>
 public override void enterStore()
 {
  Scene2_InGameManager.nextDayState();
  Scene2_InGameManager.enableTouch = false;

  var scene = ((Scene2_InGameManager)SceneBase.self);
  scene.setZoom(0.8f, 2f, 0f);
  var collider = GetComponent<BoxCollider>();
  collider.size = _sizeFull;

  SingleObject<NPCManager>.of.hide(true);

  Vehicle.currentVehicle = "ferris";

  _alarm0 = Alarm.start(start, 6.92f, false);
 }
}
