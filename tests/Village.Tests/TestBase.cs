using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

// Each test starts an empty scene, with its own PlayerPrefs folder.
public abstract class TestBase : IDisposable
{
	protected readonly string dataPath = Path.Combine( Path.GetTempPath(), "village-tests", Guid.NewGuid().ToString( "N" ) );

	protected TestBase()
	{
		Engine.reset( dataPath );
	}

	public virtual void Dispose()
	{
		if ( Directory.Exists( dataPath ) )
			Directory.Delete( dataPath, true );
	}
}
