/*
 * Keeps a settings Hashtable in a JSON file at path: it loads on Start and saves on submit and on
 * destroy. Save writes only if the load succeeded or the file does not exist yet. A file that
 * exists but failed to load is therefore not overwritten with an empty table.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using Newtonsoft.Json;

public class UISettings1 : MonoBehaviour {
	public bool loaded;
	public string path="Info/Settings.txt";
	public Hashtable p=new Hashtable();
	void Start()
	{
		Load ();
	}
	void OnSubmit()
	{
		Save ();
	}
	void OnDestroy()
	{
		Save ();
	}
	void Load()
	{
		try {
			var json=File.ReadAllText(path);
			p=JsonConvert.DeserializeObject<Hashtable>(json);
			loaded=true;
		} catch(System.Exception x) {
			Debug.LogWarning(x);
		}
	}
	void Save()
	{
		if (File.Exists (path) && !loaded)
			return;
		// Writes $type entries for objects using simple assembly names, and skips reference loops
		// instead of throwing.
		var settings=new JsonSerializerSettings() {
			TypeNameHandling=TypeNameHandling.Objects,
			TypeNameAssemblyFormat=System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple,
			ReferenceLoopHandling=ReferenceLoopHandling.Ignore,
		};
		var json=JsonConvert.SerializeObject(p,Formatting.Indented,settings);
		File.WriteAllText(path,json);
	}
}
