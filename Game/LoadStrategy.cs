using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Reads a level for Architecte.Jouer from the folder Uri: the zone files Monde_&lt;zone&gt; (see
/// MondeTexte; a zone file may stop early, the rest of it is empty), Monde_Arbre (little-endian
/// int32 cell indices), Monde_Doodads (lines "name index"), Monde_Objets.json (dynamic objects)
/// and Monde_Voxels.json (despite its name binary: one header byte, then 8-byte records of a
/// big-endian cell index and the cell's big-endian info word); a saved game adds the files that
/// LoadPartie reads. Arena variants override the hooks to copy and turn the corners for each player.
/// </summary>
[Serializable]
[JsonObject(MemberSerialization.OptIn)]
public class LoadStrategy : Strategy
{
	/// <summary>The folder read, ending with '/'.</summary>
	public string Uri = string.Empty;

	public static new Type GetCategorie()
	{
		return typeof(LoadStrategy);
	}

	/// <summary>The level's Monde_Info table (largeur, hauteur, max players).</summary>
	public virtual void OnPopulation(Hashtable ht) {}

	public virtual Monde GetMonde()
	{
		MondeTexte monde = new MondeTexte();
		List<byte[]> blocs = new List<byte[]>();
		int taille = 0;
		for (int zone = 0; zone < 64; zone++)
		{
			if (!File.Exists(Uri + "Monde_" + zone)) continue;
			byte[] bloc = File.ReadAllBytes(Uri + "Monde_" + zone);
			Array.Resize(ref bloc, MondeTexte.tailleZone);
			monde.zonesOccupees[zone] = true;
			monde.zonesIndex[zone] = taille;
			taille += bloc.Length;
			blocs.Add(bloc);
		}
		monde.mondeData = new byte[taille];
		for (int i = 0; i < blocs.Count; i++) blocs[i].CopyTo(monde.mondeData, i * MondeTexte.tailleZone);
		monde.arbresData = GetArbre();
		monde.arbresCompte = monde.arbresData.Length;
		monde.doodadsData = GetDoodads();
		monde.doodadsCompte = monde.doodadsData.Length / 2;
		return monde;
	}

	public virtual int[] GetArbre()
	{
		if (!File.Exists(Uri + "Monde_Arbre")) return new int[0];
		byte[] fichier = File.ReadAllBytes(Uri + "Monde_Arbre");
		int[] arbres = new int[fichier.Length / 4];
		for (int i = 0; i < arbres.Length; i++) arbres[i] = BitConverter.ToInt32(fichier, 4 * i);
		return arbres;
	}

	/// <summary>Name and cell index, in turn.</summary>
	public virtual string[] GetDoodads()
	{
		List<string> doodads = new List<string>();
		if (File.Exists(Uri + "Monde_Doodads"))
			foreach (string ligne in File.ReadAllLines(Uri + "Monde_Doodads"))
			{
				string[] mots = ligne.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (mots.Length == 2) doodads.AddRange(mots);
			}
		return doodads.ToArray();
	}

	public virtual void LoadObjetsDataEx()
	{
		if (File.Exists(Uri + "Monde_Objets.json")) ObjetDynamiques.Chargement(Uri + "Monde_Objets.json", 2);
	}

	/// <summary>What a saved game adds (see SaveStrategy): the game mode's settings, the debris and
	/// the task groups with their planned blocks.</summary>
	public virtual void LoadPartie()
	{
		if (File.Exists(Uri + "Monde_Mode.json")) JsonConvert.PopulateObject(File.ReadAllText(Uri + "Monde_Mode.json"), Neo.gameMode);
		foreach (string ligne in Lignes("Monde_Garnottes"))
		{
			float[] v = Array.ConvertAll(ligne.Split(' '), m => float.Parse(m, CultureInfo.InvariantCulture));
			Garnotte.CreerSilencieusement((int)v[0], new Vector3(v[1], v[2], v[3]));
		}
		foreach (string ligne in Lignes("Monde_Groupes")) Groupe.Load(ligne.Split(' '));
	}

	string[] Lignes(string fichier) { return File.Exists(Uri + fichier) ? File.ReadAllLines(Uri + fichier) : new string[0]; }

	/// <summary>Markers for the other players' bases; a level for one player has none.</summary>
	public virtual void GetBaliseHighests() {}

	public virtual byte[] GetVoxelsDelta()
	{
		return GetVoxelsDeltaV2(Uri + "Monde_Voxels.json");
	}

	public byte[] GetVoxelsDeltaV2(string chemin)
	{
		return File.Exists(chemin) ? File.ReadAllBytes(chemin) : new byte[0];
	}

	// Turns for the copies of an arena's corners; here they leave everything in place.
	public virtual void transposeIndex1(int zone, int x, int z, byte[] mondeData, int[] zonesIndex, byte[] original) {}
	public virtual void transposeIndex2(int zone, int x, int z, byte[] mondeData, int[] zonesIndex, byte[] original) {}
	public virtual void transposeIndex3(int zone, int x, int z, byte[] mondeData, int[] zonesIndex, byte[] original) {}
	public virtual string transposeDoodads1(int index) { return index.ToString(); }
	public virtual string transposeDoodads2(int index) { return index.ToString(); }
	public virtual string transposeDoodads3(int index) { return index.ToString(); }
	public virtual void swap_index(int i, int j, byte[] mondeData, byte[] original) {}
	public virtual void transposeObjet1(object obj) {}
	public virtual void transposeObjet2(object obj) {}
	public virtual void transposeObjet3(object obj) {}
	public virtual int transposeVoxel1(int index) { return index; }
	public virtual int transposeVoxel2(int index) { return index; }
	public virtual int transposeVoxel3(int index) { return index; }
}
