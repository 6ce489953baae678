// Stand-in for UnityEngine.GeometryUtility (engine not rebuilt): the real box-against-planes test.
namespace UnityEngine
{
	public static class GeometryUtility
	{
		// True unless the box lies wholly on the back side of some plane (normals point inward, as for frustum planes).
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 c = bounds.center, e = bounds.extents;
			foreach (Plane p in planes)
			{
				Vector3 n = p.normal;
				float reach = Mathf.Abs(n.x) * e.x + Mathf.Abs(n.y) * e.y + Mathf.Abs(n.z) * e.z;
				if (Vector3.Dot(n, c) + p.distance + reach < 0) return false;
			}
			return true;
		}
	}
}
