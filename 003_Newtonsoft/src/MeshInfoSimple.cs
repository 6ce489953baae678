using UnityEngine;

/// <summary>
/// MeshSimple : le MeshModifiable le plus simple, des classeurs de sommets, normales, uv, tangentes
/// et triangles. Set(null) vide le classeur ; Get rend un tableau de la taille du contenu.
/// </summary>
public class MeshInfoSimple : MeshModifiable {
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
}
