using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A phase gate: units that phase out vanish into it (hidden, kept in dedans) and phase back in
/// at the cell they were given.
/// </summary>
public class Phaseur : MonoBehaviour
{
	public List<Brixtron> dedans = new List<Brixtron>();

	public void PhaseOut(Brixtron unite)
	{
		Montrer(unite, false);
		dedans.Add(unite);
	}

	public void PhaseIn(Brixtron unite)
	{
		dedans.Remove(unite);
		unite.transform.position = Voxel.GetVecteur(unite.index) - Vector3.up / 2;
		Montrer(unite, true);
	}

	static void Montrer(Brixtron unite, bool visible)
	{
		foreach (Renderer r in unite.GetComponentsInChildren<Renderer>()) r.enabled = visible;
	}
}
