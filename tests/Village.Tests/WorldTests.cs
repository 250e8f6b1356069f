using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Day;

// Issue 7: the village world. The ring of buildings and mountains, walking (holding, tapping a
// spot), tapping things, the sky's day and night, the shops' idle animations.
public class WorldTests : TestBase
{
	// The buildings of the ring (the intro's home and the NPCs aside).
	static List<Building> ring()
	{
		// Children without a Building or buildInfo, such as the intro's home and the NPCs, are
		// left out.
		return world.Cast<Transform>().Select( t => t.GetComponent<Building>() ).Where( b => b != null && b.buildInfo != null ).ToList();
	}

	// How far a value moves (max - min) over the given seconds of play.
	static float range( Func<float> value, float seconds )
	{
		// The first sample is taken before any frame, so the starting value counts.
		float min = value(), max = min, end = Time.time + seconds;
		while ( Time.time < end )
		{
			Engine.frame();
			min = Mathf.Min( min, value() );
			max = Mathf.Max( max, value() );
		}
		return max - min;
	}

	static Building shop( string name )
	{
		return ring().First( b => b.name == name );
	}

	// Well inside the screen, while the player may tap.
	static bool onScreen( GameObject go )
	{
		Vector3 p = Game.screenPoint( go );
		// A point counts only while touch is enabled, since a tap does nothing otherwise.
		return Scene2_InGameManager.enableTouch && p.x > 150 && p.x < 1216 && p.y > 80 && p.y < 688;
	}

	// Where a point of the ground at a ring degree stands on the screen (a little under the
	// ring's surface, where no building's collider reaches).
	static Vector3 ground( float degree )
	{
		// The radius of 1950 lies 50 under the 2000 surface the buildings stand on.
		return Game.scene.cameraGame.WorldToScreenPoint( world.TransformPoint( MathSupporter.getDegreePositionVec3( 1950, degree ) ) );
	}

	[Fact]
	public void TheRingHoldsEveryBuildingOnItsAngleAndMountainsVary()
	{
		Game.boot();
		Game.run( 2f );

		World w = world.GetComponent<World>();
		List<Building> buildings = ring();
		foreach ( Building b in buildings )
		{
			float d = b.buildInfo.degree;
			// Degree 0 stands at the top of the ring and higher degrees lie to the left: at 90 the
			// building sits at x = -2000, y = 0.
			Assert.Equal( -2000 * Mathf.Sin( d * Mathf.Deg2Rad ), b.transform.localPosition.x, 1 );
			Assert.Equal( 2000 * Mathf.Cos( d * Mathf.Deg2Rad ), b.transform.localPosition.y, 1 );
			// DeltaAngle lets a rotation read as 350 match a degree of -10.
			Assert.Equal( 0, Mathf.DeltaAngle( d, b.transform.localEulerAngles.z ), 1 );
			Assert.Equal( (b.buildInfo.isDummy ? w.buildDummyList : w.buildList)[ b.buildInfo.index ].name, b.name );
		}
		// The shops in their turn from the first, as many as the three sectors hold, with trees
		// and lamps between; side by side, none over another.
		List<string> shops = buildings.Where( b => !b.buildInfo.isDummy ).Select( b => b.name ).ToList();
		// The ring may hold fewer shops than the list, so only the common part is compared.
		int n = Math.Min( shops.Count, w.buildList.Count );
		Assert.Equal( w.buildList.Take( n ).Select( p => p.name ), shops.Take( n ) );
		Assert.Contains( buildings, b => b.buildInfo.isDummy );
		// Neighbours must sit at least half their summed widths apart, turned into degrees on the
		// 2000 ring: widths 100 and 200 give 150 * 360 / 12566, about 4.3 degrees. The 0.01 allows
		// for float rounding.
		for ( int i = 1; i < buildings.Count; i++ )
			Assert.True( buildings[ i ].buildInfo.degree - buildings[ i - 1 ].buildInfo.degree >= (buildings[ i ].width + buildings[ i - 1 ].width) / 2 * 360 / (2 * Mathf.PI * 2000) - 0.01f );

		// The mountains all around, each flipped, lowered and greyed at random.
		List<Mountain> mountains = GameObject.Find( "World Background" ).GetComponentsInChildren<Mountain>().ToList();
		// The last mountain near 360 closes the circle back to the first.
		Assert.InRange( mountains.Last().buildInfo.degree, 330, 370 );
		List<Transform> art = mountains.Select( m => m.transform.Find( "mountain" ) ).ToList();
		Assert.Contains( art, a => a.localScale.x == 1 );
		Assert.Contains( art, a => a.localScale.x == -1 );
		Assert.All( art, a => Assert.InRange( a.localPosition.y, -15, 0 ) );
		Assert.True( art.Select( a => a.localPosition.y ).Distinct().Count() > 1 );
		Assert.All( art, a => Assert.InRange( a.GetComponent<ControlSprite>().r, 0.9f, 1 ) );
	}

	[Fact]
	public void HoldingTurnsTheWorldTappingASpotWalksThereAndAFarWalkMeetsAStreetEvent()
	{
		play();
		Transform mountains = GameObject.Find( "World Background" ).transform;
		float z0 = z, m0 = mountains.localEulerAngles.z;

		// Held on the right half: past the 0.3 s of a tap, the world turns 10 degrees a second
		// the way that brings what is on the right to the middle; the mountains follow at 0.8.
		float start = 0;
		// The condition marks the first frame the world turns, past the tap threshold, and ends
		// the hold 2 s later. At 10 degrees a second that is about 20 degrees, hence 19.5 to 21.5.
		hold( 1200, () => (start == 0 && z != z0 ? start = Time.time : start) > 0 && Time.time - start >= 2f, 5f );
		float turned = Mathf.DeltaAngle( z0, z );
		Assert.InRange( turned, 19.5f, 21.5f );
		Assert.Equal( 0.8f * turned, Mathf.DeltaAngle( m0, mountains.localEulerAngles.z ), 1 );
		// Let go, the world stops where it is.
		float held = z;
		Game.run( 1f );
		Assert.Equal( held, z );

		// A spot of ground tapped 25 degrees to the right, across 0 from the top at 10: the player
		// walks the short way until the spot is at the top.
		bool arrived = false;
		TEvent<GameEvent>.add( GameEvent.MOVE_TO_END, () => arrived = true );
		// Since x = -2000 * sin(degree), a lower degree lies further right, so this spot is 25
		// degrees right of the one at the top.
		float spot = -z - 25;
		Game.tap( ground( spot ) );
		Assert.True( until( () => arrived, 4f ) );
		Assert.InRange( fromView( spot ), 0, 1.5f );

		// Walking on and on: a street event comes after 180 to 250 degrees. Not bought, it is
		// the ball trick, with touch off until it ends.
		bool street = false;
		TEvent<VehicleEvent>.add( VehicleEvent.EVENT_START, () => street = true );
		Assert.True( hold( 100, () => street, 30f ) );
		// The distance walked is back at 0 when the event starts.
		Assert.Equal( 0, Scene2_InGameManager.movedDist );
		Game.run( 1f );
		Assert.Equal( "Ball_Event_2", chara.clip );
		Assert.False( Scene2_InGameManager.enableTouch );
		Assert.False( GameObject.Find( "ufo" ).GetComponent<AudioSource>().isPlaying );
		Assert.True( until( () => Scene2_InGameManager.enableTouch, 12f ) );
	}

	[Fact]
	public void TheAngleWrapsPast180BothWaysWithoutAJumpAndTheViewKeepsItsBuildings()
	{
		play();

		// From -30 to the left past -180 (where the angle wraps to +180) and back to the right:
		// every frame turns by the speed; what is within 45 degrees of the view is shown, what is
		// beyond 75 hidden.
		List<float> speeds = new List<float>();
		float last = z;
		Func<bool> step = () =>
		{
			// DeltaAngle turns the wrap between -180 and +180 into a small step, so the wrap never
			// reads as a jump in speed.
			speeds.Add( Mathf.DeltaAngle( last, z ) / Time.deltaTime );
			last = z;
			// Buildings between 45 and 75 degrees from the view are left out; either state is
			// allowed there.
			Assert.All( ring().Where( b => fromView( b.buildInfo.degree ) < 45 || fromView( b.buildInfo.degree ) > 75 ), b => Assert.Equal( fromView( b.buildInfo.degree ) < 45, b.gameObject.activeSelf ) );
			return false;
		};
		// step always returns false, so it runs its checks on every frame and only the angle ends
		// the hold.
		Assert.True( hold( 100, () => step() || z < 172, 20f ) );
		Assert.True( hold( 1266, () => step() || z > 188, 5f ) );
		Assert.Contains( speeds, s => s < 0 );
		// Frames that did not turn, before the tap threshold or after the stop, give 0 and are
		// left out.
		Assert.All( speeds.Where( s => s != 0 ), s => Assert.InRange( Mathf.Abs( s ), 9.9f, 10.1f ) );
	}

	[Fact]
	public void TappedThingsReact()
	{
		play();

		// A shop: it squashes and its tap effect plays; the player walks to it.
		Building shop = ring().Where( b => !b.buildInfo.isDummy && b.enableStore && b.effect != null ).OrderBy( b => fromView( b.buildInfo.degree ) ).First();
		Game.tap( Game.screenPoint( shop.gameObject ) );
		Assert.True( shop.effect.activeSelf );
		Game.run( 0.1f );
		Assert.True( shop.transform.Find( "Body" ).localScale.y > 1.05f );

		// A tree: leaves fall from it.
		Building tree = ring().Where( b => b is Wood ).OrderBy( b => fromView( b.buildInfo.degree ) ).First();
		walkTo( tree.buildInfo.degree + 15 );
		Game.tap( Game.screenPoint( tree.gameObject ) );
		Assert.NotNull( tree.transform.Find( "Body/Wood/FallingLeaves" ) );

		// A rider: rides faster.
		NPCWorld rider = null;
		Assert.True( until( () => (rider = UnityEngine.Object.FindObjectsOfType( typeof( NPCWorld ) ).Cast<NPCWorld>().FirstOrDefault( n => onScreen( n.gameObject ) )) != null, 60f ) );
		Game.tap( Game.screenPoint( rider.gameObject ) );
		Assert.Contains( rider.boneAni.clip, new[] { "Bicycle_Run_Faster", "Skateboard_Run_faster" } );

		// The air balloon: stars burst from it, the wind blows it off faster.
		GameObject balloon = GameObject.Find( "Airballoon" );
		Assert.True( until( () => onScreen( balloon ), 60f ) );
		Game.tap( Game.screenPoint( balloon ) );
		Assert.Equal( -200, Scene2_InGameManager.airballoonSpeed );
		Assert.NotNull( balloon.transform.Find( "StarBurst" ) );
		Assert.True( balloon.GetComponent<Airballoon>().windEffect.activeSelf );

		// The bird: it flies off twenty times as fast.
		GameObject bird = GameObject.Find( "Bird" );
		Assert.True( until( () => onScreen( bird ), 90f ) );
		Game.tap( Game.screenPoint( bird ) );
		Assert.Equal( "Fly_touch", bird.GetComponent<SmoothMoves.BoneAnimation>().clip );
		float x = bird.transform.localPosition.x;
		Game.run( 0.5f );
		// Moving 90 to 110 in half a second is about 200 a second.
		Assert.InRange( Mathf.Abs( bird.transform.localPosition.x - x ), 90, 110 );

		// The home: it squashes and its tap effect plays.
		Building home = ring().First( b => b is Home );
		walkTo( home.buildInfo.degree + 15 );
		Game.tap( Game.screenPoint( home.gameObject ) );
		Assert.True( home.effect.activeSelf );
	}

	// After the intro the air balloon drifts at its speed, also when it went round once on the title.
	[Fact]
	public void TheAirBalloonDriftsAtItsSpeedAfterTheIntro()
	{
		Game.boot();
		start( 60f );
		Transform balloon = GameObject.Find( "Airballoon" ).transform;
		float x = balloon.localPosition.x;
		Game.run( 1f );
		// With a precision of 0, a second of drift must match the speed to within 0.5.
		Assert.Equal( Scene2_InGameManager.airballoonSpeed, balloon.localPosition.x - x, 0 );
	}

	// The sky's skies (Background): the alpha of each.
	static float[] skies()
	{
		Background background = GameObject.Find( "Background" ).GetComponent<Background>();
		return background.list.Select( g => g.transform.GetChild( 0 ).GetComponent<SpriteRenderer>().color.a ).ToArray();
	}

	// Steps the day as a store visit does (Scene2_InGameManager.nextDayState) and lets the sky change.
	static void next()
	{
		Scene2_InGameManager.nextDayState();
		Game.run( Scene2_InGameManager.dayChangeDuration + 0.1f );
	}

	[Fact]
	public void EachDayStateCrossFadesTheSkyMovesSunAndMoonAndNightBringsStarsAndFireworks()
	{
		play();
		Enviroment sky = GameObject.Find( "Enviroment" ).GetComponent<Enviroment>();
		Transform fireworks = sky.transform.Find( "fireworks_cont" );
		Assert.Equal( 0, Scene2_InGameManager.dayState );
		Assert.False( fireworks.gameObject.activeSelf );

		for ( int state = 1; state < 4; state++ )
		{
			next();
			// There are eight skies, and only the one for the current state is at full alpha.
			Assert.Equal( Enumerable.Range( 0, 8 ).Select( i => i == state ? 1f : 0f ), skies() );
			Assert.True( Mathf.Abs( sky.sun.transform.localPosition.x ) < Mathf.Abs( sky.moon.transform.localPosition.x ) );
			Assert.False( sky.starContainer.activeSelf );
			Assert.Equal( 0, fireworks.childCount );
		}

		// Nightfall: the night sky, the moon up and the sun down, the stars fade in, fireworks go up.
		Vector3 moon = sky.moon.transform.localPosition;
		// The day is stepped without running, so the fireworks are checked at the moment of the
		// change, before the sky fades.
		Scene2_InGameManager.nextDayState();
		Assert.True( fireworks.gameObject.activeSelf );
		Assert.NotEqual( 0, fireworks.GetComponentsInChildren<Firework>().Length );
		// The extra 0.1 s lets the cross-fade finish before the alphas are compared.
		Game.run( Scene2_InGameManager.dayChangeDuration + 0.1f );
		Assert.Equal( new[] { 0, 0, 0, 0, 1f, 0, 0, 0 }, skies() );
		Assert.True( Mathf.Abs( sky.moon.transform.localPosition.x ) < Mathf.Abs( sky.sun.transform.localPosition.x ) );
		Assert.NotEqual( moon, sky.moon.transform.localPosition );
		Assert.True( sky.starContainer.activeSelf );
		Assert.All( sky.starContainer.GetComponentsInChildren<SpriteRenderer>(), s => Assert.Equal( 1, s.color.a, 2 ) );

		// The clouds made since the title drift the way the wind blows, 20 a second.
		Cloud cloud = sky.GetComponentInChildren<Cloud>();
		float x = cloud.transform.localPosition.x;
		Game.run( 1f );
		// The cloud moves 20 in a second, and the sign follows the wind's direction.
		Assert.Equal( Enviroment.cloudIsRightMove ? 20 : -20, cloud.transform.localPosition.x - x, 0 );
	}

	[Fact]
	public void TheDayWrapsFromSevenToZeroTheNightSkyFadesOutAndTheStarsGo()
	{
		play();
		Enviroment sky = GameObject.Find( "Enviroment" ).GetComponent<Enviroment>();
		// Seven steps from 0 reach the last state, and the next step wraps to 0.
		for ( int state = 1; state <= 7; state++ )
			next();
		Assert.Equal( new[] { 0, 0, 0, 0, 0, 0, 0, 1f }, skies() );

		next();
		Assert.Equal( 0, Scene2_InGameManager.dayState );
		Assert.Equal( new[] { 1f, 0, 0, 0, 0, 0, 0, 0 }, skies() );
		Assert.False( sky.starContainer.activeSelf );
		Assert.True( Mathf.Abs( sky.sun.transform.localPosition.x ) < Mathf.Abs( sky.moon.transform.localPosition.x ) );
	}

	[Fact]
	public void ShownShopsPlayTheirIdleAnimations()
	{
		play();

		// Each shop as it comes into view: its clerk, its idle tween or cross-fade on its parts.
		Building flowers = shop( "Flowershop" );
		walkTo( flowers.buildInfo.degree );
		Assert.Equal( "Flowershop_Clerk_Idle", flowers.GetComponentInChildren<NPC>().boneAni.clip );
		Transform sign = flowers.transform.Find( "Body/Flower_container/flower_sign2" );
		// DeltaAngle(0, a) reads 350 as -10, so a sway around 0 is not taken as a span of 350.
		Assert.InRange( range( () => Mathf.DeltaAngle( 0, sign.localEulerAngles.z ), 4.1f ), 10, 34 );

		Transform cart = shop( "Ballooncart" ).transform.Find( "Body/ballooncart_body" );
		walkTo( shop( "Ballooncart" ).buildInfo.degree );
		Assert.InRange( range( () => cart.localPosition.y, 6f ), 5, 12 );

		Building puppy = shop( "Puppy" );
		walkTo( puppy.buildInfo.degree );
		SpriteRenderer light = puppy.transform.Find( "Body/puppy_light_on_cont/puppy_light1" ).GetComponent<SpriteRenderer>();
		// A span of exactly 1 means the light goes fully from off to on.
		Assert.Equal( 1, range( () => light.color.a, 6f ) );

		Building home = shop( "Home" );
		walkTo( home.buildInfo.degree );
		Transform windmill = home.transform.Find( "home_windmill" ), scope = home.transform.Find( "home_scope" );
		// localEulerAngles keeps to 0..360, so a full turn of the windmill spans close to 360.
		Assert.True( range( () => windmill.localEulerAngles.z, 2f ) > 300 );
		Assert.InRange( range( () => Mathf.DeltaAngle( 0, scope.localEulerAngles.z ), 4f ), 15, 21 );

		// The bridge under the ring: the water sways, bubbles rise.
		Bridge bridge = world.GetComponentInChildren<Bridge>();
		Assert.True( range( () => bridge.water.transform.localEulerAngles.z, 4f ) > 5 );
		Assert.True( range( () => bridge.bubbleList[ 2 ].transform.localPosition.y, 4.6f ) > 50 );
	}

	[Fact]
	public void AShopShownAgainIsAsBeforeTheLockStaysAndTheWheelKeepsSixCars()
	{
		play();

		// A shop not bought, out of view since the start: shown, it still shows its lock.
		Building locked = ring().First( b => !b.enableStore && b.lockImage != null && fromView( b.buildInfo.degree ) > 90 );
		walkTo( locked.buildInfo.degree );
		Assert.True( locked.lockImage.activeSelf );

		// The wheel shown, hidden, shown again: six cars go round.
		Building ferris = shop( "Ferriswheel" );
		walkTo( ferris.buildInfo.degree );
		// Eighty degrees off is past 75, so the wheel is hidden.
		walkTo( ferris.buildInfo.degree + 80 );
		Assert.False( ferris.gameObject.activeSelf );
		walkTo( ferris.buildInfo.degree );
		Game.run( 1f );
		List<Transform> cars = ferris.transform.Find( "Body/ferris_car_cont" ).Cast<Transform>().ToList();
		Assert.Equal( 6, cars.Count );
		List<Vector3> at = cars.Select( c => c.localPosition ).ToList();
		Game.run( 1f );
		// Each car moves 30 to 60 in a second, so all six go round.
		Assert.All( cars, c => Assert.InRange( Vector3.Distance( at[ cars.IndexOf( c ) ], c.localPosition ), 30, 60 ) );
	}
}
