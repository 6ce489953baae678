using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ladder against a wall. index is its top cell and dir the face toward the wall (as for Porte).
/// Units climb from its foot (Sortie, straight under index, on the ground) to the cell on top of
/// the wall (Entree), or go down the other way; Start links these two cells in the path graph.
/// </summary>
[Serializable]
public class Echelle : ObjetDynamique, Passage
{
	/// <summary>The ladders by the cells where they are taken: their Entree and their Sortie.</summary>
	public static Dictionary<int, Echelle> cases = new Dictionary<int, Echelle>();

	public int index;
	public int dir;
	public int Entree;
	public int Sortie;
	/// <summary>Cells from Sortie up to index; the climb takes hauteur - 1 seconds.</summary>
	public int hauteur;

	/// <summary>A ladder at index facing the wall on side dir (a face index minus 1).</summary>
	public static Echelle Nouvelle(int index, int dir)
	{
		var objet = (GameObject)Instantiate(Resources.Load("Prefabs/ObjetsDynamiques/Echelle/Echelle"), Voxel.GetVecteur(index), Calcule.ConfigToRotation(Calcule.FaceIndexToConfig(dir + 1)));
		var echelle = (Echelle)objet.AddComponent(typeof(Echelle));
		echelle.index = index;
		echelle.dir = dir;
		return echelle;
	}

	/// <summary>The ground cell under a, the ladder's foot; 0 when there is no ground.</summary>
	public static int TrouverBase(int a)
	{
		for (int p = a; Voxel.GetY(p) > 0; p -= Voxel.up)
			if (Voxel.Plein(p - Voxel.up))
				return p;
		return 0;
	}

	public virtual void Start()
	{
		Placer(index, dir, false);
		Sortie = TrouverBase(index);
		Entree = index + Calcule.FaceIndexToScalaire(dir + 1);
		hauteur = Voxel.GetY(index) - Voxel.GetY(Sortie) + 1;
		if (Sortie == 0)
			return;
		cases[Entree] = this;
		cases[Sortie] = this;
		Lier(Sortie, Entree);
		Lier(Entree, Sortie);
	}

	public virtual void OnDestroy()
	{
		foreach (int c in new int[] { Entree, Sortie })
		{
			Echelle echelle;
			if (cases.TryGetValue(c, out echelle) && echelle == this)
				cases.Remove(c);
			EnsembleQuatuor liens;
			if (PathNode.portes.TryGetValue(c, out liens))
			{
				liens.RemoveLinksBy(new int[] { index });
				PathNode.MiseAJour(c);
			}
		}
	}

	void Lier(int depuis, int vers)
	{
		EnsembleQuatuor liens;
		if (!PathNode.portes.TryGetValue(depuis, out liens))
			PathNode.portes[depuis] = liens = new EnsembleQuatuor();
		liens.Add(new Quatuor(3, vers, 10 * hauteur, index));
		PathNode.MiseAJour(depuis);
	}

	public int Index()
	{
		return index;
	}

	/// <summary>The cells of the ladder's column, from its foot up.</summary>
	public override int[] GetCases()
	{
		int[] c = new int[Math.Max(hauteur, 0)];
		for (int i = 0; i < c.Length; i++)
			c[i] = Sortie + i * Voxel.up;
		return c;
	}

	public int Deplacement()
	{
		return 1;
	}

	public string Anim()
	{
		return "ladder_up";
	}

	public float Delais()
	{
		return hauteur - 1;
	}

	/// <summary>A ladder does nothing when a unit takes it.</summary>
	public void Engager(Brixtron b)
	{
	}
}
