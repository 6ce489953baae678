using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Face, configuration and vector maths of the voxel world. Faces follow Geometrie.Cube: 0 up,
/// 1 forward (+z), 2 back (-z), 3 right (+x), 4 left (-x), 5 down. A configuration is a byte
/// with bit f set for face f.
/// </summary>
public static class Calcule
{
	static readonly int[] scalaires = { Voxel.up, Voxel.forward, -Voxel.forward, 1, -1, -Voxel.up };
	static readonly Vector3[] vecteurs = { Vector3.up, Vector3.forward, -Vector3.forward, Vector3.right, -Vector3.right, -Vector3.up };
	static readonly int[] inverses = { 5, 2, 1, 4, 3, 0 };
	// The four faces around each face, in turn: [0] and [1] are opposite, [2] and [3] too, and
	// [0], [2], [1], [3] go round.
	static readonly int[][] cotes = {
		new[] { 1, 2, 3, 4 }, new[] { 0, 5, 3, 4 }, new[] { 0, 5, 4, 3 },
		new[] { 0, 5, 2, 1 }, new[] { 0, 5, 1, 2 }, new[] { 1, 2, 4, 3 } };

	public static int FaceIndexToScalaire(int face) { return face >= 0 && face < 6 ? scalaires[face] : 0; }

	public static Vector3 FaceIndexToVecteur(int face) { return face >= 0 && face < 6 ? vecteurs[face] : Vector3.zero; }

	public static byte FaceIndexToConfig(int face) { return face >= 0 && face < 6 ? (byte)(1 << face) : (byte)0; }

	/// <summary>The face toward a neighbour offset, or -1 when the offset is not a face neighbour.</summary>
	public static int ScalaireToFaceIndex(int scalaire) { return Array.IndexOf(scalaires, scalaire); }

	public static byte ScalaireToConfig(int scalaire) { return FaceIndexToConfig(ScalaireToFaceIndex(scalaire)); }

	/// <summary>The lowest face set in the configuration, or -1.</summary>
	static int ConfigToFaceIndex(int config)
	{
		for (int f = 0; f < 6; f++)
			if ((config & (1 << f)) != 0) return f;
		return -1;
	}

	public static int ConfigToScalaire(byte config) { return FaceIndexToScalaire(ConfigToFaceIndex(config)); }

	public static int InvertFaceIndex(int face) { return face >= 0 && face < 6 ? inverses[face] : face; }

	public static byte InvertConfig(byte config)
	{
		int r = 0;
		for (int f = 0; f < 6; f++)
			if ((config & (1 << f)) != 0) r |= 1 << inverses[f];
		return (byte)r;
	}

	/// <summary>Turns forward (+z) toward the configuration's face; no face gives identity.</summary>
	public static Quaternion ConfigToRotation(byte config)
	{
		int f = ConfigToFaceIndex(config);
		if (f < 0) return Quaternion.identity;
		return Quaternion.LookRotation(vecteurs[f], f == 0 || f == 5 ? Vector3.forward : Vector3.up);
	}

	/// <summary>[0] the face itself, [1]..[4] the faces around it (1 and 2 opposite, 3 and 4 opposite), as configurations.</summary>
	public static byte[] GetLocalDirection(byte config)
	{
		int f = Mathf.Max(0, ConfigToFaceIndex(config));
		return new byte[] { FaceIndexToConfig(f), FaceIndexToConfig(cotes[f][0]), FaceIndexToConfig(cotes[f][1]), FaceIndexToConfig(cotes[f][2]), FaceIndexToConfig(cotes[f][3]) };
	}

	public static bool GetBit(int valeur, int bit) { return ((valeur >> bit) & 1) != 0; }

	public static Vector3 GetVecteur(int index) { return Voxel.GetVecteur(index); }

	/// <summary>Position of a local index in a cube of that width: x fastest, then z then y (xzy), or then y then z.</summary>
	public static Vector3 GetVecteur(int i, int largeur, bool xzy)
	{
		int a = i / largeur % largeur, b = i / (largeur * largeur);
		return xzy ? new Vector3(i % largeur, b, a) : new Vector3(i % largeur, a, b);
	}

	public static float GetDistance(int a, int b) { return Mathf.Sqrt(GetSqrDistance(a, b)); }

	public static int GetSqrDistance(int a, int b)
	{
		int x = Voxel.GetX(a) - Voxel.GetX(b), y = Voxel.GetY(a) - Voxel.GetY(b), z = Voxel.GetZ(a) - Voxel.GetZ(b);
		return x * x + y * y + z * z;
	}

	/// <summary>Whether a is strictly closer to reference than b.</summary>
	public static bool IsPlusProche(int reference, int a, int b) { return GetSqrDistance(reference, a) < GetSqrDistance(reference, b); }

	/// <summary>Turns the point about the vertical axis through centre by angle degrees.</summary>
	public static Vector3 RotateAround(Vector3 point, Vector3 centre, float angle)
	{
		return centre + Quaternion.AngleAxis(angle, Vector3.up) * (point - centre);
	}

	public static Vector3 RoundVecteur(Vector3 v) { return new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)); }

	public static Vector3 FloorVecteur(Vector3 v) { return new Vector3(Mathf.FloorToInt(v.x), Mathf.FloorToInt(v.y), Mathf.FloorToInt(v.z)); }

	/// <summary>From a to b, slow at first (t from 0 to 1).</summary>
	public static float EaseIn(float a, float b, float t)
	{
		t = Mathf.Clamp(t, 0, 1);
		return Mathf.Lerp(a, b, t * t);
	}

	/// <summary>Rolls nombre dice of faces faces and scales the sum.</summary>
	public static float De(int faces, int nombre, float facteur)
	{
		int somme = 0;
		for (int i = 0; i < nombre; i++) somme += UnityEngine.Random.Range(1, faces + 1);
		return somme * facteur;
	}

	/// <summary>The cells around centre, shell by shell (cubes of growing half-side) up to rayon.</summary>
	public static IEnumerator<int> CubeConcentrique(int centre, int rayon)
	{
		yield return centre;
		for (int r = 1; r <= rayon; r++)
			for (int y = -r; y <= r; y++)
				for (int z = -r; z <= r; z++)
					for (int x = -r; x <= r; x++)
						if (Mathf.Max(Mathf.Abs(x), Mathf.Max(Mathf.Abs(y), Mathf.Abs(z))) == r)
							yield return centre + x + z * Voxel.forward + y * Voxel.up;
	}

	public static float Arrondir(float valeur, int decimales) { return (float)Math.Round(valeur, decimales); }

	/// <summary>Index of valeur in the sorted list, or a negative number when absent.</summary>
	public static int BinarySearch(int[] liste, int valeur) { return Array.BinarySearch(liste, valeur); }
}
