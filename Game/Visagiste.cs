using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sets a character's expression: each child of its face object is one expression, and only the
/// one named is shown. After duree seconds (none when negative) the previous expression comes
/// back, unless another has been set since.
/// </summary>
public static class Visagiste
{
	static Dictionary<GameObject, int> changements = new Dictionary<GameObject, int>();

	public static void Face(string expression, GameObject face, float duree)
	{
		string avant = null;
		foreach (Transform t in face.transform)
			if (t.gameObject.activeSelf) avant = t.name;
		Montrer(face, expression);
		int n;
		changements.TryGetValue(face, out n);
		changements[face] = ++n;
		if (duree >= 0 && avant != null)
			Neo.Relais(() => { if (face && changements[face] == n) Montrer(face, avant); }, duree);
	}

	static void Montrer(GameObject face, string expression)
	{
		foreach (Transform t in face.transform)
			t.gameObject.SetActive(t.name == expression);
	}
}
