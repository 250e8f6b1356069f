/*
 * Holds core runtime pieces shared across scenes. SceneBase bootstraps the application, finds the
 * cameras and anchors, and provides a tweened camera zoom. Single and SingleObject give lazily
 * created singletons for plain classes and for components. Storage keeps a serializable object in
 * PlayerPrefs as base64 binary, TLog gathers debug text into a scene label, and TouchEvent holds
 * multicast touch listeners per finger. SceneBase waits for the scene-load-init event before
 * wiring the scene, then raises scene-load-complete, which TLog listens for.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

/*----------------------------------------------------
* SceneBase
* Single
* SingleObject
* Storage
* TLog
* TouchEvent
* 
*---------------------------------------------------*/

public class SceneBase : MonoBehaviour
{
	public bool isExample;
	public bool useInfo;

	public List<GameObject> infoItemList;

	public static float cameraDefaultSize = 3.82f;

	private static bool _isExample;
	private static string _examplePath;
	private static string _exampleEditorPath;

	private static SceneBase _self;
	public static SceneBase self
	{
		get
		{
			if ( _self == null )
			{
				// Falls back to the object named Container. This throws if that object is absent,
				// and returns null if it has no SceneBase. Awake normally sets _self first.
				_self = GameObject.Find("Container").GetComponent<SceneBase>();
			}
			return _self;
		}
		set { _self = value; }
	}

	public static string examplePath
	{
		get
		{
			// Computed once from the Container's isExample flag. It stays null while no Container
			// exists, so the next read tries again.
			if ( _examplePath == null && GameObject.Find("Container") != null )
			{
				_isExample = self.isExample;
				_examplePath = _isExample == true ? "Example/" : string.Empty;
			}
			return _examplePath;
		}
	}
	
	public static bool example
	{
		get
		{
			if ( _examplePath == null )
			{
				string path = examplePath; // by-pass.
			}

			return _isExample;
		}
	}

	private void Awake()
	{
		_self = this;
		// preinitialize runs before the subscription, so the bootstrap prefabs are instantiated
		// during this scene's Awake.
		preinitialize();

		TEvent<BellezaEvent>.add( BellezaEvent.SCENE_LOAD_INIT, SceneLoadCompleteHandler );
	}

	void SceneLoadCompleteHandler()
	{
		TEvent<BellezaEvent>.remove( BellezaEvent.SCENE_LOAD_INIT, SceneLoadCompleteHandler );

		AppManager.of.sceneManager = this;
		
		GameObject go = GameObject.Find("[Camera] Game");
		if ( go != null )
		{
			goCameraGame = go;
			cameraGame = go.GetComponent<Camera>();
		}
		
		go = GameObject.Find("[Camera] UI");
		if ( go != null )
		{
			goCameraUI = go;
			cameraUI = go.GetComponent<Camera>();
		}
		
		go = GameObject.Find("Anchor Game");
		anchorGame = go;

		go = GameObject.Find("Anchor UI");
		anchorUI = go;

		// UI setup and the subclass's started run only after the cameras and anchors are looked
		// up, and SCENE_LOAD_COMPLETE fires last of all.
		UIManager.initialize();
		started();	// 하위 객체 start

		TEvent<BellezaEvent>.execute( BellezaEvent.SCENE_LOAD_COMPLETE );
	}

	protected IAni zoomTween;
	void zoomUpdater( Dictionary<string, float> dic )
	{
		cameraGame.orthographicSize = dic["cameraSize"];
	}

	protected virtual void preinitialize()
	{
		// Runs only when no Application object exists. It loads the splash and application prefabs
		// from Resources, under Example/ for example scenes, and hands the splash to AppManager.
		if ( GameObject.Find("Application") == null )
		{
			GameObject goSplash = Instantiate(Resources.Load(examplePath + "Prefabs/Splash UI")) as GameObject;
			goSplash.name = "Splash";
			GameObject go = Instantiate(Resources.Load(examplePath + "Prefabs/Application")) as GameObject;
			go.name = "Application";
			go.GetComponent<AppManager>().splash = goSplash;
		}
	}
	
	protected virtual void started()
	{
	}
	
	protected void initializeZoom()
	{
		if ( zoomTween != null )
		{
			zoomTween.stop();
			zoomTween = null;
		}
	}
	public void zoom( float cameraSize, float time )
	{
		zoom ( cameraSize, time, goCameraGame.transform.localPosition );
	}
	public void zoom( float cameraSize, float time, Vector3 position, IEasing ease = null )
	{
		// A zero time snaps the position and size at once, leaving any running tween untouched.
		if ( time == 0 )
		{
			goCameraGame.transform.localPosition = position;
			cameraGame.orthographicSize = cameraSize;
			return;
		}

		initializeZoom();

		IEasing easing = ease == null ? Sine.easeOut : ease;
		Dictionary<string, float> to = new Dictionary<string, float>();
		to.Add( "cameraSize", cameraSize );

		// Tweens a one-key dictionary from the current orthographic size to the target, and
		// zoomUpdater copies each value into the camera.
		zoomTween = XTween.tween( to, new Dictionary<string, float>(){{"cameraSize", cameraGame.orthographicSize}}, zoomUpdater, time, easing );

		// position
		if ( goCameraGame.transform.localPosition != position )
		{
			// Only the axes that differ are tweened. For example, moving from (0,0,-10) to
			// (2,0,-10) adds only TD.x.
			Dictionary<TD, float> dicTD = new Dictionary<TD, float>();
			Vector3 localPosition = goCameraGame.transform.localPosition;
			if ( localPosition.x != position.x )
			{
				dicTD.Add( TD.x, position.x );
			}
			
			if ( localPosition.y != position.y )
			{
				dicTD.Add( TD.y, position.y );
			}
			
			if ( localPosition.z != position.z )
			{
				dicTD.Add( TD.z, position.z );
			}

			IAni positionTween = XTween.to( goCameraGame, dicTD, time, easing, false );

			zoomTween = XTween.parallelTweens( new List<IAni>(){ zoomTween, positionTween } );
		}

		zoomTween.play();
	}
	
	public GameObject goCameraGame;
	public GameObject goCameraUI;

	
	public Camera cameraGame;
	public Camera cameraUI;
	
	public GameObject anchorGame;
	public GameObject anchorUI;




	public virtual void showInfo( InfoComposeData data )
	{
		UIManager.of.showInfo( data );
	}

	public virtual void showAlert()
	{
	}

	public virtual void hideInfo()
	{
		TEvent<BellezaUIEvent>.execute( BellezaUIEvent.INFO_HIDE );
	}

	public virtual void hideAlert()
	{
	}
}
/// <summary>
/// Lazily creates one instance per type argument, on the first read of of. initialize runs from
/// this base constructor, before the body of any subclass constructor.
/// </summary>
public class Single<Type> where Type : new()
{
	private static Type _inst;
	
	public Single ()
	{
		initialize();
	}
	
	public static Type of
	{
		get
		{
			if ( _inst == null )
			{	// PowerPC platform is non-nullable, this is workaround.
				// https://developer.xamarin.com/guides/ios/getting_started/reference/advanced_topics/limitations/
				Type temp = default(Type);
				// For a reference type the default is null, so the else branch creates the
				// instance through Activator.
				if ( temp != null )
					temp = default(Type);
				else
					temp = (Type)Activator.CreateInstance(typeof(Type));
				
				_inst = temp;
			}
			return _inst;
		}
	}
	
	protected virtual void initialize(){}
	public virtual void destroy(){}
}
/// <summary>
/// Component singleton that returns an existing instance from the scene, or adds one to the shared
/// DataObject's GameObject. _isQuitting is static for each type argument, so once any instance is
/// destroyed, of returns null from then on.
/// </summary>
public class SingleObject<Type> : MonoBehaviour where Type : MonoBehaviour
{
	private static Type _inst;

	private static bool _isQuitting = false;
	
	private static System.Object _lock = new System.Object();

	public static Type of
	{
		get
		{
			if (_isQuitting)
			{
				return null;
			}
			
			lock (_lock)
			{
				if (_inst == null)
				{
					_inst = (Type)FindObjectOfType(typeof(Type));
					
					// When more than one instance exists, the first one found is returned without
					// creating another.
					if (FindObjectsOfType(typeof(Type)).Length > 1)
					{
						return _inst;
					}
					
					if (_inst == null)
					{
						GameObject singleton = DataObject.of.gameObject;
						_inst = singleton.AddComponent<Type>();
					}
					return _inst;
				}
				else
				{
					return _inst;
				}
			}
		}
	}

	public void OnDestroy ()
	{
		_isQuitting = true;
	}
}
public class Storage<Type> where Type : new()
{
	private Type _inst;
	public Type data
	{
		get
		{
			if ( _inst == null )
			{	// PowerPC platform is non-nullable, this is workaround.
				// https://developer.xamarin.com/guides/ios/getting_started/reference/advanced_topics/limitations/
				Type temp = default(Type);
				if ( temp != null )
					temp = default(Type);
				else
					temp = (Type)Activator.CreateInstance(typeof(Type));

				_inst = temp;
			}
			return _inst;
		}
	}

	private string _name = "Storage";
	public string name
	{
		get { return _name; }
		set { _name = value; }
	}

	public Storage( string storageName )
	{
		_name = storageName;
	}
	
	/// <summary>
	/// Serializes data with BinaryFormatter, creating it first if needed, and stores the base64
	/// text under the storage name. BinaryFormatter throws unless the type is marked serializable.
	/// </summary>
	public void save()
	{
		BinaryFormatter bf = new BinaryFormatter();
		MemoryStream ms = new MemoryStream();
		
		bf.Serialize( ms, data );
		
		PlayerPrefs.SetString( _name, Convert.ToBase64String(ms.GetBuffer()) );
	}
	
	public void load()
	{
		string temp = PlayerPrefs.GetString( _name );
		
		if ( string.IsNullOrEmpty(temp) == false )
		{
			BinaryFormatter bf = new BinaryFormatter();
			MemoryStream ms = new MemoryStream( Convert.FromBase64String(temp) );

			_inst = (Type)bf.Deserialize(ms);
		}
	}
}

/// <summary>
/// Debug log that appends each message as a line. Once the scene has loaded, it mirrors the full
/// text into a label found by a fixed path under Container.
/// </summary>
public class TLog : SingleObject<TLog>
{
	private UILabel _label;
	private string _text = string.Empty;

	private void Awake()
	{
		TEvent<BellezaEvent>.add( BellezaEvent.SCENE_LOAD_COMPLETE, check );
	}

	void check()
	{
		// If any object on the path is missing, the lookup throws and the handler stays
		// subscribed, so the next scene-load-complete retries.
		try
		{
			_label = GameObject.Find("Container").transform.FindChild("Root UI").FindChild("[Camera] UI").FindChild("Anchor UI").FindChild("Label").GetComponent<UILabel>();
			_label.text = _text;

			TEvent<BellezaEvent>.remove( BellezaEvent.SCENE_LOAD_COMPLETE, check );
		}
		catch ( NullReferenceException e )
		{
			Debug.Log( "test" );
		}
	}

	void update()
	{
		if ( _label != null )
		{
			_label.text = _text;
		}
	}

	public void debug( string message )
	{
		// Messages are kept even before the label exists, and all of them appear once check finds
		// the label.
		_text += message + "\n";

		update();
	}
}
public static class TouchEvent
{
	public static int intensity = 10;
	public static bool _enable = true;

	/// <summary>
	/// The arrays are sized once, when the class initializes, so fingerID must be 0 to 9. Later
	/// changes to intensity do not resize them.
	/// </summary>
	public static Delegate[] beginList = new Delegate[intensity];
	public static Delegate[] moveList = new Delegate[intensity];
	public static Delegate[] endList = new Delegate[intensity];
	public static Delegate[] tapList = new Delegate[intensity];
	
	public static bool enable
	{
		get { return _enable; }
		set
		{
			_enable = value;
		}
	}

	public static void addBegin( TouchListener listener, int fingerID = 0 )
	{
		// Combining with a null slot yields just the listener, and adding the same listener twice
		// makes it fire twice.
		beginList[fingerID] = (TouchListener)Delegate.Combine(beginList[fingerID], listener);
	}
	
	public static void addMove( TouchListener listener, int fingerID = 0 )
	{
		moveList[fingerID] = (TouchListener)Delegate.Combine(moveList[fingerID], listener);
	}
	
	public static void addEnd( TouchListener listener, int fingerID = 0 )
	{
		endList[fingerID] = (TouchListener)Delegate.Combine(endList[fingerID], listener);
	}
	
	public static void addTap( TouchListener listener, int fingerID = 0 )
	{
		tapList[fingerID] = (TouchListener)Delegate.Combine(tapList[fingerID], listener);
	}

	public static void removeBegin( TouchListener listener, int fingerID = 0 )
	{
		// Delegate.Remove drops the last matching occurrence and leaves the slot null once it is
		// empty.
		beginList[fingerID] = (TouchListener)Delegate.Remove(beginList[fingerID], listener);
	}
	
	public static void removeMove( TouchListener listener, int fingerID = 0 )
	{
		moveList[fingerID] = (TouchListener)Delegate.Remove(moveList[fingerID], listener);
	}

	public static void removeEnd( TouchListener listener, int fingerID = 0 )
	{
		endList[fingerID] = (TouchListener)Delegate.Remove(endList[fingerID], listener);
	}
	
	public static void removeTap( TouchListener listener, int fingerID = 0 )
	{
		tapList[fingerID] = (TouchListener)Delegate.Remove(tapList[fingerID], listener);
	}
}
