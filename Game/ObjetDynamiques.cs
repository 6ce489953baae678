using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Catalogue of the structures that ghost blocks build (doors, pallets, catapults...), keyed by
/// the exception id of their block type (Voxel.tableau[type].exception), read from
/// Info/ObjetsDynamiques.txt. Plain blocks (exception 0) are answered from their block type. Also
/// lists the structures standing, loads saved ones and turns plain objects into DataNode trees and back.
/// </summary>
public class ObjetDynamiques
{
	class Modele
	{
		public string classe;
		public Vector3[] cases, supports;
		public Dictionary<int, int> besoins = new Dictionary<int, int>();
	}

	static Dictionary<int, Modele> modeles = new Dictionary<int, Modele>();
	/// <summary>Specific mesh id (for ProceduralCube.Specific) of each exception id.</summary>
	public static int[] meshs = new int[0];

	/// <summary>
	/// Lines "id;class;mesh;cells;supports;needs". Cells and supports are "x,y,z" offsets from the
	/// anchor cell in the structure's frame; needs are "material:quantity" pairs.
	/// </summary>
	public static void Batire()
	{
		foreach (string brute in File.ReadAllLines("Info/ObjetsDynamiques.txt"))
		{
			string ligne = brute.Trim();
			if (ligne.Length == 0 || ligne[0] == '#') continue;
			string[] c = ligne.Split(';');
			int id = int.Parse(c[0]);
			var m = new Modele { classe = c[1], cases = Decalages(c[3]), supports = Decalages(c[4]) };
			foreach (string besoin in Mots(c[5]))
				m.besoins[int.Parse(besoin.Split(':')[0])] = int.Parse(besoin.Split(':')[1]);
			modeles[id] = m;
			if (meshs.Length <= id) Array.Resize(ref meshs, id + 1);
			meshs[id] = int.Parse(c[2]);
		}
	}

	static string[] Mots(string s) { return s.Split(' ', StringSplitOptions.RemoveEmptyEntries); }

	static Vector3[] Decalages(string s)
	{
		return Mots(s).Select(v => v.Split(',').Select(int.Parse).ToArray()).Select(x => new Vector3(x[0], x[1], x[2])).ToArray();
	}

	static Modele Get(int type)
	{
		modeles.TryGetValue(Voxel.tableau[type].exception, out Modele m);
		return m;
	}

	/// <summary>The cells of offsets turned to face dir (a face index minus 1) around index.</summary>
	static int[] Placer(Vector3[] decalages, int dir, int index)
	{
		Quaternion rotation = Calcule.ConfigToRotation(Calcule.FaceIndexToConfig(dir + 1));
		return decalages.Select(d => Voxel.GetScalaire(Calcule.RoundVecteur(Voxel.GetVecteur(index) + rotation * d))).ToArray();
	}

	/// <summary>The cells taken: the structure's cells, or the block and its pair half.</summary>
	public static int[] GetOccupees(int type, int dir, int index)
	{
		Modele m = Get(type);
		if (m != null) return Placer(m.cases, dir, index);
		return Voxel.tableau[type].paire != 0 ? new[] { index, index + Calcule.FaceIndexToScalaire(dir + 1) } : new[] { index };
	}

	/// <summary>The cells that bear it: the structure's supports, or those under the block.</summary>
	public static int[] GetSupports(int type, int dir, int index)
	{
		Modele m = Get(type);
		if (m != null) return Placer(m.supports, dir, index);
		int[] cases = GetOccupees(type, dir, index);
		return cases.Select(c => c - Voxel.up).Where(c => Array.IndexOf(cases, c) < 0).ToArray();
	}

	/// <summary>The store that a ghost of this type fills before it is built, or null.</summary>
	public static Contenant GetContenant(int type)
	{
		Modele m = Get(type);
		if (m == null || m.besoins.Count == 0) return null;
		var stoque = new Contenant(0, 0) { limites = m.besoins };
		foreach (var besoin in m.besoins) stoque.capacite += besoin.Value * Contenant.poids[besoin.Key];
		return stoque;
	}

	/// <summary>The store accepts the materials still short of the type's needs.</summary>
	public static void SetAccepte(int type, Contenant stoque)
	{
		if (stoque == null) return;
		stoque.accepte = 0;
		foreach (var besoin in Get(type).besoins)
			if (stoque.Quantite(besoin.Key) < besoin.Value) stoque.accepte |= besoin.Key;
	}

	/// <summary>A structure needs all its support cells full.</summary>
	public static bool CheckSupport(int exception, CubeFantome fantome)
	{
		return fantome.supports.All(s => Architecte.GetVoxel(s).Plein());
	}

	public static bool CheckStable(int exception, CubeFantome fantome)
	{
		return CheckSupport(exception, fantome);
	}

	/// <summary>The structures built, with their type, anchor cell and direction.</summary>
	static readonly List<KeyValuePair<Component, int[]>> construits = new List<KeyValuePair<Component, int[]>>();

	/// <summary>Builds the structure through its class's static Nouvelle(int index, int dir).</summary>
	public static object Nouveau(int type, int dir, int index)
	{
		MethodInfo nouvelle = Type.GetType(Get(type).classe).GetMethod("Nouvelle", new[] { typeof(int), typeof(int) });
		object objet = nouvelle.Invoke(null, new object[] { index, dir });
		construits.Add(new KeyValuePair<Component, int[]>((Component)objet, new[] { type, index, dir }));
		return objet;
	}

	/// <summary>The structures still standing, in the form that Chargement reads.</summary>
	public static string GetDataList()
	{
		construits.RemoveAll(c => !c.Key);
		return new JArray(construits.Select(c => new JObject { { "type", c.Value[0] }, { "index", c.Value[1] }, { "dir", c.Value[2] } })).ToString(Newtonsoft.Json.Formatting.None);
	}

	/// <summary>A ghost that has received part of its materials is drawn with the intermediate material.</summary>
	public static void GetMesh(CubeFantome fantome, Matrix4x4 matrice, MeshInfoClasse special, MeshInfoClasse intermediaire)
	{
		bool entame = fantome.stoque != null && fantome.stoque.contenu != 0;
		ProceduralCube.Specific(matrice, entame ? intermediaire : special, meshs[Voxel.tableau[fantome.type].exception]);
	}

	/// <summary>
	/// Builds the structures listed in a JSON file, [{"type": block type, "index": cell, "dir":
	/// d}, ...], puts them on the given layer and returns them.
	/// </summary>
	public static UnityScript.Lang.Array Chargement(string chemin, int couche)
	{
		var objets = new UnityScript.Lang.Array();
		foreach (JObject o in JArray.Parse(File.ReadAllText(chemin)))
		{
			var objet = (Component)Nouveau((int)o["type"], (int)o["dir"], (int)o["index"]);
			objet.gameObject.layer = couche;
			objets.Add(objet);
		}
		return objets;
	}

	/// <summary>
	/// A tree of the object: its type name, its public fields in p, or its elements in items
	/// when it is a collection (array, list, Classeur, IntClasse). Strings and numbers stay as values.
	/// </summary>
	public static DataNode GetData(object objet)
	{
		var noeud = new DataNode();
		noeud.type = objet.GetType().AssemblyQualifiedName;
		if (objet is IEnumerable liste)
			foreach (object x in liste) noeud.items.Add(Valeur(x));
		else
			foreach (FieldInfo champ in objet.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				noeud.p[champ.Name] = Valeur(champ.GetValue(objet));
		return noeud;
	}

	static object Valeur(object x)
	{
		return x == null || x is string || x.GetType().IsPrimitive ? x : GetData(x);
	}

	/// <summary>Rebuilds the object that GetData described.</summary>
	public static object LoadData(DataNode noeud)
	{
		Type type = Type.GetType(noeud.type);
		Type element = type.IsArray ? type.GetElementType() : type.GetInterface("IEnumerable`1")?.GetGenericArguments()[0];
		if (element != null)
		{
			var tableau = System.Array.CreateInstance(element, noeud.items.length);
			for (int i = 0; i < tableau.Length; i++) tableau.SetValue(Lire(noeud.items[i], element), i);
			if (type.IsArray) return tableau;
			// A list takes the elements one by one; Classeur and IntClasse take them all at once.
			if (!typeof(IList).IsAssignableFrom(type)) return Activator.CreateInstance(type, new object[] { tableau });
			var liste = (IList)Activator.CreateInstance(type);
			foreach (object x in tableau) liste.Add(x);
			return liste;
		}
		object objet = Activator.CreateInstance(type);
		foreach (DictionaryEntry e in noeud.p)
		{
			FieldInfo champ = type.GetField((string)e.Key);
			if (champ != null) champ.SetValue(objet, Lire(e.Value, champ.FieldType));
		}
		return objet;
	}

	static object Lire(object x, Type type)
	{
		if (x is DataNode noeud) return LoadData(noeud);
		return x == null ? null : Convert.ChangeType(x, type, System.Globalization.CultureInfo.InvariantCulture);
	}
}
