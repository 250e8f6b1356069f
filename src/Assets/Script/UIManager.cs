/*
 * Runs the framework UI layer. The static initialize instantiates the "UI/Framework UI" prefab
 * under the scene's UI anchor. The instance's Awake then sets UIManager.of, loads the info UI when
 * the scene uses it, and builds two reusable alpha tweens for a dimming cover sprite. showCover
 * and hideCover each stop the other tween and replay their own from the start, so the two calls
 * can interleave. They also turn the info scroll camera off and on and fire COVER_SHOW and
 * COVER_HIDE. showLoading and hideLoading take and return a pooled loading widget and show or hide
 * the cover with it. showInfo and showKidCheck open the info panel and a kid-checker popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIManager : MonoBehaviour {

    //////////////////////////////////////////////////////////////////////////////////////
    //                              variable
    //////////////////////////////////////////////////////////////////////////////////////

    static UIManager _instance;

    /// <summary>
    /// Show fades alpha from 0 to 0.6 in 0.5; hide fades from 0.6 to 0 in 0.3.
    /// </summary>
    IAni _tweenShowCover;
    IAni _tweenHideCover;

    Transform _container;

    InfoManager _info;
    InfoComposeData _infoData;

    Loading _loading;

    public UISprite cover;

    //////////////////////////////////////////////////////////////////////////////////////
    //                              accessor
    //////////////////////////////////////////////////////////////////////////////////////

    public static UIManager of { get { return _instance; } }
    public InfoManager info { get { return _info; } }

    //////////////////////////////////////////////////////////////////////////////////////
    //                              public method
    //////////////////////////////////////////////////////////////////////////////////////  

    public virtual void Initialize()
    {
        _instance = this;

        if (SceneBase.self.useInfo)
        {
            GameObject res = DisplayUtil.getResourceWidtDefault("UI/Info UI", transform);
            _info = res.GetComponent<InfoManager>();
        }

        _container = transform.FindChild("Container");
        // Moves the container left by screenRect.x; for example, an x of 100 places it at (-100,
        // 0).
        _container.transform.localPosition = new Vector3(-AppManager.of.screenRect.x, 0);

        // The first dictionary is the target and the second is the start.
        _tweenShowCover = XTween.tween(
            new Dictionary<string, float>() { { "alpha", 0.6f } },
            new Dictionary<string, float>() { { "alpha", 0.0f } },
            updateCoverAlpha,
            0.5f
        );

        _tweenShowCover.onComplete = new StateListener(coverShowEnd);

        _tweenHideCover = XTween.tween(
            new Dictionary<string, float>() { { "alpha", 0f } },
            new Dictionary<string, float>() { { "alpha", 0.6f } },
            updateCoverAlpha,
            0.3f
        );

        _tweenHideCover.onComplete = new StateListener(coverHideEnd);
    }

    public virtual void Destroy()
    {
        // After destruction UIManager.of returns null.
        _instance = null;
    }   



    //////////////////////////////////////////////////////////////////////////////////////
    //                              handler
    //////////////////////////////////////////////////////////////////////////////////////

    void Awake()
    {
        Initialize();
    }

    void OnEnable()
    {

    }

    void OnDisable()
    {

    }

    void OnDestroy()
    {
        Destroy();
    }


    //////////////////////////////////////////////////////////////////////////////////////
    //                              private method
    //////////////////////////////////////////////////////////////////////////////////////

    void updateCoverAlpha(Dictionary<string, float> dic)
    {
        cover.alpha = dic["alpha"];
    }

    void coverShowEnd()
    {
    }

    void coverHideEnd()
    {
        // Turns back on the scroll camera that showCover turned off.
        if (_info != null)
            _info.enableScrollCamera(true);

        TEvent<BellezaUIEvent>.execute(BellezaUIEvent.COVER_HIDE);

        // The cover is hidden and reset only after the hide tween has finished.
        cover.gameObject.SetActive(false);
        cover.alpha = 0;
    }

    /// <summary>
    /// On success the stored data is shown and then cleared; on failure SceneBase hides the info
    /// instead.
    /// </summary>
    void infoShowKidCheckEnd(bool success)
    {
        if (success)
        {
            _info.show(_infoData);
            _infoData = null;
        }
        else
        {
            SceneBase.self.hideInfo();
        }
    }

    //////////////////////////////////////////////////////////////////////////////////////
    //                              static method
    //////////////////////////////////////////////////////////////////////////////////////

    public static void initialize()
    {
        GameObject anchor = SceneBase.self.anchorUI;

        // Without a UI anchor no framework UI is created.
        if (anchor != null)
        {
            GameObject uiPrefab = Instantiate(Resources.Load("UI/Framework UI")) as GameObject;
            DisplayUtil.setNameDefault(uiPrefab);

            uiPrefab.transform.parent = SceneBase.self.anchorUI.transform;
            uiPrefab.transform.localPosition = Vector3.zero;
            uiPrefab.transform.localEulerAngles = Vector3.zero;
            uiPrefab.transform.localScale = Vector3.one;
        }
    }

    public void showInfo(InfoComposeData data)
    {
        _infoData = data;
        // Goes straight to the success path, so the info panel opens without the kid check.
        infoShowKidCheckEnd(true);
    }

    public void showKidCheck(Listener<bool> callback)
    {
        // The pooled popup starts at zero scale at a fixed local position, and KidChecker.show
        // receives the callback.
        GameObject go = ResourcePool.ui.getResource("SystemUI/KidChecker");
        go.transform.parent = _container;
        go.transform.localPosition = new Vector3(683, -384, -250);
        go.transform.localEulerAngles = Vector3.zero;
        go.transform.localScale = Vector3.zero;

        KidChecker checker = go.GetComponent<KidChecker>();
        checker.show(callback);
    }

    public void infoHideEnd()
    {
        Debug.Log("info hide end");
    }

    public void showCover()
    {
        if (_info != null)
            _info.enableScrollCamera(false);

        TEvent<BellezaUIEvent>.execute(BellezaUIEvent.COVER_SHOW);

        cover.gameObject.SetActive(true);
        // Alpha is reset to 0 so the show tween always starts from transparent.
        cover.alpha = 0;

        _tweenHideCover.stop();
        _tweenShowCover.gotoAndPlay(0);
    }


    public void hideCover()
    {
        _tweenShowCover.stop();
        _tweenHideCover.gotoAndPlay(0);
    }

    public void showLoading()
    {
        // Repeated calls while a loader is shown do nothing, so each loader pairs with exactly one
        // showCover and one hideCover.
        if (_loading == null)
        {
            GameObject go = ResourcePool.ui.getResource("SystemUI/Loading");
            go.transform.parent = _container;
            go.transform.localPosition = new Vector3(682, -384, -300);
            go.transform.localEulerAngles = Vector3.zero;
            go.transform.localScale = Vector3.one;

            _loading = go.GetComponent<Loading>();
            showCover();
        }
    }

    public void hideLoading()
    {
        if (_loading != null)
        {
            _loading.stop();
            // The widget is stopped before it goes back to the pool.
            ResourcePool.ui.returnResource(_loading.gameObject);
            _loading = null;
            hideCover();
        }
    }

}
