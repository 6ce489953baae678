using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Detecteur kept in a PlaneTree: each placed object is one point at its cell's position, and
/// sphere queries take the tree's box query and keep the points within the radius.
/// </summary>
public class PlaneTreeDetecteur : Detecteur
{
	class Entree
	{
		public int id, index;
		public object objet;
	}

	PlaneTree arbre = new PlaneTree();
	Dictionary<int, Entree> entrees = new Dictionary<int, Entree>();
	int prochainId = 1;

	public override int NouvelIdentifiant(object objet)
	{
		Entree entree = new Entree { id = prochainId++, objet = objet };
		entrees.Add(entree.id, entree);
		return entree.id;
	}

	public override void Update(int index, int identifiant)
	{
		Entree entree = entrees[identifiant];
		if (entree.index != 0) arbre.RemovePoint(Voxel.GetVecteur(entree.index), entree);
		entree.index = index;
		if (index != 0) arbre.AddPoint(Voxel.GetVecteur(index), entree);
	}

	public override int GetIdentifiant(int index)
	{
		Entree entree = arbre.GetObjectAtPoint(Voxel.GetVecteur(index)) as Entree;
		return entree == null ? -1 : entree.id;
	}

	public override void Oublier(int identifiant)
	{
		Update(0, identifiant);
		entrees.Remove(identifiant);
	}

	public override object[] CheckSphere(int index, float rayon)
	{
		Vector3 centre = Voxel.GetVecteur(index);
		Classeur<Vector3> points = new Classeur<Vector3>();
		Classeur<object> objets = new Classeur<object>();
		arbre.GetPointsInsideBox(new Bounds(centre, Vector3.one * (rayon * 2)), points, objets);
		List<object> resultat = new List<object>();
		for (int i = 0; i < objets.Count; i++)
			if ((points[i] - centre).sqrMagnitude <= rayon * rayon) resultat.Add((objets[i] as Entree).objet);
		return resultat.ToArray();
	}
}
