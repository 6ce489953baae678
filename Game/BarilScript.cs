using UnityEngine;

/// <summary>
/// A barrel: carried whole, it holds Tron stone that a crystal absorbs, and it can blow up
/// (Explosifs). Barrels lying loose (no unit above them in the hierarchy) are kept in detecteur
/// at their cell; a carried one is at cell 0, where no query finds it.
/// </summary>
public class BarilScript : Reserve
{
	public static Detecteur detecteur = new PlaneTreeDetecteur();

	int identifiant, cellule;

	public static BarilScript Nouveau(int index)
	{
		var objet = (GameObject)Instantiate(Resources.Load("Prefabs/ObjetsDynamiques/Baril/Baril"), Voxel.GetVecteur(index), Quaternion.identity);
		objet.tag = "Ramassable";
		Neo.ClasseMoi("Barils", objet);
		objet.AddComponent<Explosifs>();
		var baril = objet.AddComponent<BarilScript>();
		Architecte.GetVoxel(index).obstacle = baril;
		return baril;
	}

	void Awake()
	{
		identifiant = detecteur.NouvelIdentifiant(this);
	}

	void Update()
	{
		int ici = Voxel.GetScalaire(transform.position);
		for (Transform t = transform.parent; t != null; t = t.parent)
			if (t.GetComponent<Brixtron>()) ici = 0;
		if (ici != cellule) detecteur.Update(cellule = ici, identifiant);
	}

	void OnDestroy()
	{
		base.OnDestroy();
		detecteur.Oublier(identifiant);
		Voxel voxel = Architecte.GetVoxel(GetCases()[0], false);
		if (voxel != null && voxel.obstacle == this) voxel.obstacle = null;
	}
}
