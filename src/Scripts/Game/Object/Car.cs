/*
 * Replaces the Building store visit with a car ride: entering fires CAR_START and hides the car
 * until CAR_END shows it, with no door or end sequence.
 */
using UnityEngine;

public class Car : Building {
	private GameObject _car;
	
	public override void Initialize() {
		base.Initialize();
		_car = transform.FindChild("car_cont").gameObject;
		
		TEvent<VehicleEvent>.add(VehicleEvent.CAR_END, carEndHandler);
	}
	
	public override void Destroy() {
		base.Destroy();
		_car = null;
		
		TEvent<VehicleEvent>.remove(VehicleEvent.CAR_END, carEndHandler);
	}
	
	private void carEndHandler() {
		_car.SetActive(true);
	}
	
	public override void enterStore()
	{
		TEvent<VehicleEvent>.execute(VehicleEvent.CAR_START);
		_car.SetActive(false);
		Scene2_InGameManager.enableTouch = true;
	}
	
	public override void storeAnimationEnd()
	{
		
	}
}
