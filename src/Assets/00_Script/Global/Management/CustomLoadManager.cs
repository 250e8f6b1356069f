/*
 * Holds lists of custom loaders per scene. When a scene starts, it runs the list for the scene
 * being loaded and polls each frame until every loader is ready. The first scene and scenes
 * without loaders complete at once. Completion sets ready and calls
 * AppManager.initializeSceneCheck.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class CustomLoadManager : SingleObject<CustomLoadManager>
{
	private static bool					_initialized = false;
	public static bool					initialized
	{
		get
		{
			return _initialized;
		}
	}

	private static bool					_ready;
	public static bool					ready
	{
		get
		{
			return _ready;
		}
	}

	private List<ICustomLoader>						_list;
	private Dictionary<string, List<ICustomLoader>>	_dic = new Dictionary<string, List<ICustomLoader>>();

	public void initializeScene()
	{
		// Reset so that initializeSceneCheck waits for this scene's loaders.
		_ready			= false;

		if( AppManager.of.loadSceneName != null )
		{
			if( _dic.ContainsKey( AppManager.of.loadSceneName ) )
			{
				_list	= _dic[ AppManager.of.loadSceneName ];
				startLoad();
			}
			else
			{
				completeLoad();
			}
		}
		else
		{
			completeLoad();
		}
	}

	private void startLoad()
	{
		foreach( ICustomLoader loader in _list )
		{
			loader.startLoad();
		}

		StartCoroutine( "coroutineCheckLoad" );
	}

	/// <summary>
	/// Checks loaders in order each frame and stops at the first one that is not ready; an empty
	/// list completes on the first check.
	/// </summary>
	private IEnumerator	coroutineCheckLoad()
	{
		while( true )
		{
			bool complete			= true;
			foreach( ICustomLoader loader in _list )
			{
				if( !loader.ready )
				{
					complete		= false;
					break;
				}
			}
			
			if( complete )
			{
				completeLoad();
				break;
			}
			yield return null;
		}
	}

	private void completeLoad()
	{
		_ready			= true;
		StopCoroutine( "coroutineCheckLoad" );
		AppManager.of.initializeSceneCheck();
	}

	// ------------------------------------------------------------------------
	// load 등록
	// ------------------------------------------------------------------------
	public void regist( string sceneName, ICustomLoader loader )
	{
		// Lists accumulate per scene name, and registering the same loader twice adds it twice.
		_ready			= false;
		List<ICustomLoader> loaderList;
		if( _dic.ContainsKey( sceneName ) )
		{
			loaderList	= _dic[ sceneName ];
		}
		else
		{
			loaderList	= new List<ICustomLoader>();
		}
		
		loaderList.Add( loader );
		
		_dic[ sceneName ]	= loaderList;
	}

	public void regist( string sceneName, List<ICustomLoader> loaderList )
	{
		foreach( ICustomLoader loader in loaderList )
		{
			regist( sceneName, loader );
		}
	}
}
