using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Issue 4: the boot, the start's input, alarms, scene changes and stored objects.
public class BootTests : TestBase
{
	/// <summary>
	/// Registers one listener per event that appends the event's name. The returned list fills only
	/// as later code raises those events, so it records their firing order.
	/// </summary>
	static List<string> hear( params BellezaEvent[] events )
	{
		List<string> heard = new List<string>();
		foreach ( BellezaEvent e in events )
		{
			string name = e.ToString();
			TEvent<BellezaEvent>.add( e, () => heard.Add( name ) );
		}
		return heard;
	}

	[Fact]
	public void BootLoadsTheAppStartsTheNativeModulesAndCountsTheStart()
	{
		AndroidPlugin.language = "ko";
		List<string> heard = hear( BellezaEvent.SCENE_LOAD_INIT, BellezaEvent.APP_CREATION_COMPLETE, BellezaEvent.LOCALIZE_INIT, BellezaEvent.DATA_READY );

		Game.boot( false );
		Game.run( 1f );

		// The order is the firing order, not the order of registration: data first, then
		// localisation, the app and finally the scene.
		Assert.Equal( new[] { "DATA_READY", "LOCALIZE_INIT", "APP_CREATION_COMPLETE", "SCENE_LOAD_INIT" }, heard );
		Assert.Equal( 1, AppDataManager.data.loginCount );
		Assert.IsType<IAPAndroid>( Native.iap );
		Assert.IsType<EmailAndroid>( Native.email );
		Assert.True( Native.iap.enable );
		Assert.Empty( SingleObject<IAPProxy>.of.boughtItemList );
		// The device language ko gives Korean, and label_yes comes from that locale's table.
		Assert.Equal( "Korean", LocaleManager.of.current );
		Assert.Equal( "예", LocaleManager.of.getText( "label_yes" ) );
		Assert.True( AniManager.initialized && AniManager.ready );

		// A second start sees the first's PlayerPrefs.
		Engine.reset( dataPath );
		Statics.reset();
		Game.boot( false );
		Assert.Equal( 2, AppDataManager.data.loginCount );
	}

	[Fact]
	public void LanguageIsTheDevicesThenTheSystemsThenEnglish()
	{
		// The device's French is not taken, so the system language decides. In the second boot
		// that is Unknown, and English is used.
		AndroidPlugin.language = "fr";
		Application.systemLanguage = SystemLanguage.Japanese;
		Game.boot( false );
		Assert.Equal( "Japanese", LocaleManager.of.current );
		Assert.Equal( "はい", LocaleManager.of.getText( "label_yes" ) );

		Engine.reset( dataPath );
		Statics.reset();
		AndroidPlugin.language = "fr";
		Application.systemLanguage = SystemLanguage.Unknown;
		Game.boot( false );
		Assert.Equal( "English", LocaleManager.of.current );
		Assert.Equal( "Yes", LocaleManager.of.getText( "label_yes" ) );
	}

	[Fact]
	public void CountersStopAtTheirCapAndKeepIt()
	{
		EncryptedPlayerPrefs.keys = new[] { "KEY_PLACEHOLDER_0", "KEY_PLACEHOLDER_1", "KEY_PLACEHOLDER_2", "KEY_PLACEHOLDER_3", "KEY_PLACEHOLDER_4" };
		// Both counters start at their cap of 100. The boot's login count and addPlayCount leave
		// each one at 100 instead of passing it.
		EncryptedPlayerPrefs.SetInt( "store_login_count", 100 );
		EncryptedPlayerPrefs.SetInt( "store_play_count", 100 );
		Game.boot( false );

		AppDataManager.of.addPlayCount();
		Assert.Equal( 100, EncryptedPlayerPrefs.GetInt( "store_login_count", 0 ) );
		Assert.Equal( 100, AppDataManager.data.loginCount );

		// The next start reads both at their cap.
		Engine.reset( dataPath );
		Statics.reset();
		Game.boot( false );
		Assert.Equal( 100, AppDataManager.data.loginCount );
		Assert.Equal( 100, AppDataManager.data.playCount );
	}

	[Fact]
	public void TouchesReachTheListenersAndATapIsToldFromAHoldByTheThreshold()
	{
		Game.boot( false );
		List<string> heard = new List<string>();
		TouchEvent.addBegin( d => heard.Add( "begin " + d.x + "," + d.y ) );
		TouchEvent.addEnd( d => heard.Add( "end " + d.deltaX + "," + d.deltaY ) );
		TouchEvent.addTap( d => heard.Add( "tap" ) );
		foreach ( TapPhase phase in Enum.GetValues( typeof( TapPhase ) ) )
		{
			TapPhase p = phase;
			TEvent<TapPhase, TouchData>.add( p, d => heard.Add( p.ToString() ) );
		}

		// Up after 0.17 s, under the app description's 0.2 s: a tap.
		Engine.touch( 0, 100, 200, TouchPhase.Began );
		Game.run( 4 / 24f );
		Engine.touch( 0, 104, 203, TouchPhase.Ended );
		Engine.frame();
		// The end reports the move from the start: 104-100 and 203-200 give 4,3. The TapPhase
		// listeners fire BEGIN before the TouchEvent begin, and END before tap.
		Assert.Equal( new[] { "BEGIN", "begin 100,200", "end 4,3", "END", "tap" }, heard );

		// Held past 0.2 s and moved away: a hold, and no tap.
		heard.Clear();
		Engine.touch( 0, 300, 300, TouchPhase.Began );
		// 5/24 s is about 0.208 s, past the 0.2 s threshold, so DOWN_ACTIVATE fires while the
		// finger is down and no tap follows.
		Game.run( 5 / 24f );
		Engine.touch( 0, 340, 300, TouchPhase.Ended );
		Engine.frame();
		Assert.Equal( new[] { "BEGIN", "begin 300,300", "DOWN_ACTIVATE", "end 40,0", "DOWN_DEACTIVATE" }, heard );
	}

	[Fact]
	public void BackQuitsWhenNoUIIsUp()
	{
		Game.boot( false );
		// A key fed now is held down only during the next frame, so that frame sees the back key.
		Engine.key( KeyCode.Escape );
		Engine.frame();
		Assert.True( Engine.quitting );
	}

	[Fact]
	public void BackAsksWithAnAlertThenQuitsOnTheSecondBack()
	{
		Game.boot();
		Engine.key( KeyCode.Escape );
		Engine.frame();
		Game.run( 1f );

		// The first back put up the quit alert. A second back while it is up quits instead of
		// asking again.
		Alert alert = UnityEngine.Object.FindObjectOfType( typeof( Alert ) ) as Alert;
		Assert.Equal( "Do you want to quit?", alert.labelContent.text );
		Assert.False( Engine.quitting );

		Engine.key( KeyCode.Escape );
		Engine.frame();
		Assert.True( Engine.quitting );
	}

	[Fact]
	public void AlarmsCallBackAfterTheirDelayWithTheirArguments()
	{
		Game.boot( false );
		List<string> heard = new List<string>();
		Alarm<string, int>.start( ( s, n ) => heard.Add( s + n ), "bell", 3, 0.5f );

		// The alarm is due at 0.5 s, so at 0.45 s it has not fired. At 0.55 s it has fired once
		// with both arguments, giving bell3.
		Game.run( 0.45f );
		Assert.Empty( heard );
		Game.run( 0.1f );
		Assert.Equal( new[] { "bell3" }, heard );
	}

	/// <summary>
	/// A custom loader that turns ready one second of game time after its load starts, through an
	/// Alarm.
	/// </summary>
	class Loader : ICustomLoader
	{
		public bool ready { get; set; }
		public void startLoad() { Alarm.start( () => ready = true, 1f ); }
	}

	[Fact]
	public void ChangingSceneCoversTheLoadWaitsForItsLoadersAndUncovers()
	{
		Game.boot( false );
		List<string> heard = hear( BellezaEvent.SCENE_LOAD_INIT, BellezaEvent.COVER_HIDE_COMPLETE );
		int progress = 0;
		TEvent<BellezaEvent, float>.add( BellezaEvent.SCENE_LOAD_PROGRESS, p => progress++ );
		Camera cover = GameObject.Find( "[Camera] Splash UI" ).GetComponent<Camera>();
		Loader loader = new Loader();
		// A load of the old scene still under way is dropped with it.
		AssetManager.of.regist( "pending", new List<string>( System.Linq.Enumerable.Repeat( "Prefabs/UI/title_en", 20 ) ) );

		// At 0.2 s the splash camera covers the screen, and at 1.2 s neither event has been heard.
		// By 3.2 s the loader is ready, progress was reported, and the scene init and cover hide
		// have fired in that order.
		AppManager.of.loadScene( "Scene2_InGame", loader );
		Game.run( 0.2f );
		Assert.True( cover.enabled );
		Game.run( 1f );
		Assert.Empty( heard );
		Game.run( 2f );

		Assert.True( loader.ready && progress > 0 );
		Assert.Equal( new[] { "SCENE_LOAD_INIT", "COVER_HIDE_COMPLETE" }, heard );
		Assert.False( cover.enabled );
		Assert.True( SplashManager.ready && AniManager.ready && LocaleManager.ready && CustomLoadManager.ready );
	}

	// Portrait: cut top and bottom, the screen area is 1280 high; cut left and right, the game scales to the screen's shape.
	[Fact]
	public void APortraitAppFitsItsScreenArea()
	{
		Game.boot( false );
		GameObject coverCamera = new GameObject( "[Camera] Cover UI" );
		coverCamera.AddComponent<Camera>();
		// Kept with DontDestroyOnLoad, so the camera survives both scene loads and its
		// orthographic size can be read after the second.
		UnityEngine.Object.DontDestroyOnLoad( coverCamera );
		Screen.width = 768;
		Screen.height = 1366;
		AppManager.of.horizontal = false;
		AppManager.of.sliceBoth = true;
		AppManager.of.loadScene( "Scene2_InGame" );
		Game.run( 3f );
		Assert.Equal( 1280f, AppManager.of.screenRect.height );

		AppManager.of.sliceBoth = false;
		AppManager.of.loadScene( "Scene2_InGame" );
		Game.run( 3f );
		Assert.Equal( 1f, coverCamera.GetComponent<Camera>().orthographicSize, 0.001 );
	}

	[Serializable]
	public class Record
	{
		public string name;
		public int score;
	}

	[Fact]
	public void StorageKeepsAnObjectInPlayerPrefs()
	{
		// No boot is needed, because the record is written through PlayerPrefs. Engine.reset on
		// the same dataPath then stands for a restart that reads it back.
		Storage<Record> saved = new Storage<Record>( "record" );
		saved.data.name = "bear";
		saved.data.score = 12;
		saved.save();

		Engine.reset( dataPath );
		Storage<Record> loaded = new Storage<Record>( "record" );
		loaded.load();
		Assert.Equal( "bear", loaded.data.name );
		Assert.Equal( 12, loaded.data.score );
	}
}
