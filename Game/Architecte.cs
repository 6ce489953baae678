using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The world, on "Jeu": its cells (kept by mega-voxel), loading a level and a saved game through
/// the load strategy, block edits, and the workers that rebuild terrain meshes, trees and
/// colliders a little each frame.
/// A level is a folder: Monde_Info ("key value" lines: largeur, hauteur, max), the zone files
/// Monde_&lt;zone&gt;, Monde_Arbre, Monde_Doodads, Monde_Objets.json and Monde_Voxels.json (see
/// LoadStrategy). A saved game is a folder whose Monde_Voxels.json and Monde_Objets.json replace the
/// level's, with its task groups, debris and game mode's settings (LoadStrategy.LoadPartie).
/// </summary>
public class Architecte : MonoBehaviour
{
	public const int largeurMegaVoxel = 16;

	public static int largeurMonde, hauteurMonde, largeurEnMegaVoxel, hauteurEnMegaVoxel;
	/// <summary>By mega-voxel index (Voxel.GetGScalaire); those inside the world exist once a level is loaded.</summary>
	public static MegaVoxel[] megaVoxels = new MegaVoxel[1 << 18];
	public static Monde monde;
	/// <summary>The folder of the level loaded (a saved game's own folder when map was empty).</summary>
	public static string niveau;
	public static Log logger;
	public static Neo neo;
	public static bool commence, dejaJoue, editorMode, placerPremierBloc;
	public static IntClasse startingPoints = new IntClasse();
	public static IntClasse arbresListe = new IntClasse();
	/// <summary>Mega-voxels next to an edited cell, to rebuild.</summary>
	public static IntClasse changeMegaVoxel_1 = new IntClasse();
	public static CubeFantomeAfficheur cubeFantomeAfficheur;
	public static PriorisateurDeMegaVoxels paysagiste = new PriorisateurDeMegaVoxels(m => m.Rendre());
	public static PriorisateurDeMegaVoxels jardinier = new PriorisateurDeMegaVoxels(m => m.ArbreAfficher());
	public static PriorisateurDeMegaVoxels colliderOuvrier = new PriorisateurDeMegaVoxels(m => m.Collider());
	static readonly HashSet<int> modifies = new HashSet<int>();
	static readonly Dictionary<int, float> surplus = new Dictionary<int, float>();
	static readonly List<GameObject> doodads = new List<GameObject>();

	/// <summary>The sound object's id, as SonEmbiants publishes it.</summary>
	public static int garsQuiFaitLeSon
	{
		get { object id = RelaisData.data["Picking.garsQuiFaitLeSon"]; return id == null ? 0 : (int)id; }
	}

	void Awake()
	{
		logger = GetComponent<Log>();
		if (!logger) logger = gameObject.AddComponent<Log>();
	}

	void Update()
	{
		if (!commence) return;
		foreach (int g in changeMegaVoxel_1) paysagiste.Ajouter(g);
		changeMegaVoxel_1.Clear();
		double debut = Time.realtimeSinceStartup;
		Contremaitre.CommencerFrame();
		Contremaitre.Progresser(debut, 0.005);
		Contremaitre.TerminerFrame();
	}

	/// <summary>
	/// Loads the level at map (a folder) and the saved game at partie (a folder, or empty), builds
	/// the terrain, then sets commence and signals OnLevelReady and OnTerrainReady (the loading screen).
	/// </summary>
	public IEnumerator Jouer(string map, string partie)
	{
		map = map ?? string.Empty; // the launch settings may leave either unset
		partie = partie ?? string.Empty;
		logger.Info("Architecte.Jouer(" + map + ", " + partie + ")");
		neo = GetComponent<Neo>();
		if (Voxel.tableau[0] == null) Conventions.Batire();
		Neo.AddStrategyIfMissing(typeof(LoadStrategy));
		LoadStrategy chargeur = (LoadStrategy)Neo.strategies[typeof(LoadStrategy)];
		chargeur.Uri = niveau = Dossier(map != string.Empty ? map : partie);
		Hashtable info = LireInfo(chargeur.Uri + "Monde_Info");
		chargeur.OnPopulation(info);
		largeurMonde = Mathf.Min(1024, info["largeur"] == null ? 1024 : (int)info["largeur"]);
		hauteurMonde = Mathf.Min(1024, info["hauteur"] == null ? 64 : (int)info["hauteur"]);
		largeurEnMegaVoxel = (largeurMonde + largeurMegaVoxel - 1) / largeurMegaVoxel;
		hauteurEnMegaVoxel = (hauteurMonde + largeurMegaVoxel - 1) / largeurMegaVoxel;
		for (int gy = 0; gy < hauteurEnMegaVoxel; gy++)
			for (int gz = 0; gz < largeurEnMegaVoxel; gz++)
				for (int gx = 0; gx < largeurEnMegaVoxel; gx++)
					megaVoxels[gx | gz << 6 | gy << 12] = new MegaVoxel(gx | gz << 6 | gy << 12);
		monde = chargeur.GetMonde();
		yield return null;

		for (int z = 0; z < largeurMonde; z++)
			for (int x = 0; x < largeurMonde; x++)
			{
				int colonne = monde.GetColonne(x, z), hauteur = Mathf.Min(colonne & 255, hauteurMonde);
				int type = (colonne >> 8) & 255, dessus = (colonne >> 16) & 255;
				for (int y = 0; y < hauteur; y++)
					SetVoxelInfo(Voxel.GetScalaire(x, y, z), Voxel.PLEIN | (y == hauteur - 1 && dessus != 0 ? dessus : type));
			}
		startingPoints.Add(Surface(largeurMonde / 2, largeurMonde / 2));
		for (int i = 0; i < monde.arbresCompte; i++)
		{
			if (!Dans(monde.arbresData[i])) continue;
			megaVoxels[Voxel.GetGScalaire(monde.arbresData[i])].Arbre(monde.arbresData[i]);
			arbresListe.Add(monde.arbresData[i]);
		}
		for (int i = 0; i < monde.doodadsCompte; i++)
		{
			UnityEngine.Object modele = Resources.Load("Prefabs/Doodads/" + monde.doodadsData[2 * i]);
			if (modele == null) { logger.Warn("Architecte.Jouer() pas de doodad " + monde.doodadsData[2 * i]); continue; }
			GameObject objet = (GameObject)Instantiate(modele, Voxel.GetVecteur(int.Parse(monde.doodadsData[2 * i + 1])) - Vector3.up / 2, Quaternion.identity);
			Neo.ClasseMoi("Doodads", objet);
			doodads.Add(objet);
		}
		yield return null;

		if (partie != string.Empty) chargeur.Uri = Dossier(partie);
		byte[] delta = chargeur.GetVoxelsDelta();
		for (int i = 1; i + 7 < delta.Length; i += 8)
		{
			int index = delta[i] << 24 | delta[i + 1] << 16 | delta[i + 2] << 8 | delta[i + 3];
			SetVoxelInfo(index, delta[i + 4] << 24 | delta[i + 5] << 16 | delta[i + 6] << 8 | delta[i + 7]);
			modifies.Add(index);
		}
		chargeur.LoadObjetsDataEx();
		chargeur.GetBaliseHighests();
		cubeFantomeAfficheur = CubeFantomeAfficheur.Nouveau(null);
		chargeur.LoadPartie();

		int n = 0;
		foreach (MegaVoxel m in megaVoxels)
		{
			if (m == null || !m.utile) continue;
			m.Rendre();
			m.ArbreAfficher();
			if (++n % 64 == 0) yield return null;
		}
		colliderOuvrier.Travailler(Time.realtimeSinceStartup, double.MaxValue);
		foreach (Ouvrier ouvrier in new Ouvrier[] { paysagiste, jardinier, colliderOuvrier })
			Contremaitre.AjouterContrat(ouvrier, 1);
		// The walkable-cell graph, from the surfaces that the meshes found; edits keep it (PathNode.MiseAJour).
		IntClasse marchables = new IntClasse();
		foreach (MegaVoxel m in megaVoxels)
			foreach (int c in m == null ? new int[0] : Cellules.GetMarchable(m) ?? new int[0]) marchables.Add(c);
		Cellules.Initialiser(marchables);
		foreach (MegaVoxel m in megaVoxels) Cellules.MapperMegaVoxel(m);
		commence = true;
		dejaJoue = true;
		logger.Info("Architecte.Jouer() terrain pret: " + n + " mega-voxels");
		Neo.Signal("OnLevelReady");
		Neo.Signal("OnTerrainReady");
	}

	/// <summary>Ends the level: its objects leave the scene, the world is emptied, its groups and plans go.</summary>
	public void Terminer()
	{
		StopAllCoroutines();
		commence = false;
		Contremaitre.AnnulerContrats(new Ouvrier[] { paysagiste, jardinier, colliderOuvrier });
		foreach (PriorisateurDeMegaVoxels ouvrier in new[] { paysagiste, jardinier, colliderOuvrier }) ouvrier.Vider();
		for (int g = 0; g < megaVoxels.Length; g++)
			if (megaVoxels[g] != null)
			{
				megaVoxels[g].Effacer();
				megaVoxels[g] = null;
			}
		foreach (GameObject objet in doodads) RemoveComponent(objet);
		doodads.Clear();
		if (cubeFantomeAfficheur) cubeFantomeAfficheur.Delete();
		monde = null;
		Cellules.i2c.Clear();
		Cellules.i2n.Clear();
		Cellules.toutesCellules.Clear();
		PathNode.Floche();
		largeurMonde = hauteurMonde = largeurEnMegaVoxel = hauteurEnMegaVoxel = 0;
		placerPremierBloc = false;
		startingPoints.Clear();
		arbresListe.Clear();
		changeMegaVoxel_1.Clear();
		modifies.Clear();
		surplus.Clear();
		// The level's task groups and planned blocks go with it (a saved game brings its own back).
		foreach (Groupe g in Groupe.liste.Clone()) Groupe.Delete(g);
		CubeFantome.liste.Clear();
		CubeFantome.toggleDid.Clear();
		CubeFantome.toggleToDo.Clear();
	}

	static string Dossier(string chemin) { return chemin.EndsWith("/") ? chemin : chemin + "/"; }

	/// <summary>"key value" lines read into a table of ints; an absent file gives an empty table.</summary>
	static Hashtable LireInfo(string chemin)
	{
		Hashtable info = new Hashtable();
		if (File.Exists(chemin))
			foreach (string ligne in File.ReadAllLines(chemin))
			{
				string[] mots = ligne.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (mots.Length == 2) info[mots[0]] = int.Parse(mots[1]);
			}
		return info;
	}

	static bool Dans(int index)
	{
		return index >= 0 && Voxel.GetX(index) < largeurMonde && Voxel.GetZ(index) < largeurMonde && (index >> 20) < hauteurMonde;
	}

	public static int GetVoxelInfo(int index)
	{
		return Dans(index) ? megaVoxels[Voxel.GetGScalaire(index)].GetInfo(index) : 0;
	}

	/// <summary>Writes a cell's info word (outside the world it is dropped).</summary>
	public static void SetVoxelInfo(int index, int info)
	{
		if (Dans(index)) megaVoxels[Voxel.GetGScalaire(index)].SetInfo(index, info);
	}

	public static Voxel GetVoxel(int index) { return GetVoxel(index, true); }

	/// <summary>
	/// The cell's Voxel. Outside the world: a loose Voxel that keeps nothing, or null without
	/// creer. Without creer, null too in a mega-voxel that has never held a block.
	/// </summary>
	public static Voxel GetVoxel(int index, bool creer)
	{
		if (!Dans(index)) return creer ? new Voxel(index) : null;
		return megaVoxels[Voxel.GetGScalaire(index)].GetVoxel(index, creer);
	}

	/// <summary>Authentic cells are as the level made them; the others go into saved games.</summary>
	public static void SetAuthentique(int index, bool authentique)
	{
		if (authentique) modifies.Remove(index);
		else if (Dans(index)) modifies.Add(index);
	}

	/// <summary>The cells changed since the level was made, as Monde_Voxels.json holds them (see LoadStrategy).</summary>
	public static byte[] GetVoxelsDelta()
	{
		var delta = new List<byte> { 1 };
		foreach (int index in modifies)
			foreach (int mot in new[] { index, GetVoxelInfo(index) })
				delta.AddRange(new[] { (byte)(mot >> 24), (byte)(mot >> 16), (byte)(mot >> 8), (byte)mot });
		return delta.ToArray();
	}

	/// <summary>A cell changed: its mega-voxel and those it touches are rebuilt, its trees refreshed, its paths updated.</summary>
	public static void Changement(int index)
	{
		for (int f = -1; f < 6; f++)
		{
			int g = Voxel.GetGScalaire(index + Calcule.FaceIndexToScalaire(f));
			paysagiste.Ajouter(g);
			jardinier.Ajouter(g);
		}
		PathNode.MiseAJour(index);
	}

	public static bool AuRepos()
	{
		return changeMegaVoxel_1.Count == 0 && paysagiste.AuRepos() && jardinier.AuRepos();
	}

	public static void DeBloc(Vector3 position, bool garnottes) { DeBloc(position, garnottes, true); }

	/// <summary>
	/// Empties the cell at position: with garnottes it drops debris, and with detacher the block
	/// attached on top of it goes too.
	/// </summary>
	public static void DeBloc(Vector3 position, bool garnottes, bool detacher)
	{
		int index = Voxel.GetScalaire(position);
		int info = GetVoxelInfo(index);
		if (info == 0) return;
		if (garnottes)
		{
			int garnotte = Voxel.tableau[Voxel.GetTypeBloc(info)].garnotte;
			Garnotte.Nouvelle(index, 5, garnotte == 0 ? 4 : garnotte);
		}
		SetVoxelInfo(index, 0);
		SetAuthentique(index, false);
		Voxel voxel = GetVoxel(index, false);
		if (voxel != null)
		{
			voxel.niveaux = -1;
			voxel.attacheIndex = -1;
		}
		Changement(index);
		Voxel dessus = GetVoxel(index + Voxel.up, false);
		if (detacher && dessus != null && dessus.check && dessus.attacheIndex == index)
			DeBloc(Voxel.GetVecteur(index + Voxel.up), garnottes, true);
	}

	/// <summary>Empties the cells within rayon of the centre cell, except invincible ones.</summary>
	public static void ExplosionSimple(int centre, float rayon)
	{
		int r = Mathf.CeilToInt(rayon);
		for (int y = -r; y <= r; y++)
			for (int z = -r; z <= r; z++)
				for (int x = -r; x <= r; x++)
				{
					int index = centre + x + z * Voxel.forward + y * Voxel.up;
					if (x * x + y * y + z * z > rayon * rayon || !Voxel.NonVide(index)) continue;
					Voxel voxel = GetVoxel(index, false);
					if (voxel == null || !voxel.invincible) DeBloc(Voxel.GetVecteur(index), false, true);
				}
	}

	/// <summary>Raises the ground under position by valeur cells; each whole cell gathered adds a block like the one below.</summary>
	public static void AugmenterLeTerrain(Vector3 position, float valeur)
	{
		int index = Voxel.GetScalaire(position);
		while (Voxel.GetY(index) > 0 && !Voxel.Plein(index - Voxel.up)) index -= Voxel.up;
		while (Voxel.Plein(index)) index += Voxel.up;
		float total;
		surplus.TryGetValue(Voxel.GetXZ(index), out total);
		total += valeur;
		for (; total >= 1 && Dans(index); total--, index += Voxel.up)
		{
			SetVoxelInfo(index, Voxel.PLEIN | Voxel.GetTypeBloc(GetVoxelInfo(index - Voxel.up)));
			SetAuthentique(index, false);
			Changement(index);
		}
		surplus[Voxel.GetXZ(index)] = total;
	}

	/// <summary>A walkable cell within rayon of centre (random), or the centre when none is found.</summary>
	public static Vector3 PigerUneCase(Vector3 centre, float rayon)
	{
		int index = Piger(centre, rayon);
		return index < 0 ? centre : Voxel.GetVecteur(index);
	}

	/// <summary>A walkable cell within rayon of the cell (random), or -1.</summary>
	public static int GetLiberte(int index, int rayon) { return Piger(Voxel.GetVecteur(index), rayon); }

	static int Piger(Vector3 centre, float rayon)
	{
		for (int essai = 0; essai < 20; essai++)
		{
			Vector2 d = UnityEngine.Random.insideUnitCircle * rayon;
			int index = Voxel.GetScalaire(centre + new Vector3(d.x, 0, d.y));
			for (int dy = Mathf.CeilToInt(rayon); dy >= -Mathf.CeilToInt(rayon); dy--)
			{
				int cellule = index + dy * Voxel.up;
				if (Dans(cellule) && GetVoxel(cellule).Marchable()) return cellule;
			}
		}
		return -1;
	}

	/// <summary>The first empty cell above the column's ground.</summary>
	static int Surface(int x, int z)
	{
		int index = Voxel.GetScalaire(x, hauteurMonde - 1, z);
		while (Voxel.GetY(index) > 0 && !Voxel.Plein(index - Voxel.up)) index -= Voxel.up;
		return index;
	}

	/// <summary>Destroys the object or component (anything else is ignored).</summary>
	public static void RemoveComponent(object objet)
	{
		UnityEngine.Object o = objet as UnityEngine.Object;
		if (o) Destroy(o);
	}
}
