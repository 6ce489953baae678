using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The list source that UIMenuPopulator1 calls by reflection; options["command"] names the list.
/// "Niveaux": the maps of Info/Niveaux, each with onLoad (a new game on it). "Sauvegarde": the saved
/// games (folders) of Info/Sauvegarde, with onLoad, onDelete and onRename (to the text of the
/// options["newName"] label). A game starts in the mode of the "modeDeJeu" setting. Any other
/// command is a settings key: its choices are options["mode"] split on commas (for "modeDeJeu":
/// "Sandbox,Survival,Arena"), and the current one is the value stored under the key.
/// </summary>
public class SourceDeListes : MonoBehaviour
{
	/// <summary>The scene that BootEngine starts the game in.</summary>
	public string sceneDeJeu = "SceneJeu";

	public IEnumerable<Hashtable> GetMenuItems(Hashtable options)
	{
		string command = (string)options["command"];
		if (command == "Niveaux")
			return Entrees("Info/Niveaux", Directory.GetFileSystemEntries).Select(f => Item(f, "", options));
		if (command == "Sauvegarde")
			return Entrees("Info/Sauvegarde", Directory.GetDirectories).Select(d => Item("", d + "/", options));
		Hashtable current = GetCurrentChoice(options);
		string[] choix = ((string)options["mode"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		return choix.Select(c => new Hashtable { { "title", c }, { "selected", current != null && c == (string)current["title"] } }).ToList();
	}

	public Hashtable GetCurrentChoice(Hashtable options)
	{
		object v = ((Hashtable)options["settings"])[options["command"]];
		return v == null ? null : new Hashtable { { "title", v.ToString() }, { "selected", true } };
	}

	public void SetCurrentChoice(Hashtable options, Hashtable item)
	{
		((Hashtable)options["settings"])[options["command"]] = item["title"];
	}

	/// <summary>Whether there is a saved game to load (the condition that shows the load button).</summary>
	public bool ADesParties()
	{
		return Directory.Exists("Info/Sauvegarde") && Directory.GetDirectories("Info/Sauvegarde").Length > 0;
	}

	static List<string> Entrees(string dossier, Func<string, string[]> lister)
	{
		Directory.CreateDirectory(dossier);
		return lister(dossier).OrderBy(e => e).ToList();
	}

	/// <summary>A map (partie empty) or a saved game (map empty).</summary>
	Hashtable Item(string map, string partie, Hashtable options)
	{
		string chemin = map != "" ? map : partie.TrimEnd('/');
		var item = new Hashtable {
			{ "title", Path.GetFileName(chemin) }, { "selected", false },
			{ "desc1", File.GetLastWriteTime(chemin).ToString("yyyy-MM-dd HH:mm") },
			{ "onLoad", (Action)(() => Lancer(map, partie, (Hashtable)options["settings"])) },
		};
		if (partie != "")
		{
			item["onDelete"] = (Action)(() => { Directory.Delete(chemin, true); Rafraichir(); });
			item["onRename"] = (Action)(() => Renommer(chemin, options["newName"] as UILabel));
		}
		return item;
	}

	void Lancer(string map, string partie, Hashtable settings)
	{
		PersistentGameParameters p = PersistentGameParameters.Find();
		if (p == null) p = new GameObject("PersistentGameParameters").AddComponent<PersistentGameParameters>();
		p.architecteMap = map;
		p.architectePartie = partie;
		p.modeDeJeu = settings["modeDeJeu"] as string ?? "Sandbox";
		Application.LoadLevel(sceneDeJeu);
	}

	void Renommer(string chemin, UILabel nom)
	{
		if (nom == null || string.IsNullOrEmpty(nom.text)) return;
		Directory.Move(chemin, Path.Combine(Path.GetDirectoryName(chemin), nom.text));
		Rafraichir();
	}

	/// <summary>Rebuilds the lists drawn from this source, after a change on disk.</summary>
	void Rafraichir()
	{
		foreach (UIMenuPopulator1 p in FindObjectsOfType(typeof(UIMenuPopulator1)))
			if (p.populator == this) p.Refresh();
	}
}
