/*
 * Drives application startup, screen layout, scene switching and raw touch dispatch from one
 * persistent component. Start waits for DATA_READY, and dataReadyHandler then sets up orientation
 * and controls and calls initializeApp. The subsystems report back through LOCALIZE_INIT to
 * initializeAppCheck, which runs initializeScene once locale and animation are initialized.
 * initializeScene lays out the containers and starts each subsystem's scene setup, and the last
 * subsystem to finish triggers initializeSceneCheck, which fires SCENE_LOAD_INIT. loadScene covers
 * the screen with the splash, clears the old scene in coverShowFinish, loads the new level in
 * startLoad and runs initializeScene again.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class AppManager : MonoBehaviour {
	/// <summary>
	/// Cached instance returned by of, filled on first access from the scene object named
	/// Application.
	/// </summary>
	public static AppManager _instance;

	/// <summary>
	/// When true, setContainerSize and setOrientaion treat the app as landscape; otherwise they
	/// treat it as portrait.
	/// </summary>
	public bool					horizontal;					// app width, height assignment.
	/// <summary>
	/// Selects the letterbox branch of setContainerSize, which keeps the reference height and
	/// shifts content sideways instead of scaling the container and cameras.
	/// </summary>
	public bool					sliceBoth;
	public GameObject			splash;						// require.
	public SceneBase			sceneManager;				// from scene.
	/// <summary>
	/// Filled by setScreenHalf after DATA_READY, so it stays zero until then.
	/// </summary>
	public float				screenHorizontalHalf;		// screen width half value
	public float				screenVerticalHalf;			// screen height half value
	/// <summary>
	/// Visible area in reference units, computed by setContainerSize; the worked examples are
	/// there.
	/// </summary>
	public Rect					screenRect;

	/// <summary>
	/// Set only by initializeAppCheck once the locale and animation subsystems are initialized, and
	/// exposed as intialized.
	/// </summary>
	private static bool			_initialized = false;
	public static bool			intialized
	{
		get
		{
			return _initialized;
		}
	}

	/// <summary>
	/// Resolves the component from the object named Application on first access and reuses it
	/// afterwards.
	/// </summary>
	public static AppManager	of
	{
		get
		{
			if( _instance == null )
			{
				_instance = GameObject.Find( "Application" ).GetComponent<AppManager>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Name passed to the latest loadScene call. It is null until the first scene switch, which
	/// lets initializeSceneCheck and CustomLoadManager tell the first scene from later ones.
	/// </summary>
	public string loadSceneName
	{
		get
		{
			return _loadScene;
		}
	}

	/// <summary>
	/// Debounces the Escape key: it is cleared on a press and set again by enableBackHandler 0.2
	/// seconds later.
	/// </summary>
	private bool				_enableBack = true;
	private bool[]				_mouseState = new bool[ 3 ];
	/// <summary>
	/// Start position of each touch, indexed by fingerId and written on TouchPhase.Began, so deltas
	/// measure displacement from where the finger went down.
	/// </summary>
	private Vector2[]			_delta = new Vector2[ 10 ];
	/// <summary>
	/// Reusable touch records indexed by the touch's position in Input, not by fingerId. The same
	/// object reaches listeners each frame and is overwritten on the next frame.
	/// </summary>
	private TouchData[]			_datas = new TouchData[]{
			new TouchData(),
			new TouchData(),
			new TouchData(),
			new TouchData(),
			new TouchData(),
			new TouchData(),
			new TouchData(),
			new TouchData(),
			new TouchData(),
			new TouchData()
	};
	private SplashManager		_splashManager;
	private string				_loadScene;
	/// <summary>
	/// Makes loadScene ignore further requests until initializeSceneCheck finishes the new scene.
	/// </summary>
	private bool				_loading;
	/// <summary>
	/// Open quit confirmation; while it is non-null, a second Escape quits at once.
	/// </summary>
	private Alert				_alertQuit;

	// ------------------------------------------------------------------------
	// 초기화 체크 함수
	// ------------------------------------------------------------------------
	public void					initializeAppCheck()
	{
		// Runs on every LOCALIZE_INIT and returns early until both the locale and animation
		// subsystems report initialized, so whichever finishes last proceeds.
		if( !LocaleManager.initialized )
		{
			return;
		}

		if( !AniManager.initialized )
		{
			return;
		}

		// Unsubscribing first keeps a later LOCALIZE_INIT from running app completion and
		// initializeScene a second time.
		TEvent<BellezaEvent>.remove( BellezaEvent.LOCALIZE_INIT, initializeAppCheck );

		_initialized	= true;
		Debug.Log( "[Event] : " + BellezaEvent.APP_CREATION_COMPLETE );
		TEvent<BellezaEvent>.execute( BellezaEvent.APP_CREATION_COMPLETE );

		// The first scene setup starts here; later scenes reach initializeScene from startLoad.
		initializeScene();
	}

	// ------------------------------------------------------------------------
	// 초기화 체크 함수
	// ------------------------------------------------------------------------
	public void					initializeSceneCheck()
	{
		// Called from LOCALE_READY and from CustomLoadManager.completeLoad. Each call returns
		// until all four subsystems are ready, so the last one to finish completes the scene.
		if( !SplashManager.ready )
		{
			return;
		}

		if( !AniManager.ready )
		{
			return;
		}

		if( !LocaleManager.ready )
		{
			return;
		}

		if( !CustomLoadManager.ready )
		{
			return;
		}

		TEvent<BellezaEvent>.remove( BellezaEvent.LOCALE_READY, initializeSceneCheck );

		// On the first scene no loadScene has run, so no cover is hidden. After a switch the
		// splash is hidden, and coverHideFinish fires COVER_HIDE_COMPLETE once it closes.
		if( _loadScene != null )
		{
			_splashManager.hide( coverHideFinish );
		}
		// Clearing the flag here lets loadScene accept the next request.
		_loading = false;
		Debug.Log( "[Event] : " + BellezaEvent.SCENE_LOAD_INIT );
		TEvent<BellezaEvent>.execute( BellezaEvent.SCENE_LOAD_INIT );
	}

	// ------------------------------------------------------------------------
	// 씬 로드
	// ------------------------------------------------------------------------
	public void					loadScene( string sceneName, List<ICustomLoader> loaderList )
	{
		// Loaders are registered under the scene name before loading, so
		// CustomLoadManager.initializeScene finds them when the new scene starts.
		SingleObject<CustomLoadManager>.of.regist( sceneName, loaderList );
		loadScene( sceneName );
	}

	// ------------------------------------------------------------------------
	// Load the single scene.
	// ------------------------------------------------------------------------
	public void					loadScene( string sceneName, ICustomLoader loader )
	{
		SingleObject<CustomLoadManager>.of.regist( sceneName, loader );
		loadScene( sceneName );
	}

	// ------------------------------------------------------------------------
	// Load the single scene.
	// ------------------------------------------------------------------------
	public void					loadScene( string sceneName )
	{
		// A request made during a load is dropped together with its scene name, but loaders
		// registered by the overloads above stay registered.
		if( !_loading )
		{
			SceneBase.self	= null;

			_loading		= true;
			_loadScene		= sceneName;
			// The actual switch starts in coverShowFinish once the splash has covered the screen.
			_splashManager.show( coverShowFinish );
			_splashManager.readyToHide();
		}
	}

	// ------------------------------------------------------------------------
	// 엔진을 초기화 합니다.
	// ------------------------------------------------------------------------
	private void				initializeApp()
	{
		// Caps rendering at 24 frames per second.
		Application.targetFrameRate	= 24;
		// Subscribed before the subsystems start, so a LOCALIZE_INIT raised during
		// LocaleManager.initializeApp is not missed.
		TEvent<BellezaEvent>.add( BellezaEvent.LOCALIZE_INIT, initializeAppCheck );

		Single<NativeManager>.of.initializeApp();						// 네이티브 앱 초기화 ( 버전 등등 정보 습득 )

		LocaleManager.of.initializeApp();								// init localize

		AniManager.of.initializeApplication();							// adobe animate

		Single<NativeManager>.of.intializeModules();							// 네이티브 매니저 초기화
	}

	// ------------------------------------------------------------------------
	// 씬 초기화를 합니다.
	// ------------------------------------------------------------------------
	private void				initializeScene()
	{
		// Subscribed before subsystem scene setup, since LocaleManager raises LOCALE_READY inside
		// loadImages when a scene has no images to load.
		TEvent<BellezaEvent>.add( BellezaEvent.LOCALE_READY, initializeSceneCheck );

		// The Animator is removed before setContainerSize writes the container scale.
		destroyComponents();
		setContainerSize();

		_splashManager.initializeScene();
		LocaleManager.of.initializeScene();
		AniManager.of.initializeScene();
		SingleObject<CustomLoadManager>.of.initializeScene();
	}

	// ------------------------------------------------------------------------
	// 데이터 로딩이 완료되면 호츌됩니다.
	// ------------------------------------------------------------------------
	private void				dataReadyHandler()
	{
		// Removed at once so that a repeated DATA_READY does not rerun app initialization.
		TEvent<BellezaEvent>.remove( BellezaEvent.DATA_READY, dataReadyHandler );

		setOrientaion();
		setDontDestroyList();
		setScreenHalf();
		setController();

		// Called last, after orientation, persistence, screen halves and the tap controller are
		// set up.
		initializeApp();
	}

	// ------------------------------------------------------------------------
	// 터치 프로세스 관리. 터치 우선순위 0.
	// ------------------------------------------------------------------------
	private IEnumerator			touchHandler()
	{
		while( true )
		{
			if( TouchEvent.enable )
			{
				int count				= Input.touchCount;
				if( count != 0 )
				{
					for( int i = 0; i < count; i++ )
					{
						Touch touch		= Input.GetTouch( i );
						int id			= touch.fingerId;
						TouchData data	= _datas[ i ];
						data.fingerID	= id;
						data.touch		= touch;
						Vector2 pos		= touch.position;
				
						if( touch.phase == TouchPhase.Began )
						{
							_delta[ id ]	= pos;
						}
				
						data.x			= pos.x;
						data.y			= pos.y;
						if( touch.phase == TouchPhase.Began )
						{
							// Began reports a zero delta; later phases report displacement from
							// the start point. For example, a start of (100, 100) and a current
							// position of (103, 104) give deltaX 3 and deltaY 4.
							data.deltaX	= data.deltaY	= 0;
						}
						else
						{
							data.deltaX	= pos.x - _delta[ id ].x;
							data.deltaY	= pos.y - _delta[ id ].y;
						}
						TouchListener listen;
						// Listeners are looked up per fingerId, so each finger has at most one
						// handler per phase; Stationary and Canceled phases call no handler.
						if( touch.phase == TouchPhase.Began )			// Start
						{
							listen		= TouchEvent.beginList[ id ] as TouchListener;
							if( listen != null )
							{
								listen( data );
							}
						}
						else if( touch.phase == TouchPhase.Moved )		// Move
						{
							listen		= TouchEvent.moveList[ id ] as TouchListener;
							if( listen != null )
							{
								listen( data );
							}
						}
						else if( touch.phase == TouchPhase.Ended )		// End
						{
							// On Ended the end handler runs first, and the tap handler runs after
							// it only if the finger stayed close to its start.
							listen		= TouchEvent.endList[ id ] as TouchListener;
							if( listen != null )
							{
								listen( data );
							}
				
							listen		= TouchEvent.tapList[ id ] as TouchListener;
							if( listen != null )
							{
								// Euclidean distance from the start point. With deltas of 3 and 4
								// it is 5, so a tap fires only when TouchEvent.intensity exceeds
								// 5.
								float dest	= Mathf.Pow( Mathf.Pow( data.deltaX, 2 ) + Mathf.Pow( data.deltaY, 2 ), 0.5f );
								if( dest < TouchEvent.intensity )
								{
									listen( data );
								}
							}
						}
					}
				}
			}

			// GetKey is true on every frame the key is held, so _enableBack limits handling to one
			// press per 0.2 seconds.
			if( Input.GetKey( KeyCode.Escape ) && _enableBack )
			{
				_enableBack			= false;
				Alarm.start( enableBackHandler, 0.2f, true );
				if( UIManager.of != null )
				{
					// The first press opens a Yes/No confirmation; a second press while it is
					// still open closes it and quits directly.
					if( _alertQuit == null )
					{
						_alertQuit	= Alert.show( "label_quit", AlertType.YesNo, quitHandler );
					}
					else
					{
						_alertQuit.close();
						quitHandler( AlertResult.Yes );
					}
				}
				else
				{
					// Without a UIManager instance, Escape quits at once.
					quitHandler( AlertResult.Yes );
				}
			}
			yield return null;
		}
	}

	private void				enableBackHandler()
	{
		_enableBack				= true;
	}

	private void				quitHandler( AlertResult result )
	{
		// Cleared for any answer, so after No the next Escape opens a fresh alert.
		_alertQuit				= null;
		if( result == AlertResult.Yes )
		{
			Application.Quit();
		}
	}

	// ------------------------------------------------------------------------
	// 컨테이너 컴퍼넌트를 제거합니다. 외장 에니메이션이 작하기 전까지는 수월한 해상도 세팅을 위해서...
	// ------------------------------------------------------------------------
	private void				destroyComponents()
	{
		// Removes only the Animator of the Container object and keeps the object; coverShowFinish
		// destroys the whole object on a scene switch.
		GameObject container				= GameObject.Find( "Container" );
		if( container != null )
		{
			Animator ani					= container.GetComponent<Animator>();
			if( ani != null )
			{
				Destroy( ani );
			}
		}
	}

	// ------------------------------------------------------------------------
	// set dont destroy.
	// ------------------------------------------------------------------------
	private void				setDontDestroyList()
	{
		// Both the manager and the splash survive level loads, which keeps touch polling, the
		// cover and the startLoad coroutine running across scenes.
		DontDestroyOnLoad( gameObject );
		DontDestroyOnLoad( splash );
	}

	// ------------------------------------------------------------------------
	// 어플리케이션 오리엔테이션을 세팅 합니다.
	// ------------------------------------------------------------------------
	private void				setOrientaion()
	{
		// AutoRotation lets the device rotate, and the four flags below limit it to the two
		// landscape or the two portrait orientations.
		Screen.orientation					= ScreenOrientation.AutoRotation;

		if( horizontal )
		{
			Screen.autorotateToLandscapeLeft		= true;
			Screen.autorotateToLandscapeRight		= true;
			Screen.autorotateToPortrait				= false;
			Screen.autorotateToPortraitUpsideDown	= false;
		}
		else
		{
			Screen.autorotateToLandscapeLeft		= false;
			Screen.autorotateToLandscapeRight		= false;
			Screen.autorotateToPortrait				= true;
			Screen.autorotateToPortraitUpsideDown	= true;
		}
	}

	// ------------------------------------------------------------------------
	// 해상도의 절반 수치를 캐싱합니다.
	// ------------------------------------------------------------------------
	private void				setScreenHalf()
	{
		// Uses floating-point division, so an odd width of 1081 gives 540.5.
		screenHorizontalHalf				= Screen.width / 2f;
		screenVerticalHalf					= Screen.height / 2f;
	}

	// ------------------------------------------------------------------------
	// 컨트롤 매니저를 세팅합니다.
	// ------------------------------------------------------------------------
	private void				setController()
	{
		// The tap threshold comes from app data; ControlManager treats a touch held longer than
		// this many seconds as a held press.
		SingleObject<ControlManager>.of.Initialize( AppDataManager.data.tapThreshold );
	}

	// ------------------------------------------------------------------------
	// 컨테이너 크기를 세팅합니다.
	// ------------------------------------------------------------------------
	private void				setContainerSize()
	{
		// 게임영역
		GameObject container		= GameObject.Find( "Container Game" );

		// UI에 붙어있는 수정되어야 하는 객체들
		List<GameObject> uiList		= new List<GameObject>();
		// Only direct children of Anchor UI that have a child named 2_Center are repositioned.
		GameObject uiAnchor			= GameObject.Find( "Anchor UI" );
		if( uiAnchor != null )
		{
			int cnt					= uiAnchor.transform.childCount;
			for( int i = 0; i < cnt; i++ )
			{
				var child			= uiAnchor.transform.GetChild( i );
				var center			= child.transform.FindChild( "2_Center" );

				if( center != null )
				{
					uiList.Add( center.gameObject );
				}
			}
		}

		GameObject splashCenter		= GameObject.Find( "2_Splash_Center" );

		bool haveContainer			= container != null;
		bool haveUI					= uiList.Count > 0;

		// sca scales the game container, pos offsets the collected UI centers and ipos offsets the
		// splash; any component a branch does not set stays zero.
		Vector3 sca					= Vector3.zero;		// container
		Vector3 pos					= Vector3.zero;		// 상대 비율 UI
		Vector3 ipos				= Vector3.zero;		// 다이렉트 조정 UI

		float width					= Screen.width;
		float height				= Screen.height;
		float scale, wScale, zoom, inset, ipos_y;

		scale						= 0f;
		if( horizontal )				// horizontal
		{
			// Letterbox branch: the screen maps to a reference height of 768, and the width gap to
			// 1366 becomes a horizontal offset. A 2048x1536 screen gives wScale 1024, inset -171
			// and screenRect (171, 0, 1024, 768).
			if( sliceBoth )				// crop height
			{
				wScale				= (768f / height) * width;
				inset				= -((1366f - wScale) / 2f);
				ipos.x				= inset;

				if( haveUI )
				{
					pos.x			= inset;
				}

				screenRect			= new Rect( -inset, 0, wScale, 768f );
			}
			else						// crop width
			{
				// Scale branch: zoom is the scaled width over the height, applied as the container
				// scale and inverted for the camera size. A 1920x1080 screen gives wScale 1440,
				// zoom 1.333, container scale 0.0133, orthographic size 0.75, ipos_y 120 and
				// screenRect (0, 120, 1440, 1280).
				scale				= 0.75f;
				wScale				= width * scale;
				zoom				= wScale / height;

				if( haveContainer )
				{
					sca.x			= zoom * 0.01f;
					sca.y			= zoom * 0.01f;
					container.transform.localScale	= sca;
				}

				zoom				= 1f / zoom;
				// This camera is resized even when no UI was found, and its lookup result is used
				// directly, so the scene is expected to contain it.
				GameObject.Find( "[Camera] Cover UI" ).GetComponent<Camera>().orthographicSize		= zoom;

				// Centers the content vertically within a reference height of 960: the offset is
				// half of what the zoomed height leaves over.
				ipos_y				= (960f - (zoom * 960f)) / 2f;
				ipos.y				= ipos_y;

				if( haveUI )
				{
					GameObject.Find( "[Camera] UI" ).GetComponent<Camera>().orthographicSize			= zoom;
					pos.y			= ipos_y;
				}

				screenRect			= new Rect( 0, ipos_y, wScale, 1280f );
			}
		}
		else							// vertical
		{
			// Portrait letterbox against a 960 by 1280 reference. A 1080x1920 screen gives wScale
			// 720, inset -120 and screenRect (120, 0, 720, 1280).
			if( sliceBoth )				// crop height
			{
				wScale				= (1280f / height) * width;
				inset				= -((960f - wScale) / 2f);
				ipos.x				= inset;

				if( haveUI )
				{
					pos.x			= inset;
				}

				screenRect			= new Rect( -inset, 0, wScale, 1280f );
			}
			else						// crop width
			{
				// Portrait scale branch that uses 1366 as the reference for the offset. A
				// 1536x2048 screen gives wScale about 2732, zoom 1.334, orthographic size 0.7496
				// and ipos_y 171.
				scale				= 1.7786459f;
				wScale				= width * scale;
				zoom				= wScale / height;
				if( haveContainer )
				{
					sca.x			= zoom * 0.01f;
					sca.y			= zoom * 0.01f;
					container.transform.localScale	= sca;
				}

				zoom				= 1f / zoom;
				GameObject.Find( "[Camera] Cover UI" ).GetComponent<Camera>().orthographicSize		= zoom;

				ipos_y				= (1366f - (zoom * 1366f)) / 2f;
				ipos.y				= ipos_y;

				if( haveUI )
				{
					GameObject.Find( "[Camera] UI" ).GetComponent<Camera>().orthographicSize		= zoom;
					pos.y			= ipos_y;
				}

				screenRect			= new Rect( 0, ipos_y, wScale, 1280f );
			}
		}
		
		// The splash offset is applied whether or not UI was found.
		_splashManager.splashPosition	= ipos;
		if( haveUI )
		{
			foreach( GameObject ui in uiList )
			{
				ui.transform.localPosition	= pos;
			}
		}
	}

	// ------------------------------------------------------------------------
	// 씬 로딩 실행부
	// ------------------------------------------------------------------------
	private void				coverShowFinish()
	{
		// Runs once the splash fully covers the screen. Subsystem scene data is reset while the
		// old level is still loaded, then the game container is destroyed and AssetManager.destroy
		// runs before the load.
		_splashManager.initializeSceneParam();
		AniManager.of.initializeSceneParam();
		LocaleManager.of.initializeSceneParam();

		GameObject container	= GameObject.Find( "Container" );
		if( container != null )
		{
			Destroy( container );
		}
		AssetManager.of.destroy();

		// A zero or negative SplashManager.delayPre loads within this call; otherwise an alarm
		// delays the load by that many seconds.
		if( SplashManager.delayPre <= 0 )
		{
			delayLoad();
		}
		else
		{
			Alarm.start( delayLoad, SplashManager.delayPre, true );
		}
	}

	// ------------------------------------------------------------------------
	// 교체되는 커버가 다 열리면 이 함수로 오게 됩니다. 함수에서는 실질적으로 Load가 시작되지만 Coroutine으로 처리하므로 엔진이 멈추지 않음을 쉽게 알 수 있습니다.
	// ------------------------------------------------------------------------
	// a cover opend and then this funcion has call. the function has include coroutin, so Load function is stop. and next frame will call.
	private void				delayLoad()
	{
		StartCoroutine( startLoad() );
	}

	// ------------------------------------------------------------------------
	// 찢어진 커버가 전부 다 다시 붙으면 호출됩니다.
	// ------------------------------------------------------------------------
	// if the covers are clossed, the function has call.
	private void				coverHideFinish()
	{
		Debug.Log( "[Event] : " + BellezaEvent.COVER_HIDE_COMPLETE );
		TEvent<BellezaEvent>.execute( BellezaEvent.COVER_HIDE_COMPLETE );
	}

	// ------------------------------------------------------------------------
	// 비동기로 씬을 로딩합니다. 매 프레임 Progress 이벤트가 전달됩니다.
	// ------------------------------------------------------------------------
	// the function will include coroutin and it's will call in delayLoad function if the covers are all opend. also, it'll send the progress value each frame.
	private IEnumerator			startLoad()
	{
		// The progress event fires once per frame until the operation reports done, and then
		// initializeScene prepares the new level.
		AsyncOperation async	= Application.LoadLevelAsync( _loadScene );

		while( !async.isDone )
		{
			TEvent<BellezaEvent, float>.execute( BellezaEvent.SCENE_LOAD_PROGRESS, async.progress );
			yield return true;
		}


		initializeScene();
	}

	// ------------------------------------------------------------------------
	// 엔진 시작시 무조건 이 함수로 들어옵니다.
	// ------------------------------------------------------------------------
	// the function is first caller. when scene start.
	private void				Start()
	{
		// Five entries are set on EncryptedPlayerPrefs.keys before any data loading begins.
		EncryptedPlayerPrefs.keys		= new string[5];
		EncryptedPlayerPrefs.keys[ 0 ]	= "KEY_PLACEHOLDER_0";
		EncryptedPlayerPrefs.keys[ 1 ]	= "KEY_PLACEHOLDER_1";
		EncryptedPlayerPrefs.keys[ 2 ]	= "KEY_PLACEHOLDER_2";
		EncryptedPlayerPrefs.keys[ 3 ]	= "KEY_PLACEHOLDER_3";
		EncryptedPlayerPrefs.keys[ 4 ]	= "KEY_PLACEHOLDER_4";
		// Cached here because initializeScene, loadScene and setContainerSize all use it.
		_splashManager			= splash.GetComponent<SplashManager>();
		// Subscribed before AppDataManager initializes, so an immediate DATA_READY still reaches
		// dataReadyHandler.
		TEvent<BellezaEvent>.add( BellezaEvent.DATA_READY, dataReadyHandler );
		AppDataManager.of.initialize();

		// Touch polling starts right away, before data is ready; dispatch still depends on
		// TouchEvent.enable.
		StartCoroutine( "touchHandler" );
	}

}
