// Stand-in for UnityEngine's object model: Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour with its messages and coroutines. Unity is a host engine and is not rebuilt: this
// runs the project's scripts the way Unity calls them (Awake, OnEnable, Start, Update, OnDisable,
// OnDestroy; Destroy at the end of the frame; a destroyed object compares equal to null).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name = string.Empty;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		static bool alive( Object o )
		{
			return !ReferenceEquals( o, null ) && !o.destroyed;
		}

		public static bool operator ==( Object a, Object b )
		{
			if ( !alive( a ) || !alive( b ) )
				return !alive( a ) && !alive( b );
			return ReferenceEquals( a, b );
		}

		public static bool operator !=( Object a, Object b ) { return !(a == b); }
		public override bool Equals( object other ) { return other is Object ? this == (Object)other : (other == null && !alive( this )); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode( this ); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy( Object obj )
		{
			if ( alive( obj ) )
				Engine.destroyLater( obj );
		}

		public static void DontDestroyOnLoad( Object target )
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if ( go != null )
				go.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate( Object original )
		{
			if ( original is GameObject )
				return Clone.gameObject( (GameObject)original );
			if ( original is Component )
			{
				Component c = (Component)original;
				GameObject copy = Clone.gameObject( c.gameObject );
				return copy.GetComponent( c.GetType() );
			}
			Object o = (Object)original.MemberwiseClone();
			o.name = original.name + "(Clone)";
			return o;
		}

		public static Object FindObjectOfType( Type type )
		{
			Object[] all = FindObjectsOfType( type );
			return all.Length > 0 ? all[ 0 ] : null;
		}

		public static Object[] FindObjectsOfType( Type type )
		{
			List<Object> list = new List<Object>();
			foreach ( GameObject go in Engine.scene.ToArray() )
			{
				if ( !go.activeInHierarchy )
					continue;
				foreach ( Component c in go.components )
					if ( type.IsInstanceOfType( c ) && !c.destroyed )
						list.Add( c );
			}
			return list.ToArray();
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool asset;
		internal bool keep;
		bool _active = true;

		public int layer;

		public GameObject() : this( "New Game Object" )
		{
		}

		public GameObject( string name )
		{
			this.name = name;
			asset = Engine.buildingAsset;
			components.Add( new Transform() { gameObject = this } );
			if ( !asset )
				Engine.scene.Add( this );
		}

		public Transform transform { get { return (Transform)components[ 0 ]; } }
		public bool activeSelf { get { return _active; } }

		public bool activeInHierarchy
		{
			get
			{
				if ( asset || destroyed )
					return false;
				for ( Transform t = transform; t != null; t = t.parentRaw )
					if ( !t.gameObject._active )
						return false;
				return true;
			}
		}

		public void SetActive( bool value )
		{
			if ( _active == value )
				return;
			bool before = activeInHierarchy;
			_active = value;
			bool after = activeInHierarchy;
			if ( before != after )
				Engine.activeChanged( this, after );
		}

		public static GameObject Find( string name )
		{
			string[] path = name.Trim( '/' ).Split( '/' );
			foreach ( GameObject go in Engine.scene.ToArray() )
			{
				if ( go.name != path[ path.Length - 1 ] || !go.activeInHierarchy )
					continue;
				Transform t = go.transform;
				bool match = true;
				for ( int i = path.Length - 2; i >= 0 && match; i-- )
				{
					t = t.parentRaw;
					match = t != null && t.name == path[ i ];
				}
				if ( match )
					return go;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent( typeof( T ) );
		}

		public Component AddComponent( Type type )
		{
			Component c = (Component)Activator.CreateInstance( type, true );
			c.gameObject = this;
			components.Add( c );
			if ( activeInHierarchy )
				Engine.awaken( c );
			return c;
		}

		public T GetComponent<T>() { return transform.GetComponent<T>(); }
		public Component GetComponent( Type type ) { return transform.GetComponent( type ); }
		public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>( bool includeInactive = false ) { return transform.GetComponentsInChildren<T>( includeInactive ); }

		// An inactive object takes no message, as in Unity.
		public void SendMessage( string methodName, object value = null )
		{
			if ( !activeInHierarchy )
				return;
			bool received = false;
			foreach ( Component c in components.ToArray() )
				if ( c is MonoBehaviour && !c.destroyed )
					received |= Engine.call( c, methodName, value );
			if ( !received )
				Debug.LogError( "SendMessage " + methodName + " has no receiver on " + name );
		}
	}

	public class Component : Object
	{
		GameObject _gameObject;

		public GameObject gameObject
		{
			get { return _gameObject; }
			internal set { _gameObject = value; }
		}

		public Transform transform { get { return _gameObject.transform; } }

		public override string name
		{
			get { return _gameObject.name; }
			set { _gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			foreach ( Component c in gameObject.components )
				if ( c is T && !c.destroyed )
					return (T)(object)c;
			return default( T );
		}

		public Component GetComponent( Type type )
		{
			foreach ( Component c in gameObject.components )
				if ( type.IsInstanceOfType( c ) && !c.destroyed )
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach ( Component c in gameObject.components )
				if ( c is T && !c.destroyed )
					list.Add( (T)(object)c );
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>( false );
			return all.Length > 0 ? all[ 0 ] : default( T );
		}

		// Without inactive ones, nothing under an inactive parent (a prefab asset counts as active).
		public T[] GetComponentsInChildren<T>( bool includeInactive = false )
		{
			List<T> list = new List<T>();
			if ( !includeInactive )
				for ( Transform t = transform.parentRaw; t != null; t = t.parentRaw )
					if ( !t.gameObject.activeSelf )
						return list.ToArray();
			collect( transform, list, includeInactive );
			return list.ToArray();
		}

		static void collect<T>( Transform t, List<T> list, bool includeInactive )
		{
			if ( !includeInactive && !t.gameObject.activeSelf )
				return;
			list.AddRange( t.GetComponents<T>() );
			foreach ( Transform child in t.children )
				collect( child, list, includeInactive );
		}

		public T GetComponentInParent<T>()
		{
			for ( Transform t = transform; t != null; t = t.parentRaw )
			{
				T found = t.GetComponent<T>();
				if ( found != null )
					return found;
			}
			return default( T );
		}

		public void SendMessage( string methodName, object value = null ) { gameObject.SendMessage( methodName, value ); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentRaw;
		internal readonly List<Transform> children = new List<Transform>();

		Vector3 _position = Vector3.zero;
		Vector3 _euler = Vector3.zero;
		Vector3 _scale = Vector3.one;

		public Vector3 localPosition
		{
			get { return _position; }
			set { _position = value; }
		}

		public Vector3 localScale
		{
			get { return _scale; }
			set { _scale = value; }
		}

		// Read back in [0, 360), as Unity does.
		public Vector3 localEulerAngles
		{
			get { return new Vector3( Mathf.Repeat( _euler.x, 360f ), Mathf.Repeat( _euler.y, 360f ), Mathf.Repeat( _euler.z, 360f ) ); }
			set { _euler = value; }
		}

		internal Rotation localRotation { get { return Rotation.euler( _euler ); } }
		internal Rotation rotation { get { return parentRaw == null ? localRotation : parentRaw.rotation * localRotation; } }

		/// <summary>
		/// The parent's scale is multiplied in axis by axis and rotation is ignored. Unity's
		/// lossyScale also takes rotation into account.
		/// </summary>
		public Vector3 lossyScale { get { return parentRaw == null ? _scale : Vector3.Scale( parentRaw.lossyScale, _scale ); } }

		public Vector3 position
		{
			get { return parentRaw == null ? _position : parentRaw.TransformPoint( _position ); }
			set { _position = parentRaw == null ? value : parentRaw.InverseTransformPoint( value ); }
		}

		public Vector3 TransformPoint( Vector3 local )
		{
			Vector3 p = localRotation * Vector3.Scale( local, _scale ) + _position;
			return parentRaw == null ? p : parentRaw.TransformPoint( p );
		}

		public Vector3 InverseTransformPoint( Vector3 world )
		{
			Vector3 p = parentRaw == null ? world : parentRaw.InverseTransformPoint( world );
			p = localRotation.inverse * (p - _position);
			return new Vector3( div( p.x, _scale.x ), div( p.y, _scale.y ), div( p.z, _scale.z ) );
		}

		internal Vector3 InverseTransformDirection( Vector3 world )
		{
			Vector3 p = parentRaw == null ? world : parentRaw.InverseTransformDirection( world );
			p = localRotation.inverse * p;
			return new Vector3( div( p.x, _scale.x ), div( p.y, _scale.y ), div( p.z, _scale.z ) );
		}

		static float div( float a, float b ) { return b == 0 ? 0 : a / b; }

		// Setting the parent keeps the world position, rotation and scale, as in Unity.
		public Transform parent
		{
			get { return parentRaw; }
			set { SetParent( value, true ); }
		}

		public void SetParent( Transform value, bool worldPositionStays = true )
		{
			if ( value == parentRaw )
				return;
			Vector3 world = position;
			Rotation worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool before = gameObject.activeInHierarchy;
			if ( parentRaw != null )
				parentRaw.children.Remove( this );
			parentRaw = value;
			if ( value != null )
				value.children.Add( this );
			if ( worldPositionStays )
			{
				position = world;
				if ( value != null )
				{
					Vector3 ps = value.lossyScale;
					_scale = new Vector3( div( worldScale.x, ps.x ), div( worldScale.y, ps.y ), div( worldScale.z, ps.z ) );
					Rotation local = value.rotation.inverse * worldRotation;
					// Only a rotation purely about z is rebuilt here. For any other rotation the
					// old local euler angles stay, so the world rotation changes. Unity keeps the
					// full world rotation when worldPositionStays is true.
					if ( Math.Abs( local.x ) < 1e-6f && Math.Abs( local.y ) < 1e-6f )
						_euler = new Vector3( 0, 0, (float)(2 * Math.Atan2( local.z, local.w ) * 180 / Math.PI) );
				}
				else
				{
					_scale = worldScale;
				}
			}
			bool after = gameObject.activeInHierarchy;
			if ( before != after )
				Engine.activeChanged( gameObject, after );
		}

		public Transform root { get { return parentRaw == null ? this : parentRaw.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild( int index ) { return children[ index ]; }

		// Finds a child by name, or by a path of names joined with '/'.
		public Transform Find( string name )
		{
			Transform t = this;
			foreach ( string part in name.Split( '/' ) )
			{
				Transform next = null;
				foreach ( Transform child in t.children )
				{
					if ( child.name == part && !child.destroyed )
					{
						next = child;
						break;
					}
				}
				if ( next == null )
					return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild( string name ) { return Find( name ); }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if ( _enabled == value )
					return;
				_enabled = value;
				if ( this is MonoBehaviour && gameObject.activeInHierarchy && ((MonoBehaviour)this).awoken )
					Engine.call( this, value ? "OnEnable" : "OnDisable", null );
			}
		}
	}

	public class YieldInstruction
	{
	}

	// The frame is drawn between frames here: a coroutine waiting for its end goes on at the next one.
	public class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds( float seconds )
		{
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal int readyFrame;
		internal float readyTime;
		internal Coroutine waiting;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine( IEnumerator routine )
		{
			return Engine.startCoroutine( this, routine, null );
		}

		public Coroutine StartCoroutine( string methodName, object value = null )
		{
			MethodInfo m = Engine.method( GetType(), methodName );
			// A name with no matching method leaves m null, and this line throws. Unity logs an
			// error instead and starts no coroutine.
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			return Engine.startCoroutine( this, (IEnumerator)m.Invoke( this, args ), methodName );
		}

		public void StopCoroutine( string methodName )
		{
			foreach ( Coroutine c in Engine.coroutines )
				if ( c.owner == (object)this && c.methodName == methodName )
					c.done = true;
		}

		public void StopCoroutine( IEnumerator routine )
		{
			foreach ( Coroutine c in Engine.coroutines )
				if ( c.owner == (object)this && c.routine == routine )
					c.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach ( Coroutine c in Engine.coroutines )
				if ( c.owner == (object)this )
					c.done = true;
		}
	}
}
