/*
 * Rotates this world object about z to move the player across a ring of buildings and terrain
 * parts, driven by events. composeBuildInfos lays the buildings around the ring once.
 * updateRotDepth keeps a 15-degree window (_leftMax.._rightMax) around the angle, re-placing parts
 * and showing only nearby buildings. moveHandler steps the angle for manual and scripted moves and
 * reports each step through WorldEvent.UPDATE. The intro and ending moves run as named coroutines,
 * with the static moveAmount setting the speed, which WorldBackground also reads.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class World: MonoBehaviour
{
	/// <summary>
	/// Ring radius, used to turn a building's width into degrees of arc.
	/// </summary>
	private const float world_radius = 2000f;
	
	public static MOVE_STATE startGameState;
	/// <summary>
	/// Rotation speed in degrees per second; each phase handler swaps in its own constant.
	/// </summary>
	public static float moveAmount = Constants.worldMoveAmountWalk;
	public static bool moveTo = false;
	private Vector3 _angle = Vector3.zero;
	private List<BuildInfo> _buildList = new List<BuildInfo>();
	/// <summary>
	/// Index of the 15-degree sector the angle is in; updateRotDepth keeps it within -23..23.
	/// </summary>
	private int _rotDepth = 0;
	/// <summary>
	/// Sector bounds in degrees; crossing either bound moves _rotDepth to the next sector and
	/// refreshes the window.
	/// </summary>
	private float _leftMax;
	private float _rightMax;
	private bool _isLeft = false;
	private bool _isBridgeInside = false;
	private bool _isPetBridgeInside = false;
	
	private bool reverseCheckZ = false;
	private float _targetZ;
	
	
	public List<GameObject> partList;
	public List<GameObject> buildList;
	public List<GameObject> buildDummyList;

	/// <summary>
	/// The bridge part's angle and the span 5 degrees either side of it, in which the character's
	/// height follows the bridge.
	/// </summary>
	float _bridgeCenterDegree;
	float _bridgeLeftDegree;
	float _bridgeRightDegree;
	
	IAni _tween;
	float _destination;
	
	/// <summary>
	/// Subscribes to the phase events. MOVE_TO is added only once the intro has focused home, in
	/// startGameFocusEndHome.
	/// </summary>
	public virtual void Initialize()
	{
		composeBuildInfos();
		updateRotDepth();
		
		TEvent<GameEvent, bool>.add(GameEvent.MOVE, moveHandler);
		TEvent<GameEvent>.add(GameEvent.START_MAIN, startMain);
		TEvent<GameEvent>.add(GameEvent.START_GAME, startGame);
		TEvent<GameEvent>.add(GameEvent.START_GAME_END, startGameEnd);
		TEvent<GameEvent>.add(GameEvent.INTRO_SKIP, skipIntro);
		TEvent<GameEvent>.add(GameEvent.END_GAME, endGame);

		TEvent<StartEvent>.add(StartEvent.START_GAME_ANIMATION_END, startGameMoveHandler);
		TEvent<StartEvent>.add(StartEvent.START_GAME_ALL_ANIMATION_END, startGameAllAnimationEnd);
		TEvent<StartEvent>.add(StartEvent.END_GAME_ALL_ANIMATION, endGameAllAnimation);
		TEvent<VehicleEvent, bool>.add(VehicleEvent.BALLOON_START, startBalloon);
		TEvent<VehicleEvent>.add (VehicleEvent.BALLOON_END, endBalloon);
		
	}

	public virtual void Destory()
	{
		TEvent<GameEvent, bool>.remove(GameEvent.MOVE, moveHandler);
		TEvent<GameEvent>.remove(GameEvent.START_MAIN, startMain);
		TEvent<GameEvent>.remove(GameEvent.START_GAME, startGame);
		TEvent<GameEvent>.remove(GameEvent.START_GAME_END, startGameEnd);
		TEvent<GameEvent>.remove(GameEvent.INTRO_SKIP, skipIntro);
		TEvent<GameEvent>.remove(GameEvent.END_GAME, endGame);

		TEvent<StartEvent>.remove(StartEvent.START_GAME_ANIMATION_END, startGameMoveHandler);
		TEvent<StartEvent>.remove(StartEvent.START_GAME_ALL_ANIMATION_END, startGameAllAnimationEnd);
		TEvent<StartEvent>.remove(StartEvent.END_GAME_ALL_ANIMATION, endGameAllAnimation);
		TEvent<VehicleEvent, bool>.remove(VehicleEvent.BALLOON_START, startBalloon);
		TEvent<VehicleEvent>.remove (VehicleEvent.BALLOON_END, endBalloon);
		TEvent<GameEvent, float>.remove(GameEvent.MOVE_TO, moveToHandler);
	}

	void Awake()
	{
		Initialize();
	}

	void OnDestroy()
	{
		Destory();
	}
	
	void startMain()
	{
		StopCoroutine("coroutineStartGameMove");
		StopCoroutine("coroutineEndGameMove");
		StopCoroutine("update");
		TEvent<GameEvent, float>.remove(GameEvent.MOVE_TO, moveToHandler);
		_isLeft = false;
		_angle = Vector3.zero;
		_leftMax = 0;
		_rightMax = 0;
		moveAmount = Constants.worldMoveAmountMain;
	}
	
	void startGame()
	{
		moveAmount = Constants.worldMoveAmountFast;
	}
	
	void startGameEnd()
	{
		startGameState = MOVE_STATE.FOCUS_HOME;
		// Targets a point seven sectors ahead: with _rotDepth 0 this is (0 + 7) * 15 = 105
		// degrees.
		_destination = (_rotDepth + 7) * 15;
		StartCoroutine("coroutineStartGameMove");
		TEvent<StartEvent, int>.execute(StartEvent.START_GAME_WORLD_ROT, _rotDepth);
	}
	/// <summary>
	/// Runs when the FOCUS_HOME move ends. It snaps to the home angle, switches to walking speed,
	/// and starts accepting MOVE_TO requests and the update loop.
	/// </summary>
	void startGameFocusEndHome()
	{
		TEvent<StartEvent>.execute(StartEvent.START_GAME_FOCUSED_HOME);
		moveAmount = Constants.worldMoveAmountWalk;
		TEvent<GameEvent, float>.add(GameEvent.MOVE_TO, moveToHandler);
		initializeStartGame();
		moveTo = false;
		StartCoroutine("update");
	}
	
	void initializeStartGame()
	{
		_angle.z = -90;
		transform.localEulerAngles = _angle;
		_rotDepth = 0;
		updateRotDepth();
	}
	
	void startGameMoveHandler()
	{
		_destination = 330;
		startGameState = MOVE_STATE.INTRO_MOVE;
		StartCoroutine("coroutineStartGameMove");
	}
	
	void endGame()
	{
		// Example: z 100 gives sector 6 and _rotDepth 4. END_GAME_MOVE_TO then gets (6 + 5) * 15 =
		// 165, the same value as the (4 + 7) * 15 that coroutineEndGameMove uses.
		int destination = Mathf.FloorToInt(transform.localEulerAngles.z / 15);
		_rotDepth = destination - 2;
		updateRotDepth();
		TEvent<StartEvent, float>.execute(StartEvent.END_GAME_MOVE_TO, (destination + 5) * 15);
		StartCoroutine("coroutineEndGameMove");
	}

	IEnumerator coroutineStartGameMove()
	{
		// localEulerAngles reads back within 0..360, so the rotation climbs from there until it
		// passes _destination. It then snaps _angle to that value and branches on startGameState.
		Vector3 rotation = transform.localEulerAngles;
		while(true)
		{
			rotation.z += moveAmount * Time.deltaTime;
			if (rotation.z > _destination)
			{
				_angle.z = _destination;
				transform.localEulerAngles = _angle;
				StopCoroutine("coroutineStartGameMove");
				//startGame
				if (startGameState == MOVE_STATE.INTRO_MOVE)
				{
					TEvent<ActionEvent, ActionType>.execute(ActionEvent.FIRED, ActionType.IDLE);
					TEvent<StartEvent>.execute(StartEvent.START_GAME_MOVE_TO_END);
					Alarm.start(startGameImpressive1, 1, true);
				}
				else
				{
					//In main Focus
					startGameFocusEndHome();
				}
				break;
			}
			transform.localEulerAngles = rotation;
			
			yield return null;
		}
	}
	void startGameImpressive1()
	{
		TEvent<ActionEvent, ActionType>.execute(ActionEvent.FIRED, ActionType.START_GAME_MOVE_END);
	}
	
	void startGameAllAnimationEnd()
	{
		// Sets the intro end state around sector -1. updateRotDepth then recomputes the window
		// from _rotDepth -1 as -30..0, replacing the two bounds set here.
		_leftMax = -45;
		_rightMax = -15;
		_rotDepth = -1;
		_angle.z = -30;
		transform.localEulerAngles = _angle;
		updateRotDepth();
		SingleObject<NPCManager>.of.show();
		Scene2_InGameManager.gameStarted = true;
		Scene2_InGameManager.enableTouch = true;
	}
	
	IEnumerator coroutineEndGameMove()
	{
		float destination = (_rotDepth + 7) * 15;
		Vector3 rotation = transform.localEulerAngles;
		
		yield return new WaitForSeconds(2.88f);
		
		while(true)
		{
			rotation.z += moveAmount * Time.deltaTime;
			// Unwraps the angle: with a destination of 45, a rotation of 350 is 305 past it, so it
			// counts as -10 and the loop keeps turning until it truly passes 45.
			float targetDegree = rotation.z - destination > 180 ? rotation.z - 360 : rotation.z;
			if (targetDegree > destination)
			{
				_angle.z = destination;
				transform.localEulerAngles = _angle;
				StopCoroutine("coroutineEndGameMove");
				TEvent<StartEvent>.execute(StartEvent.END_GAME_MOVE_TO_END);
				break;
			}
			transform.localEulerAngles = rotation;
			
			yield return null;
		}
	}
	
	void endGameAllAnimation()
	{
		initializeStartGame();
	}
	
	//In main
	IEnumerator update()
	{
		while(true)
		{
			if (moveTo)
			{
				moveToUpdate();
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Lays buildings once over three 100-degree arcs, starting at -9, 111 and 231 degrees,
	/// alternating runs of real and dummy prefabs. The first run is one real building; later real
	/// runs hold 1 to 3 and dummy runs 1 or 2. A building is placed while its left edge is below
	/// the arc end, so the last one may overhang.
	/// </summary>
	void composeBuildInfos()
	{
		BuildInfo info = null;
		bool isDummy = false;
		int index = 0;
		int dummyCount = 0;
		int count = 0;
		int countLimit = 1;
		
		int buildCount = buildList.Count;
		int buildDummyCount = buildDummyList.Count;
		float rotationY = 0.0f;
		float postX = 0f;
		float buildWidth;
		float postX2;
		float postXMax;
		

		for(int i = 0; i < 3; i++)
		{
			postX = 120 * i - 9f;
			postXMax = postX + 100f;
			postX2 = postX;
			while(postX2 < postXMax)
			{
				info = new BuildInfo();
				
				count++;
				if (isDummy)
				{
					buildWidth = getBuildWidth(buildDummyList[dummyCount]);
					// Arc width in degrees: a width of 100 gives 100 * 360 / (2 * pi * 2000),
					// about 2.86. degree stores the building's centre.
					rotationY = buildWidth * 360f / (2 * Mathf.PI * world_radius);
					info.isDummy = true;
					info.index = dummyCount;
					info.degree = postX2 + rotationY / 2f;
					
					info.building = Instantiate(buildDummyList[info.index]) as GameObject;
					
					postX2 += rotationY;
					
					dummyCount++;
					if (dummyCount == buildDummyCount)
					{
						dummyCount = 0;
					}
					
					if (count == countLimit)
					{
						count = 0;
						isDummy = false;
						countLimit =  UnityEngine.Random.Range(1, 3);
					}
				}
				else
				{
					buildWidth = getBuildWidth(buildList[index]);
					rotationY = buildWidth * 360f / (2 * Mathf.PI * world_radius);
					info.isDummy = false;
					info.index = index;
					info.degree = postX2 + rotationY / 2f;
					info.building = Instantiate(buildList[info.index]) as GameObject;
					
					postX2 += rotationY;
					
					index ++;
					// After the last real prefab, the index continues from 13 rather than 0.
					if (index == buildCount)
					{
						//실제 건물들
						index = 13;
					}
					
					if (count == countLimit)
					{
						count = 0;
						isDummy = true;
						countLimit =  UnityEngine.Random.Range(1, 4);
					}
				}
				
				info.building.name = info.building.name.Replace("(Clone)", string.Empty);
				info.building.transform.parent = transform;
				
				info.building.transform.localScale = Vector3.one;
				
				// The info reaches the building before setPosition, so a Mountain's setter applies
				// its scale and random looks here.
				info.building.GetComponent<Building>().buildInfo = info;
				
				info.setPosition();
				
				_buildList.Add(info);
			}
		}
	}
	
	float getBuildWidth(GameObject building)
	{
		Building buildingObject = building.GetComponent<Building>();


		return buildingObject.width;
	}
	
	/// <summary>
	/// Wraps _rotDepth into -23..23, since the C# remainder keeps the sign, and sets the window 15
	/// degrees either side of _rotDepth * 15.
	/// </summary>
	void updateRotDepth()
	{
		_rotDepth %= 24;
		float rotation = _rotDepth * 15;
		
		_rightMax = rotation + 15;
		_rightMax %= 360;
		
		_leftMax = rotation - 15;
		_leftMax %= 360;
		//If exceeded north / south
		if (_rightMax - _leftMax > 40)
		{
			_leftMax = _rightMax - 30;
		}
		
		//카메라 화면에 들어와야 할 것들
		float postY = -60 - rotation;
		Vector3 targetPosition = Vector3.zero;
		targetPosition.z = postY;
		
		GameObject part;
		int num;


		int partCount = partList.Count;
		for(int i = 0; i < partCount; i++)
		{
			// Places partCount parts 15 degrees apart, starting 60 degrees before the sector. With
			// 24 parts and _rotDepth 0, postY -60 gives -4 % 24 = -4, corrected to part 20, and
			// parts 21, 22 and on follow.
			num = ((int) (postY / 15)) % partCount;
			if (num < 0)
			{
				num = partCount + num;
			}
			
			part = partList[num];
			part.transform.localEulerAngles = targetPosition;
			
			postY += 15;
			targetPosition.z = postY;
			
			if (part.name.Equals("Part_Bridge"))
			{
				_bridgeCenterDegree = part.transform.localEulerAngles.z;
				_bridgeLeftDegree = part.transform.localEulerAngles.z - 5;
				_bridgeRightDegree = part.transform.localEulerAngles.z + 5;
				
			}
		}
		part = null;

		// Buildings sit at the negative of the world angle, so the window, widened by 45 degrees
		// on each side, is negated and normalized before the show/hide test.
		float inteRightDegree = MathSupporter.getAbsDegree((_rightMax + 45) * -1);
		float inteLeftDegree = MathSupporter.getAbsDegree((_leftMax - 45) * -1);
		
		partCount = _buildList.Count;
		BuildInfo buildInfo;
		for(int i = 0; i < partCount; i++)
		{
			buildInfo = _buildList[i];
			float buildDegree = buildInfo.degree;
			if (MathSupporter.isInsideDegree(inteRightDegree, inteLeftDegree, buildDegree))
			{
				buildInfo.show();
			}
			else
			{
				buildInfo.hide();
			}
			
		}
		buildInfo = null;
	}
	
	
	/// <summary>
	/// Steps the angle by moveAmount * deltaTime, decreasing it for a left move and increasing it
	/// for a right move, then wraps it onto the window's side of the circle.
	/// </summary>
	void moveHandler(bool isLeft)
	{
		float postX;
		if (isLeft)
		{
			postX = -moveAmount * Time.deltaTime;
			
			_angle.z = _angle.z + postX;
			
			if (_angle.z < -360)
			{
				_angle.z %= 360;
			}
			if(_angle.z < -180 && _leftMax > -180)
			{
				_angle.z += 360;
			}
			if (_angle.z > _rightMax)
			{
				_angle.z -= 360;
			}
			
			float checkZ = _angle.z - _leftMax;
			// When the angle is more than 90 degrees from the bound, the bound is rebuilt from the
			// angle's own sector.
			if (checkZ > 90 || checkZ < -90)
			{
				_leftMax = ((int)((_angle.z - 15)/15)) * 15;
			}
			
			// Example: moving left from -29 to -31 with _leftMax -30 sets _rotDepth -2, and the
			// window becomes -45..-15.
			if (_angle.z < _leftMax)
			{
				_rotDepth = (int) (_leftMax / 15);
				updateRotDepth();
			}	
		}
		else
		{
			postX = moveAmount * Time.deltaTime;
			
			_angle.z = _angle.z + postX;
			if (_angle.z > 360)
			{
				_angle.z %= 360;
			}
			
			if(_angle.z > 180 && _rightMax < 180)
			{
				_angle.z -= 360;
			}
			if (_angle.z < _leftMax)
			{
				_angle.z += 360;
			}
			float checkZ = _angle.z - _rightMax;
			if (checkZ > 90 || checkZ < -90)
			{
				_rightMax = ((int)((_angle.z + 15) / 15)) * 15;
			}
			
			if (_angle.z > _rightMax)
			{
				_rotDepth = (int) (_rightMax / 15);
				
				updateRotDepth();
			}
		}
		transform.localEulerAngles = _angle;
		
		TEvent<WorldEvent, float>.execute(WorldEvent.UPDATE, postX);
		
		if (Vehicle.currentVehicle != "balloon" && Vehicle.currentVehicle != "balloons")
		{
			float degreeZ = _angle.z * -1;
			if (MathSupporter.isInsideDegree(_bridgeLeftDegree, _bridgeRightDegree, degreeZ))
			{
				_isBridgeInside = true;
				degreeZ = MathSupporter.getAbsDegree(degreeZ);
				float bridgeCenterDegree = MathSupporter.getAbsDegree(_bridgeCenterDegree);
				float diff = Mathf.Abs(bridgeCenterDegree - degreeZ);
				// Height falls linearly from 40 at the bridge centre to 0 at 5 degrees off: a
				// 2.5-degree offset gives 40 - 20 = 20.
				float height = 40 + (diff / 5)  * -40;
				TEvent<CharactorEvent, float>.execute(CharactorEvent.CHANGE_HEIGHT, height);	
			}
			else
			{
				// The flag makes the reset to height 0 fire once on leaving the bridge, not every
				// frame.
				if (_isBridgeInside)
				{
					_isBridgeInside = false;
					TEvent<CharactorEvent, float>.execute(CharactorEvent.CHANGE_HEIGHT, 0);
				}
			}
			if (Vehicle.currentVehicle == "none")
			{
				degreeZ += 5;
				if (MathSupporter.isInsideDegree(_bridgeLeftDegree, _bridgeRightDegree, degreeZ))
				{
					_isPetBridgeInside = true;
					degreeZ = MathSupporter.getAbsDegree(degreeZ);
					float bridgeCenterDegree = MathSupporter.getAbsDegree(_bridgeCenterDegree);
					float diff = Mathf.Abs(bridgeCenterDegree - degreeZ);
					float height = 40 + (diff / 5)  * -40;
					if (Pet.current != null)
					{
						Pet.current.changeHeight(height);
					}
				}
				else
				{
					if (_isPetBridgeInside)
					{
						_isPetBridgeInside = false;
						if (Pet.current != null)
						{
							Pet.current.changeHeight(0);
						}
					}
				}
			}
		}
		
		// Walking distance counts only on foot, off the bridge, during play, with no ufo move and
		// no scripted move. Passing eventDispatchDist resets the distance and starts a vehicle
		// event.
		if (Vehicle.currentVehicle == "none" && !_isBridgeInside)
		{
			if (Scene2_InGameManager.gameStarted && !Scene2_InGameManager.ufoMove)
			{
				if (!moveTo)
				{
					Scene2_InGameManager.movedDist += Mathf.Abs(postX);
					if (Scene2_InGameManager.movedDist > Scene2_InGameManager.eventDispatchDist)
					{
						Scene2_InGameManager.resetMoveDist();
						moveTo = false;
						TEvent<VehicleEvent>.execute(VehicleEvent.EVENT_START);
					}
				}
			}
		}
		
	}
	
	void moveToHandler(float targetDegree)
	{
		moveToHandler(targetDegree, false);
	}

	/// <summary>
	/// Chooses the shorter way round. At 10 with a target of 50, the gap is 40, so it turns right.
	/// At 10 with a target of 350, the gap of 340 is over 180, so it turns left through 0. An equal
	/// target completes at once.
	/// </summary>
	void moveToHandler(float targetDegree, bool setCharactorDirection)
	{
		_targetZ = targetDegree;
		if (_targetZ != MathSupporter.getAbsDegree(_angle.z))
		{
			bool isLeft = false;
			float currentDegree = MathSupporter.getAbsDegree(_angle.z);
			if (Mathf.Abs(_targetZ - currentDegree) > 180)
			{
				reverseCheckZ = true;
				isLeft = currentDegree > _targetZ ? false : true;
			}
			else
			{
				reverseCheckZ = false;
				isLeft = currentDegree < _targetZ ? false : true;
			}
			
			_isLeft = isLeft;
			
			if (setCharactorDirection)
			{
				Charactor.current.isLeft = isLeft;
			}
			
			if (Vehicle.currentVehicle == "none")
			{
				TEvent<GameEvent, bool>.execute(GameEvent.MOVE_TO_START, _isLeft);
				TEvent<CharactorEvent, bool>.execute(CharactorEvent.TURN, _isLeft);
				TEvent<ActionEvent, ActionType>.execute(ActionEvent.FIRED, ActionType.RUN);
			}
			moveTo = true;
		}
		else
		{
			moveComplete();
		}
	}
	
	/// <summary>
	/// The reach test is skipped while the gap is over 180, that is, until the angle has wrapped to
	/// the target's side. Passing the target then completes the move.
	/// </summary>
	void moveToUpdate()
	{
		moveHandler(_isLeft);
		
		float currentDegree = MathSupporter.getAbsDegree(_angle.z);
		bool isReach = false;
		if (!(Mathf.Abs(_targetZ - currentDegree) > 180))
		{
			isReach = _isLeft ? currentDegree < _targetZ : currentDegree > _targetZ;
		}

		if (isReach)
		{
			moveComplete();
		}
	}
	
	/// <summary>
	/// Ends a scripted move and snaps exactly to _targetZ, since the last step may overshoot it.
	/// </summary>
	void moveComplete()
	{
		moveTo = false;
		if (Vehicle.currentVehicle == "none" || Vehicle.currentVehicle == "car")
		{
			TEvent<GameEvent>.execute(GameEvent.MOVE_TO_END);
		}
		else if (Vehicle.currentVehicle == "balloon")
		{
			TEvent<VehicleEvent>.execute(VehicleEvent.BALLOON_LANDING_START);
		}
		_angle.z = _targetZ;
		transform.localEulerAngles = _angle;
	}
	
	/// <summary>
	/// Snaps to the last move target and switches to the balloon speed.
	/// </summary>
	void startBalloon(bool isLeft)
	{
		_angle.z = _targetZ;
		transform.localEulerAngles = _angle;
		moveAmount = Constants.worldMoveAmountBalloonDefault;
	}
	/// <summary>
	/// Finds the real Balloonbase building nearest the current rotation, using Mathf.DeltaAngle for
	/// the shortest gap. It moves there with the character facing that way, and does nothing if no
	/// such building exists.
	/// </summary>
	void endBalloon()
	{
		moveAmount = Constants.worldMoveAmountBalloonEnd;
		int count = _buildList.Count;
		float diff;
		BuildInfo info;
		float minimalDiff = 360;
		float minimalDegree = 0;
		float degree = 0;
		int buildInfoIndex = -1;
		float rotationZ = transform.localEulerAngles.z;
		for (int i = 0; i < count; i++)
		{
			info = _buildList[i];
			if (!info.isDummy && buildList[info.index].name == "Balloonbase")
			{
				degree = MathSupporter.getAbsDegree(-info.degree);
				diff = Mathf.Abs(Mathf.DeltaAngle(MathSupporter.getAbsDegree(rotationZ), degree));
				if (minimalDiff > diff)
				{
					buildInfoIndex = i;
					minimalDiff = diff;
					minimalDegree = degree;
				}
			}
		}
		
		
		
		if (buildInfoIndex != -1)
		{
			moveToHandler(MathSupporter.getAbsDegree(minimalDegree), true);
		}
	}
	
	void skipIntro()
	{
		StopCoroutine("coroutineStartGameMove");
		startGameAllAnimationEnd();
		_angle.z = -30;
		transform.localEulerAngles = _angle;
		
	}
}
