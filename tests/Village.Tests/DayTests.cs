using System;
using System.Collections.Generic;
using SmoothMoves;
using UnityEngine;
using Xunit;

// The player's day (issue 8): title, start, shops, end of day, the Home button.
public class DayTests : TestBase
{
	// Dog and fox only when bought, the rabbit when bought or shared; never the same animal two days running.
	[Theory]
	[InlineData( false, false, "bear" )]
	[InlineData( false, true, "bear rabbit" )]
	[InlineData( true, false, "bear dog fox rabbit" )]
	public void AnimalsOfTheDayFollowPurchaseAndSharing( bool bought, bool shared, string open )
	{
		// A fixed seed makes the 12 days draw the same animals on every run.
		UnityEngine.Random.seed = 8;
		if ( bought )
			AndroidPlugin.markBought( "village002" );
		Game.boot();
		Game.run( 2f );
		// This can only set the flag, never clear it.
		Scene2_InGameManager.isSNSset |= shared;

		SortedSet<string> seen = new SortedSet<string>();
		string last = null;
		for ( int day = 0; day < 12; day++ )
		{
			Game.scene.startMain();
			Game.run( 0.5f );
			string animal = Single<CharactorPool>.of.charactorType;
			// With only the bear open, the same animal every day is expected, so the no-repeat
			// rule is checked only when more animals are open.
			if ( open != "bear" )
				Assert.NotEqual( last, animal );
			seen.Add( last = animal );
		}
		Assert.Equal( open, string.Join( " ", seen ) );
	}

	[Fact]
	public void StartRunsTheIntroUntilATapWakesTheAnimal()
	{
		Game.boot();
		Game.run( 5f );
		Game.press( "Start_button" );

		// Start runs the intro first, and the game UI replaces the main UI once the state is
		// InGame.
		Assert.True( Day.until( () => Scene2_InGameManager.currentGameState == GameState.InGame, 5f ) );
		Transform ui = Game.scene.anchorUI.transform;
		Assert.True( ui.Find( "Game UI" ).gameObject.activeSelf );
		Assert.False( ui.Find( "Main UI" ).gameObject.activeSelf );
		Assert.Equal( 0.4f, Scene2_InGameManager.dayChangeDuration );

		// The intro may take up to 60 s to reach the sleepwalk.
		Assert.True( Day.until( () => Day.player != null && Day.chara.clip == "Sleep_Walk", 60f ) );
		Assert.Equal( "Home", GameObject.Find( "Home_Part" ).transform.GetChild( 0 ).name );
		Assert.False( Scene2_InGameManager.gameStarted );
		Game.run( 2.5f );
		Game.tap( Game.screenPoint( Day.player ) );
		Assert.Equal( "Wake_Up", Day.chara.clip );

		Assert.True( Day.until( () => Scene2_InGameManager.gameStarted, 60f ) );
		Assert.True( Scene2_InGameManager.enableTouch );
		Assert.Equal( 0, Scene2_InGameManager.dayState );
	}

	[Fact]
	public void EnterButtonTakesThePlayerIntoTheShop()
	{
		Day.play();
		List<StoreType> entered = new List<StoreType>();
		TEvent<UIEvent, StoreType>.add( UIEvent.ENTER_STORE, entered.Add );
		bool dayEnded = false;
		TEvent<GameEvent>.add( GameEvent.END_GAME, () => dayEnded = true );

		Day.walkTo( "Clothshop" );
		Assert.True( Day.enter.activeSelf );
		Game.press( Day.enter );

		Assert.Equal( new[] { StoreType.Clothshop }, entered );
		Assert.False( Day.enter.activeSelf );
		Assert.Equal( 1, Scene2_InGameManager.dayState );
		// The shop may dress the player in either cloth4 or cloth5.
		Assert.True( Day.until( () => Day.chara.swaps.ContainsValue( "Cloth/cloth4" ) || Day.chara.swaps.ContainsValue( "Cloth/cloth5" ), 10f ) );
		Assert.True( Day.until( () => Scene2_InGameManager.enableTouch, 30f ) );
		Game.run( 3f );
		// Entering a shop before the last day state does not end the day.
		Assert.False( dayEnded );

		// The character's effects: one without delay plays at once; a new play drops the effects
		// the last one had still to play.
		BoneAnimationPlayer animation = Single<BoneAnimationManager>.of.get( "Charactor" );
		BoneAnimation effect = Day.player.transform.Find( "Effect" ).GetComponent<BoneAnimation>();
		List<BoneAnimationProperty> none = new List<BoneAnimationProperty>();
		animation.play( none, new List<BoneEffectProperty> { new BoneEffectProperty( 1, 1, "Shinee" ), new BoneEffectProperty( 1, 1, "Shinee" ) } );
		animation.play( none, new List<BoneEffectProperty> { new BoneEffectProperty( 0, 5, "Shinee" ) } );
		Assert.Equal( "Shinee", effect.clip );
		Game.run( 3f );
		Assert.Equal( "Shinee", effect.clip );
	}

	[Fact]
	public void EnterButtonShowsOnlyInFrontOfAShop()
	{
		Day.play();
		Day.walkTo( "Fruitscart" );
		Assert.True( Day.enter.activeSelf );

		// A tap away from the shop hides the enter button.
		Game.tap( 683, 700 );
		Assert.False( Day.enter.activeSelf );

		Day.walkTo( "Wood" );
		Assert.False( Day.enter.activeSelf );
	}

	[Theory]
	[InlineData( false )]
	[InlineData( true )]
	public void LockedShopAsksToBuyAndABoughtOneOpens( bool bought )
	{
		if ( bought )
			AndroidPlugin.markBought( "village002" );
		Day.play();
		Building donut = Day.walkTo( "Donut" );

		// An unbought shop shows its lock and no enter button. The character plays Buy_App, and
		// touch stays off.
		Assert.Equal( !bought, donut.lockImage.activeSelf );
		Assert.Equal( bought, Day.enter.activeSelf );
		Assert.Equal( bought, Day.chara.clip != "Buy_App" );
		Assert.Equal( bought, Scene2_InGameManager.enableTouch );
		if ( bought )
			return;
		// This fires the end trigger of the Buy_App clip by hand. The info screen then opens,
		// scrolled to the buy item.
		Day.chara.fireUserTrigger( "buy_app_end" );
		Game.run( 1f );
		Assert.True( InfoManager.isShow );
		float offset = GameObject.Find( "Scroll View" ).GetComponent<UIPanel>().clipOffset.y;
		// A scrolled-to item has clipOffset.y equal to minus its indexY. A non-zero offset shows
		// that the list really moved.
		Assert.Equal( -GameObject.Find( "info_buy" ).GetComponent<InfoContentItem>().indexY, offset );
		Assert.NotEqual( 0f, offset );
	}

	// The day's photo closed, the home has its star and a tap on it starts a new day; a second
	// photo taken at home adds no second star.
	[Fact]
	public void LastShopOfTheDaySendsThePlayerHomeAndATapOnTheHomeStartsANewDay()
	{
		Day.play();
		List<string> heard = new List<string>();
		TEvent<GameEvent>.add( GameEvent.END_GAME, () => heard.Add( "END_GAME" ) );
		TEvent<GameEvent>.add( GameEvent.RESTART, () => heard.Add( "RESTART" ) );
		TEvent<StartEvent>.add( StartEvent.END_GAME_ENTER_HOME, () => heard.Add( "ENTER_HOME" ) );
		TEvent<ScreenShotEvent>.add( ScreenShotEvent.Show, () => heard.Add( "PHOTO" ) );

		Day.enterLastShop();
		Assert.True( Day.until( () => heard.Contains( "END_GAME" ), 40f ) );
		Game.run( 1f );
		Assert.Equal( "Yawn", Day.chara.clip );
		Assert.True( Day.until( () => heard.Contains( "PHOTO" ), 30f ) );
		Assert.Equal( new[] { "END_GAME", "ENTER_HOME", "PHOTO" }, heard );
		// The play is counted once, at the end of the day.
		Assert.Equal( 1, AppDataManager.data.playCount );

		// The photo is closed, then shared and closed again. The second photo adds no second star
		// and no second play.
		Game.run( 2f );
		Game.press( "Capture/photo_cont/Close" );
		Game.run( 1f );
		Game.press( GameUI.current.shareButton.gameObject );
		Game.run( 2f );
		Game.press( "Capture/photo_cont/Close" );
		Game.run( 1f );
		Transform home = GameObject.Find( "Home_Part" ).transform.Find( "Home" );
		Assert.Single( home.GetComponentsInChildren<BoneAnimation>(), b => b.clip == "Star" );
		Assert.Equal( 1, AppDataManager.data.playCount );
		Game.tap( Game.screenPoint( home.gameObject ) );
		Assert.Equal( "RESTART", heard[ heard.Count - 1 ] );
		Assert.True( Day.until( () => Day.chara.clip == "Sleep_Walk", 10f ) );
		Assert.Equal( 0, Scene2_InGameManager.dayState );
	}

	[Fact]
	public void HomeButtonTakesThePlayerBackToTheTitle()
	{
		Day.play();
		// Home takes two presses: the inactive button arms it, and the active one confirms.
		Game.press( "Home_deactive" );
		Game.press( "Home_active" );
		Game.run( 2f );

		Transform ui = Game.scene.anchorUI.transform;
		Assert.Equal( GameState.Main, Scene2_InGameManager.currentGameState );
		Assert.True( ui.Find( "Main UI" ).gameObject.activeSelf );
		Assert.False( ui.Find( "Game UI" ).gameObject.activeSelf );
		Assert.Null( Day.player );
		Assert.True( GameObject.Find( "village_title_bgm" ).GetComponent<AudioSource>().isPlaying );

		// A second day from the title: a tapped spot starts one walk.
		Day.start( 5f );
		int walks = 0;
		TEvent<GameEvent, bool>.add( GameEvent.MOVE_TO_START, left => walks++ );
		Game.tap( 300, 400 );
		Assert.Equal( 1, walks );
	}
}

// What a player does in the day, and what a test looks at.
static class Day
{
	public static GameObject player { get { return GameObject.Find( "Main Charactor" ); } }
	public static BoneAnimation chara { get { return player.GetComponent<BoneAnimation>(); } }
	public static GameObject enter { get { return GameUI.current.enterButton.gameObject; } }
	public static Transform world { get { return GameObject.Find( "World" ).transform; } }
	public static float z { get { return world.localEulerAngles.z; } }

	// How far a ring degree is from the one at the top of the view.
	public static float fromView( float degree )
	{
		// DeltaAngle gives the shortest signed difference; Abs makes it 0 to 180. For example, z =
		// 30 and degree 330 give DeltaAngle(330, -30) = 0.
		return Mathf.Abs( Mathf.DeltaAngle( degree, -z ) );
	}

	// Runs frames until done holds, at most the given seconds; whether it holds.
	public static bool until( Func<bool> done, float seconds )
	{
		// done is checked once more after the loop, so a condition that turns true on the last
		// frame still counts.
		float end = Time.time + seconds;
		while ( !done() && Time.time < end )
			Engine.frame();
		return done();
	}

	// A finger down at x (the middle of the screen's height) until done, then up; whether done held.
	public static bool hold( float x, Func<bool> done, float seconds )
	{
		Engine.touch( 0, x, 384, TouchPhase.Began );
		Engine.frame();
		bool held = until( done, seconds );
		Engine.touch( 0, x, 384, TouchPhase.Ended );
		Engine.frame();
		return held;
	}

	// Boots and starts the day.
	public static void play()
	{
		Game.boot();
		start( 5f );
	}

	// After the given seconds on the title: presses Start, taps the sleep-walker awake and waits for free play.
	public static void start( float title )
	{
		Game.run( title );
		Game.press( "Start_button" );
		Assert.True( until( () => player != null && chara.clip == "Sleep_Walk", 60f ) );
		Game.run( 2.5f );
		Game.tap( Game.screenPoint( player ) );
		Assert.True( until( () => Scene2_InGameManager.gameStarted, 60f ) );
	}

	// Holds on the side where the ring degree lies until it is at the top of the view; a street
	// event on the way (the world stops, touch is off for a while) is waited out.
	public static void walkTo( float degree )
	{
		// The whole walk is capped at 90 s, and each hold at 60 s.
		float end = Time.time + 90;
		while ( fromView( degree ) > 2 && Time.time < end )
		{
			// A street event turns touch off, so each hold waits for touch to come back.
			Assert.True( until( () => Scene2_InGameManager.enableTouch, 30f ) );
			float last = float.NaN, start = Time.time;
			// The hold is on the left (x 100) when the degree lies ahead in the positive
			// direction, and on the right otherwise.
			hold( Mathf.DeltaAngle( -z, degree ) > 0 ? 100 : 1266, () =>
			{
				// last starts as NaN, which equals nothing, so the first frame never counts as
				// stopped. Once z stays the same after 0.5 s, the hold ends and the loop waits out
				// the event.
				bool stopped = z == last && Time.time - start > 0.5f;
				last = z;
				return fromView( degree ) <= 2 || stopped;
			}, 60f );
		}
		Assert.InRange( fromView( degree ), 0, 2 );
	}

	// Enters the Clothshop at the day's last state: the day ends and the player walks home.
	public static void enterLastShop()
	{
		walkTo( "Clothshop" );
		// Setting dayState to 6 makes this shop entry the day's last.
		Scene2_InGameManager.dayState = 6;
		Game.press( enter );
	}

	// Walks to the nearest building of that name, then taps it: the player goes to its door.
	public static Building walkTo( string name )
	{
		Building near = null;
		// Several buildings can share a name, so the one nearest the view is taken. With none,
		// near stays null.
		foreach ( Transform t in world )
		{
			Building b = t.GetComponent<Building>();
			if ( t.name == name && ( near == null || fromView( b.buildInfo.degree ) < fromView( near.buildInfo.degree ) ) )
				near = b;
		}
		walkTo( near.buildInfo.degree );
		Assert.True( until( () => Scene2_InGameManager.enableTouch, 30f ) );
		// The tap lands 420 units above the building's origin, in its own space, as seen by the
		// game camera.
		Game.tap( Game.scene.cameraGame.WorldToScreenPoint( near.transform.TransformPoint( new Vector3( 0, 420 ) ) ) );
		Game.run( 3f );
		return near;
	}
}
