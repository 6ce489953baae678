/// <summary>
/// Relayed when a unit tears a rock cell out of the ground: a unit that stood on that cell is
/// left without floor and tumbles.
/// </summary>
public class RelaisArrachage
{
	int cellule;

	public RelaisArrachage(ContexteAction contexte)
	{
		cellule = contexte.valeur;
	}

	public void Invoke()
	{
		Brixtron dessus = Architecte.GetVoxel(cellule + Voxel.up).brixtron;
		if (dessus) dessus.chuteLibre = true;
	}
}
