// Stand-in for Unity's physics (engine not rebuilt): colliders answer real ray tests; rigid bodies
// keep their values and no forces move anything.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>The distance along the ray (in world space) to the first hit of the collider grown
		/// by grow (a swept sphere's radius), or false.</summary>
		internal virtual bool Hit(Ray ray, float grow, out float distance, out Vector3 normal) { distance = 0; normal = Vector3.zero; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;

		internal override bool Hit(Ray ray, float grow, out float distance, out Vector3 normal)
		{
			// Slab test in the collider's local space.
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = 0;
			distance = 0; normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				// Adding grow to each half size sweeps a box with square edges and corners. So a
				// sphere cast here can report hits near corners that Unity's rounded sweep would
				// miss.
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z, h = (i == 0 ? size.x : i == 1 ? size.y : size.z) / 2 + grow;
				if (Mathf.Abs(di) < 1e-9f) { if (oi < -h || oi > h) return false; continue; }
				float t1 = (-h - oi) / di, t2 = (h - oi) / di;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tmin) { tmin = t1; axis = i; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax || tmax < 0) return false;
			}
			if (tmin < 0) return false;
			Vector3 local = o + d * tmin;
			Vector3 n = axis == 0 ? new Vector3(Mathf.Sign(local.x), 0, 0) : axis == 1 ? new Vector3(0, Mathf.Sign(local.y), 0) : new Vector3(0, 0, Mathf.Sign(local.z));
			normal = transform.TransformDirection(n);
			distance = Vector3.Distance(ray.origin, transform.TransformPoint(local + center));
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override bool Hit(Ray ray, float grow, out float distance, out Vector3 normal)
		{
			Vector3 c = transform.TransformPoint(center);
			float r = radius * Mathf.Max(Mathf.Abs(transform.localScale.x), Mathf.Max(Mathf.Abs(transform.localScale.y), Mathf.Abs(transform.localScale.z))) + grow;
			Vector3 oc = ray.origin - c;
			float b = Vector3.Dot(oc, ray.direction), q = Vector3.Dot(oc, oc) - r * r, disc = b * b - q;
			distance = 0; normal = Vector3.zero;
			if (disc < 0) return false;
			float t = -b - Mathf.Sqrt(disc);
			// When the ray starts inside the sphere, this takes the exit point and reports a hit,
			// while Unity's Raycast ignores colliders that contain the ray's origin.
			if (t < 0) t = -b + Mathf.Sqrt(disc);
			if (t < 0) return false;
			distance = t;
			normal = (ray.origin + ray.direction * t - c).normalized;
			return true;
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		internal override bool Hit(Ray ray, float grow, out float distance, out Vector3 normal)
		{
			distance = float.PositiveInfinity; normal = Vector3.zero;
			Mesh m = sharedMesh ?? GetComponent<MeshFilter>()?.mesh;
			if (m == null) return false;
			// Rays that miss the world box of the mesh's bounds miss every triangle.
			Bounds bo = m.bounds;
			Vector3[] v = Enumerable.Range(0, 8).Select(c => transform.TransformPoint(bo.center + Vector3.Scale(bo.extents, new Vector3(c & 1, c >> 1 & 1, c >> 2) * 2 - Vector3.one))).ToArray();
			float t0 = 0, t1 = float.PositiveInfinity;
			for (int k = 0; k < 3; k++)
			{
				float o = k == 0 ? ray.origin.x : k == 1 ? ray.origin.y : ray.origin.z, d = k == 0 ? ray.direction.x : k == 1 ? ray.direction.y : ray.direction.z;
				float lo = v.Min(p => k == 0 ? p.x : k == 1 ? p.y : p.z) - 1e-4f, hi = v.Max(p => k == 0 ? p.x : k == 1 ? p.y : p.z) + 1e-4f;
				if (Mathf.Abs(d) < 1e-9f) { if (o < lo || o > hi) return false; continue; }
				t0 = Mathf.Max(t0, Mathf.Min((lo - o) / d, (hi - o) / d));
				t1 = Mathf.Min(t1, Mathf.Max((lo - o) / d, (hi - o) / d));
				if (t0 > t1) return false;
			}
			v = m.vertices.Select(transform.TransformPoint).ToArray();
			int[] tri = m.triangles;
			for (int i = 0; i + 2 < tri.Length; i += 3)
			{
				// Möller–Trumbore on the world-space triangle, both faces.
				Vector3 a = v[tri[i]], e1 = v[tri[i + 1]] - a, e2 = v[tri[i + 2]] - a;
				Vector3 p = Vector3.Cross(ray.direction, e2);
				// Both faces of a triangle count here, while Unity by default does not hit a
				// mesh's back faces.
				float det = Vector3.Dot(e1, p);
				if (Mathf.Abs(det) < 1e-9f) continue;
				Vector3 s = ray.origin - a;
				float u = Vector3.Dot(s, p) / det;
				if (u < 0 || u > 1) continue;
				Vector3 q = Vector3.Cross(s, e1);
				float w = Vector3.Dot(ray.direction, q) / det, t = Vector3.Dot(e2, q) / det;
				if (w < 0 || u + w > 1 || t < 0 || t >= distance) continue;
				distance = t;
				normal = Vector3.Cross(e1, e2).normalized;
			}
			return distance < float.PositiveInfinity;
		}
	}

	public class Collision { }

	public enum ForceMode { Force = 0, Impulse = 1 }

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 velocity, angularVelocity;
		public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier = 0, ForceMode mode = ForceMode.Force) { }
	}

	public static class Physics
	{
		static IEnumerable<RaycastHit> All(Ray ray, float radius, float maxDistance, int layerMask)
		{
			foreach (GameObject g in FrameRunner.Scene.ToArray())
			{
				if (!g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0) continue;
				foreach (Collider c in g.GetComponents<Collider>())
					if (c.enabled && c.Hit(ray, radius, out float d, out Vector3 n) && d <= maxDistance)
						yield return new RaycastHit { point = ray.origin + ray.direction * d, normal = n, distance = d, collider = c };
			}
		}

		/// <summary>
		/// The default mask of -1 takes in every layer, while Unity's default skips the Ignore
		/// Raycast layer.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = -1)
		{
			hit = All(ray, 0, maxDistance, layerMask).OrderBy(h => h.distance).FirstOrDefault();
			return hit.collider != null;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = -1)
		{
			return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
		}

		/// <summary>Hits of a sphere swept along the ray: the ray against each collider grown by the
		/// radius (a mesh is not grown).</summary>
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = -1)
		{
			return SphereCastAll(new Ray(origin, direction), radius, distance, layerMask);
		}

		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance = float.PositiveInfinity, int layerMask = -1)
		{
			// Results are sorted by distance here, while Unity gives SphereCastAll results in no
			// defined order.
			return All(ray, radius, distance, layerMask).OrderBy(h => h.distance).ToArray();
		}
	}
}
