// Stand-in for UnityEngine.Resources (engine not rebuilt): loads placeholder assets from the
// repository's Resources/ folder; the extension gives the kind (.prefab GameObject, .mat Material,
// .png Texture2D, .ttf Font, .txt TextAsset). A prefab file lists, one a line, the component types
// its object carries.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		public static string Root = "Resources";
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			if (loaded.TryGetValue(path, out Object o) && o) return o;
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (file == null) return null;
			string name = Path.GetFileName(path);
			switch (Path.GetExtension(file))
			{
				case ".prefab":
					var g = new GameObject(name, false);
					foreach (string line in File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0))
						g.AddComponent(typeof(GameObject).Assembly.GetType("UnityEngine." + line) ?? GameObject.TypeByName(line));
					o = g;
					break;
				case ".mat": o = new Material((Shader)null); break;
				case ".png": o = new Texture2D(1, 1); break;
				case ".ttf": o = new Font(); break;
				default: o = new TextAsset { text = File.ReadAllText(file) }; break;
			}
			o.name = name;
			return loaded[path] = o;
		}
	}
}
