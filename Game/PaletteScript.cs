using UnityEngine;

/// <summary>
/// A pallet: a store of Tron stone that units fill and take from (10 stones make a rock). Its
/// children show how full it is.
/// </summary>
public class PaletteScript : Reserve
{
	public int index, dir;

	public static PaletteScript Nouvelle(int index, int dir)
	{
		var objet = (GameObject)Instantiate(Resources.Load("Prefabs/ObjetsDynamiques/Palette/Palette"), Voxel.GetVecteur(index), Calcule.ConfigToRotation(Calcule.FaceIndexToConfig(dir + 1)));
		var palette = objet.AddComponent<PaletteScript>();
		palette.index = index;
		palette.dir = dir;
		palette.Afficher();
		return palette;
	}

	public override void Start()
	{
		Placer(index, dir, true);
		base.Start();
	}

	/// <summary>Shows as many of its children, in order, as its share of weight held.</summary>
	public override void Afficher()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Renderer r = transform.GetChild(i).GetComponent<Renderer>();
			if (r) r.enabled = i * stoque.capacite < stoque.volume * transform.childCount;
		}
	}
}
