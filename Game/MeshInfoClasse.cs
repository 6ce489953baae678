using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mesh data built a vertex and a triangle at a time, in Classeur lists. Sommet gives back the
/// index of an identical vertex already there.
/// </summary>
public class MeshInfoClasse : MeshInfoSimple
{
	readonly Dictionary<(Vector3, Vector3, Vector2, Vector2), int> dejaLa = new Dictionary<(Vector3, Vector3, Vector2, Vector2), int>();

	public override int Sommet(Vector3 p, Vector3 n, Vector2 uv, Vector2 uv2)
	{
		int i;
		if (dejaLa.TryGetValue((p, n, uv, uv2), out i)) return i;
		return dejaLa[(p, n, uv, uv2)] = Ajouter(p, n, uv, uv2);
	}

	protected int Ajouter(Vector3 p, Vector3 n, Vector2 uv, Vector2 uv2)
	{
		normals.Add(n);
		this.uv.Add(uv);
		this.uv2.Add(uv2);
		return vertices.Add(p);
	}

	public override void SetVertices(Vector3[] other) { base.SetVertices(other); dejaLa.Clear(); }
}
