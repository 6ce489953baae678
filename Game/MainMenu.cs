using System.Collections;
using UnityEngine;

/// <summary>
/// The in-game hot-corner menu's script: Build() gives UIMenuBuilder1 its entries, which call its
/// members by name. afficherDropbrix opens the sharing screen that Partage draws (and closes it);
/// in the game, the save entry saves it.
/// </summary>
public class MainMenu : MonoBehaviour
{
	public static bool afficherDropbrix;
	/// <summary>The options menu (UIMainMenu1's display, a submenu's content), hidden until asked for.</summary>
	public GameObject menuOptions;

	public Hashtable[] Build()
	{
		return new Hashtable[] {
			new Hashtable { { "position", "HotCorner" }, { "icon", "Menu" }, { "hint", new[] { "Menu", "Options and sharing" } } },
			new Hashtable { { "click", "AfficherOptions" }, { "icon", "Options" }, { "hint", new[] { "Options", "Settings, volumes, quit" } } },
			new Hashtable { { "toggle", "afficherDropbrix" }, { "icon", "Partage" }, { "hint", new[] { "DropSolmerex", "Share your world and see the shadows of others", "Medium" } } },
			new Hashtable { { "click", "Sauvegarder" }, { "condition", "EnJeu" }, { "icon", "Sauvegarde" }, { "hint", new[] { "Sauvegarder", "Save the game in Info/Sauvegarde" } } },
		};
	}

	/// <summary>Saves the game: the game mode and the save strategy answer the signal.</summary>
	public void Sauvegarder()
	{
		Neo.Signal("OnSave");
	}

	/// <summary>Whether a game runs (the save entry shows only then).</summary>
	public bool EnJeu()
	{
		return Neo.instance;
	}

	public void AfficherOptions()
	{
		if (menuOptions != null) menuOptions.transform.parent.GetComponent<UISubmenu1>().Open();
	}
}
