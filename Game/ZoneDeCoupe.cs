/// <summary>
/// The logging area of a Bucher group: every tree within rayon cells of the centre is the group's
/// to cut. The group holds it in zoneDeCoupe, which makes the group non-empty.
/// </summary>
public class ZoneDeCoupe : ChefDeCoupe
{
	public int index;
	public int rayon;
	public Groupe groupe;

	/// <summary>Replaces the group's previous area, if any.</summary>
	public static ZoneDeCoupe Nouvelle(int index, int rayon, Groupe groupe)
	{
		if (groupe.zoneDeCoupe != null) groupe.zoneDeCoupe.Delete();
		ZoneDeCoupe zone = new ZoneDeCoupe { index = index, rayon = rayon, groupe = groupe };
		groupe.zoneDeCoupe = zone;
		return zone;
	}

	public int Index() { return index; }

	public int GetRayon() { return rayon; }

	public void Delete()
	{
		if (groupe.zoneDeCoupe == this) groupe.zoneDeCoupe = null;
	}
}
