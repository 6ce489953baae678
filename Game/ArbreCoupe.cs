using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tree being cut, listed by its cell. Each blow (Frappe) takes one pv; at 0 the tree leaves
/// its cell, falls away from the cutter and lies as a trunk that units take wood from, and it is
/// removed once emptied.
/// </summary>
public class ArbreCoupe : Reserve
{
	public static Dictionary<int, GameObject> liste = new Dictionary<int, GameObject>();
	const int bois = 2, buches = 3;

	public int index;

	/// <summary>The tree being cut in that cell, made on the first blow (again after a level change).</summary>
	public static ArbreCoupe Nouveau(int index)
	{
		GameObject coupe;
		if (liste.TryGetValue(index, out coupe) && coupe) return coupe.GetComponent<ArbreCoupe>();
		var objet = (GameObject)Instantiate(Resources.Load("Prefabs/ObjetsDynamiques/Arbre/ArbreCoupe"), Voxel.GetVecteur(index), Quaternion.identity);
		var arbre = objet.AddComponent<ArbreCoupe>();
		arbre.index = index;
		arbre.stoque = new Contenant(bois, buches * 20);
		arbre.pv = 3;
		liste[index] = objet;
		return arbre;
	}

	public void Frappe(int depuis)
	{
		if (pv <= 0) return;
		pv--;
		if (pv > 0) return;
		Vector3 chute = Voxel.GetVecteur(index) - Voxel.GetVecteur(depuis);
		chute.y = 0;
		transform.rotation = Quaternion.AngleAxis(90, Vector3.Cross(Vector3.up, chute)) * transform.rotation;
		Architecte.GetVoxel(index).arbre = 0;
		stoque.Ajout(bois, buches);
	}

	public override object Prendre(Contenant sac, bool mine)
	{
		object pris = base.Prendre(sac, mine);
		if (pv <= 0 && stoque.contenu == 0)
		{
			liste.Remove(index);
			Architecte.RemoveComponent(gameObject);
		}
		return pris;
	}
}
