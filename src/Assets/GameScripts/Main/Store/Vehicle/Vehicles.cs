/*
 * Vehicle events, vehicle kind strings and balloon timing constants.
 */
using UnityEngine;

public enum VehicleEvent
{
	BALLOON_START,
	BALLOON_END,
	BALLOON_LANDING_START,
	BALLOON_LANDING_COMPLETE,
	CAR_START,
	CAR_GET_OFF,
	CAR_END,
	TAP_VEHICLE,
	FERRIS_START,
	FERRIS_END,
	HORSE_START,
	HORSE_END,

	/// <summary>
	/// EVENT_START takes value 12, right after HORSE_END.
	/// </summary>
	EVENT_START,
}

public static class VehicleType
{
	/// <summary>
	/// Kinds are strings, including "none", not an enum, so comparisons are by exact text.
	/// </summary>
	public const string none = "none";
	public const string car = "car";
	public const string balloon = "balloon";
	public const string ferris = "ferris";
	public const string balloons = "balloons";
	public const string horse = "horse";
}

public static class VehicleConstants
{
	public const float balloonRotateDegree = 10;
	public const float balloonRotateTime = 2;
	public const float balloonPlayTime = 20;
}
