/*
 * Keeps cells, which are groups of voxels tagged with the same numeroCellule, together with the
 * link counts between them. Each cell registers itself in Cellules.i2c when it is created.
 * Floodfill relabels a connected region from its old cell to this one and, unless Cellules.mappage
 * is set, moves the per-level link counts in p2c2n for links leaving and entering the region.
 * Engloutir merges two cells by flooding the smaller into the larger, Temoin finds a voxel still
 * in the cell, and Centre walks the cell to a middle voxel and caches it until a flood clears
 * centreReady.
 */
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class BoxedInt
{
	public int n;
	
	public BoxedInt(int x)
	{
		n = x;
	}
}

[System.Serializable]
public class LienEntrant
{
	public int dehors;
	public int dedans;
	public int permission;
}

[System.Serializable]
public class Cellule
{
	/// <summary>
	/// Next id to hand out; it is static, so ids are unique across all cells made in the process
	/// and start at 1.
	/// </summary>
	[System.NonSerialized]
	public static int prochainID = 1;
	public int numeroCellule;
	public int indexEchantillon;
	/// <summary>
	/// For each permission level p, maps another cell's number to the count of voxel links from
	/// this cell to it at that level; four levels are allocated.
	/// </summary>
	public System.Collections.Generic.Dictionary<int, BoxedInt>[] p2c2n;
	public int pId;
	public int count;
	/// <summary>
	/// Cached middle position; centreReady says whether it still matches the cell's current voxels.
	/// </summary>
	private Vector3 centre;
	private bool centreReady;
	public System.Collections.Generic.List<LienEntrant> entrants;
	
	public Cellule(int indexEchantillon)
	{
		int id, i;
		// Takes the next id and registers the cell but claims no voxel, so count stays 0 until a
		// Floodfill.
		numeroCellule = id = prochainID;
		prochainID = id + 1;
		this.indexEchantillon = indexEchantillon;
		p2c2n = new System.Collections.Generic.Dictionary<int, BoxedInt>[4];
		for (i = 0; i < 4; i++)
		{
			p2c2n[i] = new System.Collections.Generic.Dictionary<int, BoxedInt>();
		}
		Cellules.i2c.Add(numeroCellule, this);
		Cellules.i2n.Add(numeroCellule, new BoxedInt(1));
		pId = 0;
		count = 0;
		centre = Voxel.GetVecteur(indexEchantillon);
		centreReady = false;
		entrants = new System.Collections.Generic.List<LienEntrant>();
	}
	
	/// <summary>
	/// Also claims every voxel reachable from the sample that belongs to the sample's current cell.
	/// </summary>
	public Cellule(int indexEchantillon, bool floodfill) : this(indexEchantillon)
	{
		Voxel depart = Architecte.GetVoxel(indexEchantillon);
		Floodfill(depart, true);
	}
	
	public virtual bool Contient(Voxel v)
	{
		// A null voxel counts as outside the cell.
		bool contient = !RuntimeServices.EqualityOperator(v, null);
		if (contient)
		{
			contient = (v.numeroCellule == numeroCellule);
		}
		return contient;
	}
	
	public virtual bool Contient(int index)
	{
		return this.Contient(Architecte.GetVoxel(index, false));
	}
	
	/// <summary>
	/// Merges two cells and keeps the one with more voxels; on a tie this one keeps. The smaller
	/// cell's voxels connected to its Temoin are flooded in. If that empties it, it leaves
	/// Cellules.i2c; otherwise its rest keeps its number and must recompute its centre. For
	/// example, with 40 and 15 voxels and 12 reached, the survivor has 52 and the other keeps 3.
	/// </summary>
	public virtual Cellule Engloutir(Cellule c)
	{
		Cellule resultat;
		if (count < c.count)
			resultat = c.Engloutir(this);
		else
		{
			Floodfill(Architecte.GetVoxel(c.Temoin), true);
			if (c.count <= 0)
				Cellules.i2c.Remove(c.numeroCellule);
			else
				c.centreReady = false;
			centreReady = false;
			resultat = this;
		}
		return resultat;
	}
	
	/// <summary>
	/// Removes n links to cell i at level p, and a count of n or less deletes the entry: 3 minus 3
	/// removes it, 3 minus 1 leaves 2. An out-of-range level or unknown cell is ignored.
	/// </summary>
	public virtual void EnleverPermission(int i, int p, int n)
	{
		if (p < 0 || p >= PathNode.AUCUNE || !p2c2n[p].ContainsKey(i))
			return ;
		BoxedInt compteur = p2c2n[p][i];
		if (compteur.n <= n)
			p2c2n[p].Remove(i);
		else
			compteur.n = compteur.n - n;
	}
	
	/// <summary>
	/// Adds n links to cell i at level p, creating the entry if needed; levels at or above
	/// PathNode.AUCUNE are ignored.
	/// </summary>
	public virtual void AjouterPermission(int i, int p, int n)
	{
		if (p >= PathNode.AUCUNE)
			return ;
		if (!p2c2n[p].ContainsKey(i))
			p2c2n[p].Add(i, new BoxedInt(n));
		else
			p2c2n[p][i].n = p2c2n[p][i].n + n;
	}
	
	/// <summary>
	/// Any failure, such as an unknown cell or a bad level, reads as 0 links.
	/// </summary>
	public virtual int GetPermission(int i, int p)
	{
		try
		{
			return p2c2n[p][i].n;
		}
		catch (System.Exception)
		{
			return 0;
		}
		
	}
	
	public virtual void Eclater()
	{
	}
	
	public virtual void Floodfill(Voxel v, bool faireLiens)
	{
		// The owner of v before the flood, read once; only that cell's voxels are taken.
		Cellule ancienne = Cellules.ParVoxel(v);
		System.Action<Voxel> remplir = null;
		ancienne.centreReady = false;
		// Relabels the voxel first, so the neighbour test no longer sees it in ancienne and it is
		// never visited twice. It then recurses depth first over level-0 links into ancienne.
		remplir = delegate(Voxel voxel)
		{
			voxel.numeroCellule = numeroCellule;
			ancienne.count = ancienne.count - 1;
			count = count + 1;
			Voxel voisin = null;
			int i, permission;
			int[] noeud = PathNode.Load(voxel.index);
			for (i = 0; PathNode.Reload(noeud) != 0 && PathNode.Check(i, 0) != 0; i++)
			{
				voisin = Architecte.GetVoxel(PathNode.next[0]);
				if (ancienne.Contient(voisin))
					remplir(voisin);
			}
			if (faireLiens && !Cellules.mappage)
			{
				// For each link of a higher level to a voxel outside ancienne, one link count
				// moves from ancienne to this cell.
				for (permission = 1; permission < PathNode.AUCUNE; permission++)
				for (; PathNode.Reload(noeud) != 0 && PathNode.Check(i, ((byte) permission)) != 0; i++)
				{
					voisin = Architecte.GetVoxel(PathNode.next[0]);
					if (!ancienne.Contient(voisin))
					{
						Cellule autre = Cellules.ParVoxel(voisin);
						ancienne.EnleverPermission(autre.numeroCellule, permission, 1);
						// A link to a voxel already in this cell is no link between cells.
						if (autre != this)
							AjouterPermission(autre.numeroCellule, permission, 1);
					}
				}
				// Every link into the voxel follows it, one-way ones too (a drop, a ladder), not only
				// those that answer the voxel's own links.
				foreach (int source in PathNode.LoadInverse(voxel.index))
				{
					voisin = Architecte.GetVoxel(source);
					if (ancienne.Contient(voisin))
						continue;
					Cellule autre = Cellules.ParVoxel(voisin);
					PathNode.Load(source);
					int retour = PathNode.PermissionVers(voxel.index);
					autre.EnleverPermission(ancienne.numeroCellule, retour, 1);
					if (autre != this)
						autre.AjouterPermission(numeroCellule, retour, 1);
				}
			}
		};
		remplir(v);
	}
	
	/// <summary>
	/// Tells whether dst can be reached from src using only level-0 links between voxels of this
	/// cell. src equal to dst is true at once, and a dst outside the cell gives false once the cell
	/// is exhausted.
	/// </summary>
	public virtual bool ExisteCheminInterne(int src, int dst)
	{
		Voxel courant = null;
		Voxel voisin = null;
		// A fresh pass number marks visited voxels, so old marks need no clearing. Breadth first:
		// dst is a few steps away, so it is found before the walk goes round the whole cell.
		int passage = PathFinding.pId = PathFinding.pId + 1;
		System.Collections.Generic.Queue<int> file = new System.Collections.Generic.Queue<int>();
		file.Enqueue(src);
		Architecte.GetVoxel(src).pId = passage;
		while (file.Count > 0)
		{
			int index = file.Dequeue();
			if (index == dst)
				return true;
			courant = Architecte.GetVoxel(index);
			int[] noeud = PathNode.Load(courant.index);
			int i;
			for (i = 0; PathNode.Reload(noeud) != 0 && PathNode.Check(i, 0) != 0; i++)
			{
				voisin = Architecte.GetVoxel(PathNode.next[0]);
				if (voisin.pId != passage && Contient(voisin))
				{
					// Marked when queued rather than when taken, so each voxel enters the queue
					// once.
					voisin.pId = passage;
					file.Enqueue(voisin.index);
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Index of some voxel still in the cell: the sample if it still belongs. Otherwise it is the
	/// first voxel one level above a surface entry of the sample's megaVoxel that is in the cell,
	/// and that voxel becomes the new sample. Only that one megaVoxel is searched; -1 means nothing
	/// was found there.
	/// </summary>
	public virtual int Temoin
	{
		get
		{
			if (Contient(indexEchantillon))
				return indexEchantillon;
			MegaVoxel megaVoxel = Architecte.megaVoxels[Voxel.GetGScalaire(indexEchantillon)];
			if (megaVoxel.surface == null)
				return - 1;
			foreach (int surface in megaVoxel.surface)
			{
				int index = surface + Voxel.up;
				Voxel voxel = Architecte.GetVoxel(index, false);
				if (!RuntimeServices.EqualityOperator(voxel, null) && this.Contient(voxel))
				{
					indexEchantillon = index;
					return index;
				}
			}
			return - 1;
		}
		
	}
	
	/// <summary>
	/// Walks from depart toward one diagonal corner and writes each visited index into chemin from
	/// iDebut, returning how many were written, start included; the last one is the corner. When
	/// the current axis is blocked on all three levels it steps along the other axis without
	/// switching, and it stops when neither axis works.
	/// </summary>
	private int TrouverCoin(int depart, int du, int dv, int[] chemin, int iDebut)
	{
		int position = depart;
		int fin = iDebut;
		// The walk alternates between du and dv to move diagonally, allowing one level up or down.
		// The starting axis comes from bits of the index.
		int direction = (((depart & 1) == 0 ? 0 : 1) ^ ((depart & Voxel.forward) == 0 ? 0 : 1)) == 0 ? dv : du;
		chemin[fin++] = position;
		for (; ; )
		{
			int autre = direction != du ? du : dv;
			if (this.Contient(position + direction))
			{
				position += direction;
				direction = autre;
			}
			else if (this.Contient(position + direction - Voxel.up))
			{
				position += direction - Voxel.up;
				direction = autre;
			}
			else if (this.Contient(position + direction + Voxel.up))
			{
				position += direction + Voxel.up;
				direction = autre;
			}
			else if (this.Contient(position + autre))
			{
				position += autre;
			}
			else if (this.Contient(position + autre - Voxel.up))
			{
				position += autre - Voxel.up;
			}
			else if (this.Contient(position + autre + Voxel.up))
			{
				position += autre + Voxel.up;
			}
			else
				break;
			chemin[fin++] = position;
		};
		return fin - iDebut;
	}
	
	/// <summary>
	/// Moves centre toward the middle of the cell. It returns -1 if no voxel of the cell is found,
	/// 0 if centre stayed on the start voxel and 1 if it moved.
	/// </summary>
	private int CalculerCentre()
	{
		int depart = Voxel.GetScalaire(centre);
		int i;
		if (!this.Contient(depart))
		{
			depart = this.Temoin;
			if (depart < 0)
				return  - 1;
		}
		// A walk takes at most one step per column crossed on each axis, so a cell as wide as the
		// world fits.
		int[] chemin = new int[2 * Architecte.largeurMonde];
		int longueur = 0;
		Vector3 somme = Vector3.zero;
		for (i = 0; i < 4; i++)
		{
			// Bit 0 of i picks the x sign and bit 1 the z sign, giving the four corners (-x,-z),
			// (+x,-z), (-x,+z) and (+x,+z).
			longueur = this.TrouverCoin(depart, ((i & 1) == 0 ? - 1 : 1) * 1, ((i & 2) == 0 ? - 1 : 1) * Voxel.forward, chemin, 0);
			somme += Voxel.GetVecteur(chemin[longueur - 1]);
		}
		// The target is the mean of the four corners, truncated to integers: corners at x 0, 10,
		// 0, 10 and z 0, 0, 8, 8 give (5, 4).
		Vector3 moyenne = somme * 0.25f;
		int courant = depart;
		int cibleX = ((int) moyenne.x);
		int cibleZ = ((int) moyenne.z);
		int x = ((int) Voxel.GetVecteur(courant).x);
		int z = ((int) Voxel.GetVecteur(courant).z);
		// Steps toward the target one axis at a time, allowing one level up or down per step; the
		// four rounds let an axis blocked earlier go on after the other axis has moved.
		for (i = 0; i < 4; i++)
		{
			System.Func<int, bool> avancer = delegate(int pas)
			{
				if (this.Contient(courant + pas))
				{
				}
				else if (this.Contient(courant + pas - Voxel.up))
					pas -= Voxel.up;
				else if (this.Contient(courant + pas + Voxel.up))
					pas += Voxel.up;
				else
					return false;
				courant = courant + pas;
				return true;
			};
			for (; x < cibleX && avancer(1); x++)
			{
			}
			for (; z < cibleZ && avancer(Voxel.forward); z++)
			{
			}
			for (; x > cibleX && avancer(- 1); x--)
			{
			}
			for (; z > cibleZ && avancer(- Voxel.forward); z--)
			{
			}
		}
		centre = Voxel.GetVecteur(courant);
		return courant == depart ? 0 : 1;
	}
	
	public virtual Vector3 Centre
	{
		get
		{
			if (!centreReady)
			{
				this.CalculerCentre();
				// Set even when no voxel was found, so the previous centre is kept until the next
				// flood clears the flag.
				centreReady = true;
			}
			return centre;
		}
		
	}
}
