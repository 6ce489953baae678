// Stand-in for UnityEngine.Gradient and its keys (engine not rebuilt): colour and alpha keys blended linearly.
using System;

namespace UnityEngine
{
	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
	}

	public struct GradientAlphaKey
	{
		public float alpha, time;

		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	public class Gradient
	{
		// In time order; a new gradient is opaque white, as in Unity.
		public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
		public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };

		public Color Evaluate(float time)
		{
			int n = colorKeys.Length, i;
			float f = Find(time, n, k => colorKeys[k].time, out i);
			Color c = Color.Lerp(colorKeys[i].color, colorKeys[Math.Min(i + 1, n - 1)].color, f);
			n = alphaKeys.Length;
			f = Find(time, n, k => alphaKeys[k].time, out i);
			c.a = Mathf.Lerp(alphaKeys[i].alpha, alphaKeys[Math.Min(i + 1, n - 1)].alpha, f);
			return c;
		}

		// The key at or before time (the first one before all keys) and the fraction of the way to the next key.
		static float Find(float time, int n, Func<int, float> at, out int i)
		{
			i = 0;
			while (i < n - 1 && at(i + 1) < time) i++;
			return i < n - 1 && time > at(i) ? (time - at(i)) / (at(i + 1) - at(i)) : 0;
		}
	}
}
