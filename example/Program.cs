// The start. Unity would load the first scene and run its objects; here this program does that
// part and no more: it creates the Application object with AppManager (landscape, cut left and
// right, as the app description says) and its Splash object with SplashManager, sets the loaded
// level, and runs frames until Application.Quit. Typed lines are the player's input:
//   tap X Y | hold X Y SECONDS | back | wait SECONDS | quit
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Engine.reset( Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ), "BellezaVillage" ) );
		createFirstScene();

		// Runs a first second of frames, so the splash can begin before any input is read.
		Engine.run( 1f );
		string line;
		// Reading stops on Application.Quit or at the end of input.
		while ( !Engine.quitting && (line = Console.ReadLine()) != null )
		{
			string[] w = line.Trim().Split( ' ', StringSplitOptions.RemoveEmptyEntries );
			if ( w.Length == 0 )
				continue;
			switch ( w[ 0 ] )
			{
				// A command without enough numbers falls through to the usage line.
				case "tap" when numbers( w, 2 ):
					// Began and Ended each get their own frame, so scripts see both phases of the
					// tap.
					Engine.touch( 0, number( w[ 1 ] ), number( w[ 2 ] ), TouchPhase.Began );
					Engine.frame();
					Engine.touch( 0, number( w[ 1 ] ), number( w[ 2 ] ), TouchPhase.Ended );
					Engine.frame();
					break;
				case "hold" when numbers( w, 3 ):
					Engine.touch( 0, number( w[ 1 ] ), number( w[ 2 ] ), TouchPhase.Began );
					// The touch stays down for SECONDS of frames before it ends.
					Engine.run( number( w[ 3 ] ) );
					Engine.touch( 0, number( w[ 1 ] ), number( w[ 2 ] ), TouchPhase.Ended );
					Engine.frame();
					break;
				case "back":
					Engine.key( KeyCode.Escape );
					Engine.frame();
					break;
				case "wait" when numbers( w, 1 ):
					Engine.run( number( w[ 1 ] ) );
					break;
				case "quit":
					Application.Quit();
					break;
				default:
					Console.WriteLine( "commands: tap X Y | hold X Y SECONDS | back | wait SECONDS | quit" );
					break;
			}
		}
	}

	// What Unity loads at launch: the Application object with AppManager (landscape, cut left and
	// right, as the app description says) and its Splash object with SplashManager.
	public static void createFirstScene()
	{
		Application.loadedLevelName = "Scene2_InGame";

		GameObject splash = new GameObject( "Splash" );
		GameObject splashCamera = new GameObject( "[Camera] Splash UI" );
		splashCamera.AddComponent<Camera>();
		splashCamera.transform.parent = splash.transform;
		new GameObject( "Splash Anchor UI" ).transform.parent = splashCamera.transform;
		splash.AddComponent<SplashManager>();

		GameObject app = new GameObject( "Application" );
		// The object is inactive while the fields are set, because AddComponent on an active
		// object wakes the component at once, before horizontal, sliceBoth and splash are set.
		app.SetActive( false );
		AppManager manager = app.AddComponent<AppManager>();
		manager.horizontal = true;
		manager.sliceBoth = true;
		manager.splash = splash;
		app.SetActive( true );
	}

	static float number( string s )
	{
		// This is called only after numbers accepted the word, with the styles float.Parse uses by
		// default, so it does not throw here.
		return float.Parse( s, CultureInfo.InvariantCulture );
	}

	// Whether the command word is followed by count numbers (else the usage is printed).
	static bool numbers( string[] w, int count )
	{
		float n;
		// A missing word or a non-number word gives false.
		for ( int i = 1; i <= count; i++ )
			if ( i >= w.Length || !float.TryParse( w[ i ], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out n ) )
				return false;
		return true;
	}
}
