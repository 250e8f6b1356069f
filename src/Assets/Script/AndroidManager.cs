/*
 * Connects Unity to the Android Java application object. initialize gets that object through the
 * static getInstance call on the Application class and initializes it. It then stores the device's
 * default language in NativeManager.info and records whether the build is an Amazon one.
 * initializeModules must run after initialize, because it calls _app. It passes the current locale
 * and the push server URL to the Java side and installs the Twitter, Facebook, email and IAP
 * implementations.
 */
using UnityEngine;

public class AndroidManager : SingleObject <AndroidManager>, INativeManager
{
    private AndroidJavaObject _app;
    private AndroidJavaObject _util;
    private bool _isAmazon;
    private IPush _gcm;

    public static string package { get { return "com.selrefen.android."; } }
    public bool isNetworkEnable { get { return util.CallStatic<bool>("isNetworkEnable"); } }
    public AndroidJavaObject application { get { return _app; } }
    /// <summary>
    /// The Util class wrapper is created on first access and then cached.
    /// </summary>
    public AndroidJavaObject util { get { if(_util == null) _util = new AndroidJavaClass(package + "Util"); return _util; } }
    public bool isAmazon { get { return _isAmazon; } }

    public void initialize()
    {
        Debug.Log("[LOG] Native Manager Initialized - Android");
        

        AndroidJavaClass applicationClass = new AndroidJavaClass(package + "Application");
        _app = applicationClass.CallStatic<AndroidJavaObject>("getInstance");
        _app.Call("initialize");

        NativeManager.info.language = SystemUtil.getLanguageCodeToLanguage(_app.Call<string>("getDefaultLanguage"));
        _isAmazon = _app.Call<bool>("isAmazon");
        Debug.Log("is Amazon : " + _isAmazon);
    }

    public void initializeModules()
    {
        _app.Call("setData", "language", LocaleManager.of.current);
        
        NativeSetupData data = NativeManager.data;
        var dic = data.nativeDic;
        var dicCommon = data.commonDic;
        _app.Call("setData", "pushServerURL", data.pushServerURL);

        Native.twitter = SingleObject<TwitterAndroid>.of;
        Native.facebook = new FacebookCommon();
        Native.email = new EmailAndroid();

        
        // The isAmazon flag read in initialize picks the in-app purchase backend.
        if (_isAmazon)
            Native.iap = SingleObject<IAPAmazon>.of;
        else
            Native.iap = SingleObject<IAPAndroid>.of;
    }    


    // for debug
    private void eventListener(string eventData)
    {
        Debug.Log(eventData);
    }
}
