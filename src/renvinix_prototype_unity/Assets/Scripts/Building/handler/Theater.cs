/*
 * Drives the theater building's spotlight show for the current character. Initialize caches two
 * spotlight sprites and two poster photos, hides the light group and prebuilds one spotlight tween
 * per gender. enterStore tints the lights and subscribes to three store events. THEATER_START
 * parents the character into the light group and flickers the lights on, THEATER_CHANGE_POS
 * replays the gender's tween, and THEATER_END hides the lights, hands the character back and
 * reports that the animation has ended. The visible poster follows the character's gender on reset
 * and on an alarm.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Theater : Building 
{
    
    //light
    List<GameObject> _signList;
    List<GameObject> _lightList;
    /// <summary>
    /// Parent of both spotlights. Showing and hiding move this whole group, and while the theater
    /// plays the character is parented under it too.
    /// </summary>
    GameObject _light;
#region Animation interface
    IAni _tweenMale;
    IAni _tweenFemale;
#endregion
    /// <summary>
    /// Off-screen offset used by turnLight to hide the light group without deactivating it.
    /// </summary>
    Vector3 _lightHidePos = new Vector3( 0, -2000 );
//==================================================================================================
//    Initialize
//==================================================================================================
#region Initialize     
    public Theater() {}
    public override void Initialize()
    {
        base.Initialize();

        _light = transform.FindChild( "Body" ).FindChild( "light" ).gameObject;
        _lightList = new List<GameObject>(  );
        GameObject target = _light.transform.FindChild( "theater_sky_light1" ).gameObject;
        _lightList.Add( target );
        target = _light.transform.FindChild( "theater_sky_light2" ).gameObject;
        _lightList.Add( target );

        // Lights start hidden until the store sequence turns them on.
        turnLight( false );
        
        _signList = new List<GameObject>();
        target = transform.FindChild( "Body" ).FindChild( "theater_poster_photo1" ).gameObject;
        // Both posters start inactive; changeSign then activates exactly one of them.
        target.SetActive( false );
        _signList.Add( target );
        target = transform.FindChild( "Body" ).FindChild( "theater_poster_photo2" ).gameObject;
        target.SetActive( false );
        _signList.Add( target );

       
        // Female sequence: each light moves to a new spot over 1 s, then after a 1.75 s delay
        // returns to the pose that setLightDefaultPos also sets. For example, light 1 goes to (66,
        // 895) and back to (208, 895).
        List<IAni> tweenList = new List<IAni>();
        
        IAni tween1 =  XTween.to( _lightList[0], new Dictionary<TD, float>()
                                {{TD.x, 66f},{TD.y, 895f}}, 1f, null);
        IAni tween2 =  XTween.to( _lightList[0], new Dictionary<TD, float>()
                                {{TD.x, 208f},{TD.y, 895f}}, 1f, null).delay( 1.75f );
        tweenList.Add( XTween.serialTweens( new List<IAni>(){ tween1, tween2 } ) );


        tween1 =  XTween.to( _lightList[1], new Dictionary<TD, float>()
                             {{TD.x, 1f},{TD.y, 284f}, {TD.rotationZ, 21}}, 1f, null);
        tween2 =  XTween.to( _lightList[1], new Dictionary<TD, float>()
                             {{TD.x, 1f},{TD.y, 398f}, {TD.rotationZ, 0}}, 1f, null).delay( 1.75f );
        tweenList.Add( XTween.serialTweens( new List<IAni>(){ tween1, tween2 } ) );

        _tweenFemale = XTween.parallelTweens( tweenList );

        // Male sequence: a quicker pulse where each light moves and grows to 1.15 or 1.2 scale in
        // 0.34 s, then returns to its default pose after 0.33 s. The pair is listed again with a
        // 0.17 s delay set on the push.
        tweenList = new List<IAni>();
        
        tween1 =  XTween.to( _lightList[0], new Dictionary<TD, float>()
                             {{TD.x, 200f},{TD.y, 1063f}, {TD.scaleX, 1.15f}, {TD.scaleY, 1.15f}}, 0.34f, null);
        tween2 =  XTween.to( _lightList[0], new Dictionary<TD, float>()
                             {{TD.x, 208f},{TD.y, 895f}, {TD.scaleX, 1.0f}, {TD.scaleY, 1.0f}}, 0.34f, null).delay( 0.33f );
        tweenList.Add( XTween.serialTweens( new List<IAni>(){ tween1, tween2, tween1.delay( 0.17f ), tween2 } ) );


        tween1 =  XTween.to( _lightList[1], new Dictionary<TD, float>()
                             {{TD.x, 1f},{TD.y, 461f}, {TD.rotationZ, 4.8f},{TD.scaleX, 1.2f},{TD.scaleY, 1.2f}}, 0.34f, null);
        tween2 =  XTween.to( _lightList[1], new Dictionary<TD, float>()
                             {{TD.x, 1f},{TD.y, 398f}, {TD.rotationZ, 0}, {TD.scaleX, 1f}, {TD.scaleY, 1f}}, 0.34f, null).delay( 0.33f );
        tweenList.Add( XTween.serialTweens( new List<IAni>(){ tween1, tween2, tween1.delay( 0.17f ), tween2 } ) );
        
        _tweenMale = XTween.parallelTweens( tweenList );


        // startMain resets the lights when the main game starts, and changeSign keeps the poster
        // in step with the character after a reset.
        TEvent<GameEvent>.add( GameEvent.START_MAIN, startMain );
        TEvent< CharactorEvent >.add( CharactorEvent.RESETTED, changeSign );
        Alarm.start( changeSign, 2, true );
    }

    public override void Destroy(  )
    {       
        TEvent<GameEvent>.remove( GameEvent.START_MAIN, startMain );
        TEvent< CharactorEvent >.remove( CharactorEvent.RESETTED, changeSign );
        base.Destroy();
    }

#endregion

#region private method
    /// <summary>
    /// Returns the lights to the hidden default pose and stops the flicker. Stopping by string name
    /// matches the string-name StartCoroutine in charactorAniStart.
    /// </summary>
    void startMain(  )
    {
        turnLight( false );
        setLightDefaultPos();
        StopCoroutine( "coroutineLight" );
    }

    void changeSign(  )
    {

        // A male character shows the first poster photo and hides the second; otherwise the
        // reverse.
        bool isMale = CharactorPool.of.isMale;
        _signList[0].SetActive( isMale );
        _signList[1].SetActive( !isMale );
    }

    /// <summary>
    /// Both spotlights get the same hue, but the second is drawn at 70% opacity. Color is a struct,
    /// so changing alpha here leaves the caller's value alone.
    /// </summary>
    void setLightColor( Color color )
    {
        color.a = 1f;
        _lightList[0].GetComponent<SpriteRenderer>().color = color;
        color.a = 0.7f;
        _lightList[1].GetComponent<SpriteRenderer>().color = color;
    }

    /// <summary>
    /// Rest pose, equal to the end values of both gender tweens, so each replay starts from the
    /// same place.
    /// </summary>
    void setLightDefaultPos(  )
    {
        _lightList[0].transform.localPosition = new Vector3( 208, 895, 0 );
        _lightList[0].transform.localScale = Vector3.one;
        _lightList[1].transform.localPosition = new Vector3( 1, 398, 0 );
        _lightList[1].transform.localEulerAngles = Vector3.zero;
        _lightList[1].transform.localScale = Vector3.one;
        
    }

    void turnLight( bool on )
    {
        
        // Hides by moving the group to _lightHidePos rather than deactivating it, so a character
        // parented inside moves off-screen with it.
        _light.transform.localPosition = on ? Vector3.zero : _lightHidePos;
    }

    /// <summary>
    /// Flicker: 2.1 s dark, on 0.8 s, off 0.1 s, on 0.5 s, off 0.1 s, then on for good. The
    /// character's theater animation begins 3.6 s after start.
    /// </summary>
    IEnumerator coroutineLight(  )
    {
        yield return new WaitForSeconds( 2.1f );
        turnLight( true );
        yield return new WaitForSeconds( 0.8f );
        turnLight( false );
        yield return new WaitForSeconds( 0.1f );
        turnLight( true );
        yield return new WaitForSeconds( 0.5f );
        turnLight( false );
        yield return new WaitForSeconds( 0.1f );
        turnLight( true );
        Charactor.current.playTheater();
    }

    /// <summary>
    /// Handles THEATER_START.
    /// </summary>
    void charactorAniStart()
    {
        if( !CharactorPool.of.isMale )
        {
            // Non-male characters have their glasses container scaled to zero for the act;
            // coroutineEnd scales it back to one.
            Charactor.current.boneFacial.gameObject.transform.FindChild( "Root" ).FindChild( "Glasses Container" ).transform.localScale = Vector3.zero;
        }
        Transform c = Charactor.current.transform;
        // Reparenting makes the character move and hide with the light group. Local values are set
        // after the parent change so they apply inside the group.
        c.parent = _light.transform;
        c.localPosition = new Vector3( 400, 580, 0 );
        c.localEulerAngles = Vector3.zero;
        c.localScale = Vector3.one;

        StartCoroutine( "coroutineLight" );        
    }
    

    void changeLightPos(  )
    {

        // Handles THEATER_CHANGE_POS by replaying the matching gender tween from time 0.
        if( CharactorPool.of.isMale )
        {
            _tweenMale.gotoAndPlay( 0f );
        }
        else
        {
            _tweenFemale.gotoAndPlay( 0f );
        }
    }
    /// <summary>
    /// Handles THEATER_END.
    /// </summary>
    void charactorAniEnd(  )
    {
        StartCoroutine( "coroutineEnd" );        
    }

    IEnumerator coroutineEnd(  )
    {
        // Teardown order: hide the lights and reset the zoom, then wait 2 s and restore the
        // glasses. Next, return the character to its default parent before firing WALK_OUT, reset
        // it 0.1 s later, and report the store animation finished after another 2 s.
        yield return new WaitForSeconds( 1f );
        turnLight( false );
        (( Scene2_InGameManager )Scene2_InGameManager.self ) .setZoom( 1, 2, 0 );
        yield return new WaitForSeconds( 2f );
        if( !CharactorPool.of.isMale )
        {
            Charactor.current.boneFacial.gameObject.transform.FindChild( "Root" ).FindChild( "Glasses Container" ).transform.localScale = Vector3.one;
        }
        
        Charactor chara = Charactor.current;
        chara.setDefaultParent();
        TEvent< ActionEvent, ActionType >.execute( ActionEvent.FIRED, ActionType.WALK_OUT );
        yield return new WaitForSeconds( .1f );
        chara.setDefault();
        yield return new WaitForSeconds( 2f );
        AnimationList.storeAnimationEnd();
    }
    
#endregion
    public override void enterStore()
    {
        base.enterStore();
        // A male character gets a warm yellow light; others get a blue one.
        setLightColor( CharactorPool.of.isMale ? new Color( 1f, .9490196f, .4f ) : new Color( .36078431372549019607843137254902f,.52156862745098039215686274509804f,1 ) ) ;
        setLightDefaultPos();
        TEvent<StoreEvent >.add( StoreEvent.THEATER_START, charactorAniStart  );
        TEvent<StoreEvent >.add( StoreEvent.THEATER_CHANGE_POS, changeLightPos  );
        TEvent<StoreEvent >.add( StoreEvent.THEATER_END, charactorAniEnd  );
    }
}
