/*
 * Turns an ActionType into an ordered list of BoneAnimationProperty steps, each pairing a facial
 * name with an optional body clip. It also builds a list of BoneEffectProperty entries for the two
 * actions that have effects. The idle step is rebuilt on each read from the static
 * Vehicle.currentVehicle string, so the same action can end in a different idle pose depending on
 * the vehicle. Some actions also have side effects in getAnimationList: screenshot alarms,
 * clearing Scene2_InGameManager.enableTouch, or a GameEvent.DISABLE_TOUCH with a duration raised
 * after the switch. Several steps carry callbacks that raise StartEvent or CharactorEvent through
 * TEvent, and storeAnimationEnd gives touch back and rechecks the day state when a shop sequence
 * finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationList
{
    /// <summary>
    /// Body clip for the idle step, chosen by the current vehicle. "car" has its own stand clip,
    /// and "balloon" and "ferris" share Vehicle_Stand. Any other value, including the "none" used
    /// by RUN and SWING_ARM, falls back to Stand.
    /// </summary>
    public static string idleAnimation
    {
        get
        {
            switch (Vehicle.currentVehicle)
            {
                case "car":
                    return "Car_Stand";
                case "balloon":
                    return "Vehicle_Stand";
                case "ferris":
                    return "Vehicle_Stand";
                default:
                    return "Stand";
            }
        }
    }
    /// <summary>
    /// Cross-fade used when blending into idle: 0 for balloon and ferris, 0.3 for the car, and 0.7
    /// for any other value. On foot, for example, the idle step read through idleProperty fades
    /// over 0.7, while the local idle copy in getAnimationList is forced to 0.
    /// </summary>
    public static float idleCrossFadeTime
    {
        get
        {
            switch (Vehicle.currentVehicle)
            {
                case "balloon":
                case "ferris":
                    return 0.0f;
                case "car":
                    return 0.3f;
                default:
                    return 0.7f;
            }
        }
    }
    /// <summary>
    /// Facial name paired with idle: Smile1 for the car, Smile2 for both ride vehicles, and Normal
    /// for everything else.
    /// </summary>
    public static string idleFacial
    {
        get
        {
            switch (Vehicle.currentVehicle)
            {
                case "car":
                    return "Smile1";
                case "balloon":
                case "ferris":
                    return "Smile2";
                default:
                    return "Normal";
            }
        }
    }
    /// <summary>
    /// Builds a new idle step on each read from the three vehicle-dependent properties above and
    /// marks it with isIdle. Because each read constructs a fresh object, changing one result never
    /// alters what a later read returns.
    /// </summary>
    private BoneAnimationProperty idleProperty
    {
        get
        {
            return new BoneAnimationProperty()
            {
                facialName = idleFacial,
                bodyName = idleAnimation,
                bodyCrossFadeTime = idleCrossFadeTime,
                isIdle = true
            };
        }
    }

    /// <summary>
    /// Returns the steps for an action in play order and may start side effects for it. An action
    /// without a case below, or a vehicle value that no nested switch handles, leaves animationList
    /// null, and that null is returned.
    /// </summary>
    public List<BoneAnimationProperty> getAnimationList(ActionType action)
    {
        string animationName = null;
        string facialName = null;
        // Seconds for which touch input is blocked. It stays 0 unless a case sets it, and it is
        // acted on only after the switch has finished.
        float disableInputTime = 0.0f;
        List<BoneAnimationProperty> animationList = null;
        BoneAnimationProperty idle = idleProperty;
        // Only this local copy gets a zero cross-fade, so lists ending in idle snap straight into
        // the idle pose, while lists using idleProperty blend in with idleCrossFadeTime. With the
        // car, for example, idleProperty fades over 0.3 and idle over 0.
        idle.bodyCrossFadeTime = 0;

        switch (action)
        {
            //first time idle
            case ActionType.IDLE:
                // Blended idle, using the vehicle-dependent cross-fade.
                animationList = new List<BoneAnimationProperty>() { idleProperty };
                break;
            case ActionType.IDLE_NO_BLEND:
                // Same idle pose, with its cross-fade set to 0.
                animationList = new List<BoneAnimationProperty>() { idle };
                break;
	        case ActionType.RUN:
                // Only "none" and "car" assign names here. The single step is built after this
                // switch from whatever the two locals hold, with 0.7 as its third argument.
                switch (Vehicle.currentVehicle)
                {
                    case "none":
                        animationName = "Walk2";
                        facialName = "Smile1";
                        break;
                    case "car":
                        animationName = "Car_Run";
                        facialName = "Smile2";
                        break;
                }
                animationList = new List<BoneAnimationProperty>() {
		            new BoneAnimationProperty(facialName, animationName, 0.7f)
		        };
                break;
	        case ActionType.SWING_ARM:
                // Both vehicle branches append idleProperty after the swing, so the character
                // blends back into idle; the car version passes an extra 0.7 argument. For any
                // other vehicle no branch matches, and the list stays null.
                switch (Vehicle.currentVehicle)
                {
                    case "none":
		                animationList = new List<BoneAnimationProperty>() {
		                    new BoneAnimationProperty("Smile2", "SwingArm", 0.1f), idleProperty
		                };
                        break;
                    case "car":
		                animationList = new List<BoneAnimationProperty>() {
		                    new BoneAnimationProperty("Smile2", "Car_SwingArm", 0.1f, 0.7f), idleProperty
		                };
                        break;
                }										
		        break;
	        case ActionType.TAP_BALLOON:
		        // A single Dizzy step with 3.0, followed by blended idle. Unlike the angry tap
		        // below, no input lock is requested.
		        animationList = new List<BoneAnimationProperty>() {
		            new BoneAnimationProperty("Dizzy", 3.0f), idleProperty
		        };	
	            break;
	        case ActionType.TAP_BALLOON_ANGRY:
		        animationList = new List<BoneAnimationProperty>() {
		            new BoneAnimationProperty("Angry", "Vehicle_Shake", 3.33f, 3.75f), idleProperty
		        };	
    		    // Touch stays blocked for 3.75, the same value as the last argument of the shake
    		    // step.
    		    disableInputTime = 3.75f;
	            break;
	        case ActionType.CHRACTOR_PUSH:
                // Once the game has started, a push plays a three-step reaction and locks touch
                // for 5.85. That is 1.54 + 1.92 + 2.39, the last values of those three steps.
                if (Scene2_InGameManager.gameStarted == true)
                {
                    animationList = new List<BoneAnimationProperty>() {
		                new BoneAnimationProperty("Pain", "Push", 0.1f, 1.54f),
                        new BoneAnimationProperty("Refuse", 1.92f),
                        new BoneAnimationProperty("Angry", 2.39f), idleProperty
	                };
                    disableInputTime = 5.85f;
                }
                else
                {
                    // Before the game starts, the push runs the opening sequence instead. Touch is
                    // switched off directly rather than through disableInputTime, the SwingArm
                    // step calls startGameSwingArmEndHandler, and the list ends on Walk2 with no
                    // idle.
                    Scene2_InGameManager.enableTouch = false;
                    animationList = new List<BoneAnimationProperty>() {
                        new BoneAnimationProperty ("Wake_Up", "Wake_Up", 0, 2.8f),
                        new BoneAnimationProperty ("Yawn", "Yawn", 0, 2.88f),
                        new BoneAnimationProperty ("Smile2", "SwingArm", 0, 2.0f, startGameSwingArmEndHandler),
                        new BoneAnimationProperty ("Smile1", "Walk2_Start", 0, 0.25f),
                        new BoneAnimationProperty ("Smile1", "Walk2", 0, 4.0f)
                    };
                }
				break;
            case ActionType.END_GAME:
                // Ending the game turns touch off directly, then plays yawn, walk start and walk,
                // with no callback and no closing idle.
                Scene2_InGameManager.enableTouch = false;
                animationList = new List<BoneAnimationProperty>() {
                    new BoneAnimationProperty ("Yawn", "Yawn", 0, 2.88f),
                    new BoneAnimationProperty ("Smile1", "Walk2_Start", 0, 0.25f),
                    new BoneAnimationProperty ("Smile1", "Walk2", 0, 4.0f)
                };
                break;
	        case ActionType.END_GAME_ENTER_HOME:
                // Unlike END_GAME, this case leaves enableTouch alone. Its SwingArm and Enter_Home
                // steps raise END_GAME_OPEN_DOOR and END_GAME_ENTER_HOME through the handlers at
                // the end of the class.
                animationList = new List<BoneAnimationProperty>() {
                    new BoneAnimationProperty ("Yawn", "Yawn", 0, 2.88f),
                    new BoneAnimationProperty ("Smile2", "SwingArm", 0, 1.8f, endGameOpenDoorHandler),
                    new BoneAnimationProperty ("Sleep", "Enter_Home", 0, 2.0f, endGameEnterHomeEndHandler)
                };
                break;
            case ActionType.START_GAME_MOVE_END:
                // The Go step raises START_GAME_ALL_ANIMATION_END through
                // startGameAllAnimationEnd, and the zero-fade idle comes after it.
                animationList = new List<BoneAnimationProperty>() {
                    new BoneAnimationProperty ("Impressive1", "Impressive", 0, 11f),
                    new BoneAnimationProperty ("Impressive2", 5f),
                    new BoneAnimationProperty ("Crouch", "Jump1", 0, 0.5f),
                    new BoneAnimationProperty ("Lovely", 1.4f),
                    new BoneAnimationProperty("Smile2", "Go", 0, 1.93f, startGameAllAnimationEnd),
                    idle
                };
                break;
            case ActionType.CLOTH_SHOP:
                // Starts an Alarm that hands ScreenShotEvent.Capture to TEvent.execute. Many cases
                // below open with the same call, with a number between 3 and 7 that varies per
                // action.
                Alarm<ScreenShotEvent>.start(TEvent<ScreenShotEvent>.execute, ScreenShotEvent.Capture, 5, true);
                // The Swing step carries storeAnimationEnd, which gives touch back, and the
                // zero-fade idle plays after it. getEffectList adds a Shinee effect for this same
                // action.
                animationList = new List<BoneAnimationProperty>() {
                    new BoneAnimationProperty("Normal", "Walk_Out", 0, 2f),
                    new BoneAnimationProperty("Cloth_Look", true),
                    new BoneAnimationProperty("Crouch", "Jump1", 0, 0.5f),
                    new BoneAnimationProperty("Happy", 1.4f),
                    new BoneAnimationProperty("Whistle", "Walk_Around", 0, 7.2f),
                    new BoneAnimationProperty("Smile2", "SwingArm", 0, 1.8f, storeAnimationEnd),
                    idle
                };
		        break;
            case ActionType.WALK_IN:
                animationList = new List<BoneAnimationProperty>() {
                    new BoneAnimationProperty("Smile1", "Walk_In", 0, 2.2f)
                };
                break;
            case ActionType.HAT_SHOP:
                Alarm<ScreenShotEvent>.start(TEvent<ScreenShotEvent>.execute, ScreenShotEvent.Capture, 6, true);
                // The Laugh step takes Charactor.current.setTouchEffect, so Charactor.current is
                // read when the list is built and must be set by then. The list stops at Brag,
                // with no idle and no storeAnimationEnd.
                animationList = new List<BoneAnimationProperty>() {
                    new BoneAnimationProperty("Normal", "Walk_Out", 0, 2f),
                    new BoneAnimationProperty("Smile1", "Hat_Drop", 0, 3.1f),
                    new BoneAnimationProperty("Laugh", 1.9f, Charactor.current.setTouchEffect),
                    new BoneAnimationProperty("Laugh", "Brag", 0, 2f)
                };
		        break;
            case ActionType.HAT_PUSH:
                // Removes the touch effect that HAT_SHOP's Laugh step sets, immediately and before
                // any step plays. The Refuse step then calls storeAnimationEnd, and idle follows.
                Charactor.current.removeTouchEffect();
                animationList = new List<BoneAnimationProperty>() {
                    new BoneAnimationProperty("Pain", "Hat_Fix", 0, 0.77f),
                    new BoneAnimationProperty("Look_Up", 0.77f),
                    new BoneAnimationProperty("Angry", 2.31f),
                    new BoneAnimationProperty("Refuse", 1.38f, storeAnimationEnd),
                    idle
                };
		        break;
            case ActionType.HAIR_SHOP:
                Alarm<ScreenShotEvent>.start(TEvent<ScreenShotEvent>.execute, ScreenShotEvent.Capture, 5, true);
                // As in the other shop lists, the last named step calls storeAnimationEnd and the
                // zero-fade idle follows it.
                animationList = new List<BoneAnimationProperty>() {
		            new BoneAnimationProperty("Whistle", "Walk_Out_Hair", 0, 2f),
		            new BoneAnimationProperty("Smile1", "Hair_Inflate", 0, 1f),
		            new BoneAnimationProperty("Look_Up_End", 1.17f),
		            new BoneAnimationProperty("Surprise", 1.08f),
		            new BoneAnimationProperty("Embarrassed", 2f, storeAnimationEnd),
                    idle
	            };
		        break;
            case ActionType.SHOES_SHOP:
                Alarm<ScreenShotEvent>.start(TEvent<ScreenShotEvent>.execute, ScreenShotEvent.Capture, 4, true);
                int randShoesState = 1;

                switch (randShoesState)
                {
                    case 0:
                        animationList = new List<BoneAnimationProperty>() {
                            new BoneAnimationProperty("Smile1", "Walk_Out", 0, 2f),
                            new BoneAnimationProperty("Happy", "Shoes_Look", 0, 3.67f),
                            new BoneAnimationProperty("Crouch", "Dumpling", 0, 0.4f),
                            new BoneAnimationProperty("Laugh", 1.43f),
                            new BoneAnimationProperty("Whistle", "Walk_Around", 0, 7.2f),
                            new BoneAnimationProperty("Smile2", "SwingArm", 0, 1.8f, storeAnimationEnd),
                            idle
                        };
                        break;
                    case 1:
                        animationList = new List<BoneAnimationProperty>() {
                            new BoneAnimationProperty("Smile1", "Walk_Out", 0, 2f),
                            new BoneAnimationProperty("Happy", "Shoes_Look", 0, 3.67f),
                            new BoneAnimationProperty("Crouch", "Shoes_Dumpling", 0, 0.4f)
                        };
                        break;
                }
                break;
            case ActionType.FERRIS_WHEEL_IN:
                Alarm<ScreenShotEvent>.start(TEvent<ScreenShotEvent>.execute, ScreenShotEvent.Capture, 6, true);
                // turnLeft runs with the first Walk_Out step and raises CharactorEvent.TURN with
                // true. The list ends on a Vehicle_Stand step with no idle entry.
                animationList = new List<BoneAnimationProperty>() {
		            new BoneAnimationProperty("Smile1", "Walk_Out", 0, 2f, turnLeft),
		            new BoneAnimationProperty("Impressive1", "Impressive_Ferris", 0, 2.33f),
		            new BoneAnimationProperty("Happy", 0.59f),
		            new BoneAnimationProperty("Happy", "Walk_In", 0, 2f),
                    new BoneAnimationProperty("Smile2", "Vehicle_Stand", 0, 1.0f),
	            };
		        break;
            case ActionType.WALK_OUT:
                // Locks touch for 2.0, matching the Walk_Out step; the zero-fade idle plays
                // afterwards.
                disableInputTime = 2.0f;
                animationList = new List<BoneAnimationProperty>() {
                    new BoneAnimationProperty("Smile1", "Walk_Out", 0, 2.0f),
                    idle
                };
                break;
            case ActionType.PET_SHOP:
                // 13 is the sum of the last values of the eight steps before idle: 2 + 0.5 + 0.6 +
                // 3.4 + 0.6 + 2.9 + 2.5 + 0.5.
                disableInputTime = 13f;
                Alarm<ScreenShotEvent>.start(TEvent<ScreenShotEvent>.execute, ScreenShotEvent.Capture, 6, true);
                animationList = new List<BoneAnimationProperty>() {
                    new BoneAnimationProperty("Smile1", "Walk_Out", 0, 2f),
                    new BoneAnimationProperty("Smile2", "Pet_Look", 0, 0.5f),
                    new BoneAnimationProperty("Smile1", 0.6f),
                    new BoneAnimationProperty("Smile2", 3.4f),
                    new BoneAnimationProperty("Smile1", 0.6f),
                    new BoneAnimationProperty("Smile2", 2.9f),
                    new BoneAnimationProperty("Impressive2", 2.5f),
                    new BoneAnimationProperty("Smile2", 0.5f, storeAnimationEnd),
                    idle
                };
                break;
            case ActionType.ICECREAM:
                Alarm<ScreenShotEvent>.start(TEvent<ScreenShotEvent>.execute, ScreenShotEvent.Capture, 3, true);
                // Five steps whose last one calls storeAnimationEnd, followed by idle. No input
                // lock is set here, unlike PET_SHOP.
                animationList = new List<BoneAnimationProperty>() {
                    new BoneAnimationProperty("Smile1", "Icecream_Eat", 0, 4.67f),
                    new BoneAnimationProperty("Lick", 4.66f),
                    new BoneAnimationProperty("Surprise", 1.34f),
                    new BoneAnimationProperty("Cry", 3.34f),
                    new BoneAnimationProperty("Refuse", 1.67f, storeAnimationEnd),
                    idle
                };
                break;
	        case ActionType.BALLOONS_UP:
                // No alarm, callback or idle here. The second step uses the name-and-flag
                // constructor, as the Cloth_Look step does.
                animationList = new List<BoneAnimationProperty>() {
		            new BoneAnimationProperty("Smile1", "Get_Object", 0, 2.06f),
		            new BoneAnimationProperty("Balloons_Get", true)
	            };
		        break;
            case ActionType.BALLOONS_STAND:
                Alarm<ScreenShotEvent>.start(TEvent<ScreenShotEvent>.execute, ScreenShotEvent.Capture, 5, true);
                animationList = new List<BoneAnimationProperty>() {
		            new BoneAnimationProperty("Impressive2", "Balloons_Stand", 0, 1f)
	            };
		        break;
            case ActionType.BALLOONS_TAP:
                // Ends on the same Balloons_Stand step that BALLOONS_STAND plays, rather than on
                // idle.
                animationList = new List<BoneAnimationProperty>() {
		            new BoneAnimationProperty("Surprise", "Balloons_Tap", 0, 0.75f),
                    new BoneAnimationProperty("Cry", 2.5f),
                    new BoneAnimationProperty("Impressive2", "Balloons_Stand", 0, 1f)
	            };
                break;
            case ActionType.BALLOONS_DROP:
                // Unity's integer Random.Range excludes its upper bound, so rand is 0 or 1. Only
                // case 0 calls storeAnimationEnd and returns to idle; case 1 is a single step.
                int rand = Random.Range(0, 2);
                switch (rand)
                {
                    case 0:
                        animationList = new List<BoneAnimationProperty>() {
		                    new BoneAnimationProperty("Crouch", "Balloons_Drop", 0, 0.75f),
		                    new BoneAnimationProperty("Happy", 1.87f, storeAnimationEnd),
                            idle
	                    };
                        break;
                    case 1:
                        animationList = new List<BoneAnimationProperty>() {
		                    new BoneAnimationProperty("Crouch", "Balloons_DropDown", 0, 0.75f)
	                    };
                        break;
                }
		        break;
	        case ActionType.FLOWER_SMELL:
                Alarm<ScreenShotEvent>.start(TEvent<ScreenShotEvent>.execute, ScreenShotEvent.Capture, 7, true);
                animationList = new List<BoneAnimationProperty>() {
		            new BoneAnimationProperty("Smile1", "Get_Object", 0, 2.06f),
		            new BoneAnimationProperty("Smile1", "Flower_Smell", 0, 2.19f),
		            new BoneAnimationProperty("Smell", 3.12f),
                    new BoneAnimationProperty("Smile2", 0.62f),
		            new BoneAnimationProperty("Smell", 3.12f),
		            new BoneAnimationProperty("Happy", 2.81f),
                    new BoneAnimationProperty("Smile1", 7.19f),
                    new BoneAnimationProperty("Smile2", 2.5f),
		            new BoneAnimationProperty("Smile1", 2.5f, storeAnimationEnd),
                    idle
	            };
		        break;
	        case ActionType.FRUITS_EAT:
                Alarm<ScreenShotEvent>.start(TEvent<ScreenShotEvent>.execute, ScreenShotEvent.Capture, 5, true);
                // The alarm starts before the random pick, so it runs for both outcomes. Like rand
                // above, rand2 is 0 or 1, and only the success branch calls storeAnimationEnd.
                int rand2 = Random.Range(0, 2);
                switch (rand2)
                {
                    case 0:
                        animationList = new List<BoneAnimationProperty>() {
                            new BoneAnimationProperty("Smile1", "Fruits_Eat", 0, 2.67f),
                            new BoneAnimationProperty("Laugh", 4.56f),
                            new BoneAnimationProperty("Eat1", 2f),
                            new BoneAnimationProperty("Eat2", 2.1f),
                            new BoneAnimationProperty("Laugh", 1.8f),
                            new BoneAnimationProperty("Smile1", 1.74f, storeAnimationEnd),
                            idle
                        };
                        break;
                    case 1:
                        animationList = new List<BoneAnimationProperty>() {
                            new BoneAnimationProperty("Smile1", "Fruits_Eat_Fail", 0, 2.67f),
                        };
                        break;
                }

		        break;
            case ActionType.HOTDOG_EAT:
                Alarm<ScreenShotEvent>.start(TEvent<ScreenShotEvent>.execute, ScreenShotEvent.Capture, 3, true);
                animationList = new List<BoneAnimationProperty>() {
		            new BoneAnimationProperty("Smile1", "Get_Object", 0, 2.06f),
		            new BoneAnimationProperty("Smile1", "Hotdog_Eat", 0, 3.12f),
                    new BoneAnimationProperty("Eat1", 1.26f),
		            new BoneAnimationProperty("Eat2", 1.87f),
                    new BoneAnimationProperty("Eat1", 1.26f),
		            new BoneAnimationProperty("Eat2", 1.87f),
		            new BoneAnimationProperty("Happy", 3.12f),
                    new BoneAnimationProperty("Laugh", 2.06f),
                    new BoneAnimationProperty("Smile2", "SwingArm", 0, 1.8f, storeAnimationEnd),
                    idle
	            };
		        break;
            case ActionType.DONUT_SHOP:
                Alarm<ScreenShotEvent>.start(TEvent<ScreenShotEvent>.execute, ScreenShotEvent.Capture, 3, true);
                animationList = new List<BoneAnimationProperty>() {
                    new BoneAnimationProperty("Laugh", "Donut_Eat", 0, 2.5f),
                    new BoneAnimationProperty("Eat1", 1.25f),
                    new BoneAnimationProperty("Eat2", 1.87f),
                    new BoneAnimationProperty("Happy", 3.26f),
                    new BoneAnimationProperty("Surprise", 1f),
                    new BoneAnimationProperty("Embarrassed", 2.06f),
                    new BoneAnimationProperty("Cry", 2.5f, storeAnimationEnd),
                    idle
                };
		        break;
            case ActionType.GLASSES_SHOP:
                Alarm<ScreenShotEvent>.start(TEvent<ScreenShotEvent>.execute, ScreenShotEvent.Capture, 5, true);
                animationList = new List<BoneAnimationProperty>() {
		            new BoneAnimationProperty("Smile1", "Walk_Out", 0, 2f),
		            new BoneAnimationProperty("Proud", "Glasses_Put_On", 0, 0.94f),
                    new BoneAnimationProperty("Adjust_Glasses1", 0.62f),
                    new BoneAnimationProperty("Proud", 2.82f),
                    new BoneAnimationProperty("Laugh", 1.24f),
                    new BoneAnimationProperty("Proud", 1.57f),
                    new BoneAnimationProperty("Laugh", 1.06f),
                    new BoneAnimationProperty("Crooked_Glasses_Laugh", 0.63f),
                    new BoneAnimationProperty("Crooked_Glasses_Embarrassed", 2.68f),
                    new BoneAnimationProperty("Adjust_Glasses2", 0.63f),
		            new BoneAnimationProperty("Normal", 0.81f, storeAnimationEnd),
                    idle
	            };
		        break;
            case ActionType.PLAY_BALL:
                Alarm<ScreenShotEvent>.start(TEvent<ScreenShotEvent>.execute, ScreenShotEvent.Capture, 7, true);
                animationList = new List<BoneAnimationProperty>() {
		            new BoneAnimationProperty("Smile1", "PlayBall", 0, 3.06f),
		            new BoneAnimationProperty("Smile2", 1.06f),
                    new BoneAnimationProperty("Smile1", 7.11f),
                    new BoneAnimationProperty("Laugh", 1.95f),
                    new BoneAnimationProperty("Smile1", 1.39f),
                    new BoneAnimationProperty("Laugh", 1.95f),
                    new BoneAnimationProperty("Smile1", 1.49f),
                    new BoneAnimationProperty("Smile2", 2.12f),
		            new BoneAnimationProperty("Smile1", 1.66f, storeAnimationEnd),
                    idle
	            };
		        break;
            case ActionType.BREAD_EAT:
                Alarm<ScreenShotEvent>.start(TEvent<ScreenShotEvent>.execute, ScreenShotEvent.Capture, 3, true);
                animationList = new List<BoneAnimationProperty>() {
		            new BoneAnimationProperty("Smile1", "Bread_Eat", 0, 1.88f),
		            new BoneAnimationProperty("Laugh", 1.87f),
                    new BoneAnimationProperty("Eat1", 1.26f),
		            new BoneAnimationProperty("Eat2", 1.87f),
                    new BoneAnimationProperty("Eat1", 0.31f),
		            new BoneAnimationProperty("Eat_Embarressed", 2.19f),
		            new BoneAnimationProperty("Angry", 2f, storeAnimationEnd),
                    idle
	            };
		        break;
            case ActionType.HORSE_GET_IN:
                Alarm<ScreenShotEvent>.start(TEvent<ScreenShotEvent>.execute, ScreenShotEvent.Capture, 3, true);
                // Single-step lists such as this one and the two below end without idle and
                // without a callback.
                animationList = new List<BoneAnimationProperty>() {
		            new BoneAnimationProperty("Smile2", "Horse_Stand", 0, 1f)
	            };
		        break;
            case ActionType.CHARLIE_CHAPLIN:
                Alarm<ScreenShotEvent>.start(TEvent<ScreenShotEvent>.execute, ScreenShotEvent.Capture, 7, true);
                animationList = new List<BoneAnimationProperty>() {
		            new BoneAnimationProperty("Charlie_Chaplin", "Charlie_Chaplin", 0, 1f)
	            };
		        break;
            case ActionType.MARILYN_MONROE:
                Alarm<ScreenShotEvent>.start(TEvent<ScreenShotEvent>.execute, ScreenShotEvent.Capture, 7, true);
                animationList = new List<BoneAnimationProperty>() {
		            new BoneAnimationProperty("Proud", "Marilyn_Monroe", 0, 1f)
	            };
		        break;
            case ActionType.NPC_TAP:
                // No alarm and no input lock: one reaction step, then the zero-fade idle.
                animationList = new List<BoneAnimationProperty>() {
		            new BoneAnimationProperty("Impressive1", "Impressive_Ferris", 0, 2.92f),
                    idle
	            };
                break;
            case ActionType.UFO_GET_IN:
                Alarm<ScreenShotEvent>.start(TEvent<ScreenShotEvent>.execute, ScreenShotEvent.Capture, 5, true);
                animationList = new List<BoneAnimationProperty>() {
		            new BoneAnimationProperty("Smile1", "UFO_Get_In", 0, 6.46f)
	            };
                break;
            case ActionType.UFO_GET_OFF:
                animationList = new List<BoneAnimationProperty>() {
		            new BoneAnimationProperty("Surprise", "UFO_Get_Off", 0, 7.04f),
                    idle
	            };
                break;
            case ActionType.BALL_EVENT_1:
                Alarm<ScreenShotEvent>.start(TEvent<ScreenShotEvent>.execute, ScreenShotEvent.Capture, 3, true);
                // The lock value equals the last argument of the single event step, 6.43;
                // BALL_EVENT_2 does the same with 8.75.
                disableInputTime = 6.43f;
                animationList = new List<BoneAnimationProperty>() {
		            new BoneAnimationProperty("Smile1", "Ball_Event_1", 0, 6.43f), idle
	            };
                break;
            case ActionType.BALL_EVENT_2:
                Alarm<ScreenShotEvent>.start(TEvent<ScreenShotEvent>.execute, ScreenShotEvent.Capture, 3, true);
                disableInputTime = 8.75f;
                animationList = new List<BoneAnimationProperty>() {
		            new BoneAnimationProperty("Smile1", "Ball_Event_2", 0, 8.75f),
                    idle
	            };
                break;
            case ActionType.BUY_APP:
                animationList = new List<BoneAnimationProperty>() {
		            new BoneAnimationProperty("Buy_App", "Buy_App", 0, 1f)
	            };                
                break;
        }

        // Raised only after the whole switch, so a case that set disableInputTime produces one
        // DISABLE_TOUCH with that value. Cases that clear enableTouch directly never reach this
        // event.
        if (disableInputTime > 0.0f)
            TEvent<GameEvent, float>.execute(GameEvent.DISABLE_TOUCH, disableInputTime);

        return animationList;
    }

    /// <summary>
    /// Returns the effects for an action and never returns null. Actions other than CLOTH_SHOP and
    /// SHOES_SHOP get the empty list created up front.
    /// </summary>
    public List<BoneEffectProperty> getEffectList(ActionType actionType)
    {
        List<BoneEffectProperty> effectList = new List<BoneEffectProperty>();

        switch (actionType)
        {
            case ActionType.CLOTH_SHOP:
                effectList = new List<BoneEffectProperty>() {
		            new BoneEffectProperty(2.42f, 3.75f, "Shinee")
	            };
		        break;
            case ActionType.SHOES_SHOP:
                effectList = new List<BoneEffectProperty>() {
		            new BoneEffectProperty(2.0f, 3.67f, "Shinee", new Vector3(0f, -46f, -10f), new Vector3(0.8f, 0.8f))
	            };
		        break;
        }

        return effectList;
    }
    // callback -----------------------------------------------------------------------------------
    void startGameSwingArmEndHandler()
    {
        // Callback for the SwingArm step of the pre-game CHRACTOR_PUSH sequence.
        TEvent<StartEvent>.execute(StartEvent.START_GAME_ANIMATION_END);
    }
    void endGameOpenDoorHandler()
    {
        // Raised from the SwingArm step of END_GAME_ENTER_HOME, which comes before Enter_Home.
        TEvent<StartEvent>.execute(StartEvent.END_GAME_OPEN_DOOR);
    }
    void endGameEnterHomeEndHandler()
    {
        // Raised from the final Enter_Home step of END_GAME_ENTER_HOME.
        TEvent<StartEvent>.execute(StartEvent.END_GAME_ENTER_HOME);
    }
    void startGameAllAnimationEnd()
    {
        // Raised from the Go step of START_GAME_MOVE_END, just before its idle.
        TEvent<StartEvent>.execute(StartEvent.START_GAME_ALL_ANIMATION_END);
    }
    void turnLeft()
    {
        // Used by the first step of FERRIS_WHEEL_IN; the true argument goes with
        // CharactorEvent.TURN.
        TEvent<CharactorEvent, bool>.execute(CharactorEvent.TURN, true);
    }
    void theaterEnd()
    {
        // Raises StoreEvent.THEATER_END through TEvent.
        TEvent<StoreEvent>.execute(StoreEvent.THEATER_END);
    }
    public static void storeAnimationEnd()
    {
        // Ends a store sequence. It calls getStrap on the current pet when there is one, turns
        // touch back on before raising STORE_ANIMATION_END, and checks the day state last.
        if (Pet.current != null)
            Pet.current.getStrap();

        Scene2_InGameManager.enableTouch = true;
        TEvent<CharactorEvent>.execute(CharactorEvent.STORE_ANIMATION_END);
        Scene2_InGameManager.checkDayState();
    }
}
