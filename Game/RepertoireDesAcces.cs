using System.Collections.Generic;

/// <summary>
/// Which planned blocks can be reached from which cells: a ghost block registers the cells a
/// worker may stand on to build it, and withdraws them when it goes.
/// </summary>
public static class RepertoireDesAcces
{
	public static Dictionary<int, HashSet<CubeFantome>> parCase = new Dictionary<int, HashSet<CubeFantome>>();
	public static Dictionary<CubeFantome, HashSet<int>> parObjet = new Dictionary<CubeFantome, HashSet<int>>();

	/// <summary>Replaces the cells registered for objet by cases.</summary>
	public static void UpdateAcces(HashSet<int> cases, CubeFantome objet)
	{
		CouperAcces(objet);
		parObjet[objet] = new HashSet<int>(cases);
		foreach (int c in cases)
		{
			HashSet<CubeFantome> objets;
			if (!parCase.TryGetValue(c, out objets))
				parCase[c] = objets = new HashSet<CubeFantome>();
			objets.Add(objet);
		}
	}

	public static void CouperAcces(CubeFantome objet)
	{
		HashSet<int> cases;
		if (!parObjet.TryGetValue(objet, out cases))
			return;
		foreach (int c in cases)
		{
			parCase[c].Remove(objet);
			if (parCase[c].Count == 0)
				parCase.Remove(c);
		}
		parObjet.Remove(objet);
	}
}
