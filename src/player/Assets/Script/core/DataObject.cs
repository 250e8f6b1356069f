using UnityEngine;

/*----------------------------------------------------
* DataObject
* The one object that lives through every scene and holds the components added at run time
* (singletons, alarms, bone animation players, native modules).
*---------------------------------------------------*/
public class DataObject
{
	public const string objectName = "DataObject";

	private static DataObject _instance;
	public static DataObject of
	{
		get
		{
			if ( _instance == null || _instance._gameObject == null )
			{
				_instance = new DataObject();
			}
			return _instance;
		}
	}

	private GameObject _gameObject;
	public GameObject gameObject
	{
		get { return _gameObject; }
	}

	private DataObject()
	{
		_gameObject = new GameObject( objectName );
		Object.DontDestroyOnLoad( _gameObject );
	}

	public Type add<Type>() where Type : Component
	{
		return _gameObject.AddComponent<Type>();
	}

	public void remove( Component target )
	{
		Object.Destroy( target );
	}
}
