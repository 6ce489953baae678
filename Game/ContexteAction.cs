/// <summary>
/// State the order loop (Brixtron.Action) shares with the callbacks it hands out: a cell or count
/// (valeur), the unit aimed at (cible), and whether the arrow reached it (touche).
/// </summary>
public class ContexteAction
{
	public int valeur;
	public Brixtron cible;
	public bool touche;
}
