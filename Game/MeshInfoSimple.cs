/*
 * Stores a mesh's vertex attributes and triangles in growable Classeur lists kept in step by
 * index: Sommet adds or reuses a vertex across all of them, and Triangle appends three indices.
 */
using UnityEngine;

/// <summary>
/// MeshSimple : le MeshAugmentable le plus simple, des classeurs de sommets, normales, uv, tangentes
/// et triangles. Set(null) vide le classeur ; Get rend un tableau de la taille du contenu.
/// </summary>
public class MeshInfoSimple : MeshAugmentable {
  public Classeur<Vector3> vertices = new Classeur<Vector3>();
  public Classeur<Vector3> normals = new Classeur<Vector3>();
  public Classeur<Vector2> uv = new Classeur<Vector2>();
  public Classeur<Vector2> uv2 = new Classeur<Vector2>();
  public Classeur<Vector4> tangents = new Classeur<Vector4>();
  public IntClasse triangles = new IntClasse();

  public override int GetVertexCount() { return vertices.Count; }
  public override int GetTriangleCount() { return triangles.Count / 3; }

  public override Vector3[] GetVertices() { return vertices; }
  public override Vector3[] GetNormals() { return normals; }
  public override Vector2[] GetUv() { return uv; }
  public override Vector2[] GetUv2() { return uv2; }
  public override Vector4[] GetTangents() { return tangents; }
  public override int[] GetTriangles() { return triangles; }

  public override void SetVertices(Vector3[] other) { vertices = new Classeur<Vector3>(other); }
  public override void SetNormals(Vector3[] other) { normals = new Classeur<Vector3>(other); }
  public override void SetUv(Vector2[] other) { uv = new Classeur<Vector2>(other); }
  public override void SetUv2(Vector2[] other) { uv2 = new Classeur<Vector2>(other); }
  public override void SetTangents(Vector4[] other) { tangents = new Classeur<Vector4>(other); }
  public override void SetTriangles(int[] other) { triangles = new IntClasse(other); }

  public override int Sommet(Vector3 p, Vector3 n, Vector2 uv, Vector2 uv2) {
    // A linear scan over every vertex; reuse needs all four attributes equal, or else each list
    // grows by one and vertices.Add gives the index.
    for (int i = 0; i < vertices.Count; i++)
      if (vertices[i] == p && normals[i] == n && this.uv[i] == uv && this.uv2[i] == uv2) return i;
    normals.Add(n);
    this.uv.Add(uv);
    this.uv2.Add(uv2);
    return vertices.Add(p);
  }

  public override int Sommet(Vector3 p, Vector3 n, Vector2 uv, Vector2 uv2, Vector4 tangent) {
    int i = Sommet(p, n, uv, uv2);
    // A tangent is stored only for a newly added vertex whose index equals the tangent count. For
    // example, with 4 vertices and 4 tangents, a new vertex gets 4 and its tangent goes to 4,
    // while a reused vertex keeps its first tangent.
    if (i == tangents.Count) tangents.Add(tangent);
    return i;
  }

  /// <summary>Retourne l'indice du triangle ajouté.</summary>
  public override int Triangle(int a, int b, int c) {
    triangles.Add(a);
    triangles.Add(b);
    // This is the index of c divided by 3: the first triangle's c sits at 2 and gives 0, and the
    // second's sits at 5 and gives 1.
    return triangles.Add(c) / 3;
  }
}
