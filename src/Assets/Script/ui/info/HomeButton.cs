/*
 * Two-state home button. A press on the inactive sprite swaps in the active one, bounces it from
 * half scale to full, and arms a revert through Alarm after 3. A press on the active sprite
 * reverts the button and broadcasts HOME_PRESSED.
 */
using UnityEngine;
using System.Collections.Generic;

public class HomeButton : TopButton {

	// PRIVATE
	private IAni _tweenShowActivate;
	private GameObject _homeDeactive;
	private GameObject _homeActive;

	private AlarmObject _alarm;

	#region - pubilc
	public override void Initialize() {
		base.Initialize();

		_homeDeactive = transform.FindChild("Home_deactive").gameObject;
		_homeActive = transform.FindChild("Home_active").gameObject;
		_homeActive.SetActive(false);
		_homeDeactive.GetComponent<UIButton>().onClick.Add(new EventDelegate(pressedDeactivate));
		_homeActive.GetComponent<UIButton>().onClick.Add(new EventDelegate(pressedActivate));
		_tweenShowActivate = XTween.to(_homeActive, new Dictionary<TD, float>{{TD.scaleX, 1}, {TD.scaleY, 1}}, 0.7f, Bounce.easeOut);
	}

	public override void Destroy() {
		
	}

	private void initAlarm() {
		// Stops any pending revert, so a repeated press restarts the timer instead of stacking
		// alarms.
		if (_alarm != null) {
			_alarm.stop(true);
			_alarm = null;
		}
	}

	public void pressedDeactivate() {
		_homeDeactive.SetActive(false);
		_homeActive.transform.localScale = new Vector3(0.5f, 0.5f);
		_homeActive.SetActive(true);
		_tweenShowActivate.play();

		initAlarm();
		_alarm = Alarm.start(deactive, 3, false);
	}

	public void pressedActivate() {
		deactive();
		TEvent<BellezaUIEvent>.execute(BellezaUIEvent.HOME_PRESSED);
	}

	public void deactive() {
		_homeDeactive.SetActive(true);
		_homeActive.SetActive(false);

		// This also clears the alarm reference when the alarm itself is what called deactive.
		initAlarm();
	}
	#endregion
}
