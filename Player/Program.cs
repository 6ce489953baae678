// The Player: builds a scene with its scene function and runs its frames through the engine
// stand-in, feeding the input script's events before each frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	const string Usage = "usage: dotnet run --project Player -- <scene> [--frames N] [--input FILE] [--gui] [--ui] [--params JSON]";

	public static int Main(string[] args)
	{
		string scene = null, input = null, launch = null;
		int frames = 300;
		bool gui = false, ui = false;
		// Any argument that is not a flag becomes the scene, so the last one wins; a flag that
		// takes a value reads the next argument, and a missing value makes the index run past the
		// array.
		for (int i = 0; i < args.Length; i++)
			switch (args[i])
			{
				case "--frames": frames = int.Parse(args[++i]); break;
				case "--input": input = args[++i]; break;
				case "--gui": gui = true; break;
				case "--ui": ui = true; break;
				case "--params": launch = args[++i]; break;
				default: scene = args[i]; break;
			}
		// Each script line is trimmed, and blank or "#" lines are dropped; the rest split into at
		// most three parts: frame, kind and the remainder, so "12 click 0 100 200" gives ["12",
		// "click", "0 100 200"].
		var events = input == null ? new string[0][] : File.ReadAllLines(input)
			.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#"))
			.Select(l => l.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries)).ToArray();
		FrameRunner.SceneLoader = Scenes.Build;
		FrameRunner.Reset();
		// The launch settings that the menu leaves (PersistentGameParameters' fields, as JSON).
		if (launch != null) Newtonsoft.Json.JsonConvert.PopulateObject(launch, new GameObject("PersistentGameParameters").AddComponent<PersistentGameParameters>());
		// No scene, or one that LoadLevel refuses, prints the usage and the known scenes and exits
		// with code 2.
		if (scene == null || !FrameRunner.LoadLevel(scene))
		{
			Console.WriteLine(Usage);
			Console.WriteLine("scenes: " + string.Join(", ", Scenes.Names));
			return 2;
		}
		string shown = "";
		for (int frame = 1; frame <= frames && !FrameRunner.QuitRequested; frame++)
		{
			// The frame's events go in before Step, so that frame sees them; events numbered past
			// the last frame are never applied.
			foreach (string[] e in events.Where(e => int.Parse(e[0]) == frame)) Apply(e[1], e.Length > 2 ? e[2] : "");
			// The level is noted before Step so that a level load during the step shows up as a
			// change just after it.
			string level = FrameRunner.LoadedLevel;
			FrameRunner.Step();
			string transcript = string.Join("\n", GUI.transcript);
			// The GUI transcript is printed only when it differs from the previous frame's, but
			// shown is updated either way.
			if (gui && transcript != shown) Console.WriteLine("-- frame " + frame + " GUI:\n" + transcript);
			shown = transcript;
			string labels = ui ? Ui.Changes() : "";
			if (labels != "") Console.WriteLine("-- frame " + frame + " UI:\n" + labels);
			if (FrameRunner.LoadedLevel == level) continue;
			Console.WriteLine("-- frame " + frame + ": scene " + FrameRunner.LoadedLevel);
			// A switch to a scene that Scenes.Build cannot build ends the loop early, yet Main
			// still returns 0.
			if (!Scenes.Names.Contains(FrameRunner.LoadedLevel))
			{
				Console.WriteLine("-- the Player has no scene " + FrameRunner.LoadedLevel + "; stopping");
				break;
			}
		}
		if (FrameRunner.QuitRequested) Console.WriteLine("-- quit");
		// The run ends, on quit or at its last frame, as Unity's does: the scene closes.
		FrameRunner.Close();
		return 0;
	}

	static void Apply(string kind, string rest)
	{
		string[] a = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (kind)
		{
			case "key": Input.KeyTap(Key(a[0])); break;
			case "keydown": Input.KeyDown(Key(a[0])); break;
			case "keyup": Input.KeyUp(Key(a[0])); break;
			case "mouse": Input.MoveMouse(F(a[0]), F(a[1])); break;
			// "click 0 100 200" moves the mouse to (100, 200), then clicks button 0.
			case "click":
				Input.MoveMouse(F(a[1]), F(a[2]));
				Input.Click(int.Parse(a[0]));
				break;
			case "mousedown": Input.MouseDown(int.Parse(a[0])); break;
			case "mouseup": Input.MouseUp(int.Parse(a[0])); break;
			case "scroll": Input.SetAxis("Mouse ScrollWheel", F(a[0])); break;
			case "axis": Input.SetAxis(a[0], F(a[1])); break;
			// Text keeps the whole remainder, spaces included.
			case "text": Input.Type(rest); break;
			default: throw new FormatException("unknown input event " + kind);
		}
	}

	/// <summary>
	/// Key names match case-insensitively, so "space" gives KeyCode.Space.
	/// </summary>
	static KeyCode Key(string name) { return Enum.Parse<KeyCode>(name, true); }

	/// <summary>
	/// The invariant culture keeps "0.5" parsing the same under any locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
