/*
 * Plays whole days through the Day and Game helpers to check rides, street events, the rabbit's
 * clothes, neighbours and the pet, and music and effect sounds. Most tests mark village002 bought
 * before booting, walk to a place and press Enter. They then run a fixed span of game time or poll
 * with Day.until, asserting on scene objects, Scene2_InGameManager's static flags and TEvent
 * listeners.
 */
using System.Collections.Generic;
using SmoothMoves;
using UnityEngine;
using Xunit;

// The player's day (issue 8): rides, street events, characters and neighbours, sound.
public class RideTests : TestBase
{
	// A ride lasts VehicleConstants.balloonPlayTime; then the player gets off and walks on.
	[Theory]
	[InlineData( "Balloonbase", "balloon", VehicleEvent.BALLOON_END )]
	[InlineData( "Ferriswheel", "ferris", VehicleEvent.FERRIS_END )]
	[InlineData( "Horse", "horse", VehicleEvent.HORSE_END )]
	public void RidesEndAfterTheirPlayTime( string ride, string vehicle, VehicleEvent end )
	{
		// Unbought, the locked Donut in DayTests shows no Enter button; buying first lets Enter
		// appear in front of each ride.
		AndroidPlugin.markBought( "village002" );
		Day.play();
		bool ended = false;
		TEvent<VehicleEvent>.add( end, () => ended = true );
		Day.walkTo( ride );
		Game.press( Day.enter );
		Assert.Equal( vehicle, Vehicle.currentVehicle );
		// The balloon tapped as it lifts off, before its idle swing: the tap counts.
		if ( vehicle == "balloon" )
		{
			Game.tap( Game.screenPoint( Vehicle.instance.balloon ) );
			Assert.Equal( 1, Game.scene.vehicleTapCount );
		}

		// Not ended at 19 seconds but ended within the next 10: the play time lies between 19 and
		// about 29 seconds of game time.
		Game.run( 19f );
		Assert.False( ended );
		Assert.True( Day.until( () => ended, 10f ) );
		Assert.True( Day.until( () => Vehicle.currentVehicle == "none" && Scene2_InGameManager.enableTouch, 20f ) );
		Assert.Equal( "Vehicle", Day.player.transform.parent.name );
		Assert.True( Day.player.GetComponent<BoxCollider>().enabled );
		List<Building> clerks = new List<Building>();
		// Every building that has a clerk must have it back at charactorPos; NotEmpty keeps this
		// from passing with no clerks at all.
		foreach ( Building shop in Object.FindObjectsOfType( typeof( Building ) ) )
			if ( shop.charactor != null )
				clerks.Add( shop );
		Assert.NotEmpty( clerks );
		Assert.All( clerks, shop => Assert.Equal( shop.charactorPos, shop.charactor.transform.localPosition ) );
	}

	[Theory]
	[InlineData( "Balloonbase", VehicleEvent.BALLOON_END )]
	[InlineData( "Ferriswheel", VehicleEvent.FERRIS_END )]
	[InlineData( "Horse", VehicleEvent.HORSE_END )]
	public void HomeDuringARideLeavesTheTitleAlone( string ride, VehicleEvent end )
	{
		AndroidPlugin.markBought( "village002" );
		Day.play();
		Day.walkTo( ride );
		Game.press( Day.enter );
		Game.run( 8f );
		bool ended = false;
		TEvent<VehicleEvent>.add( end, () => ended = true );

		Game.press( "Home_deactive" );
		Game.press( "Home_active" );
		// 25 more seconds passes the ride's end time, yet no end event may come; the world angle
		// read one second apart must differ, so the world still turns at the title.
		Game.run( 25f );
		Transform world = GameObject.Find( "World" ).transform;
		float angle = world.localEulerAngles.z;
		Game.run( 1f );

		Assert.False( ended );
		Assert.Equal( GameState.Main, Scene2_InGameManager.currentGameState );
		Assert.Equal( "none", Vehicle.currentVehicle );
		Assert.NotEqual( angle, world.localEulerAngles.z );
	}

	// Not bought, a street event is always the ball trick (WorldTests); bought, the UFO may come.
	[Fact]
	public void BoughtTheUFOComesAndBringsThePlayerBack()
	{
		AndroidPlugin.markBought( "village002" );
		Day.play();
		AudioSource ufo = GameObject.Find( "ufo" ).GetComponent<AudioSource>();
		int events = 0;
		TEvent<VehicleEvent>.add( VehicleEvent.EVENT_START, () => events++ );
		// Up to six street events, each started by holding at x 1266 until EVENT_START fires
		// again; the loop ends early once the UFO sound plays.
		for ( int i = 0; i < 6 && !ufo.isPlaying; i++ )
		{
			Assert.True( Day.until( () => Scene2_InGameManager.enableTouch, 20f ) );
			int before = events;
			Assert.True( Day.hold( 1266, () => events > before, 40f ) );
		}
		Assert.True( ufo.isPlaying );
		// While the UFO carries the player touch is off; it comes back only once the UFO sound has
		// stopped and ufoMove is cleared.
		Assert.False( Scene2_InGameManager.enableTouch );

		Assert.True( Day.until( () => Scene2_InGameManager.enableTouch, 40f ) );
		Assert.False( ufo.isPlaying );
		Assert.False( Scene2_InGameManager.ufoMove );
	}

	// A girl (the rabbit, open once shared) wears a skirt and girls' shoes from the start.
	[Fact]
	public void GirlsGetTheirClothes()
	{
		Game.boot();
		Game.run( 2f );
		// Set before startMain so the animal chosen for the day is the rabbit, as in DayTests'
		// sharing case.
		Scene2_InGameManager.isSNSset = true;
		Game.scene.startMain();
		Assert.Equal( "rabbit", Single<CharactorPool>.of.charactorType );
		Game.run( 5f );
		Game.press( "Start_button" );
		Assert.True( Day.until( () => Day.player != null, 60f ) );

		Dictionary<string, string> swaps = Day.chara.swaps;
		Assert.Equal( "Cloth/girl_cloth1", swaps[ "Stand/Cloth/cloth1" ] );
		Assert.Equal( "Cloth/girl_skirt1", swaps[ "Stand/Pants/pants1" ] );
		Assert.Equal( "Cloth/girl_shoes_l1", swaps[ "Stand/Shoes L/shoes_l1" ] );
	}

	[Fact]
	public void NeighboursWanderAndThePetFollowsOnItsLeash()
	{
		AndroidPlugin.markBought( "village002" );
		Day.play();
		List<Transform> riders = new List<Transform>();
		foreach ( NPCWorld npc in Object.FindObjectsOfType( typeof( NPCWorld ) ) )
			riders.Add( npc.transform.parent );
		foreach ( ButterflyWorld butterfly in Object.FindObjectsOfType( typeof( ButterflyWorld ) ) )
			riders.Add( butterfly.transform.parent );
		// The six riders are the parents of the NPCs and butterflies; each must have turned within
		// two seconds.
		Assert.Equal( 6, riders.Count );
		List<float> angles = riders.ConvertAll( t => t.localEulerAngles.z );
		Game.run( 2f );
		for ( int i = 0; i < riders.Count; i++ )
			Assert.NotEqual( angles[ i ], riders[ i ].localEulerAngles.z );

		Day.walkTo( "Puppy" );
		Game.press( Day.enter );
		Assert.True( Day.until( () => Pet.current != null && Scene2_InGameManager.enableTouch, 30f ) );
		// A held finger walks the player, and the pet follows with a clip ending in _Walk.
		Engine.touch( 0, 100, 700, TouchPhase.Began );
		Game.run( 1f );
		Assert.EndsWith( "_Walk", Pet.current.GetComponent<BoneAnimation>().clip );
		Engine.touch( 0, 100, 700, TouchPhase.Ended );
		Game.run( 3f );
		LineRenderer leash = GameObject.Find( "Chains Holder" ).GetComponent<LineRenderer>();
		Assert.True( leash.GetComponent<UseLineRenderer>().enabled );
		Assert.Equal( "Item L", GameObject.Find( "Strap Hand" ).transform.parent.name );
		// The leash line runs from the hand strap, held under Item L, to the pet's strap.
		Assert.Equal( GameObject.Find( "Strap Hand" ).transform.position, leash.positions[ 0 ] );
		Assert.Equal( GameObject.Find( "Strap Pet" ).transform.position, leash.positions[ 1 ] );
	}

	[Fact]
	public void EffectsPlayByClipNameAndTheMusicCrossFades()
	{
		Game.boot();
		Game.run( 5f );
		AudioSource title = GameObject.Find( "village_title_bgm" ).GetComponent<AudioSource>();
		AudioSource game = GameObject.Find( "village_in_game_bgm" ).GetComponent<AudioSource>();
		Game.press( "Start_button" );
		// One second after the game track starts both tracks play at partial volume; 2.5 seconds
		// later the title track has stopped and the game track is at full volume.
		Assert.True( Day.until( () => game.isPlaying, 60f ) );
		Game.run( 1f );
		Assert.True( title.isPlaying );
		Assert.InRange( title.volume, 0.1f, 0.9f );
		Assert.InRange( game.volume, 0.1f, 0.9f );
		Game.run( 1.5f );
		Assert.False( title.isPlaying );
		Assert.Equal( 1f, game.volume );

		// A new fade before the last one ends: the track fading out stops, and the next fades in whole.
		AudioSource ufo = GameObject.Find( "ufo" ).GetComponent<AudioSource>();
		SoundManager.of.playBGM( "village_title_bgm", 2f );
		Game.run( 1f );
		SoundManager.of.playBGM( "ufo", 2f );
		Game.run( 2.5f );
		Assert.False( game.isPlaying || title.isPlaying );
		Assert.Equal( 1f, ufo.volume );

		// A second horn does not cut the first: two triggers give two horn sources, and both play
		// at once.
		Day.chara.fireUserTrigger( "fx_horn" );
		Day.chara.fireUserTrigger( "fx_horn" );
		List<AudioSource> horns = new List<AudioSource>( SoundManager.of.GetComponentsInChildren<AudioSource>() ).FindAll( s => s.clip.name == "horn" );
		Assert.Equal( 2, horns.Count );
		Assert.True( horns.TrueForAll( s => s.isPlaying ) );
	}
}
