using UnityEngine;


/// <summary>
/// MeshModifiable permet d'effectuer des opérations plus complexes que de simples écritures sur ses triangles et ses sommets.
/// 
/// Ce système a été pensé pour simplifier les opérations courantes sur les informations de maillage lors in game. Il est abstrait pour libérer le terrain de la logique lente liée aux Classeurs dynamiques par lesquels il est implémenté. MeshDynamique n'ajoute aucune caractéristique à cette abstraction mais la redéfinit pour spécifier sa contre partie dynamique.
/// </summary>
public abstract class MeshModifiable : MeshAbstrait {
  /// <summary>
  /// Lis les informations du Mesh et les stocke dans ce type de MeshAbstrait. MeshSimple est la version la plus simple puisqu'elle utilise des classeurs de Vector3 et de triangles.
  /// </summary>
  public override MeshModifiable Transcrire(MeshModifiable meshDst) {
    // Clearing first means any array not set below stays null.
    meshDst.Clear();
    meshDst.SetVertices(GetVertices());
    meshDst.SetNormals(GetNormals());
    meshDst.SetUv(GetUv());
    meshDst.SetUv2(GetUv2());
    meshDst.SetTangents(GetTangents());
    meshDst.SetTriangles(GetTriangles());
    return meshDst;
  }

  public abstract Vector3[] GetVertices();
  public abstract Vector3[] GetNormals();
  public abstract Vector2[] GetUv();
  public abstract Vector2[] GetUv2();
  public abstract Vector4[] GetTangents();
  public abstract int[] GetTriangles();

  public abstract void SetVertices(Vector3[] other);
  public abstract void SetNormals(Vector3[] other);
  public abstract void SetUv(Vector2[] other);
  public abstract void SetUv2(Vector2[] other);
  public abstract void SetTangents(Vector4[] other);
  public abstract void SetTriangles(int[] other);


  /// <summary>
  /// Efface toutes les données.
  /// </summary>
  public void Clear() {
    SetVertices(null);
    SetNormals(null);
    SetUv(null);
    SetUv2(null);
    SetTangents(null);
    SetTriangles(null);
  }

  /// <summary>
  /// Retourne l'instance pour possibilité de chaining
  /// </summary>
  public MeshModifiable Lire(Mesh meshIn) {
    // The arrays from the Mesh getters are passed to the setters as they are.
    Clear();
    SetVertices(meshIn.vertices);
    SetNormals(meshIn.normals);
    SetUv(meshIn.uv);
    SetUv2(meshIn.uv2);
    SetTangents(meshIn.tangents);
    SetTriangles(meshIn.triangles);
    return this;
  }

  /// <summary>
  /// Écrit les valeurs stockées sous une valeur de type Mesh (les deux chemins sont utilisés dans le programme selon les contextes d'utilisation)
  /// </summary>
  /// <param name="meshOut">The Mesh to be filled</param>
  public Mesh Rendre(Mesh meshOut) {
    // Mesh.Clear comes first so that assigning vertices and triangles of a different size does not
    // hit the earlier data.
    meshOut.Clear();
    meshOut.vertices = GetVertices();
    meshOut.normals = GetNormals();
    meshOut.uv = GetUv();
    meshOut.uv2 = GetUv2();
    meshOut.tangents = GetTangents();
    // Triangles are assigned last, after the vertices they refer to exist.
    meshOut.triangles = GetTriangles();
    return meshOut;
  }
}
