// Test helper: the game scene as the Player builds it, stepped until its level is loaded.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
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
	/// FrameRunner.Reset(), then Scene("SceneJeu") with the launch settings map/partie/mode/
	/// multiplayer (null map and partie: the default level), empties the world of an earlier test, runs
	/// avantBoot (e.g. to register strategies) and steps frames until Architecte.commence (the
	/// level is loaded; OnLevelReady was signalled). Throws when it never comes.
	/// </summary>
	public static void Load(string map = null, string partie = null, string mode = "Sandbox", Action avantBoot = null, int maxFrames = 100, bool multiplayer = false)
	{
		FrameRunner.Reset();
		if (map != null || partie != null || mode != "Sandbox" || multiplayer)
			Parametres(map ?? (partie == null ? "Info/Niveaux/Tit map nombre" : ""), partie ?? "", mode, multiplayer);
		Scene("SceneJeu");
		GameObject.Find("Jeu").GetComponent<Architecte>().Terminer(); // the world of an earlier test
		IleDistante.dicoDistant.Clear(); IleDistante.dicoCoins.Clear(); IleDistante.dicoConfigs.Clear(); // and its distant summary
		avantBoot?.Invoke();
		for (int i = 0; i < maxFrames && !Architecte.commence; i++) FrameRunner.Step();
		if (!Architecte.commence) throw new Exception("the level did not load in " + maxFrames + " frames");
	}

	/// <summary>The tests' settings file: the game scenes that the tests build read and write it, not
	/// the repository's Info/Settings.txt.</summary>
	public static readonly string Reglages = Path.Combine(Path.GetTempPath(), "tests-settings.txt");

	/// <summary>Scenes.Build(nom) for a game scene, its settings pointed at Reglages.</summary>
	public static void Scene(string nom)
	{
		Scenes.Build(nom);
		GameObject.Find("Settings").GetComponent<UISettings1>().path = Reglages;
	}

	/// <summary>The launch settings that the menu leaves for the game scene.</summary>
	public static void Parametres(string map, string partie, string mode, bool multiplayer = false)
	{
		var p = new GameObject("PersistentGameParameters").AddComponent<PersistentGameParameters>();
		(p.architecteMap, p.architectePartie, p.modeDeJeu, p.multiplayer) = (map, partie, mode, multiplayer);
	}

	public static int C(int x, int y, int z) { return Voxel.GetScalaire(x, y, z); }

	/// <summary>A unit of that class and side made on cellule and started (a frame); with a cible (not 0), ordered to walk there.</summary>
	public static Brixtron Unite(string classe, int type, int cellule, int cible = 0)
	{
		Brixtron b = AIGlobal.NouveauBrixtron(classe, type, cellule);
		FrameRunner.Step();
		if (cible != 0) b.AddInstruction(new UnityScript.Lang.Array("Deplacement", cible, false));
		return b;
	}

	/// <summary>Clicks the middle of the control on that line of the last frame's GUI transcript, then steps frames.</summary>
	public static void Cliquer(int ligne, int frames)
	{
		float[] r = GUI.transcript[ligne].Split('(', ')')[1].Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
		Input.MoveMouse(r[0] + r[2] / 2, Screen.height - r[1] - r[3] / 2);
		Input.Click(0);
		FrameRunner.Run(frames);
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

/// <summary>Base of the tests that run in a temporary folder of their own (holding a copy of Info/
/// when asked), so that what the scenes write leaves the repository alone; Resources/ stays found.</summary>
public abstract class DossierTemporaire : IDisposable
{
	readonly string racine = Directory.GetCurrentDirectory();
	protected readonly string dossier = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N"));

	protected DossierTemporaire(bool copierInfo)
	{
		FrameRunner.Reset();
		Directory.CreateDirectory(dossier);
		foreach (string f in copierInfo ? Directory.GetFiles("Info", "*", SearchOption.AllDirectories) : new string[0])
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dossier, f)));
			File.Copy(f, Path.Combine(dossier, f));
		}
		Resources.Root = Path.GetFullPath("Resources");
		Directory.SetCurrentDirectory(dossier);
	}

	public virtual void Dispose()
	{
		FrameRunner.Reset();
		Directory.SetCurrentDirectory(racine);
		Resources.Root = "Resources";
		Directory.Delete(dossier, true);
	}
}
