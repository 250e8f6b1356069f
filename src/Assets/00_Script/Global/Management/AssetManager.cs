/*
 * Caches loaded resources by path and loads them in groups keyed by an id, through ResourceLoader
 * components attached to the Application object. When a loader finishes, complete copies its
 * objects into the shared result table, destroys the loader and raises COMPLETE with the group id,
 * which listeners filter by id.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetManager
{
	private static AssetManager _instance;

	private Dictionary<string, ResourceLoader>			_loaderDic	= new Dictionary<string, ResourceLoader>();
	private Dictionary<string, GameObject>				_resultDic	= new Dictionary<string, GameObject>();

	public static AssetManager of
	{
		get
		{
			if( _instance == null )
			{
				_instance	= new AssetManager();
			}
			return _instance;
		}
	}

	public Dictionary<string, GameObject> result
	{
		get
		{
			return _resultDic;
		}
	}

	// 외장화 동영상 ( 에니메이션 ), 음악 ( 배경음, 레이어 사운드 ), 이미지 ( 게임에서 이용되는 이펙트, UI 에니메이션, 백그라운드... ) 스프라이트 쉬트는 로딩이 아닌 상쇄 개념으로 우선 구상
	public ResourceLoader regist( string id, string path )
	{
		return regist( id, new List<string>() { path });
	}

	public ResourceLoader regist( string id, List<string> pathList )
	{
		// A null id, or an id that is still pending, returns null without loading; an id becomes
		// reusable once its load completes.
		if( id == null )
		{
			return null;
		}

		if( _loaderDic.ContainsKey(  id ) )
		{
			Debug.LogWarning( "Same id is Exist [" + id + "]" );
			return null;
		}

		GameObject application	= GameObject.Find( "Application" );
		var loader		= application.AddComponent<ResourceLoader>();
		loader.self		= id;
		loader.resourceList	= pathList;
		loader.finish	+= complete;

		loader.begin();
		
		_loaderDic[ id ]	= loader;

		return loader;
	}

	public void complete( string id )
	{
		// Paths that are already cached are overwritten by the newer group's objects.
		var pathLoader	= _loaderDic[ id ];

		Dictionary<string, GameObject>	pathCacheDictionary	= pathLoader.resourceDic;
		
		Dictionary<string, GameObject>.KeyCollection keys	= pathCacheDictionary.Keys;
		
		foreach( string path in keys )
		{
			_resultDic[ path ]	= pathCacheDictionary[ path ];
		}


		pathLoader.destroyThis();

		_loaderDic.Remove( id );

		TEvent<BellezaAssetEvent, string>.execute( BellezaAssetEvent.COMPLETE, id );
	}

	// 오리지널 인스턴스로 받으면 캐시에서 제거. ( 같은 리소스에 다른 파라미터를 줘야 할 경우 스위칭 )
	public GameObject getInstance( string path, bool original = false )
	{
		// With original set to true, the cached object itself is returned and dropped from the
		// cache, so later calls for that path return null. Otherwise a clone is made and the cache
		// is kept.
		GameObject go	= null;
		if( _resultDic.ContainsKey( path ) )
		{
			if( original )
			{
				go	= _resultDic[ path ];
				_resultDic.Remove( path );
			}
			else
			{
				go	= GameObject.Instantiate( _resultDic[ path ] ) as GameObject;
			}
		}
		return go;
	}

	// 세션 초기화
	public void destroy()
	{
		// Pending loaders are destroyed and forgotten, so their COMPLETE never fires; the result
		// cache is only logged.
		foreach( ResourceLoader loader in _loaderDic.Values )
		{
			loader.destroyThis();
		}
		_loaderDic	= new Dictionary<string, ResourceLoader>();

		string[] pathes	= new string[ _resultDic.Keys.Count ];
		_resultDic.Keys.CopyTo( pathes, 0 );

		foreach( string path in pathes )
		{
			Debug.Log( path );
		}
	}
}
