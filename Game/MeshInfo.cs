using UnityEngine;

/// <summary>
/// Mesh data where every Sommet adds a new vertex, so a quad always takes four (Nombreur writes
/// the uv of each quad by position).
/// </summary>
public class MeshInfo : MeshInfoClasse
{
	public override int Sommet(Vector3 p, Vector3 n, Vector2 uv, Vector2 uv2)
	{
		return Ajouter(p, n, uv, uv2);
	}
}
