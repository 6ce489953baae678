/*
 * Runs a siege-style enemy strategy using two shared static registries. The Ombre registry holds
 * the last known voxel index of each Brixtron, keyed by prenom. The Marqueur registry holds
 * markers placed on crystal spawners and on the crystal, and each marker works through the cells
 * around it using the marks in the legend below. Moves reported to UpdatePosition are buffered in
 * flag and applied to the Ombre registry on the next Update, which also clears flagChangement.
 * Consulter picks a target shadow for a monster, ConsulterRelax turns the nearest marker's
 * decision into an order, and both write into concept["Reponse"]. OnRound spawns Corruptron
 * monsters at random spawn points.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Newtonsoft.Json;

using Random = UnityEngine.Random;
using Array = UnityScript.Lang.Array;

/*
	Sur la case qui est un cristal, mettre un objet marqueur.
	Ce marqueur va évaluer les alentours et mettre ses marques ente 0 et 3.
		0 : Pas visité
		1 : Visité
		2 : Favorable
		3 : Défoncer
*/

[System.Serializable]
[JsonObject(MemberSerialization.OptIn)]
public class EnemySiege : EnemyStrategy
{
	/// <summary>
	/// Set whenever a shadow or a marker changes. Update resets it at its end.
	/// </summary>
	[System.NonSerialized]
	public static bool flagChangement = false;
	/// <summary>
	/// When true, OnLevelReady signals OnRound instead of placing markers on crystal spawners.
	/// </summary>
	[System.NonSerialized]
	public static bool enTestA = false;
	
	/// <summary>
	/// One record per Brixtron. All records share the registry, the detector and referent, which is
	/// the Brixtron that CompareTo and valeur measure distance from. referent must be set before
	/// either is used.
	/// </summary>
	[System.Serializable]
	public class Ombre : System.IComparable<Ombre>
	{
		[System.NonSerialized]
		public static Brixtron referent;
		[System.NonSerialized]
		public static Dictionary<int, Ombre> repertoire = new Dictionary<int, Ombre>();
		
		[System.NonSerialized]
		public static Detecteur detective = new PlaneTreeDetecteur();
		
		/// <summary>
		/// Dictionary.Add throws if prenom is already registered, so new records come through
		/// UpdatePosition, which only builds one for an unknown prenom.
		/// </summary>
		public Ombre(int prenom, int index)
		{
			this.prenom = prenom;
			this.index = index;
			identifiant = detective.NouvelIdentifiant(this);
			detective.Update(index, identifiant);
			repertoire.Add(prenom,this);
		}
		
		public virtual void ChangerDetectiveIdentifiant(int identifiant)
		{
			this.identifiant = identifiant;
		}
		
		public int identifiant;
		public int prenom;
		/// <summary>
		/// A value of 0 means the position is forgotten. GetListe and GetPlusProche skip such
		/// records.
		/// </summary>
		public int index;
		public int dernierePositionValide;
		
		/// <summary>
		/// Compares integer-truncated distances to referent, so records 12.2 and 12.9 away compare
		/// equal.
		/// </summary>
		public virtual int CompareTo(Ombre other)
		{
			int a = (int)Calcule.GetDistance(referent.index, index);
			int b = (int)Calcule.GetDistance(referent.index, other.index);
			return (a.CompareTo(b));
		}
		
		/// <summary>
		/// Example: a non-Ouvrier Brixtron 20 away and in referent's range scores -20 + 30 + 100 +
		/// 1000 = 1110, or as low as 1040 when the 50% jitter under distance 30 applies. The result
		/// is random, so two reads can differ.
		/// </summary>
		public virtual float valeur
		{
			get
			{
				float re = -Calcule.GetDistance(referent.index, index);
				if (-re < 30 && Random.value < 0.5) { re -= Random.value * 70; }
				
				if (Brixtron.Get(prenom).classe != "Ouvrier") { re += 30; }
				if (referent.CheckPortee(index)) { re += 100; }
				
				re += 1000;
				return re;
			}
		}
		
		/// <summary>
		/// The old voxel's brixtronPercu is cleared only if it still points at qui, so another
		/// Brixtron seen there is kept. The branch that creates a new record does not set
		/// brixtronPercu.
		/// </summary>
		public static void UpdatePosition(Brixtron qui)
		{
			Ombre r;
			if (repertoire.TryGetValue(qui.prenom, out r))
			{
				if (qui == Architecte.GetVoxel(r.index).brixtronPercu) { Architecte.GetVoxel(r.index).brixtronPercu = null; }
				r.index = qui.index;
				Architecte.GetVoxel(r.index).brixtronPercu = qui;
				detective.Update(r.index, r.identifiant);
			}
			else
			{
				new Ombre(qui.prenom, qui.index);
			}
		}
		
		public static void OublisPosition(Brixtron qui) { OublisPosition(qui.prenom); }
		/// <summary>
		/// Unknown prenoms are ignored. The detector entry moves to 0, and the old index is kept in
		/// dernierePositionValide before index is reset.
		/// </summary>
		public static void OublisPosition(int qui)
		{
			Ombre r;
			if (repertoire.TryGetValue(qui, out r))
			{
				detective.Update(0, r.identifiant);
				r.dernierePositionValide = r.index;
				Architecte.GetVoxel(r.index).brixtronPercu = null;
				r.index = 0;
			}
		}
		
		/// <summary>
		/// qui is not used. All records with a known position are returned.
		/// </summary>
		public static object[] GetListe(Brixtron qui)
		{
			Classeur<object> re = new Classeur<object>();
			foreach (Ombre o in repertoire.Values)
			{
				if (o.index != 0) { re.Add(o); }
			}
			return (object[])re;
		}
		
		/// <summary>
		/// Returns the highest valeur rather than the nearest record, and null when no record has a
		/// position. Records whose Brixtron no longer exists are forgotten along the way. This
		/// changes only their index, so the dictionary walk goes on.
		/// </summary>
		public static Ombre GetPlusProche()
		{
			Ombre r = null;
			float vmax = 0;
			float v;
			foreach (Ombre o in repertoire.Values)
			{
				if (Brixtron.Get(o.prenom) == null) { OublisPosition(o.prenom); continue; }
				
				v = o.valeur;
				
				if (o.index != 0 && (r == null || v > vmax))
				{
					r = o;
					vmax = v;
				}
			}
			return r;
		}
		
		/// <summary>
		/// Forgotten records contribute 0 entries.
		/// </summary>
		public static List<int> GetCases()
		{
			var re = new List<int>();
			foreach (Ombre o in repertoire.Values)
			{
				re.Add(o.index);
			}
			return re;
		}
	}
	
	/// <summary>
	/// A point of interest. At interet 0 it collects walkable cells into alentour with mark 1. At 1
	/// or 2 it runs check passes. Consulter turns this stage into an order. evaluateur keeps the
	/// step in progress so that Evaluer handles one cell per call.
	/// </summary>
	[System.Serializable]
	public class Marqueur
	{
		[System.NonSerialized]
		public static int cristal = 0;
		public int index;
		public int identifiant;
		public Dictionary<int, int> alentour = new Dictionary<int, int>();
		public int interet = 0;
		public IEnumerator<int> evaluateur;
		public int intention;
		/// <summary>
		/// Time at which cell collection finished.
		/// </summary>
		public float dernierTest;
		/// <summary>
		/// Counts check passes that removed no cell.
		/// </summary>
		public int nbDeTest;
		/// <summary>
		/// Size of alentour at the start of the current check pass.
		/// </summary>
		public int derniereQte;
		
		[System.NonSerialized]
		public static Dictionary<int, Marqueur> liste = new Dictionary<int, Marqueur>();
		[System.NonSerialized]
		public static Detecteur detective = new PlaneTreeDetecteur();
		
		/// <summary>
		/// Registers only if no marker lies within radius 8 and the index is free. Otherwise the
		/// object stays outside liste with identifiant 0.
		/// </summary>
		public Marqueur(int index)
		{
			this.index = index;
			if (detective.CheckSphere(index, 8).Length == 0 && !liste.ContainsKey(index))
			{
				liste.Add(index, this);
				identifiant = detective.NouvelIdentifiant(this);
				detective.Update(index, identifiant);
				flagChangement = true;
			}
		}
		
		public virtual void ChangerDetectiveIdentifiant(int identifiant)
		{
			this.identifiant = identifiant;
		}
		
		/// <summary>
		/// True when this marker is farther from qui than autre and autre has left stage 0 with an
		/// empty alentour. This lets GetCentrePlusProche step off an exhausted candidate.
		/// </summary>
		public virtual bool Comparer(Brixtron qui, Marqueur autre)
		{
			float a = Calcule.GetDistance(qui.index, index);
			float b = Calcule.GetDistance(qui.index, autre.index);
			return  (a > b && !autre.Verifier(0));
		}
		
		[System.Serializable]
		public class Place
		{
			public int index;
			public int interet; //Voir la légende au-dessus
		}
		
		/// <summary>
		/// The crystal marker answers Defoncer at its own index. At stage 1 or 2, intention becomes
		/// the first cell with mark 1, and "" is returned if there is none. Regarder, or "", is
		/// returned half the time while interet is 1, or while there are fewer than 100 stable
		/// passes within 100 s of dernierTest. After that the answer is Defoncer. interet 3 gives
		/// Defoncer with intention left at 0, and any other value resets interet to 0 and returns
		/// null.
		/// </summary>
		public virtual string Consulter()
		{
			string re;
			if (cristal != 0 && index == cristal)
			{
				Debug.Log("Va peter le cristal : " + Voxel.GetVecteur(cristal));
				intention = index;
				return  "Defoncer"; 
			}
			intention = 0;
			if (interet == 0) { re = "Evaluer"; }
			else if (interet == 1 || interet == 2)
			{
				foreach (int ind in alentour.Keys)
				{
					if (QuesTenPense(ind)) { intention = ind; break; }
				}
				if (intention == 0) { re = ""; }
				else if (interet == 1 || (nbDeTest < 100 && Time.time - dernierTest <  100))
				{
					re = (Random.value < 0.5) ? "Regarder" : "";
				}
				else
				{
					Debug.Log("Je donne l'ordre de defoncer " + interet + " " + nbDeTest + " " + (Time.time - dernierTest)  );
					re = "Defoncer";
				}
			}
			else if (interet == 3) { re = "Defoncer"; }
			else { interet = 0; re = null; }
			
			return re;
		}
		
		/// <summary>
		/// True only for cells with mark 1.
		/// </summary>
		public virtual bool QuesTenPense(int index) { int v; return  alentour.TryGetValue(index, out v) && v == 1; }
		
		/// <summary>
		/// Returns true while steps remain. Example: a pass over 12 cells marks 3 of them 2, and
		/// those are removed, leaving 9, which differs from derniereQte (12), so nbDeTest does not
		/// increment. The next pass marks none, so 9 == 9 and nbDeTest becomes 1. Stage 3 returns
		/// false.
		/// </summary>
		public virtual bool Evaluer(Brixtron qui)
		{
			int index;
			if (interet == 0)
			{
				if (evaluateur == null)
				{
					evaluateur = Calcule.CubeConcentrique(this.index, 5);
				}
				flagChangement = true;
				
				if (evaluateur.MoveNext())
				{
					index = evaluateur.Current;
					var vox = Architecte.GetVoxel(index, true);
					if (vox != null && vox.Marchable() )
					{
						if (alentour == null) { alentour = new Dictionary<int, int>(); }
						if (!alentour.ContainsKey(index)) { alentour.Add(index, 1); }
					}
					return true;
				}
				
				// Clearing the enumerator lets the next stage start its own.
				evaluateur = null;
				interet = 1;
				dernierTest = Time.time;
			}
			
			else if (interet == 1 || interet == 2) //On comptabilise
			{
				if (evaluateur == null) { evaluateur = CasesAVerifier(); }
				flagChangement = true;
				
				if (evaluateur.MoveNext())
				{
					index = evaluateur.Current;
					if (qui.JeMeRendTu(index)) { alentour[index] = 2; }
					
					return true;
				}
				else
				{
					evaluateur = null;
					interet = 2;
					RetirerFavorables();
					if (derniereQte == alentour.Count) { nbDeTest++; }
				}
			}
			
			return false;
		}
		
		public static List<int> GetCases()
		{
			var re = new List<int>();
			foreach (int ind in liste.Keys)
			{
				re.Add(ind);
			}
			return re;
		}
		
		/// <summary>
		/// Gathers the cells across all markers that carry the given mark.
		/// </summary>
		public static List<int> GetPlaces(int interet)
		{
			var re = new List<int>();
			foreach (Marqueur m in liste.Values)
			{
				if (m.alentour == null) { continue; }
				foreach (int ind in m.alentour.Keys)
				{
					if (m.alentour[ind] == interet) { re.Add(ind); }
				}
			}
			return re;
		}
		
		/// <summary>
		/// The argument is ignored. The result is false only after stage 0 has ended with an empty
		/// alentour.
		/// </summary>
		public virtual bool Verifier(int index) { return  interet == 0 || alentour.Count != 0; }
		
		/// <summary>
		/// As an iterator, this body runs from the first MoveNext, and derniereQte is set then.
		/// Keys are copied first because alentour changes between steps, and ContainsKey skips
		/// cells removed in the meantime.
		/// </summary>
		internal IEnumerator<int> CasesAVerifier()
		{
			var cases = new IntClasse();
			derniereQte = alentour.Count;
			foreach (int ind in alentour.Keys)
			{
				cases.Add(ind);
			}
			foreach (int ind in cases)
			{
				if (alentour.ContainsKey(ind) && alentour[ind] == 1) { yield return ind; }
			}
		}
		
		/// <summary>
		/// Keys are copied first so that removal does not change the collection being walked.
		/// </summary>
		internal void RetirerFavorables()
		{
			var cases = new IntClasse();
			foreach (int ind in alentour.Keys)
			{
				cases.Add(ind);
			}
			foreach (int ind in cases)
			{
				if (alentour.ContainsKey(ind) && alentour[ind] == 2) { alentour.Remove(ind); }
			}
		}
	}
	
	/// <summary>
	/// World positions. AddSpawnPoint rejects duplicates.
	/// </summary>
	public Classeur<Vector3> spawnPoint;
	/// <summary>
	/// Brixtrons spawned by OnRound. GetMonstres limits the detector to these.
	/// </summary>
	public HashSet<Brixtron> monstres;
	/// <summary>
	/// Brixtrons whose moves wait for the next Update.
	/// </summary>
	public HashSet<Brixtron> flag;
	public List<int> inconnu;
	public int cristal;

	public static EnemySiege Instantiate()
	{
		return  (EnemySiege)Neo.AddStrategy(typeof(EnemySiege));
	}

	override public void Start()
	{
		// A new game forgets the shadows and markers of the last one (statics outlive a level).
		Ombre.repertoire.Clear();
		Ombre.detective = new PlaneTreeDetecteur();
		Marqueur.liste.Clear();
		Marqueur.detective = new PlaneTreeDetecteur();
		Marqueur.cristal = 0;
		// These start empty, so spawn points added before Start are dropped.
		spawnPoint = new Classeur<Vector3>();
		monstres = new HashSet<Brixtron>();
		flag = new HashSet<Brixtron>();
	}
	
	/// <summary>
	/// Each shadow moves to the Brixtron's index at Update time, not the index at the time of the
	/// report.
	/// </summary>
	override public void Update()
	{
		foreach (Brixtron d in flag)
		{
			Ombre.UpdatePosition(d);
		}
		
		flag.Clear();
		flagChangement = false;
	}

	override public void OnRound()
	{
		// Example: round number 2 with an increase of 3 spawns (2+1)*3 = 9 monsters.
		int nombre = ((Neo.strategies[typeof(RoundStrategy)] as RoundStrategy).number+1)
					* Neo.gameMode.enemeyIncreasePerRound;
		if (spawnPoint.length == 0) { return; }
		for (int i = 0; i < nombre; i++)
		{
			int index = Mathf.FloorToInt(Random.value * spawnPoint.length);
			
			var position = spawnPoint[index];
			if (position == Vector3.zero) { Debug.Log(Donnees.PrintAll(spawnPoint)); }
			monstres.Add(AIGlobal.NouveauBrixtron("Corruptron", 1,
				Voxel.GetScalaire(CrystalSpawner.PigerUneCase(spawnPoint[index]))
			));
		}
	}

	override public void GetMonstres(int index, int rayon)
	{
		// Narrows Detective's search to monstres before the sphere check around index.
		Detective.Contraindre((o) => { return  monstres.Contains(o as Brixtron); });
		Detective.CheckSphere(index, rayon);
	}

	/// <summary>
	/// Deferred through Neo.Relais. Markers within 8 of an earlier one are dropped by the
	/// constructor.
	/// </summary>
	override public void OnLevelReady()
	{
		Neo.Relais(() =>
		{
			if (!enTestA)
			{
				foreach (SpawnerCristal p in SpawnerCristal.dico.Values)
				{
					new Marqueur(Voxel.GetScalaire(p.transform.position));
				}
			}
			else
			{
				Neo.Signal("OnRound");
			}
		}
			, 3);
	}

	/// <summary>
	/// True between UpdatePosition and the next Update.
	/// </summary>
	override public bool UpToDate(Brixtron qui) { return  flag.Contains(qui); }
	
	override public void UpdatePosition(Brixtron qui)
	{
		flag.Add(qui);
		flagChangement = true;
	}
	
	override public void OublisPosition(Brixtron qui) { OublisPosition(qui.prenom); }
	/// <summary>
	/// Takes effect immediately, unlike UpdatePosition.
	/// </summary>
	override public void OublisPosition(int qui)
	{
		Ombre.OublisPosition(qui);
		flagChangement = true;
	}

	/// <summary>
	/// Sets referent before scoring. An answer is written only if qui has no target shadow, its
	/// target is forgotten, or the best shadow is within 20 and nearer than the target. Otherwise
	/// Reponse is left as it was.
	/// </summary>
	override public void Consulter(Brixtron qui)
	{	
		Ombre.referent = qui;
		Ombre o = Ombre.GetPlusProche();
		
		if (o == null) { return; }
		
		Ombre cible = null;
		if (qui.concept["Cible"] as Brixtron) { Ombre.repertoire.TryGetValue((qui.concept["Cible"] as Brixtron).prenom, out cible); }
		
		if (cible == null || cible.index == 0 || (Calcule.GetDistance(o.index, qui.index) < 20 && Calcule.IsPlusProche(qui.index, o.index, cible.index))) { qui.concept["Reponse"] = Brixtron.Get(o.prenom); }
	}

	/// <summary>
	/// No marker gives Errer at qui's index. Regarder becomes Evaluer on the intention cell.
	/// Defoncer carries intention and the marker index. "" or null gives Errer at the marker.
	/// </summary>
	override public void ConsulterRelax(Brixtron qui)
	{
		Marqueur m = GetCentreInteressant(qui) as Marqueur;
		
		if (m == null ) { qui.concept["Reponse"] = new Array(new object[]{"Errer", qui.index}); }
		else
		{
			string s = m.Consulter();
			if (s == "Evaluer") { qui.concept["Reponse"] = new Array(new object[]{"Evaluer", m.index, m}); }
			else if (s == "Regarder") { qui.concept["Reponse"] = new Array(new object[]{"Evaluer", m.intention, m}); }
			else if (s == "Defoncer") { qui.concept["Reponse"] = new Array(new object[]{"Defoncer", m.intention, m.index});
										if (!m.QuesTenPense(m.intention)) { Debug.Log("Bin voyon, c'est pas une bonne case, ca!"); } }
			else { qui.concept["Reponse"] = new Array(new object[]{"Errer", m.index}); }
		}
	}

	/// <summary>
	/// Chasser without a target falls back to Explorer, and any target forces Chasser.
	/// </summary>
	override public void Consulter2(Brixtron qui)
	{
		if (qui.mode == "Chasser" && qui.concept["Cible"] == null) { qui.mode = "Explorer"; }

		if (qui.concept["Cible"] != null) { qui.mode = "Chasser";
		Debug.Log(qui.titNom + " pense avoir vu un " + qui.concept["Cible"].GetType()); }
	}

	/// <summary>
	/// Finds the entry nearest Ombre.referent among those whose Brixtron exists, pausing after each
	/// entry when lentement is set. reponse ends up holding only the result, which is null if the
	/// list is empty or starts with null.
	/// </summary>
	override public IEnumerator GetPlusProcheOmbre(object[] liste, Array reponse, bool lentement)
	{
		Ombre o = null;
		if (liste.Length > 0 && liste[0] != null)
		{
			for (int i = 0; i < liste.Length; i++)
			{
				var o2 = liste[i] as Ombre;
				if (Brixtron.Get(o2.prenom))
				{
					if (o == null || o2.CompareTo(o) < 0) { o = o2; }
				}
				if (lentement)
				{
					yield return new WaitForSeconds(0);
				}
			}
		}
		reponse.Clear();
		reponse.Push(o);
	}

	/// <summary>
	/// Unregistered Brixtrons get 0 and are logged.
	/// </summary>
	override public int GetPosition(Brixtron qui)
	{
		int position;
		
		if (Ombre.repertoire.ContainsKey(qui.prenom) == false)
		{
			Debug.Log("Pas enregistre " + qui.titNom + ", " + qui);
			position = 0;
		}
		else
		{
			position = Ombre.repertoire[qui.prenom].index;
		}
		return position;
	}

	/// <summary>
	/// The dictionary indexer throws KeyNotFoundException for an unregistered prenom. GetPosition
	/// is the checked form.
	/// </summary>
	override public int GetBrixtron(Brixtron qui) { return  Ombre.repertoire[qui.prenom].index; }

	override public int[] GetCentreOrdonne(Brixtron qui)
	{
		var tab = Marqueur.detective.CheckSphere(qui.index, 100);
		var indices = new int[tab.Length];
		var distances = new int[tab.Length];
		for (int j = 0; j < tab.Length; j++)
		{
			indices[j] = (tab[j] as Marqueur).index;
			distances[j] = (int)Calcule.GetDistance((tab[j] as Marqueur).index, qui.index);
		}
		// Sorts indices alongside their distances. Example: distances [40,12,25] with indices
		// [a,b,c] become [b,c,a].
		System.Array.Sort(distances, indices);
		return  indices;
	}

	/// <summary>
	/// Returns 0 when no marker lies within 100. The first marker found is replaced according to
	/// Comparer.
	/// </summary>
	override public int GetCentrePlusProche(Brixtron qui)
	{
		var tab = Marqueur.detective.CheckSphere(qui.index, 100);
		
		if (tab.Length == 0)
		{
			return 0;
		}

		Marqueur re = tab[0] as Marqueur;
		
		for (int i = 1; i < tab.Length; i++)
		{
			if ((tab[i] as Marqueur).Comparer(qui, re) && Random.value < 1) { re = tab[i] as Marqueur; }
		}
		
		return re.index;
	}

	override public object GetCentreInteressant(Brixtron qui)
	{
		int i = this.GetCentrePlusProche(qui);
		return  i == 0 ? null : Marqueur.liste[i];
	}

	/// <summary>
	/// Consulter runs before intention is pushed because it sets intention. The method always
	/// returns null.
	/// </summary>
	override public object GetCentreInteressant(Brixtron qui, Array array)
	{
		int i = this.GetCentrePlusProche(qui);
		if (i == 0) { /* NOP */ }
		else
		{
			var m = Marqueur.liste[i];
			
			array.Push(m.index);
			array.Push(m.Consulter());
			array.Push(m.intention);
		}

		return null;
	}

	override public bool Evaluer(int index, Brixtron qui) { return  this.Evaluer(index, qui, true); }

	/// <summary>
	/// With debut true, the marker is looked up directly, and the indexer throws if index is
	/// absent. With debut false, only markers past stage 0 are evaluated.
	/// </summary>
	override public bool Evaluer(int index, Brixtron qui, bool debut) { return (debut || (Marqueur.liste.ContainsKey(index) && Marqueur.liste[index].interet != 0))
		? Marqueur.liste[index].Evaluer(qui)
		: false;
	}

	override public bool Verifier(int index)
	{
		bool re = Marqueur.liste.ContainsKey(index);
		if (re)
		{
			re = Marqueur.liste[index].Verifier(0);
		}
		return re;
	}

	override public void FlagStructure(int index) { /* NOP */ }

	override public void FlagInconnu(int index) { /* NOP */ }

	/// <summary>
	/// The marker's alentour must not already hold index, because Add throws on a duplicate.
	/// </summary>
	override public void FlagDefoncer(int index, Marqueur marqueur) { marqueur.alentour.Add(index, 3); }

	/// <summary>
	/// cristal is set even if the constructor declined to register the marker. Marqueur.cristal
	/// makes Consulter answer Defoncer for a marker at that index.
	/// </summary>
	override public void ObjetImportant_Spawn(ObjetImportant o)
	{
		if (o.CheckTag("Cristal"))
		{
			new Marqueur(Voxel.GetScalaire((o as GameComponent).transform.position));
			cristal = Voxel.GetScalaire((o as GameComponent).transform.position);
			Marqueur.cristal = cristal;
		}
	}

	/// <summary>
	/// A linear scan, so a repeated point is logged and ignored.
	/// </summary>
	override public void AddSpawnPoint(Vector3 ou)
	{
		foreach (Vector3 pt in spawnPoint)
		{
			if (pt == ou) { Debug.LogWarning("On as deja le point " + ou + " comme spawnPoint."); return; }
		}
		spawnPoint.Add(ou);
		Debug.Log("SpawnPoint no " + spawnPoint.length + " : " + ou);
	}
}
