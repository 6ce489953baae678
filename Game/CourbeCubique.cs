using UnityEngine;

/// <summary>
/// The cubic (Hermite) curve through the points given to Init, with a tangent at each point; t
/// from 0 to 1 runs through the segments in order, each taking an equal share.
/// </summary>
public static class CourbeCubique
{
	static Vector3[] points = new Vector3[0], tangentes = new Vector3[0];

	public static void Init(Vector3[] p, Vector3[] m)
	{
		points = p;
		tangentes = m;
	}

	public static Vector3 Eval(float t)
	{
		if (points.Length == 1) return points[0];
		float u = Mathf.Clamp01(t) * (points.Length - 1);
		int i = Mathf.Min(Mathf.FloorToInt(u), points.Length - 2);
		float s = u - i, s2 = s * s, s3 = s2 * s;
		return points[i] * (2 * s3 - 3 * s2 + 1) + tangentes[i] * (s3 - 2 * s2 + s)
			+ points[i + 1] * (3 * s2 - 2 * s3) + tangentes[i + 1] * (s3 - s2);
	}
}
