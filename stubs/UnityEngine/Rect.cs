// Stand-in for UnityEngine.Rect (engine not rebuilt): a screen rectangle (GUI coordinates) with Contains.
namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public float xMin => x;
		public float yMin => y;

		// Left and top edges inside, right and bottom edges outside (Unity's rule); a Vector3 converts, dropping z.
		public bool Contains(Vector2 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
	}
}
