using UnityEngine;

/// <summary>
/// Immediate-mode helpers for the debug panels, called from OnGUI. A panel (Boite) is a grid of
/// cells, a cell being one button (tailleBouton) and a margin (marge, pixels); the other helpers
/// take x, y and widths in cells from the panel's top-left cell, or from the content's inside a
/// scroll area. As a component it is the panels' host: F2 opens and closes the cutscene panel.
/// </summary>
public class DebugMenu : MonoBehaviour
{
	public bool ouvert;

	void Update()
	{
		if (!Input.GetKeyDown(KeyCode.F2) || !Cinematiques.Moi) return;
		ouvert = !ouvert;
		if (!ouvert) Cinematiques.Moi.MenuClose();
	}

	void OnGUI()
	{
		if (ouvert && Cinematiques.sequences != null) Cinematiques.Moi.Menu();
	}

	public static Vector2 tailleBouton = new Vector2(120, 24);
	public static float marge = 4;
	/// <summary>Width of a checkbox, in cells.</summary>
	public static float largeurCheckbox = 0.25f;
	static Vector2 origine, origineBoite, scroll;
	static float largeurBoite;

	/// <summary>The pixel size of a panel of largeur × hauteur cells.</summary>
	public static Rect CalculerTailleBoite(float largeur, float hauteur)
	{
		return new Rect(0, 0, largeur * (tailleBouton.x + marge) + marge, hauteur * (tailleBouton.y + marge) + marge);
	}

	/// <summary>A panel at pixel x, y; a negative x or y counts from the right or bottom edge.</summary>
	public static void Boite(float x, float y, float largeur, float hauteur)
	{
		Rect r = CalculerTailleBoite(largeur, hauteur);
		r.x = x < 0 ? Screen.width + x - r.width : x;
		r.y = y < 0 ? Screen.height + y - r.height : y;
		GUI.Box(r, "");
		origine = origineBoite = new Vector2(r.x + marge, r.y + marge);
		largeurBoite = largeur;
	}

	static Rect Case(float x, float y, float largeur)
	{
		return new Rect(origine.x + x * (tailleBouton.x + marge), origine.y + y * (tailleBouton.y + marge), largeur * (tailleBouton.x + marge) - marge, tailleBouton.y);
	}

	/// <summary>A label from x to the panel's right edge.</summary>
	public static void Texte(float x, float y, string texte)
	{
		GUI.Label(Case(x, y, largeurBoite - x), texte);
	}

	/// <summary>A scroll area of largeur × lignes cells showing nombre rows of largeurContenu cells.</summary>
	public static void DebutScroll(float x, float y, float largeur, float lignes, float largeurContenu, float nombre)
	{
		Rect position = Case(x, y, largeur);
		position.height = lignes * (tailleBouton.y + marge);
		Rect contenu = new Rect(0, 0, largeurContenu * (tailleBouton.x + marge), nombre * (tailleBouton.y + marge));
		scroll = GUI.BeginScrollView(position, scroll, contenu);
		origine = Vector2.zero;
	}

	public static void FinScroll()
	{
		GUI.EndScrollView();
		origine = origineBoite;
	}

	public static bool Checkbox(float x, float y, bool valeur)
	{
		return GUI.Toggle(Case(x, y, largeurCheckbox), valeur, "", "toggle");
	}

	public static bool GuiBouton(float x, float y, string texte, float largeur = 1)
	{
		return GUI.Button(Case(x, y, largeur), texte);
	}

	/// <summary>A button that stays down while valeur is true; a click flips it.</summary>
	public static bool CheckBouton(float x, float y, bool valeur, string texte, float largeur = 1)
	{
		return GUI.Toggle(Case(x, y, largeur), valeur, texte, "button");
	}
}
