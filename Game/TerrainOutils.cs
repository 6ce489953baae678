using System.Collections.Generic;
using UnityEngine;

/// <summary>Mesh tools over the voxel grid.</summary>
public static class TerrainOutils
{
	/// <summary>
	/// Adds to mi the outer hull of the selected voxels (indices): one quad per face whose
	/// neighbour is not selected, lifted 0.01 off the face so it shows over the terrain.
	/// </summary>
	public static void RendreSelection(MeshInfoClasse mi, IntClasse selection)
	{
		var choisis = new HashSet<int>(selection);
		Vector2[] uv = { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
		int[] s = new int[4];
		foreach (int index in choisis)
		{
			Vector3 centre = Calcule.GetVecteur(index);
			for (int f = 0; f < 6; f++)
			{
				if (choisis.Contains(index + Calcule.FaceIndexToScalaire(f))) continue;
				for (int k = 0; k < 4; k++)
					s[k] = mi.Sommet(centre + Cubeur.SommetsDefaut[Cubeur.SommetIndices[4 * f + k]] + Cubeur.Dirs[f] * 0.01f, Cubeur.Dirs[f], uv[k], Vector2.zero);
				mi.Quad(s[0], s[1], s[2], s[3]);
			}
		}
	}
}
