using System;
using System.Collections.Generic;

/// <summary>
/// Finds the units (Brixtron.liste) standing within a radius of a cell. Contraindre sets a filter
/// for the next query only, so a constrained search leaves later ones whole.
/// </summary>
public static class Detective
{
	static Func<object, bool> contrainte;

	public static void Contraindre(Func<object, bool> filtre)
	{
		contrainte = filtre;
	}

	public static object[] CheckSphere(int index, int rayon)
	{
		Func<object, bool> filtre = contrainte;
		contrainte = null;
		var trouves = new List<object>();
		foreach (Brixtron b in Brixtron.liste)
			if (b && Calcule.GetDistance(index, b.index) <= rayon && (filtre == null || filtre(b)))
				trouves.Add(b);
		return trouves.ToArray();
	}
}
