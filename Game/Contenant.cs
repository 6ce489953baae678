using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bag or container of materials. Each material is one bit (Info/Contenants.txt), so contenu
/// and accepte are masks; quantities are counted per material and weigh poids[type] each against
/// capacite. A whole object carried (the exception bit) is kept through the indexer.
/// </summary>
public class Contenant
{
	public static Dictionary<int, string> noms = new Dictionary<int, string>();
	public static Dictionary<int, int> poids = new Dictionary<int, int>();
	/// <summary>Masks: materials that fall as debris, block materials, the whole-object bit.</summary>
	public static int garnottes, blocs, exception;
	/// <summary>Object types a unit walks up to before taking from them (Type → true).</summary>
	public static Hashtable valides = new Hashtable();

	public int accepte;
	public int contenu;
	public int capacite;
	/// <summary>Per-material caps (type → quantity), or null when only capacite limits.</summary>
	public Dictionary<int, int> limites;
	Dictionary<int, int> quantites = new Dictionary<int, int>();
	Hashtable objets = new Hashtable();

	public Contenant(int accepte, int capacite)
	{
		this.accepte = accepte;
		this.capacite = capacite;
	}

	/// <summary>
	/// Reads Info/Contenants.txt: "bit;name;weight;kinds" lines (kinds among bloc, garnotte,
	/// exception) and one "valides;Type Type ..." line. Blank lines and lines starting with # are
	/// skipped.
	/// </summary>
	public static void Batire()
	{
		foreach (string brute in System.IO.File.ReadAllLines("Info/Contenants.txt"))
		{
			string ligne = brute.Trim();
			if (ligne.Length == 0 || ligne[0] == '#') continue;
			string[] champs = ligne.Split(';');
			if (champs[0] == "valides")
			{
				foreach (string nom in champs[1].Split(' ', StringSplitOptions.RemoveEmptyEntries))
					valides[Type.GetType(nom)] = true;
				continue;
			}
			int type = int.Parse(champs[0]);
			noms[type] = champs[1];
			poids[type] = int.Parse(champs[2]);
			foreach (string genre in champs[3].Split(' ', StringSplitOptions.RemoveEmptyEntries))
			{
				if (genre == "bloc") blocs |= type;
				else if (genre == "garnotte") garnottes |= type;
				else if (genre == "exception") exception |= type;
			}
		}
	}

	/// <summary>The whole object carried for a material bit, or null.</summary>
	public object this[int type]
	{
		get { return objets[type]; }
		set { objets[type] = value; }
	}

	/// <summary>Total weight held.</summary>
	public int volume
	{
		get
		{
			int v = 0;
			foreach (var q in quantites) v += q.Value * poids[q.Key];
			return v;
		}
	}

	public bool plein { get { return volume >= capacite; } }

	public int Quantite(int type)
	{
		return quantites.TryGetValue(type, out int q) ? q : 0;
	}

	public bool ContiensTu(int type, int qte)
	{
		return Quantite(type) >= qte;
	}

	public void Ajout(int type, int qte)
	{
		quantites[type] = Quantite(type) + qte;
		contenu |= type;
	}

	public void Retrait(int type, int qte)
	{
		int reste = Quantite(type) - qte;
		if (reste > 0) quantites[type] = reste;
		else
		{
			quantites.Remove(type);
			contenu &= ~type;
		}
	}

	public void Vider()
	{
		quantites.Clear();
		objets.Clear();
		contenu = 0;
	}

	/// <summary>
	/// The (material, quantity) Paires that can move from this into cible: only materials cible
	/// accepts, within its free weight and its per-material caps.
	/// </summary>
	public UnityScript.Lang.Array EspacePourTransvider(Contenant cible)
	{
		var paires = new UnityScript.Lang.Array();
		int libre = cible.capacite - cible.volume;
		foreach (var q in quantites)
		{
			if ((cible.accepte & q.Key) == 0) continue;
			int n = Mathf.Min(q.Value, libre / poids[q.Key]);
			if (cible.limites != null)
				n = Mathf.Min(n, (cible.limites.TryGetValue(q.Key, out int max) ? max : 0) - cible.Quantite(q.Key));
			if (n <= 0) continue;
			libre -= n * poids[q.Key];
			paires.Add(new Paire(q.Key, n));
		}
		return paires;
	}

	/// <summary>Moves into cible everything that fits there.</summary>
	public void Transvider(Contenant cible)
	{
		foreach (Paire paire in EspacePourTransvider(cible))
		{
			Retrait(paire.a, paire.b);
			cible.Ajout(paire.a, paire.b);
		}
	}
}
