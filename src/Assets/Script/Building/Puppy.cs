/*
 * Drives the puppy building's neon lights. aniInitIdle collects 21 light sprites, turns them all
 * off and starts with the sequence pattern. Each call to aniPlayIdleCross advances the current
 * pattern by one step through the _animating delegate. When a pattern finishes, setNextAnimating
 * picks the next command and resets both step counters.
 */
using UnityEngine;
using System.Collections.Generic;

public class Puppy : Building
{
 private List<NeonType> _commandList = new List<NeonType>() {NeonType.Sequence, NeonType.OnOff, NeonType.Cross};
 private List<SpriteRenderer> _lightList;
 private int _commandIndex;
 private int _lightIndex;
 private int _countIndex;
 private int _lightLength;
 private NeonType _currentType;
 private Listener _animating;

 private void changeLight(SpriteRenderer sprite, bool on)
 {
  var color = sprite.color;
  // Turning a light on or off only changes its alpha to 1 or 0; its tint is kept.
  color.a = on ? 1 : 0;
  sprite.color = color;
 }

 private void changeAllLight(bool on)
 {
  for(var i = 0; i < _lightLength; i++)
  {
   changeLight(_lightList[i], on);
  }
 }

 private void setNextAnimating()
 {
  _commandIndex++;
  // _commandIndex starts at 0 (Sequence), so the order after that is OnOff, Cross, Sequence and so
  // on.
  if(_commandIndex >= _commandList.Count) _commandIndex = 0;
  var type = _commandList[_commandIndex];
  switch(type)
  {
   case NeonType.Sequence:
    _animating = sequence;
    break;
   case NeonType.Cross:
    _animating = cross;
    break;
   case NeonType.OnOff:
    _animating = onOff;
    break;
  }
  _lightIndex = 0;
  _countIndex = 0;
 }

 private void sequence()
 {
  // Lights one more light per call. With 21 lights this takes 21 calls, and a 22nd call clears
  // them all and switches pattern.
  if(_lightIndex < _lightLength)
  {
   changeLight(_lightList[_lightIndex], true);
   _lightIndex++;
  }
  else
  {
   changeAllLight(false);
   setNextAnimating();
  }
 }

 private void cross()
 {
  if(_countIndex < 11)
  {
   // Even steps light indices 0, 2, 4 and so on, and odd steps light 1, 3, 5 and so on. Eleven
   // steps (0 to 10) end on an even step before the clearing call.
   var onLightIndex = _countIndex % 2 == 0 ? 0 : 1;
   for(var i = 0; i < _lightLength; i++)
   {
    changeLight(_lightList[i], i % 2 == onLightIndex);
   }
   _countIndex++;
  }
  else
  {
   changeAllLight(false);
   setNextAnimating();
  }
 }

 private void onOff()
 {
  if(_countIndex < 10)
  {
   // Steps 0 to 9 alternate all-on and all-off, so step 9 leaves them off and no clearing call is
   // needed.
   var on = _countIndex % 2 == 0;
   changeAllLight(on);
   _countIndex++;
  }
  else setNextAnimating();
 }

 protected override void aniInitIdle()
 {
  base.aniInitIdle();

  _lightList = new List<SpriteRenderer>();
  var trans = transform.FindChild("Body").FindChild("puppy_light_on_cont");
  // Finds the children puppy_light1 through puppy_light21.
  for(var i = 1; i < 22; i++)
  {
   var sprite = trans.FindChild("puppy_light" + i).GetComponent<SpriteRenderer>();
   changeLight(sprite, false);
   _lightList.Add(sprite);
  }

  _lightLength = _lightList.Count;

  _animating = sequence;
 }

 protected override void aniPlayIdleCross()
 {
  _animating();
 }
}
