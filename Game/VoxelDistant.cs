using UnityEngine;

/// <summary>
/// One cell of the distant-terrain summary: the cell of level r (Base^r voxels a side) around
/// centre. IleDistante's stage functions fill it; Preparer runs them in order, each once.
/// </summary>
public class VoxelDistant
{
	// Stages, in the order Preparer runs them; after the last one the cell is ready to render.
	public const int EtapeCalculerEtatInitial = 1, EtapeImprimerCoins = 2, EtapeCalculerConfig = 5, EtapeRendre = 6;
	const int EtapeCalculerSommets = 3, EtapeCalculerVolume = 4;

	public Vector3 centre;
	public int r;
	/// <summary>Index of the voxel at the centre.</summary>
	public int scalaire;
	/// <summary>0 undetermined, 1 empty, 2 solid, 3 surface.</summary>
	public int etat;
	/// <summary>The 8 corners relative to the centre (level 0: to the voxel); zero means missing.</summary>
	public Vector3[] sommets;
	/// <summary>0 means not computed.</summary>
	public float volume;
	/// <summary>Face bits: exposed faces, and faces meeting finer or coarser cells.</summary>
	public int config, configVersPetit, configVersGros;
	int etape;

	public VoxelDistant(Vector3 centre, int r)
	{
		this.centre = centre;
		this.r = r;
		scalaire = Voxel.GetScalaire(centre);
	}

	/// <summary>
	/// Runs every stage up to jusqua not run yet. A stage counts as run from its start, so the
	/// stages of neighbours that come back to this cell do not run it again.
	/// </summary>
	public void Preparer(int jusqua)
	{
		while (etape < jusqua)
		{
			switch (++etape)
			{
				case EtapeCalculerEtatInitial: IleDistante.CalculerEtatInitial(this); break;
				case EtapeImprimerCoins: IleDistante.ImprimerCoins(this); break;
				case EtapeCalculerSommets: IleDistante.CalculerSommets(this); break;
				case EtapeCalculerVolume: IleDistante.CalculerVolume(this); break;
				case EtapeCalculerConfig: IleDistante.CalculerConfig(this); break;
				case EtapeRendre: IleDistante.CalculerConfig_Passe2(this); break;
			}
		}
	}
}
