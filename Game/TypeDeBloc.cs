/*
 * Builds one TypeDeBloc per packed voxel value from the text file Info/TypeDeBloc.txt and stores
 * them in Voxel.tableau. Batire parses each block into a Hashtable keyed by its type, fills
 * missing keys from the type-0 entry, then runs the constructor for every index. The constructor
 * decodes the type and direction bits and copies the matching entry's numbers into fields. Batire
 * must run before the constructor is used, since the constructor reads the static tables.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class TypeDeBloc
{
	public int type;

	public int herbe;
	public int croute;
	public int terrain;
	public int paire;
	public int dir;
	public int paireIndex;
	public int ressource;
	public int specific;
	public int exception;
	public int bois;
	public int vertical;
	public int variant;
	public int variante;
	public int leger;
	public int texture;
	public int garnotte;
	public int transitionTextureVers;
	public int anti;
	public int suspendu;
	public int peutCreuser;
	public int autoOriente;
	public int hauteurAcces;
	public int meshFantome;
	public int matFantome;
	public int matFantomeSpecial;
	public int matFantomeIntermediaire;

	[System.NonSerialized]
	public static Hashtable table = new Hashtable();
	[System.NonSerialized]
	public static Hashtable neutre;
	[System.NonSerialized]
	public static Hashtable hache;

	public static void Batire()
	{
		string txt = System.IO.File.ReadAllText("Info/TypeDeBloc.txt");

		// Blocks are separated by '-'; in each, the first line is the name and every other line is
		// 'key value', or a bare key meaning 1.
		string[] multipleSplit = txt.Split('-');
		foreach (string block in multipleSplit)
		{
			string[] split = block.Split('\n');
			string nom = split[0];
			hache = new Hashtable();
			hache.Add("nom", nom);
			foreach (string line in split)
			{
				if (line != string.Empty && line[0] != '\r' && line != split[0])
				{
					string[] pair = line.Split(' ');
					if (pair.Length > 1)
						hache.Add(pair[0], int.Parse(pair[1]));
					else
						hache.Add(pair[0], 1);
				}
			}

			table.Add(hache["type"], hache);
		}

		// The type-0 entry supplies defaults, so it must list every key the constructor reads, or
		// the int casts there fail on a missing key.
		neutre = (Hashtable)table[0];
		foreach (Hashtable entree in table.Values)
		{
			foreach (object k in neutre.Keys)
			{
				if (!entree.Contains(k))
				{
					entree.Add(k, neutre[k]);
				}
			}
		}

		int bloc = 0;
		int trouves = 0;
		while (trouves < table.Count)
		{
			if (table.Contains(bloc))
			{
				hache = (Hashtable)table[bloc];
				trouves++;
			}
			bloc++;
		}

		bloc = 0;
		while (bloc < Voxel.tableau.Length)
		{
			Voxel.tableau[bloc] = new TypeDeBloc(bloc);

			bloc++;
		}
		int i = 0;
		Voxel.exceptions = new string[5];
		Voxel.exceptions[i++] = "Palette";
		Voxel.exceptions[i++] = "Porte";
		Voxel.exceptions[i++] = "Baril";
		Voxel.exceptions[i++] = "coffre";
	}

	public TypeDeBloc(int t)
	{
		// The low 7 bits give the type, bits 11 and 12 the direction; e.g. t = 2053 gives type 5
		// and dir 1.
		type = t & 127;

		variante = Voxel.GetVariante(t);

		// An odd type without its own entry falls back to its even partner, then to the defaults.
		if (table.Contains(type))
			hache = (Hashtable)table[type];
		else if (table.Contains(type & 254))
			hache = (Hashtable)table[type & 254];
		else
			hache = neutre;

		herbe = 	(int)hache["herbe"];
		croute = 	(int)hache["croute"];
		terrain = 	(int)hache["terrain"];
		paire = 	(int)hache["paire"];
		ressource = (int)hache["ressource"];
		variant = 	(int)hache["variant"];
		specific = 	(int)hache["specific"];
		specific += variant == 0 ? 0 : variante;
		exception = (int)hache["exception"];
		bois = 		(int)hache["bois"];
		vertical = 	(int)hache["vertical"];
		leger = 	(int)hache["leger"];
		texture = 	(int)hache["texture"];
		garnotte = 	(int)hache["garnotte"];
		transitionTextureVers = (int)hache["transitionTextureVers"];
		anti = 	(int)hache["anti"];
		suspendu = 	(int)hache["suspendu"];
		peutCreuser = (int)hache["peutCreuser"];
		autoOriente = (int)hache["autoOriente"];
		hauteurAcces = (int)hache["hauteurAcces"];
		meshFantome = (int)hache["meshFantome"];
		matFantome = (int)hache["matFantome"];
		matFantomeSpecial = (int)hache["matFantomeSpecial"];
		matFantomeIntermediaire = (int)hache["matFantomeIntermediaire"];

		dir = t >> 11 & 3;

		if (paire != 0)
		{
			// Vertical pairs link upward from the even half and downward from the odd one; flat
			// pairs use the scalar offset of face dir + 1.
			if (vertical != 0)
				paireIndex = Voxel.up * ((type & 1) == 0 ? 1 : -1);
			else
				paireIndex = Calcule.FaceIndexToScalaire(dir + 1);
		}
		else
			paireIndex = 0;

		// The odd half of a paired block takes ressource and texture from its even partner, so this
		// needs an entry at type & 254 as well; a standalone odd type keeps its own.
		if ((type & 1) != 0 && paire != 0)
		{
			ressource = (int)((Hashtable)table[type & 254])["ressource"];
			texture = (int)((Hashtable)table[type & 254])["texture"];
			// A non-default matFantomeSpecial is pushed onto the even half's entry; in Batire's
			// increasing order that entry, at an index below t, has already been built.
			if (paire != 0
				 && matFantomeSpecial != (int)neutre["matFantomeSpecial"]
				)
				Voxel.tableau[type & 254].matFantomeSpecial = matFantomeSpecial;
		}
	}
}
