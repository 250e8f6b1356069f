// Stand-in for UnityEngine's services: Time, Input, Screen, Application, Debug, PlayerPrefs and
// Resources. Unity is a host engine and is not rebuilt: time runs with Engine.frame(), input comes
// from Engine.touch/key, PlayerPrefs are kept in a file, text assets are read from the project's
// Resources folder, and art and prefabs that aren't there are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		/// <summary>
		/// Returns game time, which only frames advance; Unity's counts real seconds since start
		/// and keeps running between frames.
		/// </summary>
		public static float realtimeSinceStartup { get { return time; } }

		internal static void reset()
		{
			deltaTime = 0;
			time = 0;
		}

		internal static void advance()
		{
			// Each frame is a fixed step, 1/30 s unless targetFrameRate is set (60 gives about
			// 0.0167 s); Unity measures the real time the last frame took.
			deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
			time += deltaTime;
		}
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public enum KeyCode
	{
		Escape,
	}

	public static class Input
	{
		static List<Touch> _fed = new List<Touch>();
		static List<Touch> _touches = new List<Touch>();
		static Dictionary<int, Touch> _held = new Dictionary<int, Touch>();
		static List<KeyCode> _pressed = new List<KeyCode>();
		static List<KeyCode> _keys = new List<KeyCode>();

		public static int touchCount { get { return _touches.Count; } }
		public static Touch GetTouch( int index ) { return _touches[ index ]; }
		public static bool GetKey( KeyCode key ) { return _keys.Contains( key ); }

		internal static void reset()
		{
			_fed.Clear();
			_touches.Clear();
			_held.Clear();
			_pressed.Clear();
			_keys.Clear();
		}

		internal static void feed( int fingerId, Vector2 position, TouchPhase phase )
		{
			_fed.Add( new Touch() { fingerId = fingerId, position = position, phase = phase } );
		}

		internal static void press( KeyCode key )
		{
			_pressed.Add( key );
		}

		// A finger that is down and not moved again stays on the screen as Stationary.
		internal static void nextFrame()
		{
			_touches = new List<Touch>();
			foreach ( Touch t in _fed )
			{
				_touches.Add( t );
				if ( t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled )
					_held.Remove( t.fingerId );
				else
					_held[ t.fingerId ] = t;
			}
			foreach ( KeyValuePair<int, Touch> held in _held )
			{
				if ( !_touches.Exists( t => t.fingerId == held.Key ) )
					_touches.Add( new Touch() { fingerId = held.Key, position = held.Value.position, phase = TouchPhase.Stationary } );
			}
			_fed.Clear();
			_keys = _pressed;
			_pressed = new List<KeyCode>();
		}
	}

	public enum ScreenOrientation
	{
		AutoRotation,
	}

	public static class Screen
	{
		public static int width = 1366;
		public static int height = 768;
		public static ScreenOrientation orientation;
		public static bool autorotateToLandscapeLeft;
		public static bool autorotateToLandscapeRight;
		public static bool autorotateToPortrait;
		public static bool autorotateToPortraitUpsideDown;
	}

	public enum SystemLanguage
	{
		English,
		Japanese,
		Korean,
		Unknown,
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public static class Application
	{
		static AsyncOperation _loading;
		static string _level;

		public static int targetFrameRate = -1;
		public static bool isPlaying { get { return true; } }
		public static string loadedLevelName { get; set; }
		public static SystemLanguage systemLanguage { get; set; }
		public static string persistentDataPath { get; private set; }

		internal static void reset( string dataPath )
		{
			targetFrameRate = -1;
			loadedLevelName = string.Empty;
			systemLanguage = SystemLanguage.English;
			persistentDataPath = dataPath;
			_loading = null;
			PlayerPrefs.load();
		}

		public static void Quit()
		{
			Debug.Log( "[Application] Quit" );
			PlayerPrefs.Save();
			Engine.quitting = true;
		}

		public static void OpenURL( string url )
		{
			// Only logs; Unity opens the address in the device's browser.
			Debug.Log( "[Application] OpenURL " + url );
		}

		// The level has no content here: the old one is unloaded at the end of the frame.
		public static AsyncOperation LoadLevelAsync( string name )
		{
			_loading = new AsyncOperation();
			_level = name;
			return _loading;
		}

		internal static void endFrame()
		{
			if ( _loading == null )
				return;
			Engine.unloadLevel();
			loadedLevelName = _level;
			_loading.progress = 1f;
			_loading.isDone = true;
			_loading = null;
		}
	}

	public static class Debug
	{
		public static void Log( object message ) { Console.WriteLine( message ); }
		public static void LogWarning( object message ) { Console.WriteLine( "Warning: " + message ); }
		public static void LogError( object message ) { Console.WriteLine( "Error: " + message ); }
	}

	// Kept as JSON in persistentDataPath/PlayerPrefs.json, written on each change.
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> _values = new Dictionary<string, JsonElement>();

		static string file { get { return Path.Combine( Application.persistentDataPath ?? ".", "PlayerPrefs.json" ); } }

		internal static void load()
		{
			_values = File.Exists( file )
				? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>( File.ReadAllText( file ) )
				: new Dictionary<string, JsonElement>();
		}

		public static void Save()
		{
			Directory.CreateDirectory( Path.GetDirectoryName( Path.GetFullPath( file ) ) );
			File.WriteAllText( file, JsonSerializer.Serialize( _values ) );
		}

		static void set( string key, object value )
		{
			_values[ key ] = JsonSerializer.SerializeToElement( value );
			Save();
		}

		public static bool HasKey( string key ) { return _values.ContainsKey( key ); }
		public static void SetInt( string key, int value ) { set( key, value ); }
		public static void SetString( string key, string value ) { set( key, value ); }

		public static int GetInt( string key, int defaultValue = 0 )
		{
			JsonElement e;
			return _values.TryGetValue( key, out e ) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : defaultValue;
		}

		public static string GetString( string key, string defaultValue = "" )
		{
			JsonElement e;
			return _values.TryGetValue( key, out e ) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	// Text assets come from the Resources folder beside the program; prefabs come from what a test
	// hands in with Resources.hand, else they are a blank placeholder object; art is a blank placeholder.
	public static class Resources
	{
		static Dictionary<string, Func<GameObject>> _builders = new Dictionary<string, Func<GameObject>>();
		static Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();

		static string _folder = Path.Combine( AppContext.BaseDirectory, "Resources" );

		internal static void reset()
		{
			_builders.Clear();
			_prefabs.Clear();
		}

		// The stand-in's way to hand in a prefab: build() makes it once, outside the scene.
		public static void hand( string path, Func<GameObject> build )
		{
			_builders[ path ] = build;
			_prefabs.Remove( path );
		}

		// Untyped, as Unity: whatever asset is at the path (a text asset, else a prefab).
		public static Object Load( string path )
		{
			return Load( path, typeof( TextAsset ) ) ?? Load( path, typeof( GameObject ) );
		}

		public static T Load<T>( string path ) where T : Object
		{
			return (T)Load( path, typeof( T ) );
		}

		public static Object Load( string path, Type type )
		{
			string name = path.Substring( path.LastIndexOf( '/' ) + 1 );
			if ( type == typeof( TextAsset ) )
			{
				foreach ( string ext in new string[] { ".xml", ".json", ".txt" } )
				{
					string file = Path.Combine( _folder, path + ext );
					if ( File.Exists( file ) )
						return new TextAsset() { name = name, text = File.ReadAllText( file ) };
				}
				return null;
			}
			if ( type == typeof( Texture2D ) )
				return new Texture2D( 2, 2 ) { name = name };
			if ( type == typeof( GameObject ) || type == typeof( Object ) )
			{
				GameObject prefab;
				if ( !_prefabs.TryGetValue( path, out prefab ) || prefab == null )
				{
					Func<GameObject> build;
					// Unity gives null for a prefab that isn't there.
					prefab = _builders.TryGetValue( path, out build ) ? Engine.buildAsset( build ) : Engine.buildAsset( () => new GameObject( name ) );
					_prefabs[ path ] = prefab;
				}
				return prefab;
			}
			// Any other type gives a fresh blank instance for any path, where Unity gives null for
			// a missing asset.
			return (Object)Activator.CreateInstance( type, true );
		}
	}
}
