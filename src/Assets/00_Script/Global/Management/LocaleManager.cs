/*
 * Chooses the app language, parses its string table into text and image entries, then loads the
 * language font and the current scene's localized images through AssetManager. Font loading
 * completes app initialization with LOCALIZE_INIT, and image loading completes each scene with
 * LOCALE_READY. Both completions listen to the shared asset COMPLETE event. Each acts only on its
 * own group id or on null, which marks the case with nothing to load.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Linq;

public class LocaleManager
{
	private static bool									_initialized;
	public static bool									initialized
	{
		get
		{
			return _initialized;
		}
	}
	private static bool									_ready;
	public static bool									ready
	{
		get
		{
			return _ready;
		}
	}

	/// <summary>
	/// Rebuilt by parse: text ids map to strings, and ids whose element has a path attribute go to
	/// imageDic instead.
	/// </summary>
	public static Dictionary<string, string>			dictionary;
	public static Dictionary<string, LocaleImageData>	imageDic;

	private string										_currentLang;
	private UnityEngine.GameObject						_font;

	private bool										_useDebugLang	= true;
	private string										_defaultLang	= "English";
	private string										_debugLang		= "English";

	private static LocaleManager						_instance		= null;

	public static LocaleManager of
	{
		get
		{
			if( _instance == null )
			{
				_instance = new LocaleManager();
			}
			return _instance;
		}
	}
	
	public XDocument xml
	{
		get
		{
			// Reads the Resources text asset for the current language in lower case, so English
			// gives strings_english under SceneBase.examplePath plus XML. A missing asset yields
			// null and leaves the tables empty.
			TextAsset textAsset		= Resources.Load( SceneBase.examplePath + "XML/strings_" + _currentLang.ToLower() ) as TextAsset;
			
			if( textAsset != null )
			{
				return XDocument.Parse( textAsset.text );
			}
			return null;
		}
	}
	
	public UIFont font
	{
		get
		{
			UIFont font	= null;
			if( _font != null )
			{
				font	= _font.GetComponent<UIFont>();
			}
			
			return font;
		}
	}
	
	public string current
	{
		get
		{
			return _currentLang;
		}
	}
	private string fontUrl
	{
		get
		{
			// Turns an asset path into a Resources.Load path, so
			// Assets/Resources/Fonts/Main.prefab becomes Fonts/Main. A null or empty url is
			// returned as is and means no font.
			string url									= AppDataManager.data.languageDic[ _currentLang ].url;
			if( url != null && url != string.Empty  )
			{
				url										= url.Substring( url.IndexOf( "Resources/" ) ).Replace( "Resources/", string.Empty );
				url										= url.Replace( ".prefab", string.Empty );
			}
			return url;
		}
	}
	
	// XML 키 밸류 추출
	private void parse()
	{
		dictionary	= new Dictionary<string, string>();
		imageDic	= new Dictionary<string, LocaleImageData>();

		XDocument doc		= xml;
		XElement element;
		if( doc != null )
		{
			element	= doc.Element( "resources" );
			
			if( element != null )
			{
				IEnumerable<XElement> elements	= element.Elements();
				
				XAttribute att;
				foreach( XElement ele in elements )
				{
					att							= ele.Attribute( "path" );
					// Every element needs a name attribute, and a repeated name makes
					// Dictionary.Add throw.
					string id					= ele.Attribute( "name" ).Value;
					string text					= ele.Value;

					if( att == null )
					{
						// Literal backslash-n sequences in the XML become real line breaks.
						dictionary.Add( id, text.Replace( "\\n", "\n" ) );
					}
					else
					{
						// Image entries also need scene and load attributes; load counts as true
						// only for the exact text true.
						LocaleImageData data	= new LocaleImageData();
						data.resourcePath		= att.Value;

						att						= ele.Attribute( "scene" );
						data.sceneName			= att.Value;

						att						= ele.Attribute( "load" );
						data.loaded				= att.Value == "true";

						imageDic.Add( id, data );
					}
				}
			}
		}
	}

	// TTF 폰트 로딩
	private void loadFont()
	{
		string url								= fontUrl;
		if( url == null || url == string.Empty )
		{
			// With no font, completion runs directly with a null id.
			initializeAppComplete( null );
			return;
		}

		TEvent<BellezaAssetEvent, string>.add(  BellezaAssetEvent.COMPLETE, initializeAppComplete );
		AssetManager.of.regist( "Language_Font", url );
	}

	// 현재 지역화 초기화시 언어 폰트부터 로드합니다. 다른 위치로 강제 이동 시 시스템 로직이 꼬일 수 있으니 함수를 만들어서 제한적으로 제어하도록 합니다.
	private void initializeAppComplete( string id )
	{
		// Ignores COMPLETE events for other asset groups; the font instance is taken out of the
		// asset cache as the original.
		if( id == null || id == "Language_Font" )
		{
			if( id == "Language_Font" )
			{
				TEvent<BellezaAssetEvent, string>.remove(  BellezaAssetEvent.COMPLETE, initializeAppComplete );
				_font						= AssetManager.of.getInstance( fontUrl, true );
			}
			_initialized						= true;
			TEvent<BellezaEvent>.execute( BellezaEvent.LOCALIZE_INIT );
		}
	}

	private void loadImagesComplete( string id )
	{
		if( id == null || id == "Language_Source" )
		{
			if( id == "Language_Source" )
			{
				// Maps each loaded path back to its image id through _pathDic and stores the
				// original object from the cache.
				Dictionary<string, string>.KeyCollection keys	= _pathDic.Keys;
				AssetManager assetManager		= AssetManager.of;

				foreach( string path in keys )
				{
					string data					= _pathDic[ path ];
					LocaleImageData locale		= imageDic[ data ];
					locale.imageGameObject		= AssetManager.of.getInstance( path, true );
				}
			}
			
			Debug.Log( "[Event] : " + BellezaEvent.LOCALE_READY.ToString() );
			_ready							= true;
			// Unsubscribes only after finishing, so a COMPLETE for another group leaves the
			// listener in place.
			TEvent<BellezaAssetEvent, string>.remove(  BellezaAssetEvent.COMPLETE, loadImagesComplete );
			TEvent<BellezaEvent>.execute( BellezaEvent.LOCALE_READY );
		}
	}

	// 시스템 언어와 지역화 데이타 키 체크 비교 후 언어 체크
	public void initializeApp()
	{
		// Runs only once: after the font has completed, later calls return immediately.
		if( _initialized )
		{
			return;
		}

		AppData appData				= AppDataManager.data;
		// Without a language list nothing initializes, so LOCALIZE_INIT never fires and AppManager
		// keeps waiting.
		if( appData.languages == null )
		{
			return;
		}

		List<string> languages	= appData.languages;
		
		_useDebugLang			= appData.languageUseDebug;
		_debugLang				= appData.languageDebug;

		// The language is chosen in this order: the debug language when enabled, else the native
		// language if listed, else the Unity system language if listed, else English. For example,
		// a native language missing from the list falls through to the system language check.
		if( _useDebugLang )
		{
			_currentLang		= _debugLang;
		}
		else
		{
			string nativeLang	= NativeManager.info.language;
			string Lang			= Application.systemLanguage.ToString();

			if( languages.Contains( nativeLang ) )
			{
				_currentLang	= nativeLang;
			}
			else if( languages.Contains( Lang ) )
			{
				_currentLang	= Lang;
			}
			else
			{
				_currentLang	= _defaultLang;
			}
		}
		
		if( UnityEngine.Application.isPlaying )
		{
			Debug.Log( "[LOG] : Current Language - " + _currentLang );
		}
		parse();
		loadFont();
	}

	// 씬 초기화시 호출 됩니다. ( 씬 회전에 대한 처리입니다. )
	public void initializeSceneParam()
	{
		// Called from coverShowFinish before the level switch, so loadedLevelName is still the
		// outgoing scene and only that scene's image references are cleared.
		_ready					= false;

		string sceneName		= Application.loadedLevelName;
		
		Dictionary<string, LocaleImageData>.KeyCollection keys	= imageDic.Keys;
		foreach( string key in keys )
		{
			LocaleImageData data	= imageDic[ key ];
			
			if( sceneName == data.sceneName && data.imageGameObject != null )
			{
				data.imageGameObject	= null;
			}
		}
	}

	public void initializeScene()
	{
		loadImages();
	}

	/// <summary>
	/// Maps each resource path to its image id for the current load, and is rebuilt by every
	/// loadImages call.
	/// </summary>
	private Dictionary<string, string> _pathDic;
	// 에셋 매니저를 통해 해당 씬에 세팅된 국가별 데이타를 가지고 온다.
	public void loadImages()
	{
		TEvent<BellezaAssetEvent, string>.add( BellezaAssetEvent.COMPLETE, loadImagesComplete );

		_pathDic				= new Dictionary<string, string>();
		List<string> pathList	= new List<string>();

		string sceneName		= Application.loadedLevelName;

		Dictionary<string, LocaleImageData>.KeyCollection keys	= imageDic.Keys;
		foreach( string key in keys )
		{
			LocaleImageData data	= imageDic[ key ];
		
			// Only images flagged load that belong to the current level are fetched, all as one
			// Language_Source group.
			if( data.loaded && data.sceneName == sceneName )
			{
				string path			= data.resourcePath;
				_pathDic[ path ]	= key;
				pathList.Add( path );
			}
		}

		if( pathList.Count > 0 )
		{
			AssetManager.of.regist( "Language_Source", pathList );
		}
		else
		{
			loadImagesComplete( null );
		}
	}

	public string getText( string id )
	{
		// Throws for an unknown id rather than returning a fallback.
		return dictionary[ id ];
	}

	public GameObject getLabel( string id )
	{
		GameObject go				= new GameObject( id );
		go.transform.localPosition	= Vector3.zero;
		go.transform.localScale		= Vector3.one;
		UILabel label				= go.AddComponent<UILabel>();
		// The label uses the bitmap font from the loaded font prefab, or null when no font was
		// loaded.
		label.bitmapFont			= font;
		ControlLocale con			= go.AddComponent<ControlLocale>();
		con.languageID				= id;
		return go;
	}

	public GameObject getImage( string id )
	{
		GameObject go				= new GameObject( id );
		ControlLocale con			= go.AddComponent<ControlLocale>();
		con.controllerType			= LocaleControlType.Image;

		return go;
	}

	public static GameObject getImageInstance( string id )
	{
		GameObject go				= null;

		// Returns a fresh clone, or null when the id is unknown or its image was not loaded for
		// this scene.
		if( imageDic.ContainsKey( id ) )
		{
			LocaleImageData data	= imageDic[ id ];

			if( data != null && data.imageGameObject != null )
			{
				go					= (GameObject)GameObject.Instantiate( data.imageGameObject );

			}
		}

		return go;
	}
}
