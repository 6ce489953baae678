// Stand-in for UnityEngine.Bounds (engine not rebuilt): a real axis-aligned box kept as center and extents.
namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size / 2; }

		public Vector3 size => extents * 2;
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;

		public void Encapsulate(Bounds b)
		{
			Vector3 lo = min, hi = max, blo = b.min, bhi = b.max;
			lo = new Vector3(Mathf.Min(lo.x, blo.x), Mathf.Min(lo.y, blo.y), Mathf.Min(lo.z, blo.z));
			hi = new Vector3(Mathf.Max(hi.x, bhi.x), Mathf.Max(hi.y, bhi.y), Mathf.Max(hi.z, bhi.z));
			center = (lo + hi) / 2;
			extents = (hi - lo) / 2;
		}

		// Grows the size by amount (half on each side).
		public void Expand(Vector3 amount) { extents += amount / 2; }
	}
}
