using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// The start as example/Program.cs plays it, with or without the in-game scene, and the few moves a
// test makes on the running game: frames, taps, NGUI button presses.
public static class Game
{
	// The objects of the in-game scene (InGameScene.build), after boot with the scene.
	public static GameObject container;

	/// <summary>
	/// The cast throws if SceneBase.self holds another scene type, so use this only after boot with
	/// the scene.
	/// </summary>
	public static Scene2_InGameManager scene { get { return (Scene2_InGameManager)SceneBase.self; } }

	// Hands in the prefabs (Prefabs.hand), creates the Application and Splash objects through
	// example/Program.cs and runs frames until the boot fires SCENE_LOAD_INIT. With scene, the
	// in-game scene's objects exist first (their Awake runs once Application exists, before
	// AppManager.Start, as Unity loads a scene), so SCENE_LOAD_INIT reaches
	// Scene2_InGameManager.started(); without, the boot ends there as the example's does.
	public static void boot( bool scene = true )
	{
		Application.loadedLevelName = "Scene2_InGame";
		Prefabs.hand();
		// Built inactive before Program.createFirstScene, so no Awake of the scene runs before
		// Application exists.
		container = scene ? InGameScene.build() : null;

		Program.createFirstScene();

		// Activation runs the scene's Awake here, after Application exists and before any frame
		// reaches AppManager.Start.
		if ( container != null )
			container.SetActive( true );

		bool loaded = false;
		// Added before the first frame, so the event cannot fire unheard.
		TEvent<BellezaEvent>.add( BellezaEvent.SCENE_LOAD_INIT, () => loaded = true );
		// At most 240 frames; the loop ends on the first frame after which the event fired.
		for ( int i = 0; i < 240 && !loaded; i++ )
			Engine.frame();
		if ( !loaded )
			throw new InvalidOperationException( "the boot did not reach SCENE_LOAD_INIT" );
	}

	// Runs frames for the given seconds of game time.
	public static void run( float seconds )
	{
		Engine.run( seconds );
	}

	// A tap at a screen point: the finger goes down for one frame and up the next.
	public static void tap( float x, float y )
	{
		// Each phase gets a frame of its own, so code that reads touches once a frame sees both
		// the down and the up.
		Engine.touch( 0, x, y, TouchPhase.Began );
		Engine.frame();
		Engine.touch( 0, x, y, TouchPhase.Ended );
		Engine.frame();
	}

	public static void tap( Vector3 screenPoint )
	{
		tap( screenPoint.x, screenPoint.y );
	}

	// Where an object stands on the screen through the game camera: its collider's centre, if it has one.
	public static Vector3 screenPoint( GameObject go )
	{
		BoxCollider box = go.GetComponent<BoxCollider>();
		// Without a collider this is the object's own place. The centre is local, so parent scales
		// apply: the Balloon's centre 450 up lies 4.5 world units up under Root Game's 0.01.
		return scene.cameraGame.WorldToScreenPoint( go.transform.TransformPoint( box != null ? box.center : Vector3.zero ) );
	}

	// Adds a clip to the SoundManager (as an fx_ user trigger of the animation data names one).
	public static void sound( string clip )
	{
		InGameScene.audio( SoundManager.of.gameObject, clip );
		SoundManager.of.Initialize();
	}

	// Presses an NGUI button as NGUI's camera does: the OnClick message.
	public static void press( GameObject button )
	{
		// With the default options, Unity reports an error when no component on the object has
		// OnClick.
		button.SendMessage( "OnClick" );
	}

	// Presses the button found by name or path (GameObject.Find).
	public static void press( string path )
	{
		// GameObject.Find sees only active objects, so the button's screen must be showing.
		GameObject button = GameObject.Find( path );
		if ( button == null )
			throw new InvalidOperationException( "no button " + path );
		press( button );
	}

	// The title, then the Info screen through its For Parents button.
	public static void openInfo()
	{
		run( 1f );
		press( "For Parents" );
		run( 1f );
	}

	// Answers the parental gate on screen with the right key or a wrong one.
	public static void gate( bool right )
	{
		KidChecker checker = (KidChecker)UnityEngine.Object.FindObjectOfType( typeof( KidChecker ) );
		string[] question = checker.transform.Find( "QuestionLabel" ).GetComponent<UILabel>().text.Split( ' ' );
		// The question's words are split on spaces. The first and third are numbers, and the
		// answer is their difference: "9 - 4" gives "5".
		string result = ( int.Parse( question[ 0 ] ) - int.Parse( question[ 2 ] ) ).ToString();
		foreach ( KeyButton key in checker.GetComponentsInChildren<KeyButton>() )
		{
			// If no key's label fits, nothing is pressed.
			if ( ( key.GetComponentInChildren<UILabel>().text == result ) == right )
			{
				press( key.gameObject );
				break;
			}
		}
		run( 2f );
	}

	// The child at path under parent ('/' between names), made where missing, with components added
	// to it. A new object named after a target of the scene's tween data gets its TweenController,
	// as every target in the scene and the prefabs carries one.
	public static GameObject node( GameObject parent, string path, params Type[] components )
	{
		GameObject go = parent;
		foreach ( string name in path.Split( '/' ) )
		{
			// Each name is looked up among direct children only. With a null parent nothing is
			// looked up, so the first name always makes a new root object.
			Transform found = go != null ? go.transform.Find( name ) : null;
			if ( found != null )
			{
				go = found.gameObject;
				continue;
			}
			GameObject made = new GameObject( name );
			if ( go != null )
				made.transform.SetParent( go.transform, false );
			// Only objects made here get a TweenController; found ones keep what they have.
			if ( AniReader.of.getTweenTarget( name ) != null )
				add( made, typeof( TweenController ) );
			go = made;
		}
		// Found objects get the components too, so a second call with the same type adds it again.
		foreach ( Type type in components )
			add( go, type );
		return go;
	}

	// A leaf of art: the child at path with a SpriteRenderer (art is blank here).
	public static GameObject sprite( GameObject parent, string path )
	{
		return node( parent, path, typeof( SpriteRenderer ) );
	}

	public static T add<T>( GameObject go ) where T : Component
	{
		return (T)add( go, typeof( T ) );
	}

	// Adds a component as a scene or prefab file holds it: its serialized strings, lists and arrays
	// are empty, not null. (Build under an inactive root or in a prefab: set fields before Awake.)
	public static Component add( GameObject go, Type type )
	{
		Component c = go.AddComponent( type );
		// The walk stops at MonoBehaviour. For a type not derived from it, the walk runs up to
		// object.
		for ( Type t = type; t != null && t != typeof( MonoBehaviour ); t = t.BaseType )
		{
			// DeclaredOnly visits each public field once, at the type that declares it. Non-public
			// fields are left as they are.
			foreach ( FieldInfo f in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly ) )
			{
				// Values already set by an initializer are kept.
				if ( f.GetValue( c ) != null )
					continue;
				if ( f.FieldType == typeof( string ) )
					f.SetValue( c, string.Empty );
				else if ( f.FieldType.IsArray )
					f.SetValue( c, Array.CreateInstance( f.FieldType.GetElementType(), 0 ) );
				else if ( f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof( List<> ) )
					f.SetValue( c, Activator.CreateInstance( f.FieldType ) );
			}
		}
		return c;
	}

	// A prefab the scene refers to (a building, a cloud, an Info item): built once outside the scene.
	public static GameObject asset( string name, Func<GameObject> build )
	{
		Resources.hand( "Scene/" + name, build );
		return (GameObject)Resources.Load( "Scene/" + name );
	}
}
