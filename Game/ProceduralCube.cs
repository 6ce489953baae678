using UnityEngine;

/// <summary>
/// Builds block geometry into mesh data (on "Jeu", Neo.proceduralCube): cubes with the faces
/// asked and sloped tops, carpets laid on a face, and special shapes. A face's vertices follow
/// Geometrie.Cube (clockwise seen from outside); uv2 carries the texture (x) and a channel (y).
/// </summary>
public class ProceduralCube : MonoBehaviour
{
	static readonly Vector2[] coins = { new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 0) };

	/// <summary>Adds a quad (four corners in turn) with its own normal.</summary>
	static void Face(MeshAugmentable mi, Vector3[] p, Vector2[] uv, Vector2 uv2)
	{
		Vector3 n = Vector3.Cross(p[2] - p[0], p[3] - p[1]).normalized;
		mi.Quad(mi.Sommet(p[0], n, uv[0], uv2), mi.Sommet(p[1], n, uv[1], uv2), mi.Sommet(p[2], n, uv[2], uv2), mi.Sommet(p[3], n, uv[3], uv2));
	}

	static Vector3[] Coins(Vector3[] sommets, int face)
	{
		Vector3[] p = new Vector3[4];
		for (int k = 0; k < 4; k++) p[k] = sommets[Cubeur.SommetIndices[4 * face + k]];
		return p;
	}

	/// <summary>
	/// Adds the faces (configuration) of a cube centred on position: niveaux sets the top corners'
	/// heights (-1 full), orientation turns the top and bottom textures toward that face, and a
	/// signe of magnitude m makes it m - 1 hundredths larger (anti ghosts wrap the block they remove).
	/// </summary>
	public void Cube(int texture, Vector3 position, byte orientation, byte faces, int niveaux, float echelle, MeshAugmentable mi, int canal, int signe)
	{
		Vector3[] s = Cubeur.Sommets;
		Voxel.GetSommetsDessus(niveaux, s);
		float taille = echelle * (1 + 0.01f * (Mathf.Abs(signe) - 1));
		for (int i = 0; i < 8; i++) s[i] = position + s[i] * taille;
		int tour = new[] { 0, 0, 2, 1, 3, 0 }[Mathf.Max(0, Calcule.ScalaireToFaceIndex(Calcule.ConfigToScalaire(orientation)))];
		for (int f = 0; f < 6; f++)
		{
			if ((faces & (1 << f)) == 0) continue;
			Vector2[] uv = new Vector2[4];
			for (int k = 0; k < 4; k++) uv[k] = coins[(k + (f == 0 || f == 5 ? tour : 0)) % 4];
			Face(mi, Coins(s, f), uv, new Vector2(texture, canal));
		}
	}

	/// <summary>
	/// Lays a carpet quad just over the face of the voxel: uv.x picks its pattern among 16 columns,
	/// uv.y the height of the texture used, type goes in uv2. The carpet follows the voxel's sloped top.
	/// </summary>
	public void Tapis(Voxel voxel, byte face, MeshInfo mi, BuiltinMeshInfo terrain, Vector2 uv, int type)
	{
		int f = Calcule.ScalaireToFaceIndex(Calcule.ConfigToScalaire(face));
		Vector3[] s = Cubeur.Sommets;
		Voxel.GetSommetsDessus(voxel.niveaux, s);
		Vector3[] p = Coins(s, f);
		Vector2[] uvs = new Vector2[4];
		for (int k = 0; k < 4; k++)
		{
			p[k] = voxel.GetPosition() + p[k] + Cubeur.Dirs[f] * 0.01f;
			uvs[k] = new Vector2((uv.x + coins[k].x) / 16f, coins[k].y * uv.y);
		}
		Face(mi, p, uvs, new Vector2(type, 0));
	}

	/// <summary>A special shape: a whole cube standing on the matrix's origin, its texture the shape's number.</summary>
	public static void Specific(Matrix4x4 matrice, MeshInfoClasse mi, int forme)
	{
		for (int f = 0; f < 6; f++)
		{
			Vector3[] p = Coins(Cubeur.SommetsDefaut, f);
			for (int k = 0; k < 4; k++) p[k] = matrice.MultiplyPoint3x4(p[k] + Vector3.up / 2);
			Face(mi, p, coins, new Vector2(forme, 0));
		}
	}
}
