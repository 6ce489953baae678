using UnityEngine;

/// <summary>
/// Draws the ghost blocks of one group (the one made without a group draws the ghosts that belong
/// to no live group) as meshes on child objects. Setting etape to 1 asks for a redraw, which runs
/// at the next Update: valid, unselected ghosts out of quarantine go into the cube, special and
/// structure meshes (as CubeFantome.GetMesh sorts them); selected, not yet valid or quarantined
/// ghosts are drawn apart on "Signales".
/// </summary>
public class CubeFantomeAfficheur : MonoBehaviour
{
	static readonly string[] noms = { "Fantomes", "Special", "Intermediaire", "Signales" };

	public Groupe groupe;
	public int etape;
	SuperMesh[] calques;

	public static CubeFantomeAfficheur Nouveau(Groupe groupe)
	{
		GameObject objet = new GameObject("CubeFantomeAfficheur" + (groupe == null ? "" : " " + groupe.id));
		CubeFantomeAfficheur afficheur = objet.AddComponent<CubeFantomeAfficheur>();
		afficheur.groupe = groupe;
		afficheur.etape = 1;
		return afficheur;
	}

	/// <summary>Blocks changed in the world: redraw, and for the one without a group every group's too.</summary>
	public void Changement()
	{
		etape = 1;
		if (groupe == null)
			foreach (Groupe g in Groupe.liste)
				if (g.cubeFantomeAfficheur) g.cubeFantomeAfficheur.etape = 1;
	}

	public void Delete()
	{
		Destroy(gameObject);
	}

	void Update()
	{
		if (etape != 1) return;
		etape = 0;
		MeshInfoClasse[] mi = new MeshInfoClasse[noms.Length];
		for (int i = 0; i < mi.Length; i++) mi[i] = new MeshInfoClasse();
		foreach (CubeFantome fantome in CubeFantome.liste.Values)
		{
			if (groupe != null ? fantome.groupe != groupe : Groupe.Exists(fantome.groupe)) continue;
			if (fantome.valide && fantome.timerProbleme <= Time.time && !fantome.CheckSelection()) fantome.GetMesh(mi[0], mi[1], mi[2]);
			else fantome.GetMesh(mi[3]);
		}
		if (calques == null)
		{
			calques = new SuperMesh[noms.Length];
			for (int i = 0; i < noms.Length; i++)
			{
				GameObject calque = new GameObject(noms[i], typeof(MeshFilter), typeof(MeshRenderer));
				calque.transform.parent = transform;
				calques[i] = calque.AddComponent<SuperMesh>();
			}
		}
		for (int i = 0; i < noms.Length; i++) calques[i].SetMesh(mi[i]);
	}
}
