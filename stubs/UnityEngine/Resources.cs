// Stand-in for UnityEngine.Resources (engine not rebuilt): loads placeholder assets from the
// repository's Resources/ folder; the extension gives the kind (.prefab GameObject, .mat Material,
// .png Texture2D, .ttf Font, .txt TextAsset). A prefab file lists, one a line, the component types
// its object carries ("Child/Type" for a child's).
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
					{
						// "Child/Type" puts the component on the child of that name (made on first mention).
						GameObject cible = g;
						string type = line;
						int s = line.IndexOf('/');
						if (s >= 0)
						{
							cible = g.transform.Find(line.Substring(0, s))?.gameObject;
							if (cible == null) (cible = new GameObject(line.Substring(0, s), false)).transform.SetParentRaw(g.transform);
							type = line.Substring(s + 1);
						}
						if (type.Length > 0) cible.AddComponent(typeof(GameObject).Assembly.GetType("UnityEngine." + type) ?? GameObject.TypeByName(type));
					}
					o = g;
					break;
				case ".mat": o = new Material((Shader)null); break;
				case ".png": o = new Texture2D(1, 1); break;
				case ".ttf": o = new Font { material = new Material((Shader)null) }; break;
				default: o = new TextAsset { text = File.ReadAllText(file) }; break;
			}
			o.name = name;
			return loaded[path] = o;
		}
	}
}
