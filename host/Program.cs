/*
 * The game's start: does the Unity player's part. It loads the scene (GameScene), runs frames in real time,
 * 60 a second, and reads typed commands from a terminal or a pipe:
 *   tap NAME        the button of that name is tapped
 *   wait SECONDS    the next command waits that long while the game runs
 *   focus on|off    the app gains or loses focus
 *   screen          prints the active text meshes (nothing is drawn: this is the renderer's stand-in)
 *   quit            the app quits; the end of the input does the same
 * Usage: Host [DATA_DIR [SERVER_DATA]]
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		string dataDir = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "SlotGame");
		string serverData = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "GameBoostServer.txt");
		GameScene.Build(dataDir, serverData);

		var commands = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
				commands.Add(line);
			commands.CompleteAdding();
		}) { IsBackground = true }.Start();

		Stopwatch clock = Stopwatch.StartNew();
		long frames = 0, commandFrame = -1;
		double waitUntil = 0;
		while (true)
		{
			while (frames < clock.Elapsed.TotalSeconds * 60)
			{
				EngineDriver.Frame(1f / 60);
				frames++;
			}
			// A frame runs between two commands, as between a player's taps.
			if (frames > commandFrame && clock.Elapsed.TotalSeconds >= waitUntil)
			{
				if (commands.TryTake(out string command))
				{
					string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					if (words.Length == 0)
						continue;
					if (!Run(words, ref waitUntil, clock.Elapsed.TotalSeconds))
						break;
					commandFrame = frames;
				}
				else if (commands.IsCompleted)
					break;
			}
			Thread.Sleep(2);
		}
		EngineDriver.Quit();
	}

	/// <summary>Carries out one command; false when it is quit.</summary>
	static bool Run(string[] words, ref double waitUntil, double now)
	{
		string argument = words.Length > 1 ? words[1] : "";
		switch (words[0])
		{
			case "tap":
				GameObject button = GameObject.Find(argument);
				if (button == null)
					Console.WriteLine("no button named " + argument + " on the screen");
				else
					button.SendMessage("SimulateClick");
				break;
			case "wait":
				if (!double.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds) || !double.IsFinite(seconds))
					goto default;
				waitUntil = now + seconds;
				break;
			case "focus":
				if (argument != "on" && argument != "off")
					goto default;
				EngineDriver.Focus(argument == "on");
				break;
			case "screen":
				Console.Write(ScreenText());
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("commands: tap NAME, wait SECONDS, focus on|off, screen, quit");
				break;
		}
		return true;
	}

	/// <summary>The active text meshes, by the object that shows them; the reels' window as rows.</summary>
	public static string ScreenText()
	{
		var screen = new System.Text.StringBuilder("---- screen ----\n");
		foreach (string root in GameScene.Roots)
		{
			GameObject go = GameObject.Find(root);
			if (go == null)
				continue;
			var texts = new List<(string name, string text, Vector3 at)>();
			foreach (Component mesh in go.transform.GetComponentsInChildren<Component>())
				if (mesh is tk2dTextMesh || mesh is TextMesh)
					texts.Add((mesh.gameObject.name, (mesh as tk2dTextMesh)?.text ?? ((TextMesh)mesh).text, mesh.transform.localPosition));
			string buttons = string.Join(", ", go.transform.GetComponentsInChildren<tk2dUIItem>().Where(b => b.enabled).Select(b => b.gameObject.name));
			if (buttons.Length > 0)
				texts.Add(("buttons", buttons, Vector3.zero));
			if (root == "Slot(Clone)")
				foreach (var row in texts.GroupBy(t => -t.at.y).OrderBy(g => g.Key))
					screen.AppendLine("  | " + string.Join(" | ", row.OrderBy(t => t.at.x).Select(t => t.text.PadRight(9))) + " |");
			else
				foreach (var t in texts)
					screen.AppendLine("  " + t.name + ": " + t.text.Replace("\n", " "));
		}
		return screen.ToString();
	}
}
