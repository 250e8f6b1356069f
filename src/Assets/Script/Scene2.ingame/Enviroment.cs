/*
 * Animates the scene background: sun and moon positions for each day state, the star layer,
 * fireworks activation and an endless stream of clouds. Everything is driven by TEvent game events
 * registered in Awake and removed in OnDestroy. Sun and moon targets come from _sunMoonPosList
 * indexed by Scene2_InGameManager.dayState. getPlanetZoomPos scales those targets by the current
 * zoom. next tweens the bodies to the targets for each new day state, and the start-game handlers
 * retime, stop or rebuild those tweens. The shared _tween, _tweenSun and _tweenMoon handles are
 * always stopped through initializeTween before they are replaced.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Enviroment : MonoBehaviour {
    /// <summary>
    /// Static, so it is shared with other components and picked once per Awake by a coin flip.
    /// </summary>
    public static bool cloudIsRightMove;
	public GameObject sun;
	public GameObject moon;
	public GameObject starContainer;
	public GameObject airballoon;
	public List<GameObject> cloudList;
	
    private int _indexCloudPos;
    private int _indexCloud;
    private float _delay;
    private float _cloudStartX;
    private IAni _tween;
    private IAni _tweenSun;
    private IAni _tweenMoon;
    private IAni _tweenStar;
	private GameObject _fireworks;
    private bool _startedCloud;
	
	/// <summary>
	/// Off-screen start and end points. getPlanetZoomPos uses them as the sun and moon positions
	/// when isInitPos is true.
	/// </summary>
	private Vector3 _startPos = new Vector3(-1320f, -250f);
	private Vector3 _endPos = new Vector3(1320f, -250f);
	/// <summary>
	/// One {sun, moon} pair per dayState, indexed 0–7. It is read both unscaled, by setTime, and
	/// zoom-scaled, by getPlanetZoomPos.
	/// </summary>
	private List<List<Vector3>> _sunMoonPosList = new List<List<Vector3>>(){
		new List<Vector3>(){new Vector3(-468f, -185f), new Vector3(1320f, -250f)},
		new List<Vector3>(){new Vector3(-156f, -120f), new Vector3(-1320f, -250f)},
		new List<Vector3>(){new Vector3(156f, -120f), new Vector3(-1320f, -250f)},
		new List<Vector3>(){new Vector3(468f, -185f), new Vector3(-1320f, -250f)},
		new List<Vector3>(){new Vector3(1320f, -250f), new Vector3(-468f, -185f)},
		new List<Vector3>(){new Vector3(1320f, -250f), new Vector3(-156f, -120f)},
		new List<Vector3>(){new Vector3(1320f, -250f), new Vector3(156f, -120f)},
		new List<Vector3>(){new Vector3(1320f, -250f), new Vector3(468f, -185f)},
	};
	
	/// <summary>
	/// Cloud rows are used in order and cycled by createCloud.
	/// </summary>
	private List<float> _cloudYPosList = new List<float>(){-150f, 225f, -300f};
    
    public virtual void Initialize() {
        _fireworks = transform.FindChild("fireworks_cont").gameObject;

        // Clouds spawn at x = -2000 when moving right, otherwise at x = 2000. When moving left,
        // rows 0 and 2 are swapped, so the spawn order becomes 225 between -300 and -150.
        Enviroment.cloudIsRightMove = Random.Range(0f, 1f) > 0.5f;
        if (Enviroment.cloudIsRightMove) {
            _cloudStartX = -2000;
        } else {
            _cloudStartX = 2000;
            var temp = _cloudYPosList[0];
            var temp2 = _cloudYPosList[2];
            _cloudYPosList[0] = temp2;
            _cloudYPosList[2] = temp;
        }
        TEvent<GameEvent>.add(GameEvent.START_MAIN, startMain);
        TEvent<GameEvent>.add(GameEvent.START_MAIN_END, startMainInited);
        TEvent<GameEvent>.add(GameEvent.START_GAME, startGame);
        TEvent<GameEvent>.add(GameEvent.START_GAME_END, startGameEnd);
        TEvent<GameEvent>.add(GameEvent.RESTART, initializeStartGame);
        TEvent<GameEvent, float>.add(GameEvent.ZOOM, setZoom);
        TEvent<BackgroundEvent>.add(BackgroundEvent.NEXT, next);
    }
    public virtual void Destroy() {
        TEvent<GameEvent>.remove(GameEvent.START_MAIN, startMain);
        TEvent<GameEvent>.remove(GameEvent.START_MAIN_END, startMainInited);
        TEvent<GameEvent>.remove(GameEvent.START_GAME, startGame);
        TEvent<GameEvent>.remove(GameEvent.START_GAME_END, startGameEnd);
        TEvent<GameEvent>.remove(GameEvent.RESTART, initializeStartGame);
        TEvent<GameEvent, float>.remove(GameEvent.ZOOM, setZoom);
        TEvent<BackgroundEvent>.remove(BackgroundEvent.NEXT, next);
    }

    void Awake() {
        Initialize();
    }
    void OnDestroy() {
        Destroy();
    }
    
    /// <summary>
    /// setTime runs after setDefault and overwrites both positions with unscaled list values, so
    /// the lasting effects of setDefault here are the hidden star layer and the order of
    /// assignment. The _startedCloud flag keeps repeated START_MAIN events from starting more than
    /// one cloud loop.
    /// </summary>
    private void startMain() {
        setDefault();
        setTime ();
        if (!_startedCloud) {
            _startedCloud = true;
            StartCoroutine(createCloud());
        }
    }
    
    private void startMainInited() {
        if (Scene2_InGameManager.dayState> DayState.Day4) {
            showStar(false);
        }
    }
    
    /// <summary>
    /// Relies on _tween already existing from next. It swaps in a copy scaled by 0.08 and resumes
    /// it at a proportional point, then broadcasts the remaining time. Example: position 2.5 gives
    /// time 0.5 and playTime 0.2, and 0.4 - 0.2 = 0.2 is sent with START_GAME_TIME_SETTED. Zoom
    /// updates stay off until startGameComplete adds them back.
    /// </summary>
    private void startGame() {
        TEvent<GameEvent, float>.remove(GameEvent.ZOOM, setZoom);
		
		IAni tweenOrigin = _tween;
		var time = tweenOrigin.position/5f;
		
        _tween = XTween.scale(tweenOrigin, 0.08f);
		tweenOrigin.stop ();
		
		var playTime = 0.4f*time;
        _tween.gotoAndPlay(playTime);
		
		TEvent<StartEvent, float>.execute(StartEvent.START_GAME_TIME_SETTED, (0.4f-playTime));
    }
    
    private void startGameEnd() {
        TEvent<StartEvent>.add(StartEvent.START_GAME_FOCUSED_HOME, startGameFocusedHome);
    }
    
    /// <summary>
    /// Unsubscribes first, so this acts once per game end. It stops the day-change tweens, hides
    /// fireworks, and 1.1 s later starts startGameComplete.
    /// </summary>
    private void startGameFocusedHome() {
        TEvent<StartEvent>.remove(StartEvent.START_GAME_FOCUSED_HOME, startGameFocusedHome);
        
        initializeTween();
        _fireworks.SetActive(false);
        Alarm.start(startGameComplete, 1.1f);
    }
    
    /// <summary>
    /// Tweens only the sun, over 2 s, to its zoom-scaled position for the current day state. Then
    /// it resumes listening to ZOOM.
    /// </summary>
    private void startGameComplete() {
        List<Vector3> tempList = getPlanetZoomPos(false);
        Vector3 pos = tempList[0];
        
        initializeTween();
        _tweenSun = XTween.to(sun, new Dictionary<TD, float>(){{TD.x, pos.x},{TD.y, pos.y}}, 2f, Sine.easeOut);
        _tweenSun.play();
        
        TEvent<GameEvent, float>.add(GameEvent.ZOOM, setZoom);
    }
    
    private void initializeStartGame() {
        showStar(false);
        Alarm.start(next, 1.5f);
    }
    
    /// <summary>
    /// -1 means "use the current dayState". Any other value must be 0–7 to index _sunMoonPosList.
    /// </summary>
    private void setTime(int customTime = -1) {
        int time = customTime == -1 ? Scene2_InGameManager.dayState : customTime;
		List<Vector3> tempList = _sunMoonPosList[time];
        
		Vector3 tempSun = tempList[0];
		Vector3 tempMoon = tempList[1];
		sun.transform.localPosition = tempSun;
		moon.transform.localPosition = tempMoon;
    }
    
    private void setDefault() {
        List<Vector3> tempList = getPlanetZoomPos (true);
        sun.transform.localPosition = tempList [0];
        moon.transform.localPosition = tempList [1];
        starContainer.SetActive(false);
    }
    
    /// <summary>
    /// ZOOM events carry only a duration. The -1 passed on means "take
    /// Scene2_InGameManager.currentZoom".
    /// </summary>
    private void setZoom(float time) {
        setZoom(time, -1);
    }
    
    private void setZoom(float time, float zoom) {
        zoom = zoom == -1 ? Scene2_InGameManager.currentZoom : zoom;
		
		var GAME_ZOOM_MAX = Constants.zoomMax;
		var planetPosOffset = 340f;
		
        List<Vector3> tempList = getPlanetZoomPos(false);
		// Linear in zoom: zoom 1 gives 0 and zoom equal to zoomMax gives the full 340 offset.
		float planetY = (zoom-1)/(GAME_ZOOM_MAX-1)*planetPosOffset;
		
        // A zero duration snaps sun, moon and stars. Otherwise only the star layer is tweened and
        // the sun and moon keep their positions.
        if (time == 0)  {
			sun.transform.localPosition = tempList[0];
			moon.transform.localPosition = tempList[1];
			starContainer.transform.localPosition = new Vector3(0, planetY);
			starContainer.transform.localScale = new Vector3(zoom, zoom);
        } else {
			float planetStarY = (zoom-1)/(GAME_ZOOM_MAX-1)*planetPosOffset;
            initializeTweenStar();
            _tweenStar = XTween.to(starContainer, new Dictionary<TD, float>(){{TD.y, planetStarY},{TD.scaleX, zoom},{TD.scaleY, zoom}}, time, Sine.easeOut);
            _tweenStar.play();
        }
    }
	
	/// <summary>
	/// Returns {sun, moon}, either from the start/end points or from the current dayState entry. x
	/// is scaled by zoom/zoomMax × 1.6923077, and y is raised by up to 320 as zoom goes from 1 to
	/// zoomMax. Example: at zoom equal to zoomMax, -1320 becomes about -2233.8 and y -250 becomes
	/// 70.
	/// </summary>
	private List<Vector3> getPlanetZoomPos(bool isInitPos) {
        var GAME_ZOOM_MAX = Constants.zoomMax;
        var PLANET_WIDTH_INTERVAL = 320;
		
        int time = Scene2_InGameManager.dayState;
        var zoom = Scene2_InGameManager.currentZoom;
        var widthScale = zoom/GAME_ZOOM_MAX;
        var widthScale1 = widthScale*1.6923077f;
        float yInterval = (zoom-1)/(GAME_ZOOM_MAX-1)*PLANET_WIDTH_INTERVAL;
		
        List<Vector3> tempList = new List<Vector3>();
        if (isInitPos) {
			
            Vector3 tempSun = _startPos;
            tempList.Add(new Vector3(tempSun.x*widthScale1, tempSun.y+yInterval));
			
            Vector3 tempMoon = _endPos;
            tempList.Add(new Vector3(tempMoon.x*widthScale1, tempMoon.y+yInterval));
        } else {
			var tempPos = _sunMoonPosList[time];
			
            Vector3 tempSun = tempPos[0];
            tempList.Add(new Vector3(tempSun.x*widthScale1, tempSun.y+yInterval));
			
            Vector3 tempMoon = tempPos[1];
            tempList.Add(new Vector3(tempMoon.x*widthScale1, tempMoon.y+yInterval));
        }
        return tempList;
    }
    
    /// <summary>
    /// Called for each new day state. State 0 first snaps the sun, and state 1 the moon, to the
    /// start point so it enters from there. State 4 also turns on fireworks and broadcasts
    /// START_FIREWORKS.
    /// </summary>
    private void next() {
        int time = Scene2_InGameManager.dayState;
        List<Vector3> tempList = getPlanetZoomPos(true);
        
        Vector3 tempSun = tempList[0];        
        if (time == 0) {
            sun.transform.localPosition = tempSun;
        } else if (time == 1) {
            moon.transform.localPosition = tempSun;
        } else if (time == 4) {
            _fireworks.SetActive(true);
            TEvent<EnviromentEvent>.execute(EnviromentEvent.START_FIREWORKS);
        }
        
        // Only bodies not already at their target get a tween, and both share dayChangeDuration
        // inside one parallel tween kept in _tween. startGame later reads and rescales that tween.
        if (time < _sunMoonPosList.Count) {
            float duration = Scene2_InGameManager.dayChangeDuration;
            List<Vector3> tempList1 = getPlanetZoomPos(false);
            initializeTween();
            Vector3 tempSun1 = tempList1[0];
            Vector3 tempMoon1 = tempList1[1];
			
            List<IAni> tweens = new List<IAni>();
            if (!sun.transform.localPosition.Equals(tempSun1)) {
                _tweenSun = XTween.to(sun, new Dictionary<TD, float>(){{TD.x, tempSun1.x},{TD.y, tempSun1.y}}, duration);
                tweens.Add(_tweenSun);
            }
            if (!moon.transform.localPosition.Equals(tempMoon1)) {
                _tweenMoon = XTween.to(moon, new Dictionary<TD, float>(){{TD.x, tempMoon1.x},{TD.y, tempMoon1.y}}, duration);
                tweens.Add(_tweenMoon);
            }
            _tween = XTween.parallelTweens(tweens);
            _tween.play();
            checkStar();
        } else {
            sun.transform.localPosition = tempSun;
            next();
        }
    }
    
    private void initializeTween() {
        if (_tween != null) {
            _tween.stop();
            _tween = null;
        }
        
        if (_tweenSun != null) {
            _tweenSun.stop();
            _tweenSun = null;
        }
        
        if (_tweenMoon != null) {
        	_tweenMoon.stop();
            _tweenMoon = null;
        }
    }
    
    private void initializeTweenStar() {
        if (_tweenStar != null) {
            _tweenStar.stop();
            _tweenStar = null;
        }
    }
    
    /// <summary>
    /// Stars appear only on entering Night1 and fade only on entering Day1. Other states leave them
    /// as they are.
    /// </summary>
    private void checkStar() {
        Star star = starContainer.GetComponent<Star>();
        if (Scene2_InGameManager.dayState == DayState.Night1) {
            showStar();
        } else if (Scene2_InGameManager.dayState == DayState.Day1) {
            hideStar();
        }
    }
    
    /// <summary>
    /// The container must be active before Star.show is called on it. Passing false shows the stars
    /// without a tween.
    /// </summary>
    private void showStar(bool useTween = true) {
        starContainer.SetActive(true);
        starContainer.GetComponent<Star>().show(useTween);
    }
    
    private void hideStar() {
        starContainer.GetComponent<Star>().hide();
    }    
            
    /// <summary>
    /// Endless loop: it spawns the next prefab from cloudList, cycling through it, at the start x
    /// and the next row y. It gives the cloud a uniform scale within ±0.2 of the prefab's x scale,
    /// then waits 25–30 s. The position is handed to the Cloud component rather than set on the
    /// transform.
    /// </summary>
    private IEnumerator createCloud() {
        while(true) {
            GameObject go = (GameObject) Instantiate(cloudList[_indexCloud]);
            Vector3 scale = go.transform.localScale;
            var defaultScale = scale.x;
            go.name = "cloud_new";
            go.transform.parent = gameObject.transform;
            Vector3 pos = go.transform.localPosition;
            pos.x = _cloudStartX;
            pos.y = _cloudYPosList[_indexCloudPos];
            go.GetComponent<Cloud>().position = pos;
            
            var randScale = Random.Range(defaultScale-0.2f, defaultScale+0.2f);
            scale.x = scale.y = randScale;
            go.transform.localScale = scale;
            go.transform.localEulerAngles = Vector3.zero;
            
            _indexCloud += 1;
            if (_indexCloud >= cloudList.Count) {
                _indexCloud = 0;
            }
            
            _indexCloudPos += 1;
            if (_indexCloudPos >= _cloudYPosList.Count) {
                _indexCloudPos = 0;
            }
            
            _delay = Random.Range(25f, 30f);
            
            yield return new WaitForSeconds(_delay);
        }
    }
}
