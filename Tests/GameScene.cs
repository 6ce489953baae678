// Test helper: the game scene as the Player builds it, stepped until its level is loaded.
using System;
using System.IO;
using UnityEngine;

public static class GameScene
{
	/// <summary>Tests run from the repository root, as the Player does, so Info/ and Resources/ resolve.</summary>
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Racine()
	{
		string d = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(d, "Game.sln"))) d = Path.GetDirectoryName(d);
		Directory.SetCurrentDirectory(d);
	}

	/// <summary>
	/// FrameRunner.Reset(), then Scenes.Build("SceneJeu") with the launch settings map/partie/mode
	/// (null map and partie: the default level), empties the world of an earlier test, runs
	/// avantBoot (e.g. to register strategies) and steps frames until Architecte.commence (the
	/// level is loaded; OnLevelReady was signalled). Throws when it never comes.
	/// </summary>
	public static void Load(string map = null, string partie = null, string mode = "Sandbox", Action avantBoot = null, int maxFrames = 100)
	{
		FrameRunner.Reset();
		if (map != null || partie != null || mode != "Sandbox")
		{
			var p = new GameObject("PersistentGameParameters").AddComponent<PersistentGameParameters>();
			p.architecteMap = map ?? (partie == null ? "Info/Niveaux/Tit map nombre" : "");
			p.architectePartie = partie ?? "";
			p.modeDeJeu = mode;
		}
		Scenes.Build("SceneJeu");
		GameObject.Find("Jeu").GetComponent<Architecte>().Terminer(); // the world of an earlier test
		avantBoot?.Invoke();
		for (int i = 0; i < maxFrames && !Architecte.commence; i++) FrameRunner.Step();
		if (!Architecte.commence) throw new Exception("the level did not load in " + maxFrames + " frames");
	}

	/// <summary>A key tapped while Shift is held, a frame each.</summary>
	public static void Shift(KeyCode touche)
	{
		Input.KeyDown(KeyCode.LeftShift);
		FrameRunner.Step();
		Input.KeyTap(touche);
		FrameRunner.Step();
		Input.KeyUp(KeyCode.LeftShift);
		FrameRunner.Step();
	}

	/// <summary>The script console as a player uses it: a click on its switch (904,748) when it is
	/// off, Shift+F10 when it is hidden, then the line typed and Return. Returns what the line added
	/// to the console's output.</summary>
	public static string Console(string line)
	{
		var console = (MiniConsole)UnityEngine.Object.FindObjectOfType(typeof(MiniConsole));
		if (!console.enabled)
		{
			Input.MoveMouse(904, 748);
			Input.Click(0);
			FrameRunner.Run(2);
		}
		if (!console.actif) Shift(KeyCode.F10);
		int avant = console.@out.Length;
		Input.Type(line);
		FrameRunner.Step();
		Input.KeyTap(KeyCode.Return);
		FrameRunner.Step();
		return console.@out.Substring(avant);
	}

	/// <summary>Writes a tiny level into dossier (made empty first): largeur² columns of sol cells of the given type, hauteur cells high.</summary>
	public static string FlatLevel(string dossier, int largeur = 32, int hauteur = 16, int sol = 4, int type = 2)
	{
		if (Directory.Exists(dossier)) Directory.Delete(dossier, true);
		Directory.CreateDirectory(dossier);
		File.WriteAllText(Path.Combine(dossier, "Monde_Info"), "largeur " + largeur + "\nhauteur " + hauteur + "\nmax 1\n");
		byte[] zone = new byte[2 + 4 * 256 * largeur];
		for (int z = 0; z < largeur; z++)
			for (int x = 0; x < largeur; x++)
			{
				zone[2 + 4 * (x + 256 * z)] = (byte)sol;
				zone[3 + 4 * (x + 256 * z)] = (byte)type;
			}
		File.WriteAllBytes(Path.Combine(dossier, "Monde_0"), zone);
		return dossier;
	}
}
