using UnityEngine;
public abstract class MeshAbstrait {

  /// <summary>
  /// Lis les informations du Mesh et les stocke dans ce type de MeshAbstrait. MeshSimple est la version la plus simple puisqu'elle utilise des classeurs de Vector3 et de triangles.
  /// </summary>
  public abstract MeshModifiable Transcrire(MeshModifiable meshDst);

  public abstract int GetVertexCount();
  public abstract int GetTriangleCount();

  /// <summary>
  /// Lis les informations du Mesh et les stocke dans un MeshSimple. MeshSimple est la version la plus simple puisqu'elle utilise des classeurs de Vector3 et de triangles.
  /// </summary>
  public MeshModifiable GetModifiable() {
    // Transcribes into a new MeshInfoSimple only when this is not already modifiable.
    return (this is MeshModifiable) ? (MeshModifiable)this : Transcrire(new MeshInfoSimple());
  }

  /// <summary>
  /// Écrit les valeurs stockées sous une valeur de type Mesh (les deux chemins sont utilisés dans le programme selon les contextes d'utilisation)
  /// </summary>
  /// <param name="meshOut">The Mesh to be filled</param>
  public Mesh Rendre(Mesh meshOut) {
    return GetModifiable().Rendre(meshOut);
  }
}
