// The scenes the Player knows: each function creates the objects that scene's scripts look up and
// adds the project's components to them, as the scene asset would.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	static readonly Dictionary<string, Action> table = new Dictionary<string, Action>
	{
		{ "SceneJeu", Jeu },
		{ "SceneFinDuJeu", FinDuJeu },
	};

	public static IEnumerable<string> Names { get { return table.Keys; } }

	/// <summary>Builds the named scene; false when there is none of that name.</summary>
	public static bool Build(string name)
	{
		Action build;
		if (!table.TryGetValue(name, out build)) return false;
		build();
		return true;
	}

	/// <summary>The game: "Jeu" with its logger, the boot, the world and Neo (after BootEngine, so
	/// Neo.Start sees the launch mode), the main camera and the connection-error dialog. The boot
	/// starts once every Start has run.</summary>
	static void Jeu()
	{
		new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
		var jeu = new GameObject("Jeu");
		jeu.AddComponent<Log>();
		BootEngine boot = jeu.AddComponent<BootEngine>();
		jeu.AddComponent<Architecte>();
		jeu.AddComponent<Neo>();
		var dialog = new GameObject("OkDialog").AddComponent<UIOkDialog1>();
		var bouton = new GameObject("Bouton").AddComponent<UICommandButton1>();
		bouton.transform.parent = dialog.transform;
		dialog.command1 = bouton;
		OkDialog.Hide();
		boot.Invoke("OnBootGame", 0);
	}

	static void FinDuJeu()
	{
		new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
		new GameObject("SceneFinDuJeu").AddComponent<SceneFinDuJeu>();
	}
}
