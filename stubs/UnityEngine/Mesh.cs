// Stand-in for UnityEngine.Mesh (engine not rebuilt): mesh data with real normals and bounds.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector4[] tangents = new Vector4[0];
		public Vector2[] uv = new Vector2[0], uv2 = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public Bounds bounds;

		public Vector3[] vertices
		{
			// The mesh's own array is returned, so writing into it changes the mesh, unlike Unity,
			// whose getter hands back a copy.
			get { return verts; }
			set { verts = value; RecalculateBounds(); }
		}

		public int vertexCount { get { return verts.Length; } }

		public void Clear()
		{
			verts = normals = new Vector3[0];
			tangents = new Vector4[0];
			uv = uv2 = new Vector2[0];
			colors = new Color[0];
			triangles = new int[0];
			bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = new Bounds(); return; }
			bounds = new Bounds(verts[0], Vector3.zero);
			foreach (Vector3 v in verts) bounds.Encapsulate(new Bounds(v, Vector3.zero));
		}

		/// <summary>Each vertex gets the normalised sum of the normals of the triangles that use it.</summary>
		public void RecalculateNormals()
		{
			var n = new Vector3[verts.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				Vector3 a = verts[triangles[i]], b = verts[triangles[i + 1]], c = verts[triangles[i + 2]];
				Vector3 f = Vector3.Cross(b - a, c - a).normalized;
				n[triangles[i]] += f; n[triangles[i + 1]] += f; n[triangles[i + 2]] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			normals = n;
		}
	}
}
