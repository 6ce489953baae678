using UnityEngine;



/// <summary>
/// MeshAugmentable ajoute la fonction Ajouter au MeshModifiable pour le cas où l'on construirait son Mesh progressivement, et non d'un bloc.
/// </summary>
public abstract class MeshAugmentable : MeshModifiable {
  /// <summary>
  /// Ajoute à la liste des sommets l'unique sommet de ces caractéristiques sauf si il y est déjà, auquel cas sa valeur est retournée de sorte qu'on ne puisse pas échouer à mettre à jour l'information attendue.
  /// </summary>
  public abstract int Sommet(Vector3 p, Vector3 n, Vector2 uv, Vector2 uv2);
  public abstract int Sommet(Vector3 p, Vector3 n, Vector2 uv, Vector2 uv2, Vector4 tangent);

  public int DoubleTriangle(int a, int b, int c) {
    this.Triangle(a, b, c);
    // The second triangle has the opposite winding, so the surface is visible from both sides.
    return this.Triangle(b, a, c);
  }

  public int Quad(int a, int b, int c, int d) {
    this.Triangle(a, b, c);
    // The quad is split along the diagonal a-c; vertices must go round in order.
    return this.Triangle(a, c, d);
  }
  public int DoubleQuad(int a, int b, int c, int d) {
    this.Quad(a, b, c, d);
    // The reversed quad gives the back face.
    return this.Quad(d, c, b, a);
  }

  /// <summary>
  /// Peut grandement modifier les performances pour certaines classes d'implémentation, probablement les plus avancées... à prouver !
  /// </summary>
  public abstract int Triangle(int a, int b, int c);
}
