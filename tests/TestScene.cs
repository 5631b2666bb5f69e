using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in holds one global scene, so tests run one at a time, each on a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class TestScene : IDisposable
{
	protected readonly StringWriter Log = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected TestScene()
	{
		EngineDriver.PersistentDataPath = Directory.CreateTempSubdirectory("scene").FullName;
		EngineDriver.NewScene();
		Console.SetOut(Log);
	}

	public void Dispose()
	{
		Console.SetOut(console);
	}

	/// <summary>Runs frames of 1/60 s for the given game time.</summary>
	protected static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += 1f / 60)
			EngineDriver.Frame(1f / 60);
	}
}
