using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

// Each test starts as a new start of the game would: an empty scene, the game's static state as
// at load (singletons, event listeners, flags), the stand-ins reset, its own PlayerPrefs folder,
// and a seeded Random, so that a run is the same each time.
public abstract class TestBase : IDisposable
{
	/// <summary>
	/// A fresh folder per test under the temp path, so no test reads another's PlayerPrefs.
	/// </summary>
	protected readonly string dataPath = Path.Combine( Path.GetTempPath(), "village-tests", Guid.NewGuid().ToString( "N" ) );

	protected TestBase()
	{
		Engine.reset( dataPath );
		// A fixed seed, so the game's random choices repeat from run to run.
		UnityEngine.Random.seed = 7;
		Statics.reset();
		AndroidPlugin.reset();
		FB.reset();
	}

	// The test's scene goes with its test (its OnDestroy messages run here, not in the next test).
	public virtual void Dispose()
	{
		// Resetting the engine again tears down this test's scene now, before its folder is
		// deleted.
		Engine.reset( dataPath );
		if ( Directory.Exists( dataPath ) )
			Directory.Delete( dataPath, true );
	}
}

// Puts the static fields of the game's types back as they are at load: every type of the game,
// and every closed generic type of the game that the game or the tests name (TEvent<...>, Single<...>).
static class Statics
{
	static List<Type> _types;

	public static void reset()
	{
		// The type list is built once per process and reused by every test.
		if ( _types == null )
		{
			Assembly game = typeof( AppManager ).Assembly;
			_types = new List<Type>();
			// Open generic definitions have no statics of their own; only closed types are kept.
			foreach ( Type t in game.GetTypes() )
				if ( !t.ContainsGenericParameters )
					_types.Add( t );
			HashSet<Type> closed = new HashSet<Type>();
			closedGenerics( game, closed );
			// The tests' assembly is read too, for closed types only the tests name. A constructed
			// type counts as the game's when its generic definition is.
			closedGenerics( typeof( Statics ).Assembly, closed );
			foreach ( Type t in closed )
				if ( t.Assembly == game )
					_types.Add( t );
		}
		// Each initializer runs once here, so the runtime never runs one by itself later, over the
		// values set below.
		foreach ( Type t in _types )
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor( t.TypeHandle );
		List<Type> pending = new List<Type>();
		foreach ( Type t in _types )
		{
			foreach ( FieldInfo f in t.GetFields( BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
				if ( !f.IsLiteral && !f.IsInitOnly )
					f.SetValue( null, f.FieldType.IsValueType ? Activator.CreateInstance( f.FieldType ) : null );
			if ( t.TypeInitializer != null )
				pending.Add( t );
		}
		// An initializer that uses another type's statics waits until that type is set up again.
		for ( int round = 0; pending.Count > 0 && round < 10; round++ )
		{
			List<Type> failed = new List<Type>();
			foreach ( Type t in pending )
			{
				try
				{
					initializer( t )();
				}
				catch ( Exception )
				{
					failed.Add( t );
				}
			}
			pending = failed;
		}
	}

	// Reflection won't run a type initializer twice; a call from IL does.
	static Action initializer( Type t )
	{
		// The last argument skips visibility checks, so the call can reach a private static
		// constructor.
		System.Reflection.Emit.DynamicMethod dm = new System.Reflection.Emit.DynamicMethod( "init", null, Type.EmptyTypes, t.Module, true );
		System.Reflection.Emit.ILGenerator il = dm.GetILGenerator();
		il.Emit( System.Reflection.Emit.OpCodes.Call, t.TypeInitializer );
		il.Emit( System.Reflection.Emit.OpCodes.Ret );
		return (Action)dm.CreateDelegate( typeof( Action ) );
	}

	static void closedGenerics( Assembly assembly, HashSet<Type> found )
	{
		using ( PEReader pe = new PEReader( File.OpenRead( assembly.Location ) ) )
		{
			MetadataReader md = pe.GetMetadataReader();
			Provider provider = new Provider( md, assembly );
			foreach ( int row in rows( md ) )
			{
				try
				{
					// A signature that can't be decoded throws or gives null and is skipped.
					Type t = md.GetTypeSpecification( MetadataTokens.TypeSpecificationHandle( row ) ).DecodeSignature( provider, null );
					if ( t != null && t.IsConstructedGenericType && !t.ContainsGenericParameters )
						found.Add( t );
				}
				catch ( Exception )
				{
				}
			}
		}
	}

	static IEnumerable<int> rows( MetadataReader md )
	{
		for ( int i = 1; i <= md.GetTableRowCount( TableIndex.TypeSpec ); i++ )
			yield return i;
	}

	class Provider : ISignatureTypeProvider<Type, object>
	{
		MetadataReader _md;
		Assembly _assembly;

		public Provider( MetadataReader md, Assembly assembly )
		{
			_md = md;
			_assembly = assembly;
		}

		public Type GetTypeFromDefinition( MetadataReader reader, TypeDefinitionHandle handle, byte rawTypeKind )
		{
			return _assembly.ManifestModule.ResolveType( MetadataTokens.GetToken( handle ) );
		}

		public Type GetTypeFromReference( MetadataReader reader, TypeReferenceHandle handle, byte rawTypeKind )
		{
			return _assembly.ManifestModule.ResolveType( MetadataTokens.GetToken( handle ) );
		}

		public Type GetTypeFromSpecification( MetadataReader reader, object context, TypeSpecificationHandle handle, byte rawTypeKind )
		{
			return reader.GetTypeSpecification( handle ).DecodeSignature( this, context );
		}

		public Type GetGenericInstantiation( Type genericType, ImmutableArray<Type> typeArguments )
		{
			return genericType.MakeGenericType( System.Linq.Enumerable.ToArray( typeArguments ) );
		}

		public Type GetPrimitiveType( PrimitiveTypeCode typeCode )
		{
			switch ( typeCode )
			{
				case PrimitiveTypeCode.Boolean: return typeof( bool );
				case PrimitiveTypeCode.Int32: return typeof( int );
				case PrimitiveTypeCode.Single: return typeof( float );
				case PrimitiveTypeCode.Double: return typeof( double );
				case PrimitiveTypeCode.String: return typeof( string );
				case PrimitiveTypeCode.Object: return typeof( object );
				case PrimitiveTypeCode.Byte: return typeof( byte );
				case PrimitiveTypeCode.Int64: return typeof( long );
				// Any other primitive gives null, which makes the instantiation throw and drops
				// the spec.
				default: return null;
			}
		}

		public Type GetSZArrayType( Type elementType ) { return elementType.MakeArrayType(); }
		public Type GetArrayType( Type elementType, ArrayShape shape ) { return elementType.MakeArrayType( shape.Rank ); }
		public Type GetByReferenceType( Type elementType ) { return elementType.MakeByRefType(); }
		public Type GetPointerType( Type elementType ) { return elementType.MakePointerType(); }
		public Type GetPinnedType( Type elementType ) { return elementType; }
		public Type GetModifiedType( Type modifier, Type unmodifiedType, bool isRequired ) { return unmodifiedType; }
		/// <summary>
		/// Generic parameters give null, so specs built on them are dropped.
		/// </summary>
		public Type GetGenericTypeParameter( object context, int index ) { return null; }
		public Type GetGenericMethodParameter( object context, int index ) { return null; }
		public Type GetFunctionPointerType( MethodSignature<Type> signature ) { return typeof( IntPtr ); }
	}
}
