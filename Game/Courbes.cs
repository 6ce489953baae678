using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named animation curves over [0, 1]: "Lineaire", "EaseIn", "EaseOut", "EaseInOut" (any case).
/// An empty or unknown name gives the linear curve.
/// </summary>
public static class Courbes
{
	static readonly Dictionary<string, AnimationCurve> courbes = new Dictionary<string, AnimationCurve>(StringComparer.OrdinalIgnoreCase)
	{
		{ "Lineaire", new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1)) },
		{ "EaseIn", new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 2, 2)) },
		{ "EaseOut", new AnimationCurve(new Keyframe(0, 0, 2, 2), new Keyframe(1, 1, 0, 0)) },
		{ "EaseInOut", new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 0, 0)) },
	};

	public static AnimationCurve Get(string nom)
	{
		AnimationCurve courbe;
		return courbes.TryGetValue(nom ?? string.Empty, out courbe) ? courbe : courbes["Lineaire"];
	}
}
