using UnityEngine;

/// <summary>
/// Shows mesh data on its object (a MeshFilter and a MeshRenderer, added when missing). Its mesh
/// can be shared with other objects (Ref).
/// </summary>
public class SuperMesh : MonoBehaviour
{
	public Mesh mesh;

	MeshFilter Filtre()
	{
		if (!GetComponent<MeshRenderer>()) gameObject.AddComponent<MeshRenderer>();
		MeshFilter filtre = GetComponent<MeshFilter>();
		return filtre ? filtre : gameObject.AddComponent<MeshFilter>();
	}

	public void SetMesh(MeshAbstrait info)
	{
		mesh = info.Rendre(Filtre().mesh);
		mesh.RecalculateBounds();
	}

	public void RecalculateNormals()
	{
		mesh.RecalculateNormals();
	}

	/// <summary>A SuperMesh on objet that shows the same mesh as source.</summary>
	public static SuperMesh Ref(SuperMesh source, GameObject objet)
	{
		SuperMesh copie = objet.GetComponent<SuperMesh>();
		if (!copie) copie = objet.AddComponent<SuperMesh>();
		copie.mesh = copie.Filtre().mesh = source.mesh;
		return copie;
	}
}
