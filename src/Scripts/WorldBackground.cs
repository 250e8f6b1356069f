/*
 * Decorative ring that turns with the world. composeBuildInfos fills the circle with background
 * prefabs once, and updateWorld copies each world step from WorldEvent.UPDATE, scaled by moveRate.
 * It keeps the same 15-degree window as World but only shows and hides buildings. Its intro and
 * ending coroutines mirror World's, reading World.moveAmount and World.startGameState so both
 * layers turn at the same speed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorldBackground: MonoBehaviour
{
	private const float world_radius = 2000f;
	
	/// <summary>
	/// Share of each world step applied here: 0.8 turns this layer 0.8 degrees per world degree.
	/// </summary>
	public float moveRate = 0.8f;
	/// <summary>
	/// Extra degrees of gap after each group of backgrounds.
	/// </summary>
	public float additionDegree = 1.5f;
	
	private Vector3 _angle = Vector3.zero;
	private List<BuildInfo> _buildList = new List<BuildInfo>();
	private int _rotDepth = 0;
	private float _leftMax;
	private float _rightMax;
	private float _destination;
	
	public List<GameObject> partList;
	public List<GameObject> backgroundList;
	/// <summary>
	/// Gives each background a random width scale of 0.9..2 and a height scale of 0.8..1.8.
	/// </summary>
	public bool useScale = false;
	/// <summary>
	/// Makes the first group 3 or 4 backgrounds instead of 2.
	/// </summary>
	public bool useTargetCount = false;
	
	public virtual void Initialize()
	{
		composeBuildInfos();
		
		TEvent<GameEvent>.add(GameEvent.START_MAIN, startMain);
		TEvent<GameEvent>.add(GameEvent.START_GAME, startGame);
		TEvent<GameEvent>.add(GameEvent.START_GAME_END, startGameEnd);
		TEvent<GameEvent>.add(GameEvent.END_GAME, endGame);
		TEvent<GameEvent>.add(GameEvent.INTRO_SKIP, skipIntro);
		TEvent<WorldEvent, float>.add(WorldEvent.UPDATE, updateWorld);
		TEvent<StartEvent>.add(StartEvent.START_GAME_ANIMATION_END, startGameMoveHandler);
		TEvent<StartEvent>.add(StartEvent.START_GAME_ALL_ANIMATION_END, startGameAllAnimationEnd);
		TEvent<StartEvent>.add(StartEvent.END_GAME_ALL_ANIMATION, endGameAllAnimation);
	}

	/// <summary>
	/// Also removes START_GAME_FOCUSED_HOME, which startGameEnd adds.
	/// </summary>
	public virtual void Destroy()
	{
		TEvent<GameEvent>.remove(GameEvent.START_MAIN, startMain);
		TEvent<GameEvent>.remove(GameEvent.START_GAME, startGame);
		TEvent<GameEvent>.remove(GameEvent.START_GAME_END, startGameEnd);
		TEvent<GameEvent>.remove(GameEvent.END_GAME, endGame);
		TEvent<GameEvent>.remove(GameEvent.INTRO_SKIP, skipIntro);
		TEvent<WorldEvent, float>.remove(WorldEvent.UPDATE, updateWorld);

		TEvent<StartEvent>.remove(StartEvent.START_GAME_ANIMATION_END, startGameMoveHandler);
		TEvent<StartEvent>.remove(StartEvent.START_GAME_ALL_ANIMATION_END, startGameAllAnimationEnd);
		TEvent<StartEvent>.remove(StartEvent.END_GAME_ALL_ANIMATION, endGameAllAnimation);
		TEvent<StartEvent>.remove(StartEvent.START_GAME_FOCUSED_HOME, startGameFocusedHome);
	}

	void Awake()
	{
		Initialize();
	}

	void OnDestroy()
	{
		Destroy();
	}
	
	void startMain()
	{
		StopCoroutine("coroutineStartGameMove");
		StopCoroutine("coroutineEndGameMove");
		_angle = Vector3.zero;
		_rotDepth = 0;
		_leftMax = 0;
		_rightMax = 0;
		
	}
	
	void startGame()
	{
	}
	
	void startGameEnd()
	{
		// Uses the same target formula as World: _rotDepth 0 gives 105.
		_destination = (_rotDepth + 7) * 15;
		StartCoroutine("coroutineStartGameMove");
		// Subscribed for this one move only; startGameFocusedHome removes itself.
		TEvent<StartEvent>.add(StartEvent.START_GAME_FOCUSED_HOME, startGameFocusedHome);
	}
	/// <summary>
	/// Stops the move even if unfinished and snaps to the home pose when World reports focus.
	/// </summary>
	void startGameFocusedHome()
	{
		TEvent<StartEvent>.remove(StartEvent.START_GAME_FOCUSED_HOME, startGameFocusedHome);
		StopCoroutine("coroutineStartGameMove");
		initializeStartGame();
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
		StartCoroutine("coroutineStartGameMove");
	}
	
	void endGame()
	{
		int destination = Mathf.FloorToInt(transform.localEulerAngles.z / 15);
		_rotDepth = destination - 2;
		updateRotDepth();
		StartCoroutine("coroutineEndGameMove");
	}

	IEnumerator coroutineStartGameMove()
	{
		Transform trans = transform;
		Vector3 rotation = trans.localEulerAngles;
		while(true)
		{
			float amount = World.moveAmount * Time.deltaTime;
			rotation.z += amount;
			// Snaps to _destination; after the intro move, it applies the intro end state
			// directly.
			if (rotation.z > _destination)
			{
				rotation.z = _destination;
				_angle.z = _destination;
				trans.localEulerAngles = rotation;
				StopCoroutine("coroutineStartGameMove");
				//startGame
				if (World.startGameState == MOVE_STATE.INTRO_MOVE)
				{
					startGameAllAnimationEnd();
				}
				break;
			}
			trans.localEulerAngles = rotation;

			yield return null;
		}
	}
	
	void startGameAllAnimationEnd()
	{
		// Sets the intro end state; updateRotDepth then resets the bounds from _rotDepth -1 to
		// -30..0.
		_leftMax = -45;
		_rightMax = -15;
		_rotDepth = -1;
		_angle.z = -30;
		transform.localEulerAngles = _angle;
		updateRotDepth();
	}
	void endGameAllAnimation()
	{
		initializeStartGame();
	}
	IEnumerator coroutineEndGameMove()
	{
		yield return new WaitForSeconds(2.88f);
		// Ends 60 degrees past World's target: _rotDepth 4 gives (4 + 7) * 15 + 60 = 225.
		float destination = (_rotDepth + 7) * 15 + 60;
		Transform trans = transform;
		Vector3 rotation = transform.localEulerAngles;
		while(true)
		{
			rotation.z += World.moveAmount * Time.deltaTime;
			// Unwraps as in World: a rotation more than 180 past the destination counts as 360
			// lower.
			float targetDegree = rotation.z - destination > 180 ? rotation.z - 360 : rotation.z;
			if (targetDegree > destination)
			{
				rotation.z = destination;
				_angle.z = destination;
				trans.localEulerAngles = _angle;
				StopCoroutine("coroutineEndGameMove");
			}
			
			trans.localEulerAngles = rotation;
			
			yield return null;
		}
	}
	
	
	/// <summary>
	/// Places backgrounds from 0 degrees, cycling through backgroundList, until the running degree
	/// passes 350. Within a group, each one starts 9 or 10 degrees before the previous one ends, so
	/// they overlap. After countLimit + 1 backgrounds, the next one starts additionDegree past the
	/// end, and the next group holds 3 or 4.
	/// </summary>
	void composeBuildInfos()
	{
		BuildInfo info;
		int count = 0;
		int countLimit = useTargetCount ? Random.Range(2, 4) : 1;
		int index = 0;
		
		int listSize = backgroundList.Count;
		float degree = 0f;
		
		while(true)
		{
			info = new BuildInfo();
			
			float scale = 1;
			float heightScale = 1;
			if (useScale)
			{
				scale = Random.Range(0.9f, 2f);
				heightScale = Random.Range (0.8f, 1.8f);
			}
		
			float buildWidth = getBuildWidth(backgroundList[index]) * scale;
			float rotationY = buildWidth * 360 / (2 * Mathf.PI * world_radius);
			info.isDummy = true;
			info.index = index;
			// Scale is set before the info reaches the building, since a Mountain's setter reads
			// it.
			info.scale = new Vector3(scale, heightScale);
			info.degree = degree + rotationY / 2;
			
			GameObject building = Instantiate(backgroundList[info.index]) as GameObject;
			building.name = building.name.Replace("(Clone)", string.Empty);
			building.transform.parent = transform;
			
			building.transform.localScale = Vector3.one;
			
			building.GetComponent<Building>().buildInfo = info;
			info.building = building;
			info.setPosition();
			
			float weight;
			if (count == countLimit)
			{
				weight = additionDegree;
				count = 0;
				countLimit =  Random.Range(2, 4);
				
				degree += rotationY + weight;
			}
			else
			{
				weight = 0;
				count++;
				
				// Integer Random.Range(-10, -8) yields -10 or -9.
				degree += rotationY + Random.Range(-10, -8);
			}
			
			index++;
			if (index == listSize)
			{
				index = 0;
			}
			
			_buildList.Add(info);
			
			if (degree > 350)
			{
				break;
			}
		}
	}
	
	float getBuildWidth(GameObject building)
	{
		Building buildingObject = building.GetComponent<Building>();
		
		return buildingObject.width;
	}
	
	/// <summary>
	/// The sign of the step picks the branch, with zero counting as a right move; wrapping and
	/// sector changes match World.moveHandler.
	/// </summary>
	void updateWorld(float moveAmount)
	{
		_angle.z += moveAmount * moveRate;
		if (moveAmount < 0)
		{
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
			// A bound more than 90 degrees from the angle is rebuilt from the angle's sector.
			if (checkZ > 90 || checkZ < -90)
			{
				_leftMax = ((int)((_angle.z - 15)/15)) * 15;
				Debug.Log("reset left =========================================================================== " + _leftMax);
			}
			
			if (_angle.z < _leftMax)
			{
				_rotDepth = (int) (_leftMax / 15);
				updateRotDepth();
			}	
		}
		else
		{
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
				Debug.Log("reset right =========================================================================== " + _rightMax);
			}
			
			if (_angle.z > _rightMax)
			{
				_rotDepth = (int) (_rightMax / 15);
				updateRotDepth();
			}
		}
		transform.localEulerAngles = _angle;
	}
	
	/// <summary>
	/// Uses the same window math as World.updateRotDepth but does not re-place parts; only building
	/// visibility changes.
	/// </summary>
	void updateRotDepth()
	{
		_rotDepth %= 24;
		float rotation = _rotDepth * 15;
		
		_rightMax = rotation + 15;
		_rightMax %= 360;
		
		_leftMax = rotation - 15;
		_leftMax %= 360;

		// Widens the window 45 degrees on each side and negates it, as buildings sit at the
		// negative of the ring angle.
		float inteRightDegree = MathSupporter.getAbsDegree((_rightMax + 45) * -1);
		float inteLeftDegree = MathSupporter.getAbsDegree((_leftMax - 45) * -1);
		
		int partCount = _buildList.Count;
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
		
	}

	/// <summary>
	/// Stops the intro move and applies its end state at angle -30.
	/// </summary>
	void skipIntro()
	{
		StopCoroutine("coroutineStartGameMove");
		startGameAllAnimationEnd();
		_angle.z = -30;
		transform.localEulerAngles = _angle;
		
	}
}
