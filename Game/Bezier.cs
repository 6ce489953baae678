using UnityEngine;

/// <summary>
/// The Bezier curve of the control points given to Init (one curve at a time), evaluated from
/// the first point (0) to the last (1).
/// </summary>
public static class Bezier
{
	static Vector3[] points = new Vector3[0];

	public static void Init(Vector3[] controle)
	{
		points = controle;
	}

	/// <summary>De Casteljau: the points are blended pairwise until one remains.</summary>
	public static Vector3 Eval(float t)
	{
		var p = (Vector3[])points.Clone();
		for (int n = p.Length - 1; n > 0; n--)
			for (int i = 0; i < n; i++)
				p[i] = p[i] + (p[i + 1] - p[i]) * t;
		return p[0];
	}
}
