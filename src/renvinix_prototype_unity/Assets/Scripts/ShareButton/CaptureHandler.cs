/*
 * Captures a screenshot, shows it in a framed popup and shares it through a social-network proxy
 * behind a kid check. show starts the capture, and captureComplete places the image and plays the
 * show tween. The share buttons run the kid check, then hand a copy of the image to the chosen
 * proxy method. hide plays the hide tween, and on completion hideEnd restores the other UI and
 * frees the capture; when the popup was opened by the day-end Show event, hideEnd also raises
 * HideEnd.
 */
using UnityEngine;
using System.Collections.Generic;

public class CaptureHandler : MonoBehaviour 
{

#region Animation interface
	IAni _tweenShow;
    IAni _tweenHide;
#endregion
    SNSShareData _shareData;
    Transform _photoCont;
    Transform _frameCont;
    /// <summary>
    /// Set by a passed kid check and cleared by show(), so later shares of the same capture skip
    /// the check.
    /// </summary>
    bool _isKidChecked;
    /// <summary>
    /// Set only when the popup was opened by ScreenShotEvent.Show; hideEnd then fires HideEnd and
    /// clears it.
    /// </summary>
    bool _isDayEnd;
    /// <summary>
    /// SNS method chosen by the pressed share button; startShare calls it.
    /// </summary>
    Listener<SNSShareData> _shareListener;

    public GameObject wartermark;
    public GameObject whiteCover;
    
#region Initialize 
	public virtual void Initialize()
	{
        // Parked far above the screen while hidden; show() brings it on-screen.
        transform.localPosition = new Vector3( 684f, 3000f );
        // sizeRate is the screen width at a 1080-high reference divided by 1920. For example,
        // 2048x1536 gives 1080/1536 = 0.703, a width of 1440 and a rate of 0.75. The frame is
        // scaled only on x.
        float sizeRate = 1080f / Screen.height;
        float size = Screen.width * sizeRate;
        sizeRate = size / 1920;
                
		_photoCont = transform.FindChild( "photo_cont" );
		_frameCont = _photoCont.FindChild( "photo_frame_cont" );
        _frameCont.transform.localScale = new Vector3( sizeRate, 1f );

        
        IAni tween1 = XTween.tween( whiteCover, 
                                   DisplayObjectParameter.create( new Dictionary<TD, float>(){{TD.alpha,1}} ),
                                   DisplayObjectParameter.create( new Dictionary<TD, float>(){{TD.alpha,0}} ),
                                   .1f );
        IAni tween2 = XTween.tween( whiteCover, 
                                        DisplayObjectParameter.create( new Dictionary<TD, float>(){{TD.alpha,0}} ),
                                        DisplayObjectParameter.create( new Dictionary<TD, float>(){{TD.alpha,1}} ),
                                       .4f );
		IAni tween3 = XTween.tween( gameObject, 
                                       DisplayObjectParameter.create( new Dictionary<TD, float>(){{TD.scaleX,1},{TD.scaleY,1}} ),
                                       DisplayObjectParameter.create( new Dictionary<TD, float>(){{TD.scaleX,0},{TD.scaleY,0}} ),
                                       .4f, Back.easeOut );
		        
		// Show sequence: the white cover's alpha tweens between 1 and 0 in two quick steps, then
		// the panel's scale tweens with Back easing.
		_tweenShow = XTween.serialTweens( new List<IAni>()
		{
            tween1, tween2, tween3
        } );
        
        _tweenHide = XTween.tween( gameObject, 
                                               DisplayObjectParameter.create( new Dictionary<TD, float>(){{TD.scaleX,0},{TD.scaleY,0}} ),
                                               DisplayObjectParameter.create( new Dictionary<TD, float>(){{TD.scaleX,1},{TD.scaleY,1}} ),
                                               .4f, Back.easeIn );
		// hideEnd runs after the hide tween finishes, not when hide() is called.
		_tweenHide.onComplete = new StateListener(hideEnd);
		TEvent<ScreenShotEvent>.add( ScreenShotEvent.Show, showDayEnd );
	}
	public virtual void Destroy()
	{}
#endregion

	void Awake()
	{
		
        Initialize();
	}
	
	/// <summary>
	/// Destroy is an empty virtual hook in this class.
	/// </summary>
	void OnEnable()
	{
        Destroy();
	}
    void OnDisable()
	{
		
	}
	void OnDestroy()
	{
		TEvent<ScreenShotEvent>.remove( ScreenShotEvent.Show, showDayEnd );
	}
	
#region private method
    /// <summary>
    /// Callback from the capture coroutine started in show(). Hides the home and share buttons,
    /// then shows the image in the Cover sorting layer at 0.74 scale inside the photo container. It
    /// also stores the image with the localized message and URL for sharing.
    /// </summary>
    void captureComplete( GameObject image, byte[] imageByte )
    {

        ContainerUI.current.home.hide( 0 );
        GameUI.current.shareButton.hide( 0 );
        whiteCover.SetActive( true );
        image.GetComponent<SpriteRenderer>().sortingLayerName = "Cover";
        image.transform.parent = _photoCont;
        image.transform.localPosition = Vector3.zero;
        image.transform.localScale = new Vector3( .74f, .74f );
        _shareData = new SNSShareData();
        _shareData.image = image;
        _shareData.imageByte = imageByte;
        _shareData.message = LocaleManager.of.getText( "label_title" ) + "\n" + LocaleManager.of.getText( "label_share_end" );
        _shareData.url = LocaleManager.of.getText( "label_url" );
        _tweenShow.gotoAndPlay( 0f );
        SoundManager.of.playEffect( "camera1" );
    }

    void kidCheckStart( Listener<SNSShareData> listener )
    {
        _shareListener = listener;
        // The photo is hidden on both branches; wrongAlertCloseHandler, alertCloseHandler or
        // hide() show it again.
        if( _isKidChecked )
        {
            _photoCont.gameObject.SetActive( false );
            startShare(  );
        }
        else
        {
            _photoCont.gameObject.SetActive( false );
            UIManager.of.showKidCheck( kidCheckComplete );
        }
    }

    void kidCheckComplete( bool success )
    {
        if( success )
        {
            _isKidChecked = true;
            _photoCont.gameObject.SetActive( false );
            // A passed check starts the share 0.5 s later. A failed check instead drops the
            // listener and shows the wrong-answer alert after 0.3 s.
            Alarm.start( startShare, .5f, true );
        }
        else
        {
            _shareListener = null;
            Alarm.start( wrongAlertShow, .3f, true );
        }
    }

    void startShare(  )
    {
        SNSShareData data = new SNSShareData();
        // The proxy gets its own instantiated copy at zero scale, while the original stays in the
        // popup until hideEnd destroys it.
        data.image = (GameObject)Instantiate( _shareData.image );
        data.image.transform.localScale = Vector3.zero;
        data.imageByte = _shareData.imageByte;
        data.message = _shareData.message;
        data.url = _shareData.url;
        // The share result goes to the scene manager's alert, and closing that alert shows the
        // photo again.
        data.resultCallback = shareComplete;
        _shareListener( data );
    }

    void wrongAlertShow(  )
    {
        Alert.show( "label_wrong_answer", AlertType.OK, wrongAlertCloseHandler );    
    }

    void wrongAlertCloseHandler( AlertResult result )
    {
        _photoCont.gameObject.SetActive( true );
    }

    void shareComplete( Result result )
    {
        (( Scene2_InGameManager )Scene2_InGameManager.self ).shareCompleteAlertHandler( result, alertCloseHandler );
    }

    void alertCloseHandler( AlertResult result )
    {
        _photoCont.gameObject.SetActive( true );
    }

    
#endregion

    public void show( ) 
    {
        _isKidChecked = false;
		transform.localPosition = new Vector3( 683f, -330f );
		transform.localScale = Vector3.zero;
        // captureComplete receives the captured image and its bytes; wartermark is passed along to
        // the capture routine.
        StartCoroutine( DisplayUtil.captureScreenShotForShare( captureComplete, wartermark ) );
    }

    void showDayEnd( )
    {
        _isDayEnd = true;
        show();
    }

    public void hide()
    {
        _photoCont.gameObject.SetActive( true );
        _tweenHide.gotoAndPlay(0f);
    }

    public void hideEnd(  )
    {
        ContainerUI.current.home.show( 0 );
        GameUI.current.shareButton.show( 0 );
        transform.localPosition = new Vector3( 684f, 3000f );
        whiteCover.SetActive( false );
        whiteCover.GetComponent<UISprite>().alpha = 0;
        // Destroys the displayed capture and clears the share data so the next show() starts
        // fresh.
        if( _shareData != null )
        {
            if( _shareData.image != null )
            {
                Destroy( _shareData.image );
            }
            _shareData.image = null;
            _shareData.message = null;
            _shareData.imageByte = null;
            _shareData.url = null;
            _shareData = null;    
        }
        if( _isDayEnd )
        {
            _isDayEnd = false;
            TEvent<ScreenShotEvent>.execute( ScreenShotEvent.HideEnd );
        }
    }
    
	/// <summary>
	/// Each share button passes its SNSProxy method as the listener that startShare will call.
	/// </summary>
	public void shareFacebook(  )
	{
        kidCheckStart( SNSProxy.current.shareFacebook );
	}

	public void shareTwitter(  )
	{
        kidCheckStart( SNSProxy.current.shareTwitter );
	}
	
	public void shareCommon(  )
	{
        kidCheckStart( SNSProxy.current.share );
	}


}
