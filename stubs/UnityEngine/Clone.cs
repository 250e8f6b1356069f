// Stand-in for Unity's Instantiate: copies a GameObject hierarchy and what Unity would serialize
// of its components (public fields of serializable types and whether they are enabled, not their
// runtime state), pointing references inside the copied hierarchy at their copies (NGUI button
// delegates too, as NGUI serializes their target). Unity is a host engine and is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Clone
	{
		public static GameObject gameObject( GameObject original )
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>( ReferenceComparer.of );
			bool building = Engine.buildingAsset;
			Engine.buildingAsset = false;
			GameObject copy;
			try
			{
				copy = copyHierarchy( original, null, map );
			}
			finally
			{
				Engine.buildingAsset = building;
			}
			copy.name = original.name + "(Clone)";

			foreach ( KeyValuePair<Object, Object> pair in map )
				if ( pair.Key is Component && !(pair.Key is Transform) )
					copyFields( (Component)pair.Key, (Component)pair.Value, map );

			List<GameObject> list = new List<GameObject>();
			Engine.hierarchy( copy.transform, list );
			foreach ( GameObject go in list )
				if ( go.activeInHierarchy )
					foreach ( Component c in go.components.ToArray() )
						Engine.awaken( c );
			return copy;
		}

		static GameObject copyHierarchy( GameObject original, Transform parent, Dictionary<Object, Object> map )
		{
			GameObject copy = new GameObject( original.name );
			copy.layer = original.layer;
			if ( !original.activeSelf )
				copy.SetActive( false );
			map[ original ] = copy;
			map[ original.transform ] = copy.transform;

			Transform t = copy.transform;
			if ( parent != null )
				t.SetParent( parent, false );
			t.localPosition = original.transform.localPosition;
			t.localEulerAngles = original.transform.localEulerAngles;
			t.localScale = original.transform.localScale;

			foreach ( Component c in original.components )
			{
				if ( c is Transform || c.destroyed )
					continue;
				Component made = (Component)Activator.CreateInstance( c.GetType(), true );
				made.gameObject = copy;
				copy.components.Add( made );
				map[ c ] = made;
			}
			foreach ( Transform child in original.transform.children )
				copyHierarchy( child.gameObject, t, map );
			return copy;
		}

		static void copyFields( Component from, Component to, Dictionary<Object, Object> map )
		{
			// Only public fields are copied; Unity also copies non-public fields marked
			// [SerializeField].
			for ( Type type = from.GetType(); type != typeof( MonoBehaviour ) && type != typeof( Behaviour ) && type != typeof( Component ); type = type.BaseType )
				foreach ( FieldInfo f in type.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly ) )
					if ( serialized( f.FieldType ) )
						f.SetValue( to, copyValue( f.GetValue( from ), map ) );
			if ( from is Behaviour )
				((Behaviour)to).enabled = ((Behaviour)from).enabled;
		}

		// What Unity serializes: values, strings, enums, structs, objects, [Serializable] classes that are
		// not generic (not a Dictionary), and lists or arrays of them.
		static bool serialized( Type type )
		{
			if ( type.IsArray )
				return serialized( type.GetElementType() );
			if ( type.IsGenericType && type.GetGenericTypeDefinition() == typeof( List<> ) )
				return serialized( type.GetGenericArguments()[ 0 ] );
			// A struct outside UnityEngine is left out even when marked [Serializable], so the
			// copy keeps the value its field initializer gives; Unity copies such structs.
			return type.IsPrimitive || type.IsEnum || type == typeof( string ) || typeof( Object ).IsAssignableFrom( type )
				|| (type.IsValueType && type.Namespace == "UnityEngine")
				|| (type.IsClass && !type.IsGenericType && type.IsDefined( typeof( SerializableAttribute ), false ) && !typeof( Delegate ).IsAssignableFrom( type ));
		}

		static object copyValue( object value, Dictionary<Object, Object> map )
		{
			if ( value is Object )
			{
				Object mapped;
				return map.TryGetValue( (Object)value, out mapped ) ? mapped : value;
			}
			if ( value is EventDelegate )
				return ((EventDelegate)value).copy( map );
			if ( value is Array )
			{
				Array array = (Array)((Array)value).Clone();
				for ( int i = 0; i < array.Length; i++ )
					array.SetValue( copyValue( array.GetValue( i ), map ), i );
				return array;
			}
			if ( value is IList && value.GetType().IsGenericType )
			{
				IList list = (IList)Activator.CreateInstance( value.GetType() );
				foreach ( object item in (IList)value )
					list.Add( copyValue( item, map ) );
				return list;
			}
			// An instance of a [Serializable] class comes back as the same reference, shared by
			// original and copy; Unity gives the copy its own instance.
			return value;
		}

		class ReferenceComparer : IEqualityComparer<Object>
		{
			public static readonly ReferenceComparer of = new ReferenceComparer();
			public bool Equals( Object a, Object b ) { return ReferenceEquals( a, b ); }
			public int GetHashCode( Object o ) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode( o ); }
		}
	}
}
