using System;
using System.IO;
using System.Text.RegularExpressions;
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
		// Tests share one process: no plugin session is left open by an earlier test.
		EndAnySession();
		Console.SetOut(Log);
	}

	public void Dispose()
	{
		Console.SetOut(console);
	}

	protected static void EndAnySession()
	{
		try { GameBoostPlugin.Instance.EndSession(); }
		catch (InvalidOperationException) { }
	}

	/// <summary>What the host's tap does.</summary>
	protected static void Tap(string name)
	{
		GameObject button = GameObject.Find(name);
		Assert.True(button != null, "no button named " + name + " on the screen");
		button.SendMessage("SimulateClick");
	}

	/// <summary>How often the log holds that text.</summary>
	protected int Count(string text)
	{
		return Regex.Matches(Log.ToString(), Regex.Escape(text)).Count;
	}

	/// <summary>Runs frames of 1/60 s for the given game time.</summary>
	protected static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += 1f / 60)
			EngineDriver.Frame(1f / 60);
	}
}
