/// <summary>
/// Enumerations and string keys for characters. ActionType names character actions, and BodyType
/// and FacialType hold animation names as strings. CharactorEvent names character notifications,
/// and the depth classes give integer depth values for the body and face layers.
/// </summary>
public enum ActionType
{
	IDLE,
	IDLE_NO_BLEND,
	NPC_TAP,
	RUN,
	SWING_ARM,
	TAP_BALLOON,
	TAP_BALLOON_ANGRY,
	CHRACTOR_PUSH,
	START_GAME_MOVE_END,
	END_GAME,
	END_GAME_ENTER_HOME,
	CAR_TAP,
	CLOTH_SHOP,
	SHOES_SHOP,
	HAT_SHOP,
	HAT_PUSH,
	HAIR_SHOP,
	PET_SHOP,
	FERRIS_WHEEL_IN,
	WALK_IN,
	WALK_OUT,
	ICECREAM,
	BALLOONS_UP,
	BALLOONS_STAND,
	BALLOONS_TAP,
	BALLOONS_DROP,
	FLOWER_SMELL,
	FRUITS_EAT,
	HOTDOG_EAT,
	DONUT_SHOP,
	GLASSES_SHOP,
	PLAY_BALL,
	BREAD_EAT,
	HORSE_GET_IN,
	CHARLIE_CHAPLIN,
	MARILYN_MONROE,
	UFO_GET_IN,
	UFO_GET_OFF,
	BALL_EVENT_1,
	BALL_EVENT_2,
	BUY_APP,
}

/// <summary>
/// Each constant's value is the exact string used for matching, usually the member name with
/// underscores between words. An edit here must be matched wherever the same string is used.
/// </summary>
public static class BodyType
{
	public const string Idle = "Idle";
	public const string Stand = "Stand";
	public const string Walk1 = "Walk1";
	public const string Walk2 = "Walk2";
	public const string Walk2Start = "Walk2_Start";
	public const string Jump1 = "Jump1";
	public const string Jump2 = "Jump2";
	public const string SwingArm = "SwingArm";
	public const string CarStand = "Car_Stand";
	public const string CarRun = "Car_Run";
	public const string CarSwingArm = "Car_SwingArm";
	public const string SkateboardRun = "Skateboard_Run";
	/// <summary>
	/// Casing differs between related keys: this value ends in lowercase "faster", while
	/// BicycleRunFaster ends in "Faster". An ordinal comparison treats them as different, so copy
	/// the values exactly.
	/// </summary>
	public const string SkateboardRunFaster = "Skateboard_Run_faster";
	public const string BicycleRun = "Bicycle_Run";
	public const string BicycleRunFaster = "Bicycle_Run_Faster";
	public const string VehicleStand = "Vehicle_Stand";
	public const string VehicleShake = "Vehicle_Shake";
	public const string Push = "Push";
	public const string SleepWalk = "Sleep_Walk";
	public const string Sleep = "Sleep";
	public const string WakeUp = "Wake_Up";
	public const string Yawn = "Yawn";
	public const string EnterHome = "Enter_Home";
	public const string Impressive = "Impressive";
	public const string ImpressiveFerris = "Impressive_Ferris";
	public const string Go = "Go";
	public const string WalkIn = "Walk_In";
	public const string WalkOut = "Walk_Out";
	public const string WalkOutHair = "Walk_Out_Hair";
	public const string ClothLook = "Cloth_Look";
	public const string WalkAround = "Walk_Around";
	public const string HatDrop = "Hat_Drop";
	public const string HatFix = "Hat_Fix";
	public const string Brag = "Brag";
	public const string HairInflate = "Hair_Inflate";
	public const string ShoesLook = "Shoes_Look";
	public const string ShoesDumpling = "Shoes_Dumpling";
	public const string PetLook = "Pet_Look";
	public const string Dumpling = "Dumpling";
	public const string NPCVehicleStand = "NPC_Vehicle_Stand";
	public const string IcecreamEat = "Icecream_Eat";
	public const string BalloonsGet = "Balloons_Get";
	public const string BalloonsStand = "Balloons_Stand";
	public const string BalloonsTap = "Balloons_Tap";
	public const string BalloonsDrop = "Balloons_Drop";
	public const string GetObject = "Get_Object";
	public const string FlowerSmell = "Flower_Smell";
	public const string FruitsEat = "Fruits_Eat";
	public const string FruitsEatFail = "Fruits_Eat_Fail";
	public const string HotdogEat = "Hotdog_Eat";
	public const string DonutEat = "Donut_Eat";
	public const string GlassesPutOn = "Glasses_Put_On";
	/// <summary>
	/// Several values have no underscore, such as "SwingArm" and "PlayBall", so a value can't be
	/// derived from its member name by rule.
	/// </summary>
	public const string PlayBall = "PlayBall";
	public const string BreadEat = "Bread_Eat";
	public const string HorseStand = "Horse_Stand";
	public const string HorseDizzy = "Horse_Dizzy";
	public const string HorseAngry = "Horse_Angry";
	public const string CharlieChaplin = "Charlie_Chaplin";
	public const string MarilynMonroe = "Marilyn_Monroe";
	public const string BalloonsDropDown = "Balloons_DropDown";
	public const string UFOGetIn = "UFO_Get_In";
	public const string UFOGetOff = "UFO_Get_Off";
	public const string UFONPCIdle = "UFO_NPC_Idle";
	public const string UFONPCArm = "UFO_NPC_Arm";
	public const string BallEvent1 = "Ball_Event_1";
	public const string BallEvent2 = "Ball_Event_2";
	public const string BuyApp = "Buy_App";
}

/// <summary>
/// Facial expression keys, matched as strings like BodyType. Several values repeat BodyType strings
/// ("Sleep", "Wake_Up", "Yawn", "Charlie_Chaplin", "Buy_App"). The two classes are separate, so
/// changing one does not change the other.
/// </summary>
public static class FacialType
{
	public const string Normal = "Normal";
	public const string Smile1 = "Smile1";
	public const string Smile2 = "Smile2";
	public const string Smile3 = "Smile3";
	public const string Happy = "Happy";
	public const string Laugh = "Laugh";
	public const string Dizzy = "Dizzy";
	public const string Cry = "Cry";
	public const string Refuse = "Refuse";
	public const string Surprise = "Surprise";
	public const string Pain = "Pain";
	public const string Angry = "Angry";
	public const string Sleep = "Sleep";
	public const string WakeUp = "Wake_Up";
	public const string Yawn = "Yawn";
	public const string Impressive1 = "Impressive1";
	public const string Impressive2 = "Impressive2";
	public const string Crouch = "Crouch";
	public const string Lovely = "Lovely";
	public const string Embarrassed = "Embarrassed";
	public const string LookDownAround = "Look_Down_Around";
	public const string Whistle = "Whistle";
	public const string LookUp = "Look_Up";
	public const string LookUpEnd = "Look_Up_End";
	public const string Lick = "Lick";
	public const string Smell = "Smell";
	public const string Eat1 = "Eat1";
	public const string Eat2 = "Eat2";
	public const string CrookedGlassesLaugh = "Crooked_Glasses_Laugh";
	/// <summary>
	/// The member name and its value are spelled differently here: the value is
	/// "Crooked_Glasses_Embarrassed".
	/// </summary>
	public const string CrookedGlassesEmbarressed = "Crooked_Glasses_Embarrassed";
	public const string Proud = "Proud";
	public const string AdjustGlasses1 = "Adjust_Glasses1";
	public const string AdjustGlasses2 = "Adjust_Glasses2";
	/// <summary>
	/// This value keeps the name's spelling, "Eat_Embarressed", unlike the entry above, so code
	/// must use the exact value.
	/// </summary>
	public const string EatEmbarressed = "Eat_Embarressed";
	public const string CharlieChaplin = "Charlie_Chaplin";
	public const string Frown = "Frown";
	public const string Serious = "Serious";
	public const string Concentrate = "Concentrate";
	public const string BuyApp = "Buy_App";
}

/// <summary>
/// Values follow declaration order from TURN = 0 to RESETTED = 7. Code that stores these as
/// integers depends on that order.
/// </summary>
public enum CharactorEvent
{
	TURN,
	TURNED,
	CHANGE_HEIGHT,
	STORE_ANIMATION_END,
	SHOW_EFFECT,
	HIDE_EFFECT,
	SETTED,
	RESETTED,
}

/// <summary>
/// Lowercase character kind keys.
/// </summary>
public static class CharactorType
{
	public const string Bear = "bear";
	public const string Dog = "dog";
	public const string Rabbit = "rabbit";
	public const string Fox = "fox";
}

/// <summary>
/// Body depths step by 5: 0, 5, 10 and 15.
/// </summary>
public static class CharaDepthBody
{
	public const int store = 0;
	public const int npc = 5;
	public const int pet = 10;
	public const int mainChara = 15;
}

/// <summary>
/// Each facial depth is its body depth plus one: store 1 vs 0, npc 6 vs 5, mainChara 16 vs 15. Pet
/// has no facial entry here.
/// </summary>
public static class CharaDepthFacial
{
	public const int store = 1;
	public const int npc = 6;
	public const int mainChara = 16;
}

public enum BoneAnimationPropertyType
{
	TAG_PLAY,
	NORMAL,
}

/// <summary>
/// A single key, "Charactor", spelled as in the type names.
/// </summary>
public static class BoneAnimationType
{
	public const string Charactor = "Charactor";
}
