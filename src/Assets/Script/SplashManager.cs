/*
 * Shows and hides a splash cover prefab named after the loaded scene. initializeScene registers
 * the prefab path with AssetManager and listens for its COMPLETE event. The handler instantiates
 * the asset, sets the static ready flag and calls AppManager's scene check. show attaches a copy
 * under the anchor and keeps it across scene loads, and one frame later enables the splash camera
 * and plays a "show" tween if there is one. readyToHide captures the "hide" tween, and hide plays
 * it, after delayPost seconds when that is nonzero, before disabling the camera and destroying the
 * copy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SplashManager : MonoBehaviour {
    //////////////////////////////////////////////////////////////////////////////////////
    //                              static
    //////////////////////////////////////////////////////////////////////////////////////

	public static float delayPre;
	/// <summary>
	/// Seconds that hide waits before starting; 0 hides at once.
	/// </summary>
	public static float delayPost;

	/// <summary>
	/// Shared by all instances; initializeSceneParam resets it to false and the load handler sets
	/// it to true.
	/// </summary>
	static bool _ready = false;

    //////////////////////////////////////////////////////////////////////////////////////
    //                              variable
    //////////////////////////////////////////////////////////////////////////////////////

    Listener _onHideComplete;

    TweenController _tween;

    UnityEngine.Camera _camera;
    GameObject _anchor;
    GameObject _loadedObj;
    GameObject _current;

    IAni _hideTween;
    //////////////////////////////////////////////////////////////////////////////////////
    //                              accessor
    //////////////////////////////////////////////////////////////////////////////////////

    public static bool ready { get { return _ready; } }
	/// <summary>
	/// For a scene named "Title" this gives "Splash_Title".
	/// </summary>
	private string coverName { get { return "Splash_" + Application.loadedLevelName; } }

	public Vector3 splashPosition;

    //////////////////////////////////////////////////////////////////////////////////////
    //                              public method
    //////////////////////////////////////////////////////////////////////////////////////

    void Awake()
    {
        // Both child paths must exist, or FindChild returns null and this line throws.
        GameObject innerUI = transform.FindChild("[Camera] Splash UI").gameObject;
        _camera = innerUI.GetComponent<UnityEngine.Camera>();
        _camera.enabled = false;

        _anchor = innerUI.transform.FindChild("Splash Anchor UI").gameObject;
    }

    void Start()
    {

    }

    void Update()
    {
    }

	IEnumerator start(Listener onComplete) {
		// Waits one frame before enabling the camera and starting the show tween.
		yield return null;
        _camera.enabled = true;
        TweenController tc = _tween;

        if (tc != null)
        {
            tc.refreshTarget();
            if (tc.hasState("show"))
            {
                tc.setDefault("show");
                tc.play("show", new StateListener(onComplete), 1f);
            }
            else
            {
                // With no "show" state, or with no controller at all, completion is reported at
                // once.
                onComplete();
            }
        }
        else
        {
            onComplete();
        }
	}
	
	//////////////////////////////////////////////////////////////////////////////////////
    //                              handler
    //////////////////////////////////////////////////////////////////////////////////////

	void loadCompleteHandler(string id) {
		// COMPLETE fires for every registered id, so only this manager's id is handled, and the
		// handler removes itself after its first match.
		if(id == MY_NAME) {
			TEvent<BellezaAssetEvent, string>.remove(BellezaAssetEvent.COMPLETE, loadCompleteHandler);
			
			string path = SceneBase.examplePath + "Prefabs/" + coverName;
			_loadedObj = AssetManager.of.getInstance(path, true);			
			
			_ready = true;
			
			AppManager.of.initializeSceneCheck();
		}
	}
	
	
	
	//////////////////////////////////////////////////////////////////////////////////////
	//                              public method
	//////////////////////////////////////////////////////////////////////////////////////
	
	public void initializeSceneParam() {
		_ready = false;
	}
	
	const string MY_NAME = "SplashManager";
	
	public void initializeScene() {
		TEvent<BellezaAssetEvent, string>.add(BellezaAssetEvent.COMPLETE, loadCompleteHandler);
		AssetManager.of.regist(MY_NAME, SceneBase.examplePath + "Prefabs/" + coverName);
	}
    
    public void show(Listener onComplete) {
	
        // Needs _loadedObj, so it must run after the load handler has set ready.
        _current = NGUITools.AddChild(_anchor, _loadedObj);
        _current.name = coverName;

        _tween = _current.GetComponent<TweenController>();
		
		// The prefab must contain a "2_Splash_Center" child.
		_current.transform.FindChild("2_Splash_Center").transform.localPosition = splashPosition;
		
		// The copy survives scene loads until hideComplete destroys it.
		DontDestroyOnLoad(_current);
        StartCoroutine(start(onComplete));
    }

    public void readyToHide()
    {
        TweenController tc = _tween;

        if (tc != null)
        {
            tc.refreshTarget();
            if (tc.hasState("hide"))
            {
                // If this never runs or no "hide" state exists, _hideTween stays null and hide
                // finishes without animation.
                _hideTween = tc.getTween("hide");
            }
        }
    }

    public void hide(Listener onComplete = null)
    {
        _onHideComplete = onComplete;

        if (delayPost == 0)
            hideTween();
        else
            Alarm.start(hideTween, delayPost, true);
    }

    private void hideTween()
    {
        if (_hideTween != null)
        {
            _hideTween.onComplete = new StateListener(hideComplete);
            _hideTween.play();
        }
        else
        {
            hideComplete();
        }
    }

    private void hideComplete()
    {
        // for stop rendering and scene listen.
        _camera.enabled = false;

        // Destroys the cover copy that show created.
        Destroy(_current);

        if (_onHideComplete != null)
        {
            _onHideComplete(); 
        }
    }
}
