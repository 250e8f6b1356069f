/*
 * Loads each path in resourceList with Resources.Load, one per frame, in a coroutine that begin()
 * starts. Each result goes into resourceDic under its path, and a missing or non-GameObject
 * resource is stored as null. When all are loaded it raises finish with self.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// AssetManager의 로더. 리소스를 한 프레임에 하나씩 로드하고, 다 되면 finish( self ) 를 호출합니다.
public class ResourceLoader : MonoBehaviour
{
	public string								self;
	public List<string>							resourceList;
	public event Finish							finish;

	private Dictionary<string, GameObject>		_resourceDic	= new Dictionary<string, GameObject>();
	public Dictionary<string, GameObject>		resourceDic
	{
		get
		{
			return _resourceDic;
		}
	}

	public void begin()
	{
		StartCoroutine( load() );
	}

	private IEnumerator load()
	{
		foreach( string path in resourceList )
		{
			yield return null;
			_resourceDic[ path ]	= Resources.Load( path ) as GameObject;
		}
		yield return null;

		if( finish != null )
		{
			finish( self );
		}
	}

	public void destroyThis()
	{
		Destroy( this );
	}
}
