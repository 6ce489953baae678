using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// A text tree: a node has a type name, named values (p) and listed values (items); a value is a
/// string, a number, a bool, null or another node. Its text is JSON:
/// {"type": …, "p": {name: value, …}, "items": [value, …]}.
/// </summary>
public class DataNode
{
	public string type;
	public Hashtable p = new Hashtable();
	public UnityScript.Lang.Array items = new UnityScript.Lang.Array();

	public static DataNode FromString(string texte)
	{
		// Dates stay strings: a string value comes back as it was written.
		var lecteur = new JsonTextReader(new StringReader(texte)) { DateParseHandling = DateParseHandling.None };
		return (DataNode)Lire(JToken.ReadFrom(lecteur));
	}

	public static string ToString(DataNode noeud)
	{
		return Ecrire(noeud).ToString(Formatting.None);
	}

	static object Lire(JToken t)
	{
		if (!(t is JObject o)) return ((JValue)t).Value;
		var noeud = new DataNode { type = (string)o["type"] };
		foreach (var e in (JObject)o["p"]) noeud.p[e.Key] = Lire(e.Value);
		foreach (JToken x in (JArray)o["items"]) noeud.items.Add(Lire(x));
		return noeud;
	}

	static JToken Ecrire(object x)
	{
		if (!(x is DataNode noeud)) return new JValue(x);
		var p = new JObject();
		foreach (DictionaryEntry e in noeud.p) p[(string)e.Key] = Ecrire(e.Value);
		var items = new JArray();
		foreach (object i in noeud.items) items.Add(Ecrire(i));
		return new JObject { ["type"] = noeud.type, ["p"] = p, ["items"] = items };
	}
}
