using Solmerex.Trigger;
using UnityEngine;

/// <summary>
/// A flat ring in its object's x-z plane, facing up: outer radius rayon, inner radius rayon -
/// epaisseur (at least 0). The mesh is rebuilt when either value has changed, at the latest at the
/// end of the frame, and at once on the Apply trigger.
/// </summary>
public class CercleRenderer : MonoBehaviour
{
	public float rayon = 1;
	public float epaisseur = 0.1f;
	public int segments = 64;
	float rayonRendu = float.NaN, epaisseurRendu = float.NaN;

	public virtual void LateUpdate()
	{
		if (rayon != rayonRendu || epaisseur != epaisseurRendu) Rendre();
	}

	public void Apply(TriggerInfo info)
	{
		Rendre();
	}

	public virtual void Rendre()
	{
		rayonRendu = rayon;
		epaisseurRendu = epaisseur;
		float interieur = Mathf.Max(0, rayon - epaisseur);
		var mi = new MeshInfoClasse();
		for (int i = 0; i < segments; i++)
		{
			float a = 2 * Mathf.PI * i / segments, b = 2 * Mathf.PI * (i + 1) / segments;
			Vector3 u = new Vector3(Mathf.Cos(a), 0, Mathf.Sin(a)), v = new Vector3(Mathf.Cos(b), 0, Mathf.Sin(b));
			// Seen from above, outer u, inner u, inner v, outer v go clockwise (front faces up).
			mi.Quad(
				mi.Sommet(u * rayon, Vector3.up, new Vector2((float)i / segments, 1), Vector2.zero),
				mi.Sommet(u * interieur, Vector3.up, new Vector2((float)i / segments, 0), Vector2.zero),
				mi.Sommet(v * interieur, Vector3.up, new Vector2((float)(i + 1) / segments, 0), Vector2.zero),
				mi.Sommet(v * rayon, Vector3.up, new Vector2((float)(i + 1) / segments, 1), Vector2.zero));
		}
		MeshFilter filtre = GetComponent<MeshFilter>();
		if (!filtre) filtre = gameObject.AddComponent<MeshFilter>();
		if (!GetComponent<MeshRenderer>()) gameObject.AddComponent<MeshRenderer>();
		mi.Rendre(filtre.mesh);
	}
}
