/*
 * Keeps the game's task groups, each a set of worker ids (inherited from IntClasse) with its own
 * ghost blocks, mine cells, cutting zone and AI beacon. All groups live in the static liste. One
 * of them is the selected actif, and each kind of task has a default group. Selecting another
 * group deletes the previous one if it is empty. Furtif groups delete themselves once emptied, and
 * their OnDestroy chain sends borrowed blocks and workers back to their earlier groups. GetData
 * and Load write and read one group per text line, the menu definitions are compiled from book
 * phrases, and SystemeDeRappel gathers workers around a point.
 */
using UnityEngine;

using System;
using Boo.Lang;

using System.Collections;
using System.Collections.Generic;


[Serializable]
public class Groupe : IntClasse,
                      Selectionnable,
					  IComparable<Groupe>
{
//______________________GLOBALE________________________//
	// La liste globale des groupes
	[NonSerialized]
	public static Classeur<Groupe> liste = new Classeur<Groupe>();

	/// <summary>
	/// Button lists of the group menus, keyed by the name that follows "MENU " in the compiled menu
	/// file and filled by CompilePhrase.
	/// </summary>
	[NonSerialized]
	public static Dictionary<string, Classeur<Bouton>> listeMenu = new Dictionary<string, Classeur<Bouton>>();

	/// <summary>
	/// Built during static initialization of Groupe, so the scene must already contain the object
	/// named Jeu at that point.
	/// </summary>
	[NonSerialized]
	public static Async async = Async.Nouveau();

	[Serializable]
	public class Async : MonoBehaviour
	{
		/// <summary>
		/// Reuses the Async component on the "Jeu" object, or adds one, so every caller shares a
		/// single component; GameObject.Find returns null when no such object exists, and the next
		/// line would then throw.
		/// </summary>
		public static Async Nouveau()	// Crée un réalisateur pour les fonctions du groupe. Attention, les fonctions d'un même groupe doivent êtres synchrones ou asynchrones, jamais un mélange des 2
		{
			GameObject jeu = GameObject.Find("Jeu");
			Async async = (Async)jeu.GetComponent(typeof(Async));
			if(!async) async = (Async)jeu.AddComponent(typeof(Async));
			return async;
		}

		/// <summary>
		/// Coroutine that makes sure a matching group is selected: it polls for up to one second of
		/// game time for a group with groupeID, then falls back to reusing or creating one.
		/// </summary>
		public virtual IEnumerator Load(int groupeID, string groupeDesc, string groupeTag)
		{
						
			Donnees.Log("Groupe.LoadAsynchrone(" + groupeID + ", " + groupeDesc + ", " + groupeTag + ")");
			Groupe lazy = null;

			// Id 0 is the Attendre group, so no wait is spent on it.
			if(groupeID != 0)	// Pas la peine de répéter O fois
			{
				float attente = Time.time;
				while(Time.time < attente + 1 && Groupe.FindID(groupeID) == null) yield return new WaitForSeconds(0);
				lazy = Groupe.FindID(groupeID);
			}
			// When no group has the id and the selected group is an empty one of the same
			// description, with a matching tag or no tag requested, it is kept and nothing new is
			// created.
			if(lazy == null && Groupe.actif != null && Groupe.actif.description == groupeDesc && (groupeTag == string.Empty || Groupe.actif.tag == groupeTag) && !Groupe.actif.ContientUnObjet())
			{
				Groupe groupe = Groupe.actif;
				yield break;
			}
			else if(lazy == null)
			{
				// Nouveau registers the new group in liste and Selectionner then makes it actif;
				// the id that was asked for is not passed on.
				Groupe groupe = Groupe.Nouveau(groupeDesc, groupeTag);
				Groupe.Selectionner(groupe);
			}
		}
	}

	[Serializable]
	public class CaseCreusable : IComparable<CaseCreusable>
	{
		/// <summary>
		/// Cell index used as dictionary key, for ordering and as hash.
		/// </summary>
		public int index;
		/// <summary>
		/// Dig operation stored on the voxel as its aCreuser byte by ChefDico.AjoutCase; 0 means
		/// nothing to dig.
		/// </summary>
		public int operation;
		public int shotgun; // 0 = pas dans le cone ou creusable, 255 = maximum dans le cone, c'est calculé avec la distance entre le centre du mineur et la case. Nouvelle_Mine.cs/k
		/// <summary>
		/// Returned by ChefDico.CheckCase for a cell that is not marked, so callers get an
		/// operation of 0 instead of an exception.
		/// </summary>
		[NonSerialized]
		public static CaseCreusable neutre = new CaseCreusable(0, 0);
		
		public CaseCreusable(int index, int operation)
		{
			this.index = index;
			this.operation = operation;
		}

		public virtual int CompareTo(CaseCreusable other)
		{
			return index.CompareTo(other.index);
		}
		
		public virtual int CompareTo(int other)
		{
			return index.CompareTo(other);
		}

		public virtual int GetHashcode()
		{
			return index;
		}
	}

	/// <summary>
	/// Mine chief that keeps its marked cells in a dictionary keyed by voxel index and mirrors each
	/// cell's operation on the voxel itself.
	/// </summary>
	[Serializable] // Le but de cette classe est de servir de prototype pour un "vrai" ChefDeMine. La hache peut être remplacée par NotementsEnConstruction quand le jeu fonctionne à fond multijoueur, il suffit d'adapter ClearCases. CaseCreusable pourrait aussi être remplacé global, mais il lui faudra PROBABLEMENT une variable pour compter les énergumes travaillant dessus.
	public class ChefDico : ChefDeMine
	{
		/// <summary>
		/// Marked cells by voxel index; each add or remove also writes the voxel's aCreuser flag,
		/// so the two stay in step only if every change goes through AjoutCase and RetraitCase.
		/// </summary>
		public Dictionary<int, CaseCreusable> hache;
		public IntClasse repers;
		/// <summary>
		/// Set by every RetraitCase, meaning at least one cell has been removed since the flag was
		/// last reset through SetEntamee.
		/// </summary>
		public bool entamee = false;

		public ChefDico()
		{
			hache = new Dictionary<int, CaseCreusable>();
			repers = new IntClasse();
		}

		public virtual void AjoutCase(int index, int operation)
		{
			CaseCreusable data = new CaseCreusable(index, operation);
			// Marking a cell twice replaces its entry, so the last operation wins, e.g.
			// AjoutCase(42, 1) then AjoutCase(42, 3) leaves operation 3 on cell 42.
			if(hache.ContainsKey(index)) hache.Remove(index);
			hache.Add(index, data);
			Architecte.GetVoxel(index).aCreuser = (byte)operation;
		}

		public virtual CaseCreusable CheckCase(int index)
		{
			try
			{
				// A missing key throws KeyNotFoundException, which the catch turns into the
				// neutral cell.
				return hache[index];
			}
			catch(Exception)
			{
				return CaseCreusable.neutre;
			}
		}

		public virtual void RetraitCase(int index)
		{
			hache.Remove(index);
			Architecte.GetVoxel(index).aCreuser = 0;
			entamee = true;
		}

		public virtual void AjoutReper(int index)
		{
			repers.Ajout(index);
		}

		public virtual void RetraitReper(int index)
		{
			repers.Retrait(index);
		}

		public virtual int[] GetRepers()
		{
			return (int[])repers;
		}

		public virtual int[] GetCases()
		{
			// Copies the keys so callers can remove cells while walking the result.
			int[] clone = new int[hache.Keys.Count];
			int compte = 0;
			foreach(int i in hache.Keys)
			{
				clone[compte++] = i;
			}

			return clone;
		}

		public virtual bool GetEntamee()
		{
			return entamee;
		}

		public virtual void SetEntamee(bool value)
		{
			entamee = value;
		}

		public virtual bool GetArtificielle()
		{
			return false;
		}
		
		public virtual Paire GetFallback()
		{
			return null;
		}

		public virtual void ClearCases()
		{
			// A Dictionary cannot be changed during its own foreach, so each pass takes the first
			// key, removes it and breaks, and the loop restarts until the dictionary is empty.
			while(hache.Count != 0)
			{
				foreach(int i in hache.Keys)
				{
					RetraitCase(i);
					break;
				}
			}
		}
	}
	
	// La classe des groupes
	public string description;
	/// <summary>
	/// Unique among live groups in liste; 0 is kept for the Attendre group and new ids come from
	/// highestID.
	/// </summary>
	public int id;
	/// <summary>
	/// Ids of the ghost blocks (CubeFantome.liste keys) this group has to build.
	/// </summary>
	public IntClasse cubeFantomes;
	public CubeFantomeAfficheur cubeFantomeAfficheur;
	public ChefDeMine mines;
	public IntClasse arbres;
	public ChefDeCoupe zoneDeCoupe;
	public ObjetDynamique objetDynamique;
	public IntClasse palettes;
	/// <summary>
	/// Times of signalled failures, read by Permission.
	/// </summary>
	public Classeur<float> echecs;
	public bool artificiel = false; // .Permission() fonctionne mieux si Artificiel = faux par défaut :D
	public bool detruit = false;

	public bool stop = false;
	/// <summary>
	/// Tool that BoutonOutil switches to when a Construire group is selected again; it is updated
	/// from the last block added.
	/// </summary>
	public int dernierOutil = 4;
	public string tag = string.Empty;
	public BaliseAI balise;
	/// <summary>
	/// Called first by Delete; furtif groups start with DetruireCubeFantome here and AddFurtif
	/// wraps it further.
	/// </summary>
	public Action OnDestroy;
	
	[NonSerialized]
	public static Groupe actif;
	[NonSerialized]
	public static Groupe hovered;
	[NonSerialized]
	public static int highestID;
	[NonSerialized]
	public static Groupe	prendreBrixtrons,
							construire_Default, structures_Default,
							miner_Default, bucher_Default;

	public static Groupe Nouveau(string description)
	{
		// An id of -1 lets the constructor assign the next free id.
		return new Groupe(description, string.Empty, -1, false);
	}

	public static Groupe Nouveau(string description, string tag)
	{
		return new Groupe(description, tag, -1, false);
	}

	public static Groupe Nouveau(string description, string tag, int id)
	{
		Groupe groupe = null;
		// An existing live group with this id is reused rather than duplicated. When a group of
		// another kind holds the id, the new group takes a fresh one (liste keeps one group an id).
		if(id > 0) groupe = FindIDAndDescription(id, description, tag, true);
		if(!Exists(groupe)) groupe = new Groupe(description, tag, FindID(id) == null ? id : -1, false);
		return groupe;
	}

	public static Groupe NouveauFurtif(string description)
	{
		return NouveauFurtif(description, string.Empty);
	}
	
	public static Groupe NouveauFurtif(string description, string tag)
	{
		Groupe groupe = new Groupe(description, tag, -1, true);
		// Gives the chain that AddFurtif builds a non-null first handler to call.
		groupe.OnDestroy = DetruireCubeFantome;
		return groupe;
	}

	/// <summary>
	/// Does nothing; it only gives the OnDestroy chain of a furtif group something to end on.
	/// </summary>
	internal static void DetruireCubeFantome()
	{
	}

	// Groupe de fonctions
	public static void Delete(Groupe groupe)
	{
		Donnees.Log("Deletage d'un groupe " + groupe.description);
		// A group already destroyed is left alone, so a second Delete does nothing.
		if(!Exists(groupe)) return;
		if(groupe.OnDestroy != null)
		{
			try
			{
				groupe.OnDestroy();
			}
			catch(Exception e)
			{
				Donnees.LogWarning(e);
			}
			// The loop guard counts the calls of one destroy chain; the next chain starts afresh.
			furtifLoop = 0;
			// A handler that emptied a furtif group has deleted it already.
			if(!Exists(groupe)) return;
		}

		groupe.detruit = true;

		// Enlever takes the block out of this group and so shrinks cubeFantomes, so the loop
		// always reads index 0 until the set is empty instead of enumerating it.
		if(groupe.cubeFantomes != null)	// Il n'a pas l'air d'y en avoir un autre moyen, sinon ça te change le groupe lors de l'execution, ce qui est caca et cause des problèmes
			while(groupe.cubeFantomes.Count != 0)
				CubeFantome.liste[groupe.cubeFantomes[0]].Enlever();

		if(groupe.mines != null) groupe.ClearMines();

		try
		{
			Instructions.Execute("Event_ClearMine"); // Évènementiel
			Instructions.Execute("Event_ClearZone"); // Évènementiel
		}

		catch(Exception) {Donnees.Log("Probleme dans les instructions Event_ClearMine ou Event_ClearZone");}

		if(groupe.cubeFantomeAfficheur) groupe.cubeFantomeAfficheur.Delete();
		// Selecting null clears actif and deselects the taskbar.
		if(Groupe.actif == groupe) Selectionner(null);
		// A default that points at the deleted group is replaced by another live, non-furtif group
		// of the same kind, or null when none is left.
		if(construire_Default == groupe) construire_Default = FindDescription("Construire", "Blocs", false);
		if(structures_Default == groupe) structures_Default = FindDescription("Construire", "Structures", false);
		if(miner_Default == groupe) miner_Default = FindDescription("Miner", string.Empty, false);
		if(bucher_Default == groupe) bucher_Default = FindDescription("Bucher", string.Empty, false);
		if(groupe.zoneDeCoupe != null) groupe.zoneDeCoupe.Delete();
		// Removed from liste last, once every reference that could still find it through liste has
		// been dealt with.
		liste.Retrait(groupe);
	}
	
	/// <summary>
	/// Marks the group stopped, clears the instructions of each member and, for a mine chief that
	/// is an AvecGroupe, closes it; ResumeAllJobs undoes the flag and the closing.
	/// </summary>
	public static void StopAllJobs(Groupe groupe)	// Enleve le groupe de objetDynamique
	{
		groupe.stop = true;
		foreach(int i in groupe)
		{
			Brixtron.Get(i).ClearInstructions();
			Donnees.Log(Brixtron.Get(i).titNom);
		}

		if(groupe.mines != null && groupe.mines is AvecGroupe)
		{
			(groupe.mines as AvecGroupe).Ferme(true);
		}

		Donnees.Log("StopAllJobs " + groupe + " " + groupe.Count);
	}
	
	public static void ResumeAllJobs(Groupe groupe)
	{
		groupe.stop = false;
		if(groupe.mines != null && groupe.mines is AvecGroupe)
		{
			(groupe.mines as AvecGroupe).Ferme(false);
		}
	}

	// Globale : Quand on selectionne un groupe directement 
	public static Groupe Selectionner(Groupe groupe) // Seul dans un groupe, on devrait pas pouvoir sélectionner le groupe directement
	{
		// Picks the active tool when a Construire group whose beacon was selected is chosen: 4
		// when characters do not have picking priority and the current tool is not a block tool,
		// else the tool last used by that group.
		if(Exists(groupe) && groupe.description == "Construire" && groupe.balise && groupe.balise.etaitSelectionnee) BoutonOutil.OutilActif = ((!Picking.prioriteAuxPersonnages && !Outil.isBloc(BoutonOutil.OutilActif)) ? 4 : groupe.dernierOutil);
		// Selecting the group that is already actif changes nothing, so the actif group is never
		// deleted by selecting it again.
		if(groupe == actif) return groupe; // On peut double selectionner, mais dans ce cas là on retourne
		else if(Exists(actif) && actif.id != 0 && !actif.ContientUnObjet() && (!actif.balise || !actif.balise.CheckTag("persistant")))
		{
			// The previous group goes away only if it is live, not the Attendre group (id 0),
			// holds nothing and has no beacon tagged persistant.
			Debug.Log(actif + " - " + actif.balise + " - " + (!actif.balise ? "non" : actif.balise.CheckTag("persistant").ToString()));
			Delete(actif);
		}

		if(Exists(groupe) && groupe.description == "Construire")
		{
			// The chosen Construire group becomes the default for its tag, so later blocks of that
			// kind go to it.
			if(groupe.tag == "Structures") structures_Default = groupe;
			else construire_Default = groupe;
		}

		try
		{
			// Stores the instance held in liste; a group not in liste makes the lookup throw and
			// leaves actif null.
			actif = groupe == null? null : liste[liste.Find(groupe)];
			if(groupe == null) TaskbarMenu.ToutDeSelectionner();
		}
		catch(Exception) // groupe inconnue dans une liste (hum...)
		{
			Donnees.LogWarning("Le groupe que vous tentez de selectionner est introuvable");
			actif = null;
		}

		return actif;
		
	}

	/// <summary>
	/// Puts a new ghost block into the actif group, after switching to the Structures or Blocs
	/// default group when actif is not a Construire group with a matching or empty tag.
	/// </summary>
	public static void Add(CubeFantome bloc)
	{
		if(bloc.IsStructure())
		{
			if(actif == null || actif.description != "Construire" || (actif.tag != string.Empty && actif.tag != "Structures"))
			{
				if(structures_Default == null) structures_Default = Groupe.Nouveau("Construire", "Structures");
				Selectionner(structures_Default);
			}
		}
		else
		{
			if(actif == null || actif.description != "Construire" || (actif.tag != string.Empty && actif.tag != "Blocs"))
			{
				if(construire_Default == null) construire_Default = Groupe.Nouveau("Construire", "Blocs");
				Selectionner(construire_Default);
			}
		}
		
		Add(bloc, actif);
	}

	public static void Add(CubeFantome bloc, Groupe groupe)
	{
		// AddFurtif runs before the block leaves its old group, while bloc.groupe still names that
		// group for it to record.
		if(bloc.groupe == groupe) return;
		if(groupe.furtif) groupe.AddFurtif(bloc);
		if(Exists(bloc.groupe)) bloc.groupe.CubeFantomesRetrait(bloc.id);
		if(!groupe.balise)
		{
			// The beacon is placed at the voxel nearest to the block's center, so a group's beacon
			// sits on its first block.
			int index = Voxel.GetScalaire(Calcule.RoundVecteur(bloc.CalculerCentre()));
			groupe.balise = BaliseAI.Nouveau(index, 0, groupe.id, groupe.description, groupe.tag);
		}
		
		groupe.cubeFantomes.Ajout(bloc.id);
		bloc.groupe = groupe;
		// After a block is added, the group remembers the tool that fits that block.
		groupe.dernierOutil = CubeFantome.GetTypeOutil(bloc.type);
	}

	//Tout plein de fonctions simple

	public static bool Exists(Groupe groupe)
	{
	    // A group exists when it is not null and Delete has not marked it detruit; a destroyed
	    // group stays referenced elsewhere but fails this test.
	    bool result = groupe != null;
	    if (result) {
	        result = !groupe.detruit;
	    }
	    return result;
	}

	public static bool Exists(Groupe groupe, bool peutEtreFurtif)
	{
        // With peutEtreFurtif false, furtif groups count as missing.
        bool result = Exists(groupe);
        if (result) {
            result = peutEtreFurtif;
            if (!peutEtreFurtif) {
                result = !groupe.furtif;
            }
        }
        return result;
	}

//______________________LOCALE________________________//
	// Le constructeur
	public bool	furtif;		// Les groupes furtifs sont censés être détruits lorsqu'ils sont vidés
	
	/// <summary>
	/// Private so that every group goes through Nouveau or NouveauFurtif; the instance adds itself
	/// to liste at the end.
	/// </summary>
	private Groupe(string description, string tag, int id, bool furtif)
	{		
	    Donnees.Log("Nouveau groupe " + description + " " + tag + " (id=" + id + ")");

		this.description = description;
		this.tag = tag;
		this.id = id;
		this.furtif = furtif;

		cubeFantomes = new IntClasse();
		palettes = new IntClasse();
		mines = new ChefDico();
		arbres = new IntClasse();

		echecs = new Classeur<float>();

		switch(description)
		{
			case "Construire":
				if(tag == "Structures")
				{
					// The first non-furtif Construire group of each tag becomes that tag's
					// default; tools 6 and 0 are the start tools for structures and blocks.
					if(structures_Default == null && !furtif) structures_Default = this;
					dernierOutil = 6;
				}
				else
				{
					if(construire_Default == null && !furtif) construire_Default = this;
					dernierOutil = 0;
				}

				// Only Construire groups get a ghost block display.
				cubeFantomeAfficheur = CubeFantomeAfficheur.Nouveau(this);
				break;
			case "Miner":
				if(miner_Default == null && !furtif) miner_Default = this;
				break;
			case "Bucher":
				if(bucher_Default == null && !furtif) bucher_Default = this;
				break;
			case "Attendre":
				this.id = 0; // Il ne peut y avoir que un seul groupe Attendre qui doit être l'ID. Notamment car je le prend souvent avec FindID() :P
				break;
			case "Nettoyer":
				break;
			
			default:
				break;
		}

		// Id assignment, e.g. with highestID 5: -1 becomes 6, 0 outside Attendre becomes 6, 10 is
		// kept and raises highestID to 10, 3 is kept as it is.
		if(this.id < 0 || (this.id == 0 && description != "Attendre"))
		{
			this.id = ++highestID;
		}
		else if(this.id > highestID) highestID = this.id;

		liste.Ajout(this);
	}

	public virtual string GetMessageAjout()
	{
		switch(description)
		{
			case "Construire": return "Bricktron_Action_Build";
			case "Miner": return "Bricktron_Action_Mine";
			case "Bucher": return "Bricktron_Action_Lumber";
			case "Attendre": return null;
			case "Nettoyer": return "Bricktron_Action_Build"; // Je sais pas
			default: return "Bricktron_Go";
		}
	}
	
	/// <summary>
	/// Refuses for one second after the latest failure: with a failure at 10.3, a call at 11.0 gets
	/// false (10.3 &gt; 10.0) and a call at 11.4 gets true.
	/// </summary>
	public virtual bool Permission()
	{
		return !(echecs.Count != 0 && echecs[echecs.Count - 1] > Time.time - 1);
	}
	
	public virtual void SignalerUnEchec() { echecs.Add(Time.time); }
		
	public virtual bool Contains(Brixtron qui)
	{
		return Contains(qui.prenom);
	}

	public virtual void Ajout(Brixtron qui)
	{
		// A worker already in this group, or one the gameplay strategy refuses for this
		// description, is left where it is.
		if(qui.groupe == this || !Neo.GetGameplayStrategy().AcceptGroupe(qui, description)) return;
		if(furtif) AddFurtif(qui);
		// Membership moves in this order: the old group lets go first (a furtif old group may
		// delete itself there), then the prenom is added and the worker's back reference set.
		if(Exists(qui.groupe)) qui.groupe.Retrait(qui);
        Ajout(qui.prenom);
		qui.groupe = this;

		string msg = GetMessageAjout();

		// Sends the generic spoken message for this group's task through the relay at the slot of
		// Architecte.garsQuiFaitLeSon, with the worker as sender.
		if(!string.IsNullOrEmpty(msg)) // Si le message n'est pas vide (le cas du groupe attendre)
		{
			int emplacement = Architecte.garsQuiFaitLeSon;
			string nom = "MessageGenerique";
			Hash info = new Hash();
			info.Add("Msg_Nom", msg);
			info.Add("Msg_Emetteur", qui.brixtron);
			RelaisData.AddMessage(emplacement, nom, info);
		}
	}

	public virtual void Retrait(Brixtron qui)
	{
		Retrait(qui.prenom);
		qui.groupe = null;
		// A furtif group deletes itself once its last worker leaves.
		if(furtif && Count == 0)
		{
			Delete(this);
		}
	}
	
	public virtual void RetraitFurtif(Brixtron qui)
	{
		if(furtif) Retrait(qui);
	}

	public static void MettreAuNeutre(Brixtron qui)
	{
		// The Attendre group (id 0) is made the first time a worker is sent to it.
		(FindID(0) ?? Nouveau("Attendre")).Ajout(qui);
	}
	
	// Fonctions d'instance
	public virtual void Vider()
	{
		// Back references are cleared before Clear empties the id set, while the member ids can
		// still be read.
		foreach(int i in this)
			Brixtron.Get(i).groupe = null;

		Clear();
		if(furtif && Count == 0) Delete(this);
	}

	/// <summary>
	/// Lends a ghost block to this furtif group and wraps OnDestroy so that, when the group is
	/// deleted, the block goes back to the group it came from.
	/// </summary>
	public virtual void AddFurtif(CubeFantome bloc)
	{
		CubeFantome oldBloc = bloc;
		Groupe oldGroupe = oldBloc.groupe;
		// A block that is taken from another furtif group leaves that group first; the group may
		// delete itself there if the block was its last one.
		if ((Exists(oldGroupe) == true) && (oldGroupe.furtif == true))
		{
		    oldGroupe.CubeFantomesRetrait(oldBloc.id);

            if (Exists(oldGroupe) != true)
		    {
		        oldGroupe = oldBloc.groupe;
		    }
		}
		// Captures the current handler so the new one calls it first and the chain builds up, one
		// layer per lent block or worker.
		Action oldOnDestroy = OnDestroy;

		Action action = () => {
		    // furtifLoop counts handler calls across one destroy chain, and past 100 calls the
		    // handler does nothing; Delete sets the count back to 0 after the chain.
		    if (furtifLoop > 100)
		        return;
		    furtifLoop++;

			oldOnDestroy();
			// The block goes back only if this group still exists and still holds it, and only to
			// an old group that is still live.
			if (Exists(this) && cubeFantomes.Contains(oldBloc.id))
			{
				CubeFantomesRetrait(oldBloc.id);
				if (Exists(oldGroupe))
				{
                    Add(oldBloc, oldGroupe);
                }
			}
		};
		OnDestroy = action;
	}

	/// <summary>
	/// Same lending scheme as the block version: the worker is taken from any furtif group it was
	/// in, and when this group is deleted it is put back into its earlier group if that group still
	/// exists.
	/// </summary>
	public virtual void AddFurtif(Brixtron brixtron)
	{
		Brixtron oldSolmerex = brixtron;
		Groupe oldGroupe = oldSolmerex.groupe;
		if ((Exists(oldGroupe) == true) && (oldGroupe.furtif == true))
		{
			oldGroupe.Retrait (oldSolmerex);
			if (Exists(oldGroupe) != true)
			{
				oldGroupe = oldSolmerex.groupe;
			}
		}
		Action oldOnDestroy = OnDestroy;
		
		Action action = () => {
		    if (furtifLoop > 100)
		        return;
		    furtifLoop++;

			oldOnDestroy();
			if (Exists(this) && Contains(oldSolmerex.prenom))
			{
				Retrait(oldSolmerex);
				if (Exists(oldGroupe))
				{
                    oldGroupe.Ajout(oldSolmerex);
                }
			}
		};
		OnDestroy = action;
	}

	public virtual void CubeFantomesRetrait(int id)
	{
		// Ids this group does not hold are ignored, so removing one twice is harmless.
		if (!cubeFantomes.Contains(id)) return;
		cubeFantomes.Retrait(id);
		if(furtif && cubeFantomes.Count == 0)
		{
			Delete(this);
		}

		// The tool follows the block now at the end of the set, e.g. after removing the last of
		// blocks [7, 9, 12] the tool comes from block 9.
		if(Groupe.Exists(this) && cubeFantomes.Count > 0) dernierOutil = CubeFantome.GetTypeOutil(CubeFantome.liste[cubeFantomes[cubeFantomes.Count - 1]].type);
	}

	// Trilitronisme
	public virtual int CompareTo(Groupe other)
	{
		return id.CompareTo(other.id);
	}

	public virtual void DecalerCeBloc(CubeFantome bloc) // Not implemented
	{}

	public virtual void ClearMines()
	{
		// Works on copies of the keys, since each RetraitCase changes the chief's cell set.
		int[] lesCles = (int[])mines.GetCases().Clone();
		for(int i = 0; i < lesCles.Length; i++)
		{
			mines.RetraitCase(lesCles[i]); // Enlève aussi le flag! Nostalgie...
		}

		int[] lesReperes = (int[])mines.GetRepers().Clone();
		for(int i = 0; i < lesReperes.Length; i++)
		{
			mines.RetraitReper(lesReperes[i]);
		}

		if(lesCles.Length > 0 || lesReperes.Length > 0) Donnees.Log("ClearMines() : " + lesCles.Length + ", " + lesReperes.Length);
	}

	/// <summary>
	/// A group counts as holding something when it has workers, or, by description: beacon cells
	/// for Miner, a cutting zone for Bucher, ghost blocks for Construire, and for any other kind a
	/// beacon or dynamic object.
	/// </summary>
	public virtual bool ContientUnObjet()
	{
		if(Count > 0) return true;
		
		switch(description)
		{
			case "Miner": if(mines != null && mines.GetRepers().Length > 0) return true; break;
			case "Bucher": if(zoneDeCoupe != null) return true; break;
			case "Construire": if(cubeFantomes.Count > 0) return true; break;
			default: if(balise || objetDynamique != null) return true; break;
		}
		return false;
	}

	public static Groupe FindID(int id)
	{
		// Linear search over liste that skips destroyed groups, so a deleted group's id is free
		// again.
		foreach(object groupe in liste)
			if(groupe is Groupe)
			{
				Groupe gp = (Groupe)groupe;
				if(gp.id == id && Exists(gp)) return gp;
			}

		return null;
	}
	
	public static Groupe FindIDAndDescription(int id, string description, string tag, bool warnIfNotFound)
	{
		Groupe groupeID = FindID(id);
		// This returns null when the description differs, or when a non-empty tag differs.
		// Otherwise the id match is returned as it is.
		if(Exists(groupeID) && (groupeID.description != description || !string.IsNullOrEmpty(tag) && groupeID.tag != tag))
		{
			if(warnIfNotFound) Donnees.LogWarning("Groupe.FindIDAndDescription() : group " + id + " exists but has wrong description. Want desc=" + description + ", tag=" + tag + ". Has desc=" + groupeID.description + ", tag=" + groupeID.tag);
			return null;
		}
		else
		{
			return groupeID;
		}
	}
	
	public static Groupe FindDescription(string description, string tag, bool peutEtreFurtif)
	{
		foreach(object groupe in liste)
			if(groupe is Groupe)
			{
				Groupe gp = (Groupe)groupe;
				// A null or empty tag matches any tag; the first matching group in liste order is
				// returned.
				if(Exists(gp) && (!gp.furtif || peutEtreFurtif) && gp.description == description && (tag == null || tag == string.Empty || gp.tag == tag)) return gp;
			}
		
		return null;
	}

	public static Texture ObtenirIconeDeGroupe(string description, string tag)
	{
		string depot = string.Empty;
		switch(description)
		{
			// The texture is loaded from "Textures/UI/ico_" + depot + "_Large", e.g. a Miner group
			// tagged Tunnel loads ico_TaskTunnel_Large; a description with no case gives null.
			case "Miner": depot = (tag == "Tunnel" || tag == "MineMagique") ? "TaskTunnel" : "TaskMining"; break;
			case "Bucher": depot = "TaskLogging"; break;
			case "Construire": depot = (tag == "Structures") ? "TaskStructure" : "TaskConstruction"; break;
			case "Nettoyer": depot = "TaskCleanup"; break;
			case "Custom": switch(tag) {case "BaliseStartingPoint": depot = "TeamBlue"; break; default: depot = "TeamYellow"; break;} break;
		}
		return ((depot != string.Empty) ? Resources.Load("Textures/UI/ico_" + depot + "_Large") : null) as Texture;
	}
	
	// Lé tout foutre à zéro
	public static void Terminer()
	{
		// Walks a copy because Delete removes each group from liste during the loop; a failed
		// delete is logged and the others go on.
		foreach(object groupe in liste.Clone())
			if(groupe is Groupe)
				try
				{
					Groupe gp = (Groupe)groupe;
					if(Groupe.Exists(gp))
					{
						Delete(gp);
					}
				}
				catch(Exception e)
				{
					Donnees.LogWarning(e);
				}

		// Resets every static so a new game starts with an empty list, no selection, no defaults
		// and ids counting from 1.
		liste.Clear();
		listeMenu.Clear();
		actif = null;
		hovered = null;
		highestID = 0;
		prendreBrixtrons = null;
		construire_Default = null;
		structures_Default = null;
		miner_Default = null;
		bucher_Default = null;

	}
	
	// La fonction de compilation des blocs
	public static void CompilePhrase(Livre.Phrase phrase, PhraseCompileInfo compileInfo)
	{
		// A header containing MENU opens a new button list named by the text after its first five
		// characters, e.g. "MENU Miner" gives "Miner".
		if(phrase.entete.Contains("MENU"))
		{
			listeMenu.Add(phrase.entete.Substring(5), new Classeur<Bouton>());
		}
		else
		{
			// Every other phrase applies to the menu named by the header of its page.
			string listeGroupe = compileInfo.page.entete;// deja etabli par le debut du fichier.
			
			if(phrase.entete == "Button")
				listeMenu[listeGroupe].Add(new Bouton(phrase.terme[0]));
			else 
			{
				try
				{
					Classeur<Bouton> boutons = listeMenu[listeGroupe];
					// Effect, Icon and Tooltip phrases change the last button added; if none
					// exists yet the lookup throws and a warning is logged.
					Bouton bouton = boutons[boutons.Count - 1];
					switch(phrase.entete)
					{
						case "Effect": bouton.effet = phrase.terme[0]; break; // string
						// An Icon phrase with no term gives the empty icon; a second Icon on a
						// button that already has one keeps both in listeIcone.
						case "Icon": if(phrase.terme.Length == 0) bouton.icone = Resources.Load("Textures/UI/GroupIconEmpty") as Texture2D;
									 else if(bouton.icone)
									 {
									 	bouton.listeIcone = new Classeur<Texture2D>();
									 	bouton.listeIcone.Add(bouton.icone);
									 	bouton.listeIcone.Add(Resources.Load("Textures/UI/" + phrase.terme[0]) as Texture2D);
									 }
									 else bouton.icone = Resources.Load("Textures/UI/" + phrase.terme[0]) as Texture2D; break; // Texture2D
						case "Tooltip": if(phrase.terme.Length != 0) bouton.tooltip = phrase.terme[0]; break; // string
					}
				}
				catch(Exception e)
				{
					Donnees.LogWarning("Y a un tit probleme dans le fichier MenuGroupe : " + e);
				}
			}
		}
	}

	public static string GetData(Groupe groupe)
	{
		if(!Exists(groupe)) return string.Empty;

		string data = "@Groupe " + groupe.description + " " + groupe.id;
		if(groupe.tag != string.Empty) data += " Tag " + groupe.tag;

		// A beacon is saved only if it still points back at this group.
		if(groupe.balise && groupe.balise.groupe == groupe)
		{
			BaliseAI baliseAI = groupe.balise;
			data += " BaliseAI " + baliseAI.index + " " + baliseAI.rayon;
		}
		
		foreach(int solmerexID in groupe) data += " Bricktron " + solmerexID;
		
		switch(groupe.description)
		{
			case "Construire":
				foreach(int cubeID in groupe.cubeFantomes)
				{
					if(!CubeFantome.liste.ContainsKey(cubeID)) continue; // Je me demande s'il peut se produire d'avoir des id de CubeFantome sans bloc son groupe...
					CubeFantome cube = CubeFantome.liste[cubeID];
					if(cube != null) data += " CubeFantome " + cube.a + " " + cube.b + " " + cube.type;						
				}
				break;
			case "Miner":
				break;
			case "Bucher":
				if(groupe.zoneDeCoupe != null) data += " zoneDeCoupe " + (groupe.zoneDeCoupe as AvecIndex).Index() + " " + groupe.zoneDeCoupe.GetRayon();
				break;
		}

		return data;
	}

	/// <summary>
	/// Rebuilds a group from the tokens of one GetData line: info[1] is the description and info[2]
	/// the id; Attendre lines are skipped.
	/// </summary>
	public static void Load(string[] info)
	{
		if(info[1] == "Attendre") return; // Ne pas faire... zone
		string description = info[1], tag = string.Empty;
		int id = int.Parse(info[2]);
		Groupe groupe = null;

		if(Groupe.highestID < id + 1) Groupe.highestID = id + 1;
		
		// The group is created at the first content token, with whatever tag was read before it,
		// so a Tag written later would not apply.
		for(int i = 3; i < info.Length; i++)
		{
			switch(info[i])
			{
				case "Tag":
					tag = info[i + 1];
					i++;
					break;
				case "BaliseAI":
					if(groupe == null) groupe = Groupe.Nouveau(description, tag, id);
					// The index and radius are read in place and i is not advanced past them, so
					// the loop then visits those two numbers as tokens that match no case.
					groupe.balise = BaliseAI.Nouveau(int.Parse(info[i + 1]), int.Parse(info[i + 2]), groupe.id, groupe.description, groupe.tag);
					break;
				case "Bricktron":
					if(groupe == null) groupe = Groupe.Nouveau(description, tag, id); // Besoin du groupe pour le Bricktron
					groupe.Add(int.Parse(info[i+1]));
					// The id just added is the last item of the set, and the worker is linked to
					// the group directly, without the checks and message of Ajout.
					Brixtron.Get(groupe[groupe.Count - 1]).groupe = groupe;
					i++;
					break;
				case "CubeFantome":
					if(groupe == null) groupe = Groupe.Nouveau(description, tag, id);
					int  a = int.Parse(info[i+1]), b = int.Parse(info[i+2]), type = int.Parse(info[i+3]);
					CubeFantome.AjoutStandard(new CubeFantome(a, b, type, AIGlobal.joueur[0]), groupe);
					i += 3;
					break;
				case "zoneDeCoupe":
					if(groupe == null) groupe = Groupe.Nouveau(description, tag, id);
					ZoneDeCoupe.Nouvelle(int.Parse(info[i + 1]), int.Parse(info[i + 2]), groupe);
					break;
			}
		}

		if(groupe == null) groupe = Groupe.Nouveau(description, tag, id);
		// A loaded group that ends up holding nothing is deleted again at once.
		if(!groupe.ContientUnObjet()) Delete(groupe);
	}
	
	// La classe des boutons du menu de groupe
	[Serializable]
	public class Bouton
	{
		public string nom;
		public string effet;
		public Texture2D icone;
		public Classeur<Texture2D> listeIcone;
		public string tooltip;
		
		public Bouton(string nom)
		{
			this.nom = nom;
		}
	}
	
	/// <summary>
	/// Substring match on the description or on the tag, e.g. "Struct" matches a group tagged
	/// Structures.
	/// </summary>
	public override bool CheckTag(string tag)
	{
        if(description.Contains(tag))
            return true;
			else if(this.tag.Contains(tag))
					return true;
		return false;
	}

	[DuckTyped]
	public virtual object GetSelection()
	{
		return this;
	}

	public virtual bool Persistant()
	{
		return true;
	}

	[NonSerialized]
	public static int furtifLoop;

	/// <summary>
	/// Recalls the player's workers to a point: they are sent to the Attendre group and then led
	/// into a circle one at a time, by a routine that repeats until every one of them has arrived
	/// or dropped out.
	/// </summary>
	[Serializable]
	public class SystemeDeRappel
	{
		[NonSerialized]
		public static HashSet<Brixtron> ensemble = new HashSet<Brixtron>();
		/// <summary>
		/// Enumerator shared across Routine calls, so each call advances by one worker.
		/// </summary>
		[NonSerialized]
		public static IEnumerator<Brixtron> listeur;
		[NonSerialized]
		public static Vector3 position;
		[NonSerialized]
		public static float rayon;
		
		public static void RecallWorkers(Vector3 endroit, float r)
		{
			position = endroit;
			rayon = r;

			// Cleared first so workers left over from a recall that was cut short are not kept.
			ensemble.Clear();	// au cas ou l'instruction a ete interrompu
			listeur = NextBrixtron();
			while(listeur.MoveNext())
			{
				Brixtron brixtron = listeur.Current;
				ensemble.Add(brixtron);
				Groupe.MettreAuNeutre(brixtron);
			}

			Routine();

			Debug.Log("On clique sur la balise de rappel " + Groupe.actif);
		}
		
		public static void Routine()
		{
			if(ensemble.Count != 0)
			{
				if(listeur == null)
					listeur = NextBrixtron();
				if(listeur.MoveNext())
				{
					Brixtron brixtron = listeur.Current;
					// A worker leaves the set when it is no longer a worker, has left the Attendre
					// group, or stands inside the circle.
					if(brixtron.isMine() && ensemble.Contains(brixtron))
					{
						if(brixtron.classe != "Ouvrier" || brixtron.groupe != Groupe.FindID(0) || InZone(brixtron.transform.position))
						{
							ensemble.Remove(brixtron);
						}
						else if(brixtron.contexte != "Deplacement" || (!(brixtron.instruction == "Deplacement" || brixtron.enProgre == "Deplacement") || (brixtron.instruction == "Deplacement" && !InZone(Voxel.GetVecteur((int)(brixtron.instructions[0] as UnityScript.Lang.Array)[1])))))
						{
							// Otherwise, unless it is already moving to a cell inside the circle,
							// it drops what it carries and is sent to a cell chosen by
							// Architecte.PigerUneCase within the circle.
							brixtron.ClearInstructions();
							brixtron.Deposer();
							brixtron.ChangerIntention(new UnityScript.Lang.Array(new object[] {"Aller", Voxel.GetScalaire(Architecte.PigerUneCase(position, rayon))}));
							ensemble.Add(brixtron);							
							Debug.Log("Demande a " + brixtron.titNom + " de s'apporcher.");
						}
					}
				}
				else listeur = null;

				// Schedules itself again after 0.1 s; once the set is empty it stops scheduling.
				Neo.Relais(Routine, 0.1f);
			}
		}
		
		public static bool InZone(Vector3 p)
		{
			// Inclusive test: a point exactly rayon away counts as inside.
			if(Vector3.Distance(position, p) > rayon) return false;
			return true;
		}
		
		public static IEnumerator<Brixtron> NextBrixtron()
		{
			// Lazy, so Brixtron.liste is read again at each MoveNext; it yields only live workers
			// of the first player.
			for(int i = 0; i < Brixtron.liste.length; i++)
			{
				Brixtron solmerex = Brixtron.liste[i];
				if(solmerex && solmerex.joueur == AIGlobal.joueur[0] && solmerex.classe == "Ouvrier")
					yield return solmerex;
			}
		}
		
		public static void Retrait(Brixtron brixtron)
		{
			ensemble.Remove(brixtron);
		}

		public static bool isCaptif(Brixtron brixtron)
		{
			return ensemble.Contains(brixtron);
		}
	}
}
