using UnityEngine;

/// <summary>
/// A group's beacon in the world: a marker at a cell, with a radius in cells, that shows where the
/// group's work is. It becomes its group's beacon when made, and goes away with its group.
/// </summary>
public class BaliseAI : MonoBehaviour
{
	public Groupe groupe;
	public string description;
	public string etiquette;
	public int rayon;
	public int dir;
	public bool etaitSelectionnee;
	int cellule;

	/// <summary>The beacon's cell; setting it moves the beacon there.</summary>
	public int index
	{
		get { return cellule; }
		set { cellule = value; transform.position = Voxel.GetVecteur(value); }
	}

	public static BaliseAI Nouveau(int index, int rayon, int groupeId, string description, string tag)
	{
		BaliseAI balise = new GameObject("BaliseAI " + description + " " + groupeId).AddComponent<BaliseAI>();
		balise.index = index;
		balise.rayon = rayon;
		balise.description = description;
		balise.etiquette = tag;
		balise.groupe = Groupe.FindID(groupeId);
		if (balise.groupe != null)
		{
			if (balise.groupe.balise) Destroy(balise.groupe.balise.gameObject);
			balise.groupe.balise = balise;
		}
		return balise;
	}

	/// <summary>True when tag is the group's description or the beacon's tag, e.g. "persistant".</summary>
	public bool CheckTag(string tag)
	{
		return tag == description || tag == etiquette;
	}

	void Update()
	{
		if (!Groupe.Exists(groupe)) Destroy(gameObject);
	}
}
