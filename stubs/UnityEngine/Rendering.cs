// Stand-in for Unity's rendering, animation and light components (engine not rebuilt): plain
// objects that keep their values and draw nothing; Texture2D keeps real pixels.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true, castShadows = true, receiveShadows = true;
		public Material material = new Material((Shader)null);
		/// <summary>
		/// This is true whenever the renderer is enabled and active, while Unity's isVisible needs
		/// some camera to actually render it.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, while Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }
		public void SetTexture(string property, Texture texture) { properties[property] = texture; }
		public void SetVector(string property, Vector4 vector) { properties[property] = vector; }
		public void SetColor(string property, Color color) { properties[property] = color; }
		public void SetFloat(string property, float value) { properties[property] = value; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
		public void Apply() { }
	}

	public enum RenderTextureFormat { Default = 7 }
	public enum RenderTextureReadWrite { Default = 0, sRGB = 2 }

	public class RenderTexture : Texture
	{
		public int depth;
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}
		public bool Create() { return true; }
	}

	public class RenderBuffer { }

	public class Font : Object
	{
		public Material material;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[0];
		public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetWidth(float start, float end) { }
		public void SetColors(Color start, Color end) { }
	}

	public enum LightType { Spot = 0, Directional = 1, Point = 2 }

	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1f, range = 10f;
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public enum AnimationBlendMode { Additive = 1 }

	public class AnimationState
	{
		public string name;
		public AnimationBlendMode blendMode;
		/// <summary>Seconds; the clip assets are not there, so every clip lasts this default.</summary>
		public float length = 1;

		public static implicit operator bool(AnimationState s) { return s != null; }
	}

	/// <summary>Records the clip playing; a clip plays for its length unless stopped or replaced.</summary>
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public string playing;
		float debut;

		public AnimationState this[string name]
		{
			// An unknown clip name gets a new state here, while Unity's indexer returns null for a
			// clip the component lacks.
			get { return states.TryGetValue(name, out AnimationState s) ? s : states[name] = new AnimationState { name = name }; }
		}

		public bool isPlaying { get { return playing != null && Time.time < debut + this[playing].length; } }
		public bool Play(string clip) { playing = clip; debut = Time.time; return true; }
		/// <summary>
		/// This switches clips at once and ignores fadeLength, while Unity blends the clips over
		/// that time.
		/// </summary>
		public void CrossFade(string clip, float fadeLength = 0.3f) { playing = clip; debut = Time.time; }
		public void Stop() { playing = null; }
		public void Stop(string clip) { if (playing == clip) playing = null; }
	}
}
