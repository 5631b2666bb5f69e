using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using ValdeFen.GameBoost;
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
		// Tests share one process: no plugin session is left open by an earlier test, nor a handler of a destroyed
		// object on the slot's static events (InsufficientCreditsDialog never takes its own off).
		try { GameBoostPlugin.Instance.EndSession(); }
		catch (InvalidOperationException) { }
		foreach (FieldInfo field in typeof(Slot).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
			if (field.GetValue(null) is Delegate handlers)
				foreach (Delegate handler in handlers.GetInvocationList())
					if (handler.Target is UnityEngine.Object target && target == null)
						field.SetValue(null, Delegate.Remove((Delegate)field.GetValue(null), handler));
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
