using System;
using UnityEngine;

/// <summary>
/// The taskbar at the bottom of the game view (a component on "Jeu"): three rows of buttons, from
/// the top: the active group's menu (the MenusGroupe book's buttons for its kind; a button's Effect
/// names the Groupe function run on the group), the groups with their icon, blocks and workers
/// (select one; "+Kind" makes sure an empty group of that kind is active), and the tools of the
/// current pie menu (Info/Menus.txt; an item's action is the tool id). The active group and tool
/// are marked with "*".
/// </summary>
public class TaskbarMenu : MonoBehaviour
{
	/// <summary>Height of the taskbar from the bottom of the screen.</summary>
	public const float hauteur = 120;
	static readonly string[] sortes = { "Construire", "Miner", "Bucher" };
	float x;

	/// <summary>Nothing is selected any more: the hand goes back to the default tool.</summary>
	public static void ToutDeSelectionner()
	{
		BoutonOutil.OutilActif = 4;
	}

	bool Bouton(float y, string texte)
	{
		x += 110;
		return GUI.Button(new Rect(x - 110, y, 100, 30), texte);
	}

	/// <summary>The group's icon, left of its button.</summary>
	bool Icone(float y, Texture icone)
	{
		GUI.DrawTexture(new Rect(x, y, 30, 30), icone);
		x += 40;
		return true;
	}

	void OnGUI()
	{
		if (!Architecte.commence) return;
		float y = Screen.height - hauteur;
		Classeur<Groupe.Bouton> menu;
		Groupe actif = Groupe.actif, choix = null;
		x = 0;
		if (Groupe.Exists(actif) && Groupe.listeMenu.TryGetValue(actif.description, out menu))
			foreach (Groupe.Bouton bouton in menu)
				if (Bouton(y, bouton.nom)) typeof(Groupe).GetMethod(bouton.effet, new Type[] { typeof(Groupe) }).Invoke(null, new object[] { actif });
		x = 0;
		foreach (Groupe g in Groupe.liste)
			if (Groupe.Exists(g) && Icone(y + 40, Groupe.ObtenirIconeDeGroupe(g.description, g.tag)) && Bouton(y + 40, g.description + " " + g.id + " (" + g.cubeFantomes.Count + " blocs, " + g.Count + " ouvriers)" + (g == actif ? "*" : ""))) choix = g;
		if (choix != null) Groupe.Selectionner(choix);
		foreach (string sorte in sortes)
			if (Bouton(y + 40, "+" + sorte)) Groupe.Async.Nouveau().StartCoroutine(Groupe.Async.Nouveau().Load(0, sorte, string.Empty));
		x = 0;
		foreach (UnityScript.Lang.Array item in RadialMenu.menus[RadialMenu.menuActuel])
		{
			int outil = int.Parse((string)item[2]);
			if (Bouton(y + 80, item[0] + (outil == BoutonOutil.OutilActif ? "*" : ""))) BoutonOutil.OutilActif = outil;
		}
	}
}
