using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One cell of the world and the index maths. A cell index packs x | z &lt;&lt; 10 | y &lt;&lt; 20; cells
/// are grouped in mega-voxels of 16³ whose index (G) packs gx | gz &lt;&lt; 6 | gy &lt;&lt; 12, and P is the
/// position inside the mega-voxel. The cell's info word (kept by Architecte) packs its block:
/// type (bits 0-6), variante (7-10), pair face + 1 (11-13), pv (14-16) and "filled" (17); an
/// empty cell has info 0. A Voxel object is made on demand for a cell and keeps what is not in
/// the info word.
/// </summary>
public class Voxel
{
	public const int up = 1 << 20, forward = 1 << 10, gUp = 1 << 12, gForward = 1 << 6;
	internal const int PLEIN = 1 << 17;

	/// <summary>Block types by type | variante &lt;&lt; 7 | dir &lt;&lt; 11 (filled by TypeDeBloc.Batire).</summary>
	public static TypeDeBloc[] tableau = new TypeDeBloc[1 << 13];
	public static string[] exceptions;
	/// <summary>The 27 offsets of the 3×3×3 cube around a cell: x fastest, then z, then y (9-17 is the cell's own layer).</summary>
	public static readonly int[] rubikIndexToScalaire = Rubik();

	public int index;
	/// <summary>Heights of the four top corners, 4 bits each in Geometrie.Cube face-0 order (0..3); -1 for a full cube.</summary>
	public int niveaux = -1;
	public int dejaMarche, numeroCellule, pId, attacheIndex = -1;
	public byte aCreuser, arbre;
	public bool invincible;
	public Brixtron brixtron, brixtronPercu;
	public CubeFantome cubeFantome;
	public ObjetDynamique obstacle;
	public HashSet<ObjetDynamique> listeAcces = new HashSet<ObjetDynamique>();

	public Voxel(int index) { this.index = index; }

	static int[] Rubik()
	{
		int[] r = new int[27];
		for (int i = 0; i < 27; i++) r[i] = (i % 3 - 1) + (i / 3 % 3 - 1) * forward + (i / 9 - 1) * up;
		return r;
	}

	public int info
	{
		get { return Architecte.GetVoxelInfo(index); }
		set { Architecte.SetVoxelInfo(index, value); }
	}

	public bool check
	{
		get { return (info & PLEIN) != 0; }
		set { info = value ? info | PLEIN : 0; }
	}

	// Index maths.
	public static int GetScalaire(int x, int y, int z) { return x | (z << 10) | (y << 20); }
	public static int GetScalaire(Vector3 v) { return GetScalaire(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y), Mathf.RoundToInt(v.z)); }
	public static Vector3 GetVecteur(int index) { return new Vector3(GetX(index), GetY(index), GetZ(index)); }
	public static int GetX(int index) { return index & 1023; }
	public static int GetY(int index) { return (index >> 20) & 1023; }
	public static int GetZ(int index) { return (index >> 10) & 1023; }
	public static int GetXZ(int index) { return index & (up - 1); }
	public static int GetPX(int index) { return index & 15; }
	public static int GetPY(int index) { return GetY(index) & 15; }
	public static int GetPZ(int index) { return GetZ(index) & 15; }
	public static int GetGX(int index) { return GetX(index) >> 4; }
	public static int GetGY(int index) { return GetY(index) >> 4; }
	public static int GetGZ(int index) { return GetZ(index) >> 4; }
	public static int GetGScalaire(int index) { return GetGX(index) | GetGZ(index) << 6 | GetGY(index) << 12; }
	/// <summary>Horizontal distance in cells (the larger of |dx| and |dz|).</summary>
	public static int GetDistXZ(int a, int b) { return Mathf.Max(Mathf.Abs(GetX(a) - GetX(b)), Mathf.Abs(GetZ(a) - GetZ(b))); }
	public static int GetDistY(int a, int b) { return Mathf.Abs(GetY(a) - GetY(b)); }

	// Info word.
	public static int GetTypeBloc(int info) { return info & 127; }
	public static int GetVariante(int info) { return (info >> 7) & 15; }
	/// <summary>Offset from the cell to its pair, 0 for none.</summary>
	public static int GetPaireIndex(int info) { return Calcule.FaceIndexToScalaire(((info >> 11) & 7) - 1); }
	public static bool NonVide(int index) { return Architecte.GetVoxelInfo(index) != 0; }
	public static bool Plein(int index) { return (Architecte.GetVoxelInfo(index) & PLEIN) != 0; }

	/// <summary>The block type's name, used as the surface of its sounds.</summary>
	public static string GetSurface(int info)
	{
		Hashtable h = TypeDeBloc.table[GetTypeBloc(info)] as Hashtable;
		return h == null ? string.Empty : ((string)h["nom"]).Trim();
	}

	public static string GetParticulesGarnotte(int garnotte) { return garnotte == 0 ? "ParticulesGarnotte" : "ParticulesGarnotte" + garnotte; }

	/// <summary>Corner heights of a slope rising toward the neighbour at that offset (-1 when not horizontal).</summary>
	public static int CoteVers(int scalaire)
	{
		switch (Calcule.ScalaireToFaceIndex(scalaire))
		{
			case 1: return 0x0033;
			case 2: return 0x3300;
			case 3: return 0x0330;
			case 4: return 0x3003;
			default: return -1;
		}
	}

	/// <summary>Offset to the neighbour one level down on side coin (0 forward, 1 right, 2 back, 3 left) when the slope goes down there, else 0.</summary>
	public static int GetBranchement(int niveaux, int coin)
	{
		int a = (niveaux >> (4 * coin)) & 15, b = (niveaux >> (4 * ((coin + 1) & 3))) & 15;
		if (niveaux == -1 || a >= 3 || b >= 3) return 0;
		return Calcule.FaceIndexToScalaire(new[] { 1, 3, 2, 4 }[coin & 3]) - up;
	}

	/// <summary>Writes the top corners (Geometrie.Cube vertices 0-3) at their heights; the bottom ones stay.</summary>
	public static void GetSommetsDessus(int niveaux, Vector3[] sommets)
	{
		for (int k = 0; k < 4; k++)
		{
			int s = Geometrie.Cube.f[0].s[k].iSommet;
			int n = niveaux == -1 ? 3 : Mathf.Min(3, (niveaux >> (4 * k)) & 15);
			sommets[s] = new Vector3(sommets[s].x, n / 6f, sommets[s].z);
		}
	}

	/// <summary>Whether a unit standing in cell de reaches cell vers (next to it, at most one level up or down).</summary>
	public static bool Placable(int de, int vers) { return Placable(de, new int[] { vers }, 2) != 0; }

	/// <summary>The first of the cells that a unit in cell de reaches: next to it and less than hauteur levels up or down; 0 for none.</summary>
	public static int Placable(int de, int[] cases, int hauteur)
	{
		foreach (int c in cases)
			if (c != de && GetDistXZ(de, c) <= 1 && GetDistY(de, c) < hauteur) return c;
		return 0;
	}

	/// <summary>A wooden block holds when a wooden block lies beside one of its halves.</summary>
	public static bool CheckBoisStable(int type, int a, int b)
	{
		if (tableau[type].bois == 0) return false;
		foreach (int c in new[] { a, b })
			for (int f = 1; f < 5; f++)
			{
				int v = c + Calcule.FaceIndexToScalaire(f);
				if (v != a && v != b && Plein(v) && tableau[GetTypeBloc(Architecte.GetVoxelInfo(v))].bois != 0) return true;
			}
		return false;
	}

	// The same on this cell.
	public int GetTypeBloc() { return GetTypeBloc(info); }
	public int GetPaireIndex() { return index + GetPaireIndex(info); }
	public string GetSurface() { return GetSurface(info); }
	public bool Plein() { return check; }
	public Vector3 GetPosition() { return GetVecteur(index); }
	public int GetPv() { return (info >> 14) & 7; }
	public void SetPv(int pv) { info = (info & ~(7 << 14)) | (Mathf.Clamp(pv, 0, 7) << 14); }
	public void SetTypeBloc(byte type) { info = (info & ~127) | (type & 127); }
	public void SetVariante(byte variante) { info = (info & ~(15 << 7)) | ((variante & 15) << 7); }
	public void SetPaireIndex(int paire) { info = (info & ~(7 << 11)) | ((Calcule.ScalaireToFaceIndex(paire - index) + 1) << 11); }
	public void SetAttacheIndex(int attache) { attacheIndex = attache; }
	/// <summary>False marks the cell as changed since the map was loaded (it goes into saved games).</summary>
	public void SetAuthentique(bool authentique) { Architecte.SetAuthentique(index, authentique); }
	public bool GetTerrain() { return check && tableau[GetTypeBloc()].terrain != 0; }
	public bool GetCroute() { return check && tableau[GetTypeBloc()].croute != 0; }
	/// <summary>Empty, with a filled cell below.</summary>
	public bool Marchable() { return !check && Plein(index - up); }

	/// <summary>Faces that show: those whose neighbour is empty, and the top of a sloped cell.</summary>
	public int GetHackedConfig()
	{
		int config = niveaux != -1 ? 1 : 0;
		for (int f = 0; f < 6; f++)
			if (!NonVide(index + Calcule.FaceIndexToScalaire(f))) config |= 1 << f;
		return config;
	}

	/// <summary>A hit: an anti ghost on the cell takes it (and removes the block once done), else one point of damage.</summary>
	public bool Dommage()
	{
		if (cubeFantome != null && cubeFantome.anti) return cubeFantome.Dommage();
		return Dommage(1);
	}

	/// <summary>Adds damage to the block; at 7 pv it breaks (with debris). True when it broke.</summary>
	public bool Dommage(int qte)
	{
		if (!check || invincible) return false;
		int pv = GetPv() + qte;
		if (pv < 7)
		{
			SetPv(pv);
			return false;
		}
		Architecte.DeBloc(GetPosition(), true);
		return true;
	}
}
