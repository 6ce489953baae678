using Geometrie;
using UnityEngine;

/// <summary>
/// The unit cube's tables, taken from Geometrie.Cube: vertex positions, the four vertices of each
/// face (SommetIndices[4 * face + k]), each face's direction and edge directions, and each
/// vertex's faces as a configuration.
/// </summary>
public static class Cubeur
{
	public static readonly Vector3[] SommetsDefaut = new Vector3[8];
	public static readonly int[] SommetsConfig = new int[8];
	public static readonly int[] SommetIndices = new int[24];
	public static readonly Vector3[] Dirs = new Vector3[6], Tangents1 = new Vector3[6], Tangents2 = new Vector3[6];

	static Cubeur()
	{
		for (int s = 0; s < 8; s++) SommetsDefaut[s] = Cube.s[s].position;
		for (int f = 0; f < 6; f++)
		{
			Dirs[f] = Cube.f[f].normale;
			Tangents1[f] = Cube.f[f].s[1].position - Cube.f[f].s[0].position;
			Tangents2[f] = Cube.f[f].s[3].position - Cube.f[f].s[0].position;
			for (int k = 0; k < 4; k++)
			{
				SommetIndices[4 * f + k] = Cube.f[f].s[k].iSommet;
				SommetsConfig[Cube.f[f].s[k].iSommet] |= 1 << f;
			}
		}
	}

	/// <summary>A copy of the vertex positions, free to change.</summary>
	public static Vector3[] Sommets { get { return (Vector3[])SommetsDefaut.Clone(); } }
}
