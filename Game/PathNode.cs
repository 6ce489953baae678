using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The links between walkable voxels. A node is read from the voxels around a cell, plus the extra
/// links of doors and ladders kept in portes. Load makes a node the current one; Check, Vers and
/// PermissionVers read the current node.
/// Permissions: 0 a step on the same level, 1 a diagonal step on the same level, 2 a drop of one
/// level, 3 a climb of one level or a drop of two (and the links of ladders); 4 means no link.
/// A node is an int[]: its cell, then (destination, permission, cost) for each link, sorted by
/// permission.
/// </summary>
public static class PathNode
{
	public const int AUCUNE = 4;

	/// <summary>The link found by the last Check: destination, permission, cost.</summary>
	public static int[] next = new int[3];
	/// <summary>Extra links leaving a cell. The indexer throws on a cell without any.</summary>
	public static Dictionary<int, EnsembleQuatuor> portes = new Dictionary<int, EnsembleQuatuor>();

	static int[] courant;
	/// <summary>The links of the cells in the cell graph (Cellules), as it last learnt them.</summary>
	static Dictionary<int, int[]> publies = new Dictionary<int, int[]>();
	static readonly int[] couts = { 10, 14, 15, 20 };

	/// <summary>Makes the node of index current and returns it; null when index is not walkable.</summary>
	public static int[] Load(int index)
	{
		courant = Construire(index);
		if (courant != null && !publies.ContainsKey(index) && DansUneCellule(index))
			publies[index] = courant;
		return courant;
	}

	/// <summary>Makes a node returned by Load current again; 0 when there is none.</summary>
	public static int Reload(int[] noeud)
	{
		courant = noeud;
		return noeud == null ? 0 : 1;
	}

	/// <summary>
	/// When the current node's link number i has this permission, puts it in next and returns 1;
	/// else 0. Links are sorted by permission, so a loop over i per permission goes on where the
	/// previous permission's loop stopped.
	/// </summary>
	public static int Check(int i, byte permission)
	{
		int k = 1 + i * 3;
		if (courant == null || k >= courant.Length || courant[k + 1] != permission)
			return 0;
		next[0] = courant[k];
		next[1] = courant[k + 1];
		next[2] = courant[k + 2];
		return 1;
	}

	/// <summary>Permission of the current node's link to destination; AUCUNE without one.</summary>
	public static int PermissionVers(int destination)
	{
		if (courant != null)
			for (int k = 1; k < courant.Length; k += 3)
				if (courant[k] == destination)
					return courant[k + 1];
		return AUCUNE;
	}

	/// <summary>destination if the current node reaches it with at most this permission, else 0.</summary>
	public static int Vers(int destination, int permission)
	{
		return PermissionVers(destination) <= permission ? destination : 0;
	}

	/// <summary>
	/// The walkable cell of the column of cible that a step of at most this permission could end
	/// on: cible itself, one level lower (2), one higher or two lower (3); 0 when there is none.
	/// </summary>
	public static int VersDirection(int cible, int permission)
	{
		if (Marchable(cible)) return cible;
		if (permission >= 2 && Marchable(cible - Voxel.up)) return cible - Voxel.up;
		if (permission >= 3 && Marchable(cible + Voxel.up)) return cible + Voxel.up;
		if (permission >= 3 && Marchable(cible - 2 * Voxel.up)) return cible - 2 * Voxel.up;
		return 0;
	}

	/// <summary>The cells that have a link to index.</summary>
	public static IEnumerable<int> LoadInverse(int index)
	{
		List<int> sources = new List<int>();
		int[] pas = { 1, -1, Voxel.forward, -Voxel.forward };
		List<int> candidats = new List<int>();
		foreach (int d in pas)
			for (int k = -1; k <= 2; k++)
				candidats.Add(index + d + k * Voxel.up);
		for (int i = 0; i < 2; i++)
			for (int j = 2; j < 4; j++)
				candidats.Add(index + pas[i] + pas[j]);
		candidats.AddRange(portes.Keys);
		foreach (int c in candidats)
			if (!sources.Contains(c) && Lie(c, index))
				sources.Add(c);
		return sources;
	}

	/// <summary>
	/// Something changed at index (a block, a door or ladder link): the cell graph learns each link
	/// of the nodes around it whose permission is not the one it knew (a voxel that becomes walkable
	/// gets a cell there), then the column's voxels that are no longer walkable leave their cell.
	/// </summary>
	public static void MiseAJour(int index)
	{
		// Every node is read before the graph changes: its merges read nodes (Load), which must
		// not take as known the links of a node that is still to be published.
		List<int[]> changements = new List<int[]>();
		for (int k = -2; k <= 3; k++)
			for (int dx = -1; dx <= 1; dx++)
				for (int dz = -1; dz <= 1; dz++)
					Publier(index + k * Voxel.up + dx + dz * Voxel.forward, changements);
		// A ladder's far end links to index too.
		foreach (KeyValuePair<int, EnsembleQuatuor> porte in portes)
			if (porte.Value.Exists(q => q.b == index || q.b == index + Voxel.up))
				Publier(porte.Key, changements);
		// Splits and merges flood cells and count the links as they now are: the links that only
		// change are counted first, then those to a voxel that is gone (splits), the merges last.
		foreach (int[] c in changements.OrderBy(x => x[3] == 0 ? 2 : Marchable(x[1]) ? 0 : 1))
			Cellules.ChangerPermission(c[0], c[1], c[2], c[3]);
		Cellules.Reassigner(index);
	}

	static void Publier(int index, List<int[]> changements)
	{
		int[] ancien, nouveau = Construire(index);
		publies.TryGetValue(index, out ancien);
		publies.Remove(index);
		if (ancien == null && nouveau == null)
			return;
		if (nouveau != null)
			publies[index] = nouveau;
		HashSet<int> destinations = new HashSet<int>();
		foreach (int[] noeud in new[] { ancien, nouveau })
			if (noeud != null)
				for (int k = 1; k < noeud.Length; k += 3)
					destinations.Add(noeud[k]);
		foreach (int d in destinations)
		{
			int avant = Permission(ancien, d), apres = Permission(nouveau, d);
			if (avant != apres && (DansUneCellule(d) || Marchable(d)))
				changements.Add(new[] { index, d, avant, apres });
		}
	}

	/// <summary>Forgets what the cell graph knew of every node, after it is built again.</summary>
	public static void Floche()
	{
		publies.Clear();
	}

	static int Permission(int[] noeud, int destination)
	{
		int[] garde = courant;
		Reload(noeud);
		int p = PermissionVers(destination);
		courant = garde;
		return p;
	}

	static bool DansUneCellule(int c)
	{
		Voxel voxel = Architecte.GetVoxel(c, false);
		return voxel != null && voxel.numeroCellule != 0;
	}

	static bool Lie(int source, int destination)
	{
		return Permission(Construire(source), destination) != AUCUNE;
	}

	static bool Dedans(int c)
	{
		return c >= 0 && Voxel.GetY(c) > 0 && Voxel.GetX(c) < Architecte.largeurMonde && Voxel.GetZ(c) < Architecte.largeurMonde;
	}

	static bool Marchable(int c)
	{
		return Dedans(c) && Architecte.GetVoxel(c).Marchable();
	}

	static bool Vide(int c)
	{
		return Dedans(c) && !Voxel.Plein(c);
	}

	static int[] Construire(int index)
	{
		if (!Marchable(index))
			return null;
		List<int>[] liens = { new List<int>(), new List<int>(), new List<int>(), new List<int>() };
		int[] pas = { 1, -1, Voxel.forward, -Voxel.forward };
		int up = Voxel.up;
		foreach (int d in pas)
		{
			int w = index + d;
			if (Marchable(w))
				liens[0].Add(w);
			else if (Marchable(w + up) && Vide(index + up))
				liens[3].Add(w + up);
			else if (Vide(w) && Marchable(w - up))
				liens[2].Add(w - up);
			else if (Vide(w) && Vide(w - up) && Marchable(w - 2 * up))
				liens[3].Add(w - 2 * up);
		}
		for (int i = 0; i < 2; i++)
			for (int j = 2; j < 4; j++)
				if (Marchable(index + pas[i]) && Marchable(index + pas[j]) && Marchable(index + pas[i] + pas[j]))
					liens[1].Add(index + pas[i] + pas[j]);
		List<int> noeud = new List<int> { index };
		for (int p = 0; p < 4; p++)
		{
			foreach (int w in liens[p])
				noeud.AddRange(new[] { w, p, couts[p] });
			EnsembleQuatuor extra;
			if (portes.TryGetValue(index, out extra))
				foreach (Quatuor q in extra)
					if (q.a == p && Marchable(q.b))
						noeud.AddRange(new[] { q.b, q.a, q.c });
		}
		return noeud.ToArray();
	}
}
