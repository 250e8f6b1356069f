/// <summary>
/// Compile-time constants for game tuning and identifiers: movement amounts, camera size and zoom
/// levels, timings, counts, speeds, event distances, scales, a full-version flag, key strings,
/// IAPID strings, layer names and platform names.
/// </summary>
public static class Constants
{
	public const string eventAlertIndex = "event_alert_index";
	public const int eventDay = 3;
	/// <summary>
	/// World move amounts rise from 3 (main and balloon default) through 6, 10, 15, 18 and 20 to 25
	/// (UFO).
	/// </summary>
	public const float worldMoveAmountMain = 3f;
	public const float worldMoveAmountWalk = 10f;
	public const float worldMoveAmountBalloonDefault = 3f;
	public const float worldMoveAmountBalloonTapped = 6f;
	public const float worldMoveAmountBalloonEnd = 15f;
	public const float worldMoveAmountFast = 18f;
	public const float worldMoveAmountCar = 20f;
	public const float worldMoveAmountUFO = 25f;
	public const float balloonUpTime = 5f;
	public const float cameraDefaultSize = 3.82f;
	/// <summary>
	/// Zoom levels lie between zoomMin 1 and zoomMax about 1.806. zoomMove is about 1.257 and
	/// zoomBalloon about 1.518.
	/// </summary>
	public const float zoomMax = 1.8062828f;
	public const float zoomBalloon = 1.5183247f;
	public const float zoomMin = 1f;
	public const float zoomMove = 1.2565446f;
	public const float zoomMoveTime = 1f;
	public const float startDelay = 1f;
	public const int npcCount = 3;
	public const float npcBicycleSpeed = 8.5f;
	public const float npcBicycleOverSpeed = 12f;
	public const float npcSkateboardSpeed = 7f;
	public const float npcSkateboardOverSpeed = 10f;
	public const int butterflyCount = 3;
	public const float ferrisNormalSpeed = 10f;
	public const float ferrisFullSpeed = 200f;
	public const float dayChangeDurationDefault = 5f;
	public const float dayChangeDurationFast = 0.4f;
	/// <summary>
	/// Air balloon speeds are negative and grow in magnitude from -30 to -50 to -200.
	/// </summary>
	public const float airballoonSpeedDefault = -30f;
	public const float airballoonSpeedFast = -50f;
	public const float airballoonSpeedFastest = -200f;
	public const float airballoonDelay = 10f;
	/// <summary>
	/// eventDistMin (180) is below eventDistMax (250); keep that order if both bound one range.
	/// </summary>
	public const float eventDistMin = 180f;
	public const float eventDistMax = 250f;
	public const float scaleLargeBalloons = 1.15f;
	public const float scaleLargeBalloon = 1.4f;
	public const bool isFullVersion = false;
}

public static class TConstants
{
	public const int loginMaxCount = 100;
	public const int playMaxCount = 100;
	/// <summary>
	/// This repeats Constants.eventDay (3) as a separate constant, so changing one leaves the other
	/// unchanged.
	/// </summary>
	public const int eventDay = 3;
}

public static class IAPID
{
	public const string FULL_VERSION_EVENT = "village001";
	public const string FULL_VERSION = "village002";
}

public static class Layers
{
	public const string SystemUI = "SystemUI";
}

public static class PlatformType
{
	public const string editor = "editor";
	public const string web = "web";
	public const string android = "android";
	public const string ios = "ios";
	public const string metro = "metro";
	public const string wp8 = "wp8";
}

public static class Layer
{
	public const int UI = 5;
}
