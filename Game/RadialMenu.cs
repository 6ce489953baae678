using System.Collections.Generic;

/// <summary>
/// The pie menus, by name. Each menu is an Array of items, each item an Array of strings
/// (label, icon, action[, tooltip]); menuActuel names the one the pie shows.
/// </summary>
public class RadialMenu
{
	public static Dictionary<string, UnityScript.Lang.Array> menus = new Dictionary<string, UnityScript.Lang.Array>();
	public static string menuActuel;

	public static void AddMenu(string nom, UnityScript.Lang.Array items)
	{
		menus[nom] = items;
	}

	public static void SetMenuActuel(string nom)
	{
		if (menus.ContainsKey(nom)) menuActuel = nom;
		else Donnees.LogWarning("RadialMenu : pas de menu " + nom);
	}
}
