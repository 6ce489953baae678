using UnityEngine;

//Objectif : regrouper en parent des listes de valeurs à répéter.



internal class MeshInfoParent {
    /// <summary>
    /// Fields are only declared; the constructor assigns none.
    /// </summary>
    private Classeur<Vector3> vertices;
    private Classeur<Vector3> normals;
    private Classeur<Vector2> uv;
    private Classeur<Vector2> uv2;
    private IntClasse triangles;



    public MeshInfoParent() {
    }
}
