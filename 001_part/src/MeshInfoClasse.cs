using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mesh data built a vertex and a triangle at a time, in Classeur lists. Sommet gives back the
/// index of an identical vertex already there.
/// </summary>
public class MeshInfoClasse : MeshAugmentable
{
	public Classeur<Vector3> vertices = new Classeur<Vector3>();
	public Classeur<Vector3> normals = new Classeur<Vector3>();
	public Classeur<Vector2> uv = new Classeur<Vector2>();
	public Classeur<Vector2> uv2 = new Classeur<Vector2>();
	public Classeur<Vector4> tangents = new Classeur<Vector4>();
	public IntClasse triangles = new IntClasse();
	readonly Dictionary<(Vector3, Vector3, Vector2, Vector2), int> dejaLa = new Dictionary<(Vector3, Vector3, Vector2, Vector2), int>();

	public override int Sommet(Vector3 p, Vector3 n, Vector2 uv, Vector2 uv2)
	{
		int i;
		if (dejaLa.TryGetValue((p, n, uv, uv2), out i)) return i;
		return dejaLa[(p, n, uv, uv2)] = Ajouter(p, n, uv, uv2);
	}

	public override int Sommet(Vector3 p, Vector3 n, Vector2 uv, Vector2 uv2, Vector4 tangent)
	{
		int i = Sommet(p, n, uv, uv2);
		while (tangents.Count <= i) tangents.Add(tangent);
		return i;
	}

	protected int Ajouter(Vector3 p, Vector3 n, Vector2 uv, Vector2 uv2)
	{
		normals.Add(n);
		this.uv.Add(uv);
		this.uv2.Add(uv2);
		return vertices.Add(p);
	}

	public override int Triangle(int a, int b, int c)
	{
		triangles.Add(a);
		triangles.Add(b);
		triangles.Add(c);
		return triangles.Count / 3 - 1;
	}

	public override int GetVertexCount() { return vertices.Count; }
	public override int GetTriangleCount() { return triangles.Count / 3; }
	public override Vector3[] GetVertices() { return vertices.ToBuiltin(); }
	public override Vector3[] GetNormals() { return normals.ToBuiltin(); }
	public override Vector2[] GetUv() { return uv.ToBuiltin(); }
	public override Vector2[] GetUv2() { return uv2.ToBuiltin(); }
	public override Vector4[] GetTangents() { return tangents.ToBuiltin(); }
	public override int[] GetTriangles() { return triangles.ToBuiltin(); }
	public override void SetVertices(Vector3[] other) { vertices = new Classeur<Vector3>(other); dejaLa.Clear(); }
	public override void SetNormals(Vector3[] other) { normals = new Classeur<Vector3>(other); }
	public override void SetUv(Vector2[] other) { uv = new Classeur<Vector2>(other); }
	public override void SetUv2(Vector2[] other) { uv2 = new Classeur<Vector2>(other); }
	public override void SetTangents(Vector4[] other) { tangents = new Classeur<Vector4>(other); }
	public override void SetTriangles(int[] other) { triangles = new IntClasse(other); }
}
