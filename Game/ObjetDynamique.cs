using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the objects placed in the world (doors, ladders, pallets, catapults, rocks...): the
/// voxels they stand on name them as obstacle, units hit them (pv) and take from them.
/// </summary>
[Serializable]
public class ObjetDynamique : MonoBehaviour, AvecReseau
{
	public int pv;
	public Spawn spawn { get; set; }
	int[] acces = new int[0];

	/// <summary>
	/// An object that units act on from nearby cells (AvecAcces) is listed in the listeAcces of the
	/// voxels it can be reached from, which AccessItterator walks; it leaves them when destroyed.
	/// In a networked game the object takes its identity here.
	/// </summary>
	public virtual void Start()
	{
		spawn = Spawn.Local();
		AvecAcces avecAcces = this as AvecAcces;
		if (avecAcces == null)
			return;
		List<int> cases = new List<int>();
		foreach (int c in GetCases())
			foreach (int d in Voxel.rubikIndexToScalaire)
				if (!cases.Contains(c + d) && avecAcces.Accede(c + d))
					cases.Add(c + d);
		acces = cases.ToArray();
		foreach (int c in acces)
			Architecte.GetVoxel(c).listeAcces.Add(this);
	}

	/// <summary>
	/// A structure stands where its index and dir (a face index minus 1) say at its Start, as the
	/// arena turns them after Nouvelle (ArenaLoad); one that still stands on its index keeps the
	/// facing it was given (a cutscene turns its catapult). An obstacle is named by its cell.
	/// </summary>
	protected void Placer(int index, int dir, bool obstacle)
	{
		if (transform.position != Voxel.GetVecteur(index))
		{
			transform.position = Voxel.GetVecteur(index);
			transform.rotation = Calcule.ConfigToRotation(Calcule.FaceIndexToConfig(dir + 1));
		}
		if (obstacle)
			Architecte.GetVoxel(index).obstacle = this;
	}

	public virtual void OnDestroy()
	{
		foreach (int c in acces)
		{
			Voxel voxel = Architecte.GetVoxel(c, false);
			if (voxel != null)
				voxel.listeAcces.Remove(this);
		}
	}

	/// <summary>The cells the object covers; by default the one at its position.</summary>
	public virtual int[] GetCases()
	{
		return new int[] { Voxel.GetScalaire(transform.position) };
	}

	/// <summary>True when the object covers the cell.</summary>
	public virtual bool Check(int scalaire)
	{
		return Array.IndexOf(GetCases(), scalaire) >= 0;
	}

	public virtual bool CheckTag(string tag)
	{
		return gameObject.tag == tag;
	}

	/// <summary>Shows the object's state again after its content changed; nothing to show here.</summary>
	public virtual void Afficher()
	{
	}

	/// <summary>
	/// Moves into sac the first material of this object's container that sac can take, and
	/// returns it as (material, quantity), or null when there is nothing to take. Only the
	/// owner's side (mine) moves the material; the other side only learns what it would be.
	/// </summary>
	public virtual object Prendre(Contenant sac, bool mine)
	{
		AvecContenant avecContenant = this as AvecContenant;
		if (avecContenant == null)
			return null;
		Contenant source = avecContenant.GetContenant();
		foreach (Paire paire in source.EspacePourTransvider(sac))
		{
			if (mine)
			{
				source.Retrait(paire.a, paire.b);
				sac.Ajout(paire.a, paire.b);
			}
			return paire;
		}
		return null;
	}
}
