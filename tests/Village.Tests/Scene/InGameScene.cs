using System;
using System.Collections.Generic;
using UnityEngine;
using static Game;

// The in-game scene "Scene2_InGame" as its objects are looked up by the code: built under one
// inactive root "Container" (Game.boot activates it). Art is blank.
//
// Container (Scene2_InGameManager, useInfo, infoItemList)
//   Root Game (x0.01)  [Camera] Game (Camera, Vignetting) | Anchor Game (top left, z in front)
//     Container Game   Sky: Background (8 day skies), Enviroment (sun, moon, stars, air balloon,
//                      fireworks_cont) | World Container (ring centre): World Background, World
//                      (parts, buildings) | Vehicle (Balloon, Pet Container) | Chains Holder | UFO
//   Root UI (far right, NGUI scale)  [Camera] UI  Anchor UI (ContainerUI): Cover, Game UI, Main UI,
//                                    Capture (the photo)
//   SNSProxy | SoundManager (one AudioSource per clip)
public static class InGameScene
{
	// The clips the code plays by name (SoundManager keys them by clip name); Game.sound adds more.
	public static readonly string[] sounds = { "village_title_bgm", "village_in_game_bgm", "ufo", "pillow3", "horn", "button_05", "balloon_pop", "camera1" };

	// The shops and rides of World.buildList in ring order (index 13 on repeats after the last):
	// name, script, store, idle state, clerk; then the art the scripts and the tween data look up
	// ("#n": 1 to n).
	static readonly object[][] _shops =
	{
		new object[] { "Balloonbase", typeof( Balloonbase ), StoreType.Balloonbase, "balloon_idle", false, "Body/balloon_container/balloon", "Body/balloon_rope_cont/balloon_base_rope1_3/balloon_base_rope1_2/balloon_base_rope1_1", "Body/balloon_rope_cont/balloon_base_rope2", "Body/balloon_rope_cont/balloon_base_rope3_3/balloon_base_rope3_2/balloon_base_rope3_1" },
		new object[] { "Fruitscart", typeof( Building ), StoreType.Fruitscart, "fruits_idle", true, "Body/fruits_apple1", "Body/fruits_banana1", "Body/fruits_lemon1", "Body/fruits_orange1", "Body/fruits_pineapple1", "Body/fruits_cherry" },
		new object[] { "Flowershop", typeof( Flower ), StoreType.Flowershop, "flower_idle", true, "Body/Flower_container/flower_sign#3", "Body/Flower_container/flower_flower1" },
		new object[] { "Ballooncart", typeof( Ballooncart ), StoreType.Ballooncart, "ballooncart_idle", true, "Body/ballooncart_body/ballooncart_cont/ballooncart_balloon#16" },
		new object[] { "Clothshop", typeof( Building ), StoreType.Clothshop, "clothshop_idle", true, "Body/clothshop_sign_side", "Body/clothshop_sign_top" },
		new object[] { "Hatshop", typeof( Building ), StoreType.Hatshop, "hat_idle", true, "Body/hat_sign" },
		new object[] { "Ferriswheel", typeof( Ferris ), StoreType.Ferriswheel, string.Empty, false, "Body/ferris_wheel", "Body/ferris_center1", "Body/ferris_center2", "Body/ferris_car_cont/ferris_car/ferris_car_cont/ferris_car_color", "Body/ferris_car_cont/ferris_car/ferris_car_cont/ferris_car_frame", "Body/ferris_car_cont/ferris_car/ferris_car_cont/ferris_car_color_base" },
		new object[] { "Bakery", typeof( Building ), StoreType.Bakery, "bakery_idle", true, "Body/bakery_bread#3" },
		new object[] { "Puppy", typeof( Puppy ), StoreType.Puppy, "puppy_idle", true, "Body/puppy_light_on_cont/puppy_light#21" },
		new object[] { "Car", typeof( Car ), StoreType.Car, "car_idle", false, "car_cont/car_body" },
		new object[] { "Horse", typeof( Horse ), StoreType.Horse, string.Empty, false, "Body/Horse Container/horse", "smile", "hurt" },
		new object[] { "Theater", typeof( Theater ), StoreType.Theater, string.Empty, false, "Body/light/theater_sky_light#2", "Body/theater_poster_photo#2" },
		new object[] { "Home", typeof( Home ), StoreType.Apartment, "home_idle", false, "home_container/home_sign_container/myhouse_sign_bear", "home_container/home_sign_container/myhouse_sign_dog", "home_container/home_sign_container/myhouse_sign_fox", "home_container/home_sign_container/myhouse_sign_rabbit", "home_windmill", "home_scope" },
		new object[] { "Donut", typeof( Building ), StoreType.Donut, "donut_idle", true, "Body/donuts_sign" },
		new object[] { "Shoes", typeof( Building ), StoreType.Shoes, "shoes_idle", true, "Body/shoes_sign" },
	};

	// Builds the scene, inactive.
	public static GameObject build()
	{
		GameObject root = new GameObject( "Container" );
		// Inactive before any component is added, so no Awake runs until Game.boot activates the
		// root, and every field set below is in place by then.
		root.SetActive( false );
		Scene2_InGameManager manager = add<Scene2_InGameManager>( root );
		manager.useInfo = true;
		manager.infoItemList = Prefabs.infoItems();

		GameObject rootGame = node( root, "Root Game" );
		// 100 scene units make one world unit: the World Container's -2620 is -26.2 in world
		// space.
		rootGame.transform.localScale = new Vector3( 0.01f, 0.01f, 0.01f );
		Camera camera = node( rootGame, "[Camera] Game", typeof( Camera ), typeof( Vignetting ) ).GetComponent<Camera>();
		camera.orthographicSize = SceneBase.cameraDefaultSize;
		GameObject game = node( rootGame, "Anchor Game/Container Game" );
		// (-683, 384) is the top left of a 1366 x 768 area centred on Root Game. The Sky's (683,
		// -384) brings its content back to the centre: -683 + 683 = 0 and 384 - 384 = 0.
		game.transform.parent.localPosition = new Vector3( -683, 384, 1000 );
		sky( node( game, "Sky" ) );
		world( node( game, "World Container" ) );

		Vehicle vehicle = add<Vehicle>( node( game, "Vehicle" ) );
		// 683 to the right of the anchor puts the Vehicle on the horizontal centre.
		vehicle.transform.localPosition = new Vector3( 683, -255 );
		vehicle.balloon = node( vehicle.gameObject, "Balloon", typeof( Balloon ) );
		box( vehicle.balloon, 300, 300, 450 );
		sprite( vehicle.balloon, "balloon_vehicle" );
		node( vehicle.gameObject, "Pet Container/Strap Hand" );
		node( vehicle.gameObject, "Pet Container/Strap Pet" );
		node( game, "Chains Holder", typeof( LineRenderer ), typeof( UseLineRenderer ) ).GetComponent<UseLineRenderer>().enabled = false;
		UFO ufo = add<UFO>( node( game, "UFO" ) );
		ufo.light = sprite( ufo.gameObject, "ufo_light" );
		sprite( ufo.gameObject, "ufo_ground_light2" );

		ui( node( root, "Root UI" ) );
		node( root, "SNSProxy", typeof( SNSProxy ) );
		GameObject sound = node( root, "SoundManager" );
		foreach ( string clip in sounds )
			audio( sound, clip );
		// The sources exist before the SoundManager component is added. Its Awake waits for the
		// root's activation either way.
		add<SoundManager>( sound );
		return root;
	}

	public static void audio( GameObject soundManager, string clip )
	{
		AudioSource source = node( soundManager, clip, typeof( AudioSource ) ).GetComponent<AudioSource>();
		// The clip is named after its node, and that name is the key SoundManager finds it by.
		source.clip = new AudioClip() { name = clip };
		// Nothing sounds when the root is activated.
		source.playOnAwake = false;
	}

	// The sky at the screen's centre: the day skies cross-fade (Background), sun, moon, stars,
	// clouds, the air balloon and the fireworks move (Enviroment).
	static void sky( GameObject sky )
	{
		sky.transform.localPosition = new Vector3( 683, -384 );
		Background background = add<Background>( node( sky, "Background" ) );
		for ( int i = 0; i < 8; i++ )
			background.list.Add( node( node( sky, "Background/sky_" + i ), "sprite", typeof( SpriteRenderer ), typeof( ControlSprite ) ).transform.parent.gameObject );

		GameObject env = node( sky, "Enviroment" );
		Enviroment enviroment = add<Enviroment>( env );
		enviroment.sun = sprite( env, "sun" );
		enviroment.moon = sprite( env, "moon" );
		enviroment.starContainer = node( env, "stars", typeof( Star ) );
		for ( int i = 1; i <= 3; i++ )
			sprite( enviroment.starContainer, "star" + i );
		enviroment.cloudList.Add( asset( "cloud", () => node( null, "cloud", typeof( Cloud ), typeof( SpriteRenderer ) ) ) );

		Airballoon airballoon = add<Airballoon>( node( env, "Airballoon" ) );
		box( airballoon.gameObject, 200, 250, 0 );
		airballoon.transform.localPosition = new Vector3( 600, 250 );
		sprite( airballoon.gameObject, "airballoon_all/airballoon_rotate" );
		airballoon.windEffect = node( airballoon.gameObject, "wind", typeof( ParticleSystem ), typeof( EffectBase ) );
		airballoon.windEffect.GetComponent<EffectBase>().autoReturn = false;
		airballoon.windEffect.SetActive( false );

		FireworksContainer fireworks = add<FireworksContainer>( node( env, "fireworks_cont" ) );
		fireworks.list.Add( asset( "firework", () => node( null, "firework", typeof( Firework ), typeof( SpriteRenderer ) ) ) );
	}

	// The ring (World, buildings 2000 from its centre) and the mountains behind it (WorldBackground).
	// The centre stands so that the ring's top (Vehicle's place on it) is the Vehicle's default place.
	static void world( GameObject container )
	{
		// After the anchor, the ring's centre sits at (0, -2236) from Root Game's origin, since
		// 384 - 2620 = -2236.
		container.transform.localPosition = new Vector3( 683, -2620 );
		WorldBackground background = add<WorldBackground>( node( container, "World Background" ) );
		for ( int i = 1; i <= 2; i++ )
		{
			string name = "Mountain" + i;
			// name is declared inside the loop body, so each builder keeps its own "Mountain1" or
			// "Mountain2".
			background.backgroundList.Add( asset( name, () =>
			{
				GameObject m = node( null, name, typeof( Mountain ) );
				m.GetComponent<Mountain>().fixedWidth = 900;
				node( m, "mountain", typeof( SpriteRenderer ), typeof( ControlSprite ) );
				return m;
			} ) );
		}

		World world = add<World>( node( container, "World" ) );
		for ( int i = 0; i < 8; i++ )
			world.partList.Add( i == 3 ? bridge( node( world.gameObject, "Part_Bridge" ) ) : sprite( world.gameObject, "Part_" + i ) );
		foreach ( object[] shop in _shops )
			world.buildList.Add( asset( (string)shop[ 0 ], () => building( shop ) ) );
		// A row in the layout of _shops: no idle state, no clerk, one piece of art.
		world.buildDummyList.Add( asset( "Wood", () => building( new object[] { "Wood", typeof( Wood ), StoreType.Wood, string.Empty, false, "Body/Wood" } ) ) );
		world.buildDummyList.Add( asset( "Lamp", () =>
		{
			// Built without building(), so the Lamp has no collider, door, effect or lock.
			GameObject lamp = node( null, "Lamp", typeof( Building ) );
			lamp.GetComponent<Building>().fixedWidth = 120;
			sprite( lamp, "Body/lamp" );
			return lamp;
		} ) );
	}

	// The bridge part of the ground: water, rising bubbles, drops and fish.
	static GameObject bridge( GameObject part )
	{
		Bridge bridge = add<Bridge>( part );
		bridge.water = sprite( part, "water" );
		for ( int i = 1; i <= 3; i++ )
			bridge.bubbleList.Add( sprite( part, "bubble" + i ) );
		foreach ( string name in new[] { "drop_0", "drop_1", "fish_0", "fish_1", "fish_2" } )
			sprite( part, "surface_1/" + name );
		return part;
	}

	// A building of the ring from its row of _shops: its script with the store's data, a collider
	// as wide as the building, a door, the lock of every shop but Home, the tap effect.
	public static GameObject building( object[] shop )
	{
		GameObject go = node( null, (string)shop[ 0 ] );
		// The row's script must derive from Building, or the cast throws.
		Building b = (Building)add( go, (Type)shop[ 1 ] );
		b.storeType = (StoreType)shop[ 2 ];
		b.aniIdle = (string)shop[ 3 ];
		b.delayTween = 4;
		// Only rows whose clerk column is true get a charactorPos.
		if ( (bool)shop[ 4 ] )
			b.charactorPos = new Vector3( 80, 120, -5 );
		for ( int i = 5; i < shop.Length; i++ )
		{
			string path = (string)shop[ i ];
			int hash = path.IndexOf( '#' );
			if ( hash < 0 )
				sprite( go, path );
			else
				for ( int n = 1; n <= int.Parse( path.Substring( hash + 1 ) ); n++ )
					sprite( go, path.Substring( 0, hash ) + n );
		}
		// Ferris is 700 wide, Wood 200 and the rest 500. All are 500 high with the centre 250 up,
		// so the box's bottom edge (250 - 500/2 = 0) lies on the building's place.
		box( go, b is Ferris ? 700 : b is Wood ? 200 : 500, 500, 250 );
		b.door = sprite( go, "door" );
		b.effect = node( go, "effect", typeof( ParticleSystem ) );
		b.effect.SetActive( false );
		// Home and Wood get no lock.
		if ( !(b is Home || b is Wood) )
			b.lockImage = sprite( go, "lock" );

		// This is null for rows whose art does not start with "Body/" (Car, Home); only the Ferris
		// branch reads it.
		Transform body = go.transform.Find( "Body" );
		if ( b is Ferris )
		{
			Ferris ferris = (Ferris)b;
			ferris.body = body.Find( "ferris_wheel" ).gameObject;
			ferris.center1 = body.Find( "ferris_center1" ).gameObject;
			ferris.center2 = body.Find( "ferris_center2" ).gameObject;
			ferris.car = body.Find( "ferris_car_cont/ferris_car" ).gameObject;
			ferris.car.transform.localPosition = new Vector3( 0, 250 );
		}
		else if ( b is Horse )
		{
			((Horse)b).smile = go.transform.Find( "smile" ).gameObject;
			((Horse)b).hurt = go.transform.Find( "hurt" ).gameObject;
		}
		else if ( b is Home )
		{
			((Home)b).windmill = go.transform.Find( "home_windmill" ).gameObject;
			((Home)b).scope = go.transform.Find( "home_scope" ).gameObject;
		}
		else if ( b is Puppy )
		{
			// Only the Puppy gets a delayCross.
			b.delayCross = 0.2f;
		}
		return go;
	}

	// What a tap hits: a box w x h, its centre cy above the object's place.
	public static void box( GameObject go, float w, float h, float cy )
	{
		BoxCollider box = add<BoxCollider>( go );
		// The box is one unit deep, and its centre stays on the object's x.
		box.size = new Vector3( w, h, 1 );
		box.center = new Vector3( 0, cy );
	}

	public static GameObject home()
	{
		// A Home of its own, apart from the ring's "Scene/Home" asset. Array.Find gives null if no
		// row is named Home, and building() then throws.
		return building( Array.Find( _shops, s => (string)s[ 0 ] == "Home" ) );
	}

	// NGUI's root far off the game's ring, so that the UI camera's rays meet only the UI.
	static void ui( GameObject root )
	{
		// The UI sits 1000 world units to the right. The ring's 2000 scene units at Root Game's
		// 0.01 reach only about 20 world units from its centre.
		root.transform.localPosition = new Vector3( 1000, 0 );
		// With orthographicSize 1, the UI camera sees 2 world units high, which this scale turns
		// into 768 UI units: 768 x 2/768 = 2.
		root.transform.localScale = Vector3.one * (2f / 768);
		Camera camera = node( root, "[Camera] UI", typeof( Camera ) ).GetComponent<Camera>();
		camera.orthographicSize = 1;
		// Cameras draw in order of depth, so the UI draws over the game while the game camera's
		// depth stays lower.
		camera.depth = 1;
		GameObject anchor = node( camera.gameObject, "Anchor UI" );
		// The top left of the 768-high UI space, the same corner the game's anchor marks.
		anchor.transform.localPosition = new Vector3( -683, 384 );
		ContainerUI container = add<ContainerUI>( anchor );
		container.cover = node( anchor, "Cover", typeof( UISprite ) );

		GameObject gameUI = node( anchor, "Game UI" );
		GameUI game = add<GameUI>( gameUI );
		game.shareButton = node( gameUI, "2_Center/Share", typeof( UISprite ), typeof( UIButton ), typeof( TopButton ) ).GetComponent<TopButton>();
		game.shareButton.layout = UILayout.TopRight;
		game.enterButton = node( gameUI, "2_Center/Enter", typeof( UISprite ), typeof( UIButton ) ).GetComponent<UIButton>();
		GameObject home = node( gameUI, "2_Center/Home" );
		node( home, "Home_deactive", typeof( UISprite ), typeof( UIButton ) );
		node( home, "Home_active", typeof( UISprite ), typeof( UIButton ) );
		// HomeButton goes on after its active and inactive children exist.
		container.home = add<HomeButton>( home );

		GameObject mainUI = node( anchor, "Main UI" );
		MainUI main = add<MainUI>( mainUI );
		node( mainUI, "2_Center/Title_container/title", typeof( UISprite ) );
		main.startButton = node( mainUI, "2_Center/Start_container/Start_button", typeof( UISprite ), typeof( UIButton ) ).GetComponent<UIButton>();
		main.infoButton = node( mainUI, "2_Center/For Parents", typeof( UISprite ), typeof( UIButton ) ).GetComponent<UIButton>();
		main.moreAppButton = node( mainUI, "2_Center/MoreApp", typeof( UISprite ), typeof( UIButton ) ).GetComponent<UIButton>();

		// The photo (CaptureHandler): frame, white flash, watermark, and its Facebook, Twitter and
		// Close buttons; the share button opens it.
		GameObject photo = node( anchor, "Capture" );
		CaptureHandler capture = add<CaptureHandler>( photo );
		node( photo, "photo_cont/photo_frame_cont", typeof( UISprite ) );
		capture.whiteCover = node( photo, "white", typeof( UISprite ) );
		capture.wartermark = node( photo, "watermark", typeof( UISprite ) );
		capture.wartermark.SetActive( false );
		Prefabs.click( node( photo, "photo_cont/Facebook", typeof( UISprite ), typeof( UIButton ) ), capture.shareFacebook );
		Prefabs.click( node( photo, "photo_cont/Twitter", typeof( UISprite ), typeof( UIButton ) ), capture.shareTwitter );
		Prefabs.click( node( photo, "photo_cont/Close", typeof( UISprite ), typeof( UIButton ) ), capture.hide );
		Prefabs.click( game.shareButton.gameObject, capture.show );
	}
}
