using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A chunk of 16×16×16 cells: their info words and Voxel objects (both made on first need), its
/// terrain mesh object, its walkable surface and its trees. A local index packs px | pz &lt;&lt; 4 | py &lt;&lt; 8.
/// </summary>
public class MegaVoxel
{
	const int L = Architecte.largeurMegaVoxel;

	/// <summary>Index of the chunk's lowest corner cell.</summary>
	public int scalaire;
	public int gScalaire;
	/// <summary>Local indices of the filled cells whose top shows (set when the mesh is built).</summary>
	public int[] surface;
	public GameObject terrainRenderer;
	/// <summary>False once a block was placed in it since the level loaded.</summary>
	public bool intacte = true;
	int[] infos;
	Voxel[] voxels;
	int pleins;
	readonly HashSet<int> arbres = new HashSet<int>();
	readonly Dictionary<int, GameObject> arbresAffiches = new Dictionary<int, GameObject>();

	public MegaVoxel(int gScalaire)
	{
		this.gScalaire = gScalaire;
		scalaire = Voxel.GetScalaire((gScalaire & 63) * L, (gScalaire >> 12) * L, ((gScalaire >> 6) & 63) * L);
	}

	/// <summary>Whether it holds any block.</summary>
	public bool utile { get { return pleins > 0; } }

	public static bool NonVide(int g)
	{
		return g >= 0 && g < Architecte.megaVoxels.Length && Architecte.megaVoxels[g] != null && Architecte.megaVoxels[g].utile;
	}

	static int Local(int index) { return Voxel.GetPX(index) | Voxel.GetPZ(index) << 4 | Voxel.GetPY(index) << 8; }

	public int GetInfo(int index) { return infos == null ? 0 : infos[Local(index)]; }

	public void SetInfo(int index, int info)
	{
		if (infos == null)
		{
			if (info == 0) return;
			infos = new int[L * L * L];
		}
		int l = Local(index);
		pleins += (info != 0 ? 1 : 0) - (infos[l] != 0 ? 1 : 0);
		infos[l] = info;
	}

	/// <summary>The cell's Voxel; without creer, null while the chunk has never held anything.</summary>
	public Voxel GetVoxel(int index, bool creer)
	{
		if (voxels == null)
		{
			if (!creer && infos == null) return null;
			voxels = new Voxel[L * L * L];
		}
		int l = Local(index);
		return voxels[l] ?? (voxels[l] = new Voxel(index));
	}

	/// <summary>Rebuilds the terrain mesh and the surface list, then asks for the collider.</summary>
	public void Rendre()
	{
		MeshInfoClasse mi = new MeshInfoClasse();
		List<int> dessus = new List<int>();
		for (int l = 0; infos != null && l < infos.Length; l++)
		{
			int info = infos[l];
			if (info == 0) continue;
			int index = scalaire + (l & 15) + ((l >> 4) & 15) * Voxel.forward + (l >> 8) * Voxel.up;
			int niveaux = voxels != null && voxels[l] != null ? voxels[l].niveaux : -1;
			int faces = niveaux != -1 ? 1 : 0;
			for (int f = 0; f < 6; f++)
				if (!Voxel.NonVide(index + Calcule.FaceIndexToScalaire(f))) faces |= 1 << f;
			if ((faces & 1) != 0) dessus.Add(l);
			if (faces == 0) continue;
			TypeDeBloc t = Voxel.tableau[Voxel.GetTypeBloc(info)];
			Vector3 p = Voxel.GetVecteur(index);
			if (t != null && t.specific != 0)
				ProceduralCube.Specific(Matrix4x4.TRS(p - Vector3.up / 2, Calcule.ConfigToRotation(Calcule.ScalaireToConfig(Voxel.GetPaireIndex(info))), Vector3.one), mi, t.specific);
			else
				Architecte.neo.proceduralCube.Cube(t == null ? 0 : t.texture, p, Calcule.ScalaireToConfig(Voxel.GetPaireIndex(info)), (byte)faces, niveaux, 1f, mi, 0, 1);
		}
		surface = dessus.ToArray();
		if (mi.GetVertexCount() == 0)
		{
			if (terrainRenderer) Object.Destroy(terrainRenderer);
			terrainRenderer = null;
			return;
		}
		if (!terrainRenderer)
		{
			terrainRenderer = new GameObject("MegaVoxel " + gScalaire, typeof(MeshFilter), typeof(MeshRenderer));
			terrainRenderer.layer = 10;
			terrainRenderer.GetComponent<MeshRenderer>().material = Resources.Load("Materials/Terrain") as Material;
			Neo.ClasseMoi("Terrain", terrainRenderer);
		}
		mi.Rendre(terrainRenderer.GetComponent<MeshFilter>().mesh).RecalculateBounds();
		Architecte.colliderOuvrier.Ajouter(gScalaire);
	}

	/// <summary>Gives the terrain object a collider on its mesh.</summary>
	public void Collider()
	{
		if (!terrainRenderer) return;
		MeshCollider c = terrainRenderer.GetComponent<MeshCollider>();
		if (!c) c = terrainRenderer.AddComponent<MeshCollider>();
		c.sharedMesh = terrainRenderer.GetComponent<MeshFilter>().mesh;
	}

	/// <summary>Adds a tree on that cell to the chunk, not yet shown.</summary>
	public void Arbre(int index)
	{
		arbres.Add(index);
		Architecte.GetVoxel(index).arbre = 1;
	}

	/// <summary>Shows the chunk's standing trees and removes the felled ones (arbre 0).</summary>
	public void ArbreAfficher()
	{
		foreach (int index in new List<int>(arbres))
		{
			GameObject objet;
			arbresAffiches.TryGetValue(index, out objet);
			if (Architecte.GetVoxel(index).arbre == 0)
			{
				arbres.Remove(index);
				arbresAffiches.Remove(index);
				if (objet) Object.Destroy(objet);
			}
			else if (!objet && Resources.Load("Prefabs/Arbres/Arbre") != null)
			{
				objet = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Arbres/Arbre"), Voxel.GetVecteur(index) - Vector3.up / 2, Quaternion.identity);
				Neo.ClasseMoi("Arbres", objet);
				arbresAffiches[index] = objet;
			}
		}
	}

	/// <summary>Removes its objects from the scene.</summary>
	public void Effacer()
	{
		if (terrainRenderer) Object.Destroy(terrainRenderer);
		foreach (GameObject objet in arbresAffiches.Values)
			if (objet) Object.Destroy(objet);
	}
}
