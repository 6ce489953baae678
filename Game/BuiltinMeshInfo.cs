using UnityEngine;

/// <summary>
/// The mesh data of an existing renderer object (its MeshFilter's mesh) as built-in arrays, read
/// once when made; the arrays are empty when the object has no mesh.
/// </summary>
public class BuiltinMeshInfo
{
	public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
	public Vector2[] uv = new Vector2[0], uv2 = new Vector2[0];
	public int[] triangles = new int[0];

	public BuiltinMeshInfo(GameObject objet)
	{
		MeshFilter filtre = objet ? objet.GetComponent<MeshFilter>() : null;
		if (!filtre) return;
		Mesh mesh = filtre.mesh;
		vertices = mesh.vertices;
		normals = mesh.normals;
		uv = mesh.uv;
		uv2 = mesh.uv2;
		triangles = mesh.triangles;
	}
}
