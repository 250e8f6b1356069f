/*
 * Runs the home building. On Awake it maps each sign child named with the "myhouse_sign_" prefix
 * by the rest of its name. changeSign shows only the sign that matches the current character type,
 * and it runs again on each CharactorEvent.RESETTED. While the object is enabled, the windmill and
 * scope tweens restart themselves from their onComplete handlers, and OnDisable stops them.
 */
using UnityEngine;
using System.Collections.Generic;

public class Home : Building
{
 public GameObject windmill;
 public GameObject scope;

 private IAni _tw0;
 private IAni _tw1;
 private Dictionary<string, GameObject> _signDic;

 void Awake()
 {
  Initialize();
  _signDic = new Dictionary<string, GameObject>();

  var trans = transform.FindChild("home_container").FindChild("home_sign_container");
  var length = trans.transform.childCount;
  Transform tempTrans;
  string signName;
  for(var i = 0; i < length; i++)
  {
   tempTrans = trans.transform.GetChild(i);
   if(tempTrans.name.IndexOf("myhouse_sign_") != -1)
   {
    // The key is the name after the prefix, which changeSign compares with the character type.
    signName = tempTrans.name.Replace("myhouse_sign_", string.Empty);
    _signDic[signName] = tempTrans.gameObject;
   }
  }

  TEvent<CharactorEvent>.add(CharactorEvent.RESETTED, changeSign);
  changeSign();
 }

 public override void Destroy()
 {
  TEvent<CharactorEvent>.remove(CharactorEvent.RESETTED, changeSign);
  base.Destroy();
 }

 void OnEnable()
 {
  startAnimation();
 }

 void OnDisable()
 {
  endAnimation();
 }

 private void changeSign()
 {
  var type = Single<CharactorPool>.of.charactorType;

  string name;
  var array = DataUtil.getArrayFromCollection<string>(_signDic.Keys);
  var length = array.Length;
  for(var i = 0; i < length; i++)
  {
   name = array[i];
   // Exactly one matching key stays visible; if no key matches, every sign is hidden.
   _signDic[name].SetActive(name == type);
  }
 }

 private void startAnimation()
 {
  aniWindmill();
  aniScope();
 }

 private void aniWindmill()
 {
  // Resetting to 0 makes each 2-second pass turn a full 0 to 360 degrees before it restarts.
  windmill.transform.localEulerAngles = Vector3.zero;
  _tw0 = XTween.to(windmill, new Dictionary<TD, float> {{TD.rotationZ, 360}}, 2f);
  _tw0.onComplete = new StateListener(aniWindmill);
  _tw0.play();
 }

 private void aniScope()
 {
  var t0 = XTween.to(scope, new Dictionary<TD, float> {{TD.rotationZ, 20}}, 1f, Sine.easeOut);
  var t1 = XTween.to(scope, new Dictionary<TD, float> {{TD.rotationZ, 0}}, 0.8f, Sine.easeOut);
  // After a 2-second delay the scope swings to 20 degrees over 1 second and back over 0.8 seconds,
  // then the cycle repeats.
  _tw1 = XTween.delay(XTween.serialTweens(new List<IAni> {t0, t1}), 2f, 0f);
  _tw1.onComplete = new StateListener(aniScope);
  _tw1.play();
 }

 /// <summary>
 /// Both tweens must have been created by startAnimation before this runs.
 /// </summary>
 private void endAnimation()
 {
  _tw0.stop();
  _tw1.stop();
 }
}
