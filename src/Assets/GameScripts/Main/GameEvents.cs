/// <summary>
/// Event and state enums for game flow, world movement, background, environment, UI, screenshots,
/// the animation reader, native purchase changes and actions.
/// </summary>
public enum GameEvent
{
	START_MAIN_PREINIT,
	START_MAIN,
	START_MAIN_END,
	START_GAME,
	START_GAME_END,
	READY,
	MOVE,
	MOVE_TO,
	MOVE_TO_START,
	MOVE_TO_END,
	ZOOM,
	INTRO_SKIP,
	DISABLE_TOUCH,
	END_GAME,
	RESTART,
}

/// <summary>
/// Three states: Main 0, InGame 1, DAWN 2.
/// </summary>
public enum GameState
{
	Main,
	InGame,
	DAWN,
}

/// <summary>
/// Members take implicit values 0 to 12 in declaration order, starting at START_MAIN_ANI_END = 0.
/// Inserting a member shifts every later value.
/// </summary>
public enum StartEvent
{
	START_MAIN_ANI_END,
	START_GAME_TIME_SETTED,
	START_GAME_WORLD_ROT,
	START_GAME_FOCUSED_HOME,
	START_GAME_ANIMATION_END,
	START_GAME_MOVE_TO_END,
	START_GAME_SHOW_AROUND_END,
	START_GAME_ALL_ANIMATION_END,
	END_GAME_MOVE_TO,
	END_GAME_MOVE_TO_END,
	END_GAME_OPEN_DOOR,
	END_GAME_ENTER_HOME,
	END_GAME_ALL_ANIMATION,
}

public enum MOVE_STATE
{
	FOCUS_HOME,
	INTRO_MOVE,
	NORMAL,
	BALLOON_MOVE,
}

public enum BackgroundEvent
{
	NEXT,
	NEXT_KEEP_BEFORE,
}

public enum EnviromentEvent
{
	START_FIREWORKS,
	END_FIREWORKS,
}

public enum WorldEvent
{
	UPDATE,
}

public enum UIEvent
{
	FRONT_OF_STORE,
	LEAVE_STORE,
	ENTER_STORE,
}

public enum ScreenShotEvent
{
	Show,
	Capture,
	HideEnd,
}

public enum AniReaderEvent
{
	READY,
}

public enum VillageNativeEvent
{
	IAP_CHANGED,
}

public enum ActionEvent
{
	FIRED,
	CUSTOM,
}
