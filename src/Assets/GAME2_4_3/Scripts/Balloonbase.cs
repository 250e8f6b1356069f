/*
 * Drives a building that a balloon vehicle leaves from and lands on, by toggling its balloon and
 * rope child objects by path under "Body". `enterStore` starts a departure from this building: it
 * hides the balloon, plays "start_balloon", records "balloon" as the current vehicle and seats the
 * pet. On a BALLOON_START event, the `_startAtThis` flag keeps the rope visible at the building
 * the balloon left from and hides it elsewhere. Landing, and START_MAIN, restore the balloon and
 * rope and reset the rope transforms.
 */
using UnityEngine;

public class Balloonbase : Building
{
  /// <summary>
  /// True only between this building's `enterStore` and the next `balloonStart`, which consumes and
  /// clears it.
  /// </summary>
  private bool _startAtThis;

  public override void Initialize()
  {
    base.Initialize();

    TEvent<GameEvent>.add(GameEvent.START_MAIN, startMain);
    TEvent<VehicleEvent, bool>.add(VehicleEvent.BALLOON_START, balloonStart);
    TEvent<VehicleEvent>.add(VehicleEvent.BALLOON_LANDING_COMPLETE, balloonLandingComplete);
    #region 슬롯에 이동 수단이 예약 되어 있는 경우
    // If a balloon trip is already under way when this building initializes, it starts with its
    // balloon and rope hidden. `_startAtThis` is false at that point, so the hide branch runs.
    if (Vehicle.currentVehicle == "balloon")
    {
      balloonStart(false);
    }
    #endregion
  }
  
  public override void Destroy()
  {
    base.Destroy();

    TEvent<GameEvent>.remove(GameEvent.START_MAIN, startMain);
    TEvent<VehicleEvent, bool>.remove(VehicleEvent.BALLOON_START, balloonStart);
    TEvent<VehicleEvent>.remove(VehicleEvent.BALLOON_LANDING_COMPLETE, balloonLandingComplete);
  }

  void startMain()
  {
    // Calls the overload with `setPet` true, so at START_MAIN the balloon and rope are shown and
    // any current pet gets off its vehicle.
    balloonLandingComplete();
  }

  void balloonStart(bool isLeft)
  {
    // Only the building the balloon left from keeps its rope. For every other instance, both the
    // balloon and the rope are hidden.
    if (!_startAtThis)
    {
      transform.FindChild("Body").FindChild("balloon_container").FindChild("balloon").gameObject.SetActive(false);
      transform.FindChild("Body").FindChild("balloon_rope_cont").gameObject.SetActive(false);
    }
    _startAtThis = false;
  }

  void balloonLandingComplete()
  {
    balloonLandingComplete(true);
  }

  void balloonLandingComplete(bool setPet)
  {
    transform.FindChild("Body").FindChild("balloon_container").FindChild("balloon").gameObject.SetActive(true);
    GameObject cont = transform.FindChild("Body").FindChild("balloon_rope_cont").gameObject;
    cont.SetActive(true);
    #region =========================
    // 색깔 변경이 일어났을 때 꼬여있는 로프를 원상 복귀 시켜준다.
    var autoRun = cont.transform.FindChild("balloon_base_rope1_3");
    // Each rope segment is nested inside the previous one, so `autoRun` walks down the chain
    // resetting rotation and scale. The third rope's top is set to 180 degrees about y instead of
    // zero.
    autoRun.localEulerAngles = Vector3.zero;
    autoRun.localScale = Vector3.one;
    autoRun = autoRun.FindChild("balloon_base_rope1_2");
    autoRun.localEulerAngles = Vector3.zero;
    autoRun = autoRun.FindChild("balloon_base_rope1_1");
    autoRun.localEulerAngles = Vector3.zero;
    autoRun = cont.transform.FindChild("balloon_base_rope2");
    autoRun.localScale = Vector3.one;
    autoRun = cont.transform.FindChild("balloon_base_rope3_3");
    autoRun.localEulerAngles = new Vector3(0f, 180f, 0f);
    autoRun.localScale = Vector3.one;
    autoRun = autoRun.FindChild("balloon_base_rope3_2");
    autoRun.localEulerAngles = Vector3.zero;
    autoRun = autoRun.FindChild("balloon_base_rope3_1");
    autoRun.localEulerAngles = Vector3.zero;
    #endregion
    // `setPet` false restores the visuals without making the pet leave the vehicle.
    if (Pet.current != null && setPet)
    {
      Pet.current.getOffVehicle();
    }
  }
  
  public override void enterStore()
  {
    // Touch is enabled before `base.enterStore()` runs.
    Scene2_InGameManager.enableTouch = true;

    base.enterStore();
    // Set before BALLOON_START is expected, so this building's own `balloonStart` skips the hide.
    _startAtThis = true;
    stopIdleCross();
    transform.FindChild("Body").FindChild("balloon_container").FindChild("balloon").gameObject.SetActive(false);
    AniManager.of.conditionPlay("start_balloon");
    Vehicle.currentVehicle = "balloon";
    if (Pet.current != null)
    {
      Pet.current.getOnVehicle();
    }
  }
  
  /// <summary>
  /// The override is empty, so nothing runs here when the store animation ends.
  /// </summary>
  public override void storeAnimationEnd()
  {
  }
}
