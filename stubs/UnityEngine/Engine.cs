// Stand-in for the Unity player loop. Unity is a host engine and is not rebuilt: this is the
// stand-in's own entry point (not Unity API). Engine.frame() runs one frame the way Unity does:
// time advances, input is read, new behaviours get Start, then Update, then the coroutines step,
// then the objects destroyed during the frame go. Engine.touch/key feed the input of the next
// frame. Engine.reset starts an empty scene with its PlayerPrefs file in the given folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool buildingAsset;
		static List<Object> _destroyQueue = new List<Object>();
		static List<Action> _posted = new List<Action>();
		static Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

		public static int frameCount { get; private set; }
		public static bool quitting { get; internal set; }

		// An empty scene (the objects of the last one are destroyed), a new clock and PlayerPrefs kept in dataPath.
		public static void reset( string dataPath )
		{
			foreach ( GameObject go in scene.ToArray() )
				if ( go.transform.parentRaw == null )
					Object.Destroy( go );
			flushDestroy();
			scene = new List<GameObject>();
			coroutines = new List<Coroutine>();
			_destroyQueue = new List<Object>();
			_posted = new List<Action>();
			frameCount = 0;
			quitting = false;
			Time.reset();
			Input.reset();
			Screen.width = 1366;
			Screen.height = 768;
			Application.reset( dataPath );
			Resources.reset();
		}

		// Runs one frame of the player loop.
		public static void frame()
		{
			frameCount++;
			Time.advance();
			Input.nextFrame();

			List<Action> posted = _posted;
			_posted = new List<Action>();
			foreach ( Action a in posted )
				a();

			foreach ( GameObject go in scene.ToArray() )
			{
				if ( !go.activeInHierarchy )
					continue;
				foreach ( Component c in go.components.ToArray() )
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ( mb != null && !mb.destroyed && mb.awoken && !mb.started && mb.enabled )
					{
						mb.started = true;
						call( mb, "Start", null );
					}
				}
			}

			foreach ( GameObject go in scene.ToArray() )
			{
				foreach ( Component c in go.components.ToArray() )
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ( mb != null && !mb.destroyed && mb.started && mb.enabled && go.activeInHierarchy )
						call( mb, "Update", null );
				}
			}

			foreach ( Coroutine c in coroutines.ToArray() )
			{
				if ( c.done || c.readyFrame > frameCount || c.readyTime > Time.time )
					continue;
				if ( c.waiting != null && !c.waiting.done )
					continue;
				step( c );
			}
			coroutines.RemoveAll( c => c.done );

			flushDestroy();
			Application.endFrame();
		}

		// Runs frames until the given seconds of game time have passed.
		public static void run( float seconds )
		{
			float end = Time.time + seconds - 0.0001f;
			while ( Time.time < end && !quitting )
				frame();
		}

		// Feeds a touch to the next frame.
		public static void touch( int fingerId, float x, float y, TouchPhase phase )
		{
			Input.feed( fingerId, new Vector2( x, y ), phase );
		}

		// Holds a key down during the next frame.
		public static void key( KeyCode key )
		{
			Input.press( key );
		}

		// Runs at the start of the next frame, as messages from native plug-ins do.
		internal static void post( Action action )
		{
			_posted.Add( action );
		}

		internal static MethodInfo method( Type type, string name )
		{
			string id = type.FullName + ":" + name;
			MethodInfo m;
			if ( !_methods.TryGetValue( id, out m ) )
			{
				for ( Type t = type; t != null && m == null; t = t.BaseType )
				{
					foreach ( MethodInfo candidate in t.GetMethods( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
					{
						if ( candidate.Name == name && candidate.GetParameters().Length <= 1 )
						{
							m = candidate;
							break;
						}
					}
				}
				_methods[ id ] = m;
			}
			return m;
		}

		// Calls a message on a behaviour as Unity does; true when the behaviour has it.
		internal static bool call( Component c, string name, object value )
		{
			MethodInfo m = method( c.GetType(), name );
			if ( m == null )
				return false;
			try
			{
				object result = m.Invoke( c, m.GetParameters().Length == 0 ? null : new object[] { value } );
				if ( result is IEnumerator && c is MonoBehaviour )
					startCoroutine( (MonoBehaviour)c, (IEnumerator)result, null );
			}
			catch ( TargetInvocationException e )
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture( e.InnerException ).Throw();
			}
			return true;
		}

		internal static void awaken( Component c )
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ( mb == null || mb.awoken || mb.destroyed )
				return;
			mb.awoken = true;
			call( mb, "Awake", null );
			if ( mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy )
				call( mb, "OnEnable", null );
		}

		internal static void activeChanged( GameObject go, bool active )
		{
			List<GameObject> list = new List<GameObject>();
			hierarchy( go.transform, list, true );
			foreach ( GameObject child in list )
			{
				foreach ( Component c in child.components.ToArray() )
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ( mb == null || mb.destroyed )
						continue;
					if ( active )
					{
						if ( !mb.awoken )
							awaken( mb );
						else if ( mb.enabled )
							call( mb, "OnEnable", null );
					}
					else
					{
						if ( mb.awoken && mb.enabled )
							call( mb, "OnDisable", null );
						mb.StopAllCoroutines();
					}
				}
			}
		}

		// The object and its children; activeOnly leaves out inactive children with theirs.
		internal static void hierarchy( Transform t, List<GameObject> list, bool activeOnly = false )
		{
			list.Add( t.gameObject );
			foreach ( Transform child in t.children.ToArray() )
				if ( !activeOnly || child.gameObject.activeSelf )
					hierarchy( child, list, activeOnly );
		}

		internal static Coroutine startCoroutine( MonoBehaviour owner, IEnumerator routine, string methodName )
		{
			Coroutine c = new Coroutine() { owner = owner, routine = routine, methodName = methodName };
			coroutines.Add( c );
			step( c );
			return c;
		}

		static void step( Coroutine c )
		{
			if ( c.owner.destroyed || !c.owner.gameObject.activeInHierarchy )
			{
				c.done = true;
				return;
			}
			c.waiting = null;
			if ( !c.routine.MoveNext() )
			{
				c.done = true;
				return;
			}
			object yielded = c.routine.Current;
			c.readyFrame = frameCount + 1;
			c.readyTime = 0;
			if ( yielded is WaitForSeconds )
			{
				c.readyFrame = frameCount;
				c.readyTime = Time.time + ((WaitForSeconds)yielded).seconds;
			}
			else if ( yielded is Coroutine )
			{
				c.waiting = (Coroutine)yielded;
				c.readyFrame = frameCount;
			}
			else if ( yielded is IEnumerator )
			{
				c.waiting = startCoroutine( c.owner, (IEnumerator)yielded, null );
				c.readyFrame = frameCount;
			}
		}

		internal static void destroyLater( Object obj )
		{
			if ( !_destroyQueue.Contains( obj ) )
				_destroyQueue.Add( obj );
		}

		internal static void flushDestroy()
		{
			while ( _destroyQueue.Count > 0 )
			{
				Object obj = _destroyQueue[ 0 ];
				_destroyQueue.RemoveAt( 0 );
				if ( !obj.destroyed )
					destroyNow( obj );
			}
		}

		static void destroyNow( Object obj )
		{
			GameObject go = obj as GameObject;
			if ( go != null )
			{
				List<GameObject> list = new List<GameObject>();
				hierarchy( go.transform, list );
				// Every OnDisable and OnDestroy first: until they have all run, the components are there.
				List<bool> active = list.ConvertAll( child => child.activeInHierarchy );
				for ( int i = 0; i < list.Count; i++ )
					foreach ( Component c in list[ i ].components.ToArray() )
						destroyComponent( c, active[ i ], false );
				foreach ( GameObject child in list )
				{
					foreach ( Component c in child.components )
						c.destroyed = true;
					child.destroyed = true;
					scene.Remove( child );
				}
				if ( go.transform.parentRaw != null )
					go.transform.parentRaw.children.Remove( go.transform );
				go.transform.parentRaw = null;
				return;
			}
			Component component = obj as Component;
			if ( component != null && !(component is Transform) )
			{
				destroyComponent( component, component.gameObject.activeInHierarchy );
				component.gameObject.components.Remove( component );
			}
			obj.destroyed = true;
		}

		static void destroyComponent( Component c, bool active, bool mark = true )
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ( mb != null && mb.awoken && !mb.destroyed )
			{
				if ( active && mb.enabled )
					call( mb, "OnDisable", null );
				mb.StopAllCoroutines();
				call( mb, "OnDestroy", null );
			}
			c.destroyed |= mark;
		}

		// Builds an asset (a prefab): objects made inside are outside the scene and get no messages.
		internal static GameObject buildAsset( Func<GameObject> build )
		{
			bool before = buildingAsset;
			buildingAsset = true;
			try
			{
				return build();
			}
			finally
			{
				buildingAsset = before;
			}
		}

		// Unloads the current level: every root object not kept with DontDestroyOnLoad goes.
		internal static void unloadLevel()
		{
			foreach ( GameObject go in scene.ToArray() )
				if ( go.transform.parentRaw == null && !go.keep )
					Object.Destroy( go );
			flushDestroy();
		}
	}
}
