// Stand-in for UnityEngine.Plane (engine not rebuilt): the plane of points p with Dot(normal, p) + distance = 0.
namespace UnityEngine
{
	public struct Plane
	{
		public Vector3 normal;
		public float distance;
	}
}
