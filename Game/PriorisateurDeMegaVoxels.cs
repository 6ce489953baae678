using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A worker for Contremaitre: it takes queued mega-voxels nearest to the main camera first and
/// does its job on each (rebuild a mesh, show trees, set a collider) within its time budget. It
/// stays registered; it is at rest when nothing waits.
/// </summary>
public class PriorisateurDeMegaVoxels : Ouvrier
{
	readonly HashSet<int> attente = new HashSet<int>();
	readonly Action<MegaVoxel> travail;

	public PriorisateurDeMegaVoxels(Action<MegaVoxel> travail) { this.travail = travail; }

	public void Ajouter(int g)
	{
		if (g >= 0 && g < Architecte.megaVoxels.Length && Architecte.megaVoxels[g] != null) attente.Add(g);
	}

	public void Vider() { attente.Clear(); }

	public override void Travailler(double tempsDebut, double dureeMax)
	{
		Vector3 oeil = Camera.main ? Camera.main.transform.position : Vector3.zero;
		foreach (int g in attente.OrderBy(g => (Voxel.GetVecteur(Architecte.megaVoxels[g].scalaire) - oeil).sqrMagnitude).ToList())
		{
			attente.Remove(g);
			if (Architecte.megaVoxels[g] != null) travail(Architecte.megaVoxels[g]);
			if (Time.realtimeSinceStartup - tempsDebut >= dureeMax) return;
		}
	}

	public override bool Fini() { return false; }

	public override bool AuRepos() { return attente.Count == 0; }
}
