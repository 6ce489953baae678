/*
 * Keeps the state and behaviour of a planned block that is not built yet: a ghost over one or two
 * voxels (ends a and b) or a dynamic structure. Each ghost is kept in the static liste by id, and
 * each voxel it occupies points back to it through cubeFantome. The constructor claims the cells,
 * works out the level of each end and its face masks, then Voisinage recomputes the masks of its
 * neighbours and InscrireAcces records the cells from which workers can reach it. Brixtron workers
 * query it through the Check methods, and a reported failure puts it in a growing quarantine.
 * Poser turns it into real voxels through Bloc, Enlever undoes its registrations, and
 * ToggleFantome switches between built blocks and ghosts with undo and redo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class CubeFantome : Selectionnable, AvecGroupe
{
	/// <summary>
	/// Source of ids for new ghosts; the shown code only increments it, so ids are not reused after
	/// Enlever.
	/// </summary>
	[NonSerialized]
	public static int qteTotal;

	/// <summary>
	/// Every live ghost by id; the constructor adds to it and Enlever removes from it.
	/// </summary>
	[NonSerialized]
	public static Dictionary<int, CubeFantome> liste = new Dictionary<int, CubeFantome>();

	/// <summary>
	/// Associates a ghost with an identifier keyed by its end a; Enlever looks that identifier up
	/// again by a to forget it.
	/// </summary>
	[NonSerialized]
	public static Detecteur detective = new PlaneTreeDetecteur();

	/// <summary>
	/// Neo component of the scene object named "Jeu", resolved once when the class initialises;
	/// GetMesh uses its proceduralCube.
	/// </summary>
	[NonSerialized]
	public static Neo neo = (Neo)GameObject.Find("Jeu").GetComponent("Neo");

	/// <summary>
	/// Undo history of voxel indices passed to ToggleFantome; toggleToDo holds the redo side, and a
	/// new toggle clears it.
	/// </summary>
	[NonSerialized]
	public static IntClasse toggleDid = new IntClasse();

	[NonSerialized]
	public static IntClasse toggleToDo = new IntClasse();

	/// <summary>
	/// Ghosts selected within the last few frames; PreserverSelection prunes it and keeps
	/// rescheduling itself while it is not empty.
	/// </summary>
	[NonSerialized]
	public static HashSet<CubeFantome> listeSelection = new HashSet<CubeFantome>();

	/// <summary>
	/// Index of the first end; b is the paired end, or -1 once the constructor finds a single-level
	/// block.
	/// </summary>
	public int a;

	public int b;

	/// <summary>
	/// Face masks handed to the procedural cube for each end; Config rebuilds them from the
	/// neighbours.
	/// </summary>
	public byte aConfig;

	public byte bConfig;

	/// <summary>
	/// Worker that may hold intentions on this ghost; the Check methods compare other workers
	/// against it.
	/// </summary>
	public Brixtron brixtron;

	/// <summary>
	/// Stamp of the last Config call; Voisinage uses it so that each neighbour is reconfigured only
	/// once per pass.
	/// </summary>
	public int update;

	/// <summary>
	/// Container of a structure ghost, set only on the exception path of the constructor.
	/// </summary>
	public Contenant stoque;

	/// <summary>
	/// Frame count of the last Selectionner call.
	/// </summary>
	public int selection;

	public int type;

	/// <summary>
	/// Level of each end, with index 0 for a and 1 for b; its length (1 or 2) decides whether the
	/// ghost has a second voxel.
	/// </summary>
	public int[] niveaux;

	public Joueur joueur;

	public int pId;

	public bool special;

	/// <summary>
	/// Voxel indices the ghost occupies; each one's cubeFantome points here until Enlever.
	/// </summary>
	public int[] cases;

	/// <summary>
	/// Voxel indices that CheckStable and CheckSupportFantome test for support.
	/// </summary>
	public int[] supports;

	public int id;

	public Groupe groupe;

	public int probleme;

	/// <summary>
	/// Last ghost added through AjoutStandard, placed by PoserDernier.
	/// </summary>
	[NonSerialized]
	public static CubeFantome dernierBloc;

	/// <summary>
	/// Backing fields of the valide and supporte properties.
	/// </summary>
	public bool flagValide = true;

	public bool flagSupport = true;

	public bool flagProbleme;

	public bool dejaEuProbleme;

	/// <summary>
	/// Calls left before the ghost leaves quarantine; derniereQuarantaine is the previous length,
	/// used to double the next one.
	/// </summary>
	public int quarantaine;

	public float timerProbleme;

	public int derniereQuarantaine;

	/// <summary>
	/// Set from the type's anti flag: such ghosts mark existing blocks for removal instead of new
	/// ones.
	/// </summary>
	public bool anti;

	public CubeFantome(int a1, int b1, int t, Joueur j)
	{
		// The id is assigned and registered before anything else, so the neighbours that Voisinage
		// visits can already see this ghost in liste.
		id = qteTotal++;
		liste.Add(id, this);
		int identifiant = detective.NouvelIdentifiant(this);
		detective.Update(a1, identifiant);
		a = a1;
		b = b1;
		joueur = j;
		type = t;
		anti = Voxel.tableau[type].anti == 1;
		// Face index of the direction from a to b, minus one, selects the shape's orientation;
		// GetMesh(index, type, dir) adds the one back.
		cases = ObjetDynamiques.GetOccupees(type, Calcule.ScalaireToFaceIndex(b - a) - 1, a);
		supports = ObjetDynamiques.GetSupports(type, Calcule.ScalaireToFaceIndex(b - a) - 1, a);
		int i;
		if (Voxel.tableau[type].exception == 0)
		{
			niveaux = Niveaux(type, a, b);
			i = 0;
			// Two-level block: each end's mask is the complement of the face config pointing at
			// the other end, so the shared face is left out.
			if (niveaux.Length > 1)
			{
				aConfig = (byte)(~Calcule.FaceIndexToConfig(Calcule.ScalaireToFaceIndex(b - a)));
				bConfig = (byte)(~Calcule.FaceIndexToConfig(Calcule.ScalaireToFaceIndex(a - b)));
				i = 9;
				// Sets dejaMarche on rubik indices 9 through 17 around the end, the same set on
				// every path below.
				while (i < 18)
				{
					Architecte.GetVoxel(a + Voxel.rubikIndexToScalaire[i]).dejaMarche = 1;
					i++;
				}
				i = 9;
				while (i < 18)
				{
					Architecte.GetVoxel(b + Voxel.rubikIndexToScalaire[i]).dejaMarche = 1;
					i++;
				}
			}
			else
			{
				aConfig = byte.MaxValue;
				bConfig = 0;
				// A single-voxel block has no second end, so b becomes -1 and bConfig stays 0.
				b = -1;
				i = 9;
				while (i < 18)
				{
					Architecte.GetVoxel(a + Voxel.rubikIndexToScalaire[i]).dejaMarche = 1;
					i++;
				}
			}
		}
		else
		{
			special = true;
			// Structures always count as one level and draw their shape through ObjetDynamiques
			// instead of per-end cubes.
			niveaux = new int[1] { 1 };
			stoque = ObjetDynamiques.GetContenant(type);
			ObjetDynamiques.SetAccepte(type, stoque);
			i = 9;
			while (i < 18)
			{
				Architecte.GetVoxel(a + Voxel.rubikIndexToScalaire[i]).dejaMarche = 1;
				i++;
			}
		}
		// Cells are claimed only after cases is set, and Voisinage runs after the claim so Config
		// sees this ghost in its own cells.
		IEnumerator enumerator = cases.GetEnumerator();
		while (enumerator.MoveNext())
		{
			i = (int)enumerator.Current;
			Architecte.GetVoxel(i).cubeFantome = this;
		}
		Voisinage();
		InscrireAcces();
	}

	/// <summary>
	/// Attaches the ghost to a build group and remembers it for PoserDernier; Enlever later calls
	/// groupe, so a ghost is expected to join a group before removal.
	/// </summary>
	public static void AjoutStandard(CubeFantome cubeFantome)
	{
		Groupe.Add(cubeFantome);
		dernierBloc = cubeFantome;
	}

	public static void AjoutStandard(CubeFantome cubeFantome, Groupe groupe)
	{
		Groupe.Add(cubeFantome, groupe);
		dernierBloc = cubeFantome;
	}

	public static void PoserDernier()
	{
		dernierBloc.Poser(null);
	}

	/// <summary>
	/// Undoes the constructor: removes the first matching entry from the player's list, frees the
	/// cells, refreshes the neighbours' masks now that the cells are empty, then drops the
	/// registry, group, access and detector entries.
	/// </summary>
	public virtual void Enlever()
	{
		int i = 0;
		while (i < joueur.cubeFantome.length)
		{
			if (RuntimeServices.EqualityOperator(joueur.cubeFantome[i], this))
			{
				joueur.cubeFantome.RemoveAt(i);
				break;
			}
			i++;
		}
		IEnumerator enumerator = cases.GetEnumerator();
		while (enumerator.MoveNext())
		{
			i = (int)enumerator.Current;
			Architecte.GetVoxel(i).cubeFantome = null;
		}
		Voisinage();
		liste.Remove(id);
		groupe.CubeFantomesRetrait(id);
		RepertoireDesAcces.CouperAcces(this);
		int identifiant = detective.GetIdentifiant(a);
		// A failure to forget the identifier is logged as a warning instead of stopping the
		// removal.
		try
		{
			detective.Oublier(identifiant);
		}
		catch (Exception ex)
		{
			Donnees.LogWarning(ex);
		}
	}

	/// <summary>
	/// Returns the navigator count of a different worker that still holds intentions on this ghost
	/// and whose navigator check is non-zero, otherwise -1.
	/// </summary>
	public virtual int Check(Brixtron demande)
	{
		if (!(brixtron == null) && !(brixtron == demande) && brixtron.CheckIntentions(this) && brixtron.navigateur.Check() != 0)
		{
			return brixtron.navigateur.Count();
		}
		return -1;
	}

	/// <summary>
	/// False only when another worker with live intentions and a non-zero navigator check is at
	/// least as close to a as the requester, so a closer requester may take over.
	/// </summary>
	public virtual bool CheckEstimation(Brixtron demande)
	{
		if (!(brixtron == null) && !(brixtron == demande) && brixtron.CheckIntentions(this) && brixtron.navigateur.Check() != 0 && Calcule.GetDistance(brixtron.index, a) <= Calcule.GetDistance(demande.index, a))
		{
			return false;
		}
		return true;
	}

	public virtual bool CheckDisponible()
	{
		if (!(brixtron == null) && brixtron.CheckIntentions(this))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Every cell is tested with no early exit; one failed cell makes the result false.
	/// </summary>
	public virtual bool CheckValide()
	{
		bool result = true;
		int[] array = cases;
		int length = array.Length;
		int i = 0;
		while (i < length)
		{
			// Anti ghosts need each cell filled; other ghosts reject a filled cell unless
			// GetCroute is true on it.
			if (anti)
			{
				if (!Architecte.GetVoxel(array[i]).check)
				{
					result = false;
				}
			}
			else if (Architecte.GetVoxel(array[i]).check && !Architecte.GetVoxel(array[i]).GetCroute() && !anti)
			{
				result = false;
			}
			// Each cell must still point to this very ghost.
			if (RuntimeServices.EqualityOperator(Architecte.GetVoxel(array[i]).cubeFantome, null))
			{
				result = false;
			}
			if (!RuntimeServices.EqualityOperator(Architecte.GetVoxel(array[i]).cubeFantome, this))
			{
				result = false;
			}
			i++;
		}
		return result;
	}

	public virtual bool Check(int index)
	{
		int i = 0;
		while (i < cases.Length)
		{
			if (cases[i] == index)
			{
				return true;
			}
			i++;
		}
		return false;
	}

	/// <summary>
	/// True when no support cell holds a different ghost; anti ghosts always pass, and structures
	/// must first pass their own support check.
	/// </summary>
	public virtual bool CheckSupportFantome()
	{
		if (anti)
		{
			return true;
		}
		if (special && !ObjetDynamiques.CheckSupport(Voxel.tableau[type].exception, this))
		{
			return false;
		}
		bool libre = true;
		Voxel voxelSupport = null;
		for (int i = 0; i < supports.Length; i++)
		{
			voxelSupport = Architecte.GetVoxel(supports[i]);
			if (!RuntimeServices.EqualityOperator(voxelSupport.cubeFantome, null) && !RuntimeServices.EqualityOperator(voxelSupport.cubeFantome, this))
			{
				libre = false;
			}
		}
		return libre;
	}

	public virtual bool CheckStable()
	{
		if (anti)
		{
			return true;
		}
		// A structure that passes its own stability test is stable at once; otherwise it falls
		// through to the general rules below.
		if (special && ObjetDynamiques.CheckStable(Voxel.tableau[type].exception, this))
		{
			return true;
		}
		bool stable = false;
		Voxel voxelSupport = null;
		// Stable when the wood test passes for the two ends or when any support voxel is full.
		if (Voxel.CheckBoisStable(type, a, b))
		{
			stable = true;
		}
		for (int i = 0; i < supports.Length; i++)
		{
			voxelSupport = Architecte.GetVoxel(supports[i]);
			if (voxelSupport.Plein())
			{
				stable = true;
			}
		}
		return stable;
	}

	/// <summary>
	/// True as soon as one cell is filled.
	/// </summary>
	public virtual bool CheckAnti()
	{
		bool result = false;
		int[] array = cases;
		int length = array.Length;
		int i = 0;
		while (i < length)
		{
			if (Architecte.GetVoxel(array[i]).check)
			{
				result = true;
				break;
			}
			i++;
		}
		return result;
	}

	/// <summary>
	/// While in quarantine each call decrements the counter, which can drop below zero while the
	/// timer still runs; once both have lapsed it resets to 0 and returns false.
	/// </summary>
	public virtual bool CheckProbleme()
	{
		if (quarantaine > 0 || timerProbleme > Time.time)
		{
			quarantaine--;
			return true;
		}
		quarantaine = 0;
		return false;
	}

	public virtual void SignalerUnEchec()
	{
		// Backoff doubles on each failure and caps at 32: 2, 4, 8, 16, 32, 32, and the timer lasts
		// half that many seconds (1, 2, 4, 8, 16, 16).
		derniereQuarantaine = (derniereQuarantaine != 0) ? Mathf.Min(32, derniereQuarantaine * 2) : 2;
		quarantaine = derniereQuarantaine;
		timerProbleme = Time.time + quarantaine / 2f;
		// etape = 1 asks the group's display to redraw.
		groupe.cubeFantomeAfficheur.etape = 1;
	}

	public virtual void SignalerUnSucces()
	{
		// A redraw is only needed when the ghost was in quarantine.
		if (quarantaine != 0)
		{
			groupe.cubeFantomeAfficheur.etape = 1;
		}
		quarantaine = 0;
		derniereQuarantaine = 0;
	}

	public virtual bool CheckSelection()
	{
		// Counts as selected for five frames after Selectionner and only while its group is the
		// active group.
		bool result = selection >= Time.frameCount - 5;
		if (result)
		{
			result = RuntimeServices.EqualityOperator(groupe, Groupe.actif);
		}
		return result;
	}

	public virtual bool Selectionner()
	{
		// A ghost that was not already selected triggers a redraw of its group.
		if (!CheckSelection())
		{
			Neo.Relais(() => groupe.cubeFantomeAfficheur.etape = 1, 0);
		}
		selection = Time.frameCount;
		// The first entry in an empty set starts the PreserverSelection cycle; later entries rely
		// on the cycle already running.
		if (listeSelection.Count == 0)
		{
			Neo.Relais(PreserverSelection, 0);
		}
		listeSelection.Add(this);
		return false;
	}

	/// <summary>
	/// Collects expired ghosts first and removes them in a second pass so the set is not changed
	/// while it is enumerated.
	/// </summary>
	public virtual void PreserverSelection()
	{
		HashSet<CubeFantome> expirees = new HashSet<CubeFantome>();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(listeSelection);
		while (enumerator.MoveNext())
		{
			CubeFantome cubeFantome = enumerator.Current as CubeFantome;
			if (cubeFantome == null)
			{
				cubeFantome = (CubeFantome)RuntimeServices.Coerce(enumerator.Current, typeof(CubeFantome));
			}
			if (!cubeFantome.CheckSelection())
			{
				expirees.Add(cubeFantome);
				cubeFantome.groupe.cubeFantomeAfficheur.etape = 1;
			}
		}
		IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(expirees);
		while (enumerator2.MoveNext())
		{
			CubeFantome cubeFantome2 = enumerator2.Current as CubeFantome;
			if (cubeFantome2 == null)
			{
				cubeFantome2 = (CubeFantome)RuntimeServices.Coerce(enumerator2.Current, typeof(CubeFantome));
			}
			listeSelection.Remove(cubeFantome2);
		}
		expirees.Clear();
		if (listeSelection.Count != 0)
		{
			Neo.Relais(PreserverSelection, 0);
		}
	}

	public virtual int NbBloc()
	{
		return niveaux.Length;
	}

	/// <summary>
	/// Rebuilds both face masks. For each of the first five faces of an end, its bit is added when
	/// the neighbour cell has no ghost, belongs to another group, is a structure, or is the
	/// neighbour's own end with a level other than -1. Cells of this ghost leave the bit clear.
	/// </summary>
	public virtual void Config(int i)
	{
		update = i;
		aConfig = 0;
		bConfig = 0;
		CubeFantome cubeFantome = null;
		i = 0;
		while (i < 5)
		{
			cubeFantome = Architecte.GetVoxel(Calcule.FaceIndexToScalaire(i) + a).cubeFantome;
			if (RuntimeServices.EqualityOperator(cubeFantome, null) || cubeFantome.groupe != null && !RuntimeServices.EqualityOperator(cubeFantome.groupe, groupe))
			{
				aConfig += Calcule.FaceIndexToConfig(i);
			}
			else
			{
				if (RuntimeServices.EqualityOperator(cubeFantome, this))
				{
					i++;
					continue;
				}
				if (Voxel.tableau[cubeFantome.type].exception != 0)
				{
					aConfig += Calcule.FaceIndexToConfig(i);
				}
				else if (cubeFantome.a == Calcule.FaceIndexToScalaire(i) + a && cubeFantome.niveaux[0] != -1)
				{
					aConfig += Calcule.FaceIndexToConfig(i);
				}
				else if (cubeFantome.b == Calcule.FaceIndexToScalaire(i) + a && cubeFantome.niveaux.Length > 1 && cubeFantome.niveaux[1] != -1)
				{
					aConfig += Calcule.FaceIndexToConfig(i);
				}
			}
			i++;
		}
		i = 0;
		while (i < 5)
		{
			cubeFantome = Architecte.GetVoxel(Calcule.FaceIndexToScalaire(i) + b).cubeFantome;
			if (RuntimeServices.EqualityOperator(cubeFantome, null) || cubeFantome.groupe != null && !RuntimeServices.EqualityOperator(cubeFantome.groupe, groupe))
			{
				bConfig += Calcule.FaceIndexToConfig(i);
			}
			else
			{
				if (RuntimeServices.EqualityOperator(cubeFantome, this))
				{
					i++;
					continue;
				}
				if (Voxel.tableau[cubeFantome.type].exception != 0)
				{
					bConfig += Calcule.FaceIndexToConfig(i);
				}
				else if (cubeFantome.a == Calcule.FaceIndexToScalaire(i) + b && cubeFantome.niveaux[0] != -1)
				{
					bConfig += Calcule.FaceIndexToConfig(i);
				}
				else if (cubeFantome.b == Calcule.FaceIndexToScalaire(i) + b && cubeFantome.niveaux.Length > 1 && cubeFantome.niveaux[1] != -1)
				{
					bConfig += Calcule.FaceIndexToConfig(i);
				}
			}
			i++;
		}
		// The validity check is deferred 0.1 s through Neo.Relais rather than run inline.
		Neo.Relais(SetValide, 0.1f);
	}

	/// <summary>
	/// Takes a new stamp from Random.seed, reconfigures itself, then each ghost next to either end
	/// whose stamp differs; a neighbour touching both ends gets the stamp on its first visit and is
	/// skipped on the second.
	/// </summary>
	public virtual void Voisinage()
	{
		float valeur = UnityEngine.Random.value;
		Config(UnityEngine.Random.seed);
		int i = 0;
		while (i < 6)
		{
			if (Architecte.GetVoxel(Calcule.FaceIndexToScalaire(i) + a).cubeFantome != null && Architecte.GetVoxel(Calcule.FaceIndexToScalaire(i) + a).cubeFantome.update != update)
			{
				Architecte.GetVoxel(Calcule.FaceIndexToScalaire(i) + a).cubeFantome.Config(update);
			}
			i++;
		}
		i = 0;
		while (i < 6)
		{
			if (Architecte.GetVoxel(Calcule.FaceIndexToScalaire(i) + b).cubeFantome != null && Architecte.GetVoxel(Calcule.FaceIndexToScalaire(i) + b).cubeFantome.update != update)
			{
				Architecte.GetVoxel(Calcule.FaceIndexToScalaire(i) + b).cubeFantome.Config(update);
			}
			i++;
		}
	}

	/// <summary>
	/// Maps a tool shape to a block type; GetTypeOutil is its exact inverse over the fourteen
	/// listed pairs, and any unlisted value returns 0.
	/// </summary>
	public static int GetTypeDeBloc(int forme)
	{
		int result = 0;
		switch (forme)
		{
		case 0:
			result = 14;
			break;
		case 2:
			result = 16;
			break;
		case 1:
			result = 10;
			break;
		case 15:
			result = 22;
			break;
		case 8:
			result = 18;
			break;
		case 6:
			result = 32;
			break;
		case 17:
			result = 33;
			break;
		case 18:
			result = 34;
			break;
		case 19:
			result = 35;
			break;
		case 20:
			result = 28;
			break;
		case 21:
			result = 36;
			break;
		case 31:
			result = 42;
			break;
		case 39:
			result = 45;
			break;
		case 40:
			result = 46;
			break;
		}
		return result;
	}

	public static int GetTypeOutil(int forme)
	{
		int result = 0;
		switch (forme)
		{
		case 14:
			result = 0;
			break;
		case 16:
			result = 2;
			break;
		case 10:
			result = 1;
			break;
		case 22:
			result = 15;
			break;
		case 18:
			result = 8;
			break;
		case 32:
			result = 6;
			break;
		case 33:
			result = 17;
			break;
		case 34:
			result = 18;
			break;
		case 35:
			result = 19;
			break;
		case 28:
			result = 20;
			break;
		case 36:
			result = 21;
			break;
		case 42:
			result = 31;
			break;
		case 45:
			result = 39;
			break;
		case 46:
			result = 40;
			break;
		}
		return result;
	}

	/// <summary>
	/// A container reports its accepted content mask; otherwise the type's resource, or -1 for anti
	/// ghosts.
	/// </summary>
	public virtual int GetRessource()
	{
		if (stoque != null)
		{
			return stoque.accepte;
		}
		if (!anti)
		{
			return Voxel.tableau[type].ressource;
		}
		return -1;
	}

	/// <summary>
	/// True when any one cell passes Voxel.Placable from the given index.
	/// </summary>
	public virtual bool Placable(int index)
	{
		int[] array = cases;
		int length = array.Length;
		int i = 0;
		while (i < length)
		{
			if (Voxel.Placable(index, array[i]))
			{
				return true;
			}
			i++;
		}
		return false;
	}

	public virtual bool Dommage()
	{
		if (anti)
		{
			int degats = (Architecte.GetVoxel(cases[0]).GetTypeBloc() >= 8) ? 3 : 7;
			if (cases.Length > 1)
			{
				// Ghosts of several cells take half a hit per cell, rounded up: 7 gives 4, 3 gives 2.
				degats = Mathf.CeilToInt(degats / 2f);
			}
			bool casses = true;
			Voxel voxel = null;
			int[] array = cases;
			int length = array.Length;
			int i = 0;
			while (i < length)
			{
				voxel = Architecte.GetVoxel(array[i]);
				// Damage adds to the voxel's points up to a cap of 7, and a cell counts as broken
				// only at 7; all cells must be broken before the ghost completes.
				voxel.SetPv(Mathf.Min(voxel.GetPv() + degats, 7));
				if (voxel.GetPv() < 7)
				{
					casses = false;
				}
				if (voxel.GetTerrain() || Voxel.tableau[voxel.GetTypeBloc()].ressource == 1)
				{
					Particules.Emettre("ParticulesGarnotte", Voxel.GetVecteur(voxel.index), Quaternion.identity, 3f);
				}
				i++;
			}
			if (casses)
			{
				int[] array2 = cases;
				int length2 = array2.Length;
				int j = 0;
				while (j < length2)
				{
					voxel = Architecte.GetVoxel(array2[j]);
					int garnotte = Voxel.tableau[Architecte.GetVoxel(array2[j]).GetTypeBloc()].garnotte;
					if (garnotte == 0)
					{
						// With no garnotte value, type 8 and above gives 10; otherwise 7 minus
						// round(sqrt(r*36)) lies between 1 and 7, for example r = 0.25 gives 7 - 3
						// = 4.
						Garnotte.Nouvelle(voxel.index, (voxel.GetTypeBloc() >= 8) ? 10 : 7 - Mathf.RoundToInt(Mathf.Sqrt(UnityEngine.Random.value * 36)), 4);
					}
					else
					{
						Garnotte.Nouvelle(voxel.index, 5, garnotte);
					}
					Particules.Emettre(Voxel.GetParticulesGarnotte(garnotte), Voxel.GetVecteur(voxel.index), Quaternion.identity, 3f);
					j++;
				}
				// Poser(null) clears the broken blocks and removes the ghost.
				Poser(null);
				return true;
			}
		}
		return false;
	}

	public virtual void Poser(Contenant contenant)
	{
		// A container sharing at least one content bit with the ghost's store is emptied into it,
		// and the accepted mask is refreshed.
		if (contenant != null && stoque != null && (stoque.accepte & contenant.contenu) != 0)
		{
			contenant.Transvider(stoque);
			ObjetDynamiques.SetAccepte(type, stoque);
		}
		Partage.Log(a, b, type);
		// The ghost is built only with no container, no store, or a full store; a partly filled
		// store keeps the ghost waiting.
		if (RuntimeServices.EqualityOperator(contenant, null) || RuntimeServices.EqualityOperator(stoque, null) || stoque.plein)
		{
			int[] array = cases;
			int length = array.Length;
			int i = 0;
			while (i < length)
			{
				if (Architecte.GetVoxel(array[i]).check)
				{
					Architecte.DeBloc(Voxel.GetVecteur(array[i]), false);
				}
				i++;
			}
			Enlever();
			if (anti)
			{
				return;
			}
			if (!Architecte.placerPremierBloc && Voxel.tableau[type].ressource == 1)
			{
				Architecte.placerPremierBloc = true;
			}
			// Min keeps the variant at 3 when Random.value returns exactly 1; types with a variant
			// flag always use 0.
			int variante = Mathf.Min(3, Mathf.FloorToInt(UnityEngine.Random.value * 4));
			if (Voxel.tableau[type].variant != 0)
			{
				variante = 0;
			}
			if (Voxel.tableau[type].exception == 0)
			{
				Bloc(a, b, type, variante, niveaux[0]);
				if (niveaux.Length > 1)
				{
					// The second end uses the next type with the ends swapped, so each voxel
					// stores the other as its pair.
					Bloc(b, a, type + 1, variante, niveaux[1]);
				}
			}
			else
			{
				ObjetDynamiques.Nouveau(type, Calcule.ScalaireToFaceIndex(b - a) - 1, a);
			}
		}
	}

	public static void Bloc(int index, int paire, int type, int variante, int niveaux)
	{
		Bloc(index, paire, type, variante, niveaux, false);
	}

	/// <summary>
	/// Writes one built voxel: pair, type, variant and level, and attaches it to the voxel below
	/// when that one is filled.
	/// </summary>
	public static void Bloc(int index, int paire, int type, int variante, int niveaux, bool remote)
	{
		Voxel voxel = Architecte.GetVoxel(index);
		voxel.SetAuthentique(false);
		if (Architecte.megaVoxels[Voxel.GetGScalaire(index)] != null)
		{
			Architecte.megaVoxels[Voxel.GetGScalaire(index)].intacte = false;
		}
		voxel.SetPaireIndex(paire);
		voxel.SetTypeBloc((byte)type);
		voxel.SetVariante((byte)variante);
		voxel.SetAttacheIndex(-1);
		if (Architecte.GetVoxel(index - Voxel.up).check)
		{
			voxel.SetAttacheIndex(index - Voxel.up);
		}
		voxel.check = true;
		voxel.niveaux = niveaux;
		Architecte.Changement(index);
		// A voxel on the edge of its mega-voxel also queues the adjacent mega-voxel on that side
		// for rebuild, one axis at a time, and only when such a neighbour exists.
		if (Voxel.GetPX(index) == 0 && Voxel.GetGX(index) > 0)
		{
			Architecte.changeMegaVoxel_1.Ajout(Voxel.GetGScalaire(index) - 1);
		}
		else if (Voxel.GetPX(index) == Architecte.largeurMegaVoxel - 1 && Voxel.GetGX(index) < Architecte.largeurEnMegaVoxel - 1)
		{
			Architecte.changeMegaVoxel_1.Ajout(Voxel.GetGScalaire(index) + 1);
		}
		if (Voxel.GetPY(index) == 0 && Voxel.GetGY(index) > 0)
		{
			Architecte.changeMegaVoxel_1.Ajout(Voxel.GetGScalaire(index) - Voxel.gUp);
		}
		else if (Voxel.GetPY(index) == Architecte.largeurMegaVoxel - 1 && Voxel.GetGY(index) < Architecte.hauteurEnMegaVoxel - 1)
		{
			Architecte.changeMegaVoxel_1.Ajout(Voxel.GetGScalaire(index) + Voxel.gUp);
		}
		if (Voxel.GetPZ(index) == 0 && Voxel.GetGZ(index) > 0)
		{
			Architecte.changeMegaVoxel_1.Ajout(Voxel.GetGScalaire(index) - Voxel.gForward);
		}
		else if (Voxel.GetPZ(index) == Architecte.largeurMegaVoxel - 1 && Voxel.GetGZ(index) < Architecte.largeurEnMegaVoxel - 1)
		{
			Architecte.changeMegaVoxel_1.Ajout(Voxel.GetGScalaire(index) + Voxel.gForward);
		}
		// In multiplayer a local placement is sent to the network; remote placements pass true so
		// they are not echoed back.
		if (Neo.modeMP && !remote)
		{
			Reseau.player.Bloc(index, paire, type, variante, niveaux);
		}
	}

	public static void ToggleFantome(int index)
	{
		ToggleFantome(index, true);
	}

	/// <summary>
	/// Turns a built block back into a ghost for the first AI player, or builds the ghost found at
	/// the index; nouveau records the toggle in the undo history and clears the redo list.
	/// </summary>
	public static void ToggleFantome(int index, bool nouveau)
	{
		Voxel voxel = Architecte.GetVoxel(index);
		if (voxel.check)
		{
			Voxel voxelPaire = Architecte.GetVoxel(voxel.GetPaireIndex(), true);
			// A voxel that is its own pair would be cleared twice, so it is treated as having
			// none.
			if (RuntimeServices.EqualityOperator(voxelPaire, voxel))
			{
				voxelPaire = null;
			}
			int info = voxel.info;
			int typeBloc = Voxel.GetTypeBloc(info);
			int a = voxel.index;
			int b = voxel.index + Voxel.GetPaireIndex(info);
			// An odd type of a paired block is its second end: the xor swap exchanges a and b and
			// the low bit is cleared, so type 17 becomes 16 with a as the first end.
			if ((typeBloc & 1) != 0 && Voxel.tableau[typeBloc].paire != 0)
			{
				a ^= b;
				b ^= a;
				a ^= b;
				typeBloc &= -2;
			}
			Architecte.DeBloc(voxel.GetPosition(), false, false);
			if (voxelPaire != null)
			{
				Architecte.DeBloc(voxelPaire.GetPosition(), false, false);
			}
			Architecte.cubeFantomeAfficheur.Changement();
			Joueur premierJoueur = AIGlobal.joueur[0];
			CubeFantome fantome = new CubeFantome(a, b, typeBloc, premierJoueur);
			premierJoueur.cubeFantome.Unshift(fantome);
			// The ghost joins a build group like any planned block (Enlever and the redraws need one).
			AjoutStandard(fantome);
		}
		else if (!RuntimeServices.EqualityOperator(voxel.cubeFantome, null))
		{
			voxel.cubeFantome.Poser(null);
		}
		if (nouveau)
		{
			toggleDid.Add(index);
			toggleToDo.Clear();
		}
	}

	/// <summary>
	/// Redo: expects toggleToDo not to be empty, replays its first index and moves it to the undo
	/// history.
	/// </summary>
	public static void ToggleDo()
	{
		Donnees.Log("ReDo");
		ToggleFantome(toggleToDo[0], false);
		toggleDid.Add(toggleToDo[0]);
		toggleToDo.RemoveAt(0);
	}

	/// <summary>
	/// Undo: expects toggleDid not to be empty, replays its last index and puts it at the front of
	/// the redo list.
	/// </summary>
	public static void ToggleUndo()
	{
		Donnees.Log("UnDo");
		ToggleFantome(toggleDid[toggleDid.Count - 1], false);
		toggleToDo.Insert(0, toggleDid[toggleDid.Count - 1]);
		toggleDid.Pop();
	}

	/// <summary>
	/// Levels per end, -1 by default. The low bit of the type is cleared for the switch and, on odd
	/// types, the two entries are swapped afterwards, so type 17 with a - b == 1 takes 816 into
	/// slot 1, then swaps to {816, -1}.
	/// </summary>
	public static int[] Niveaux(int typeDeBloc, int a, int b)
	{
		int[] array = null;
		switch (typeDeBloc & -2)
		{
		case 14:
			array = new int[2] { -1, -1 };
			break;
		case 10:
			array = new int[1] { -1 };
			break;
		case 16:
		{
			array = new int[2] { -1, -1 };
			int ecart = a - b;
			if (ecart == Voxel.forward)
			{
				array[1] = 51;
			}
			else if (ecart == -Voxel.forward)
			{
				array[1] = 13056;
			}
			else if (ecart == 1)
			{
				array[1] = 816;
			}
			else if (ecart == -1)
			{
				array[1] = 12291;
			}
			break;
		}
		case 22:
		case 18:
		case 28:
		case 36:
			array = new int[2] { -1, -1 };
			break;
		case 40:
			array = new int[2] { -1, -1 };
			break;
		case 41:
			array = new int[1] { -1 };
			break;
		default:
			array = new int[1] { -1 };
			break;
		}
		// Only two-entry arrays are swapped, so odd single-level types keep their one entry.
		if ((typeDeBloc & 1) != 0 && array.Length == 2)
		{
			int premier = array[0];
			array[0] = array[1];
			array[1] = premier;
		}
		return array;
	}

	public virtual bool valide
	{
		get
		{
			return flagValide;
		}
		// Only a real change of validity asks the group's display to redraw.
		set
		{
			if (flagValide != value)
			{
				flagValide = value;
				groupe.cubeFantomeAfficheur.etape = 1;
			}
		}
	}

	public virtual bool supporte
	{
		get
		{
			return flagSupport;
		}
		set
		{
			if (flagSupport != value)
			{
				flagSupport = value;
			}
		}
	}

	/// <summary>
	/// Valid when the support cells are free of other ghosts; otherwise supporte records whether it
	/// is stable and its cells are still valid.
	/// </summary>
	public virtual void SetValide()
	{
		if (CheckSupportFantome())
		{
			valide = true;
			return;
		}
		valide = false;
		if (CheckStable() && CheckValide())
		{
			supporte = true;
		}
		else
		{
			supporte = false;
		}
	}

	/// <summary>
	/// Reachable when either end passes Voxel.Placable from the given index.
	/// </summary>
	public virtual bool Accede(int scalaire)
	{
		bool accessible = Voxel.Placable(scalaire, a);
		if (!accessible)
		{
			accessible = Voxel.Placable(scalaire, b);
		}
		return accessible;
	}

	public virtual void InscrireAcces()
	{
		HashSet<int> set = new HashSet<int>();
		int[] array = cases;
		// Exception type 5 uses the ladder's base: a found base (non-zero) joins the cells, and
		// with no walkable base and an empty Echelle.cases, registration is retried after 3 s.
		if (Voxel.tableau[type].exception == 5)
		{
			int pied = Echelle.TrouverBase(a);
			if (pied != 0)
			{
				int[] array2 = new int[array.Length + 1];
				System.Array.Copy(array, array2, array.Length);
				array2[array2.Length - 1] = pied;
				array = array2;
				Debug.Log("Echelle dont on as trouve le pied " + Voxel.GetVecteur(a) + " " + Voxel.GetVecteur(pied));
			}
			if (pied == 0 || !Architecte.GetVoxel(pied).Marchable())
			{
				if (Echelle.cases.Count == 0)
				{
					Neo.Relais(InscrireAcces, 3);
					return;
				}
			}
		}
		// Registers the four horizontal neighbours of each cell at heights from one above down
		// through hauteurAcces - 1 below; with hauteurAcces 2, j runs -1, 0, 1, that is up one,
		// same level, down one.
		for (int i = 0; i < array.Length; i++)
		{
			for (int j = -1; j < Voxel.tableau[type].hauteurAcces; j++)
			{
				set.Add(array[i] + Voxel.forward - j * Voxel.up);
				set.Add(array[i] - Voxel.forward - j * Voxel.up);
				set.Add(array[i] + 1 - j * Voxel.up);
				set.Add(array[i] - 1 - j * Voxel.up);
			}
		}
		RepertoireDesAcces.UpdateAcces(set, this);
	}

	public virtual void GetMesh(MeshInfoClasse meshInfo)
	{
		// Anti types are drawn with sign -2, others with 1.
		int signe = (Voxel.tableau[type].anti != 1) ? 1 : (-2);
		if (Voxel.tableau[type].exception != 0)
		{
			ProceduralCube.Specific(Matrix4x4.TRS(Voxel.GetVecteur(a), Calcule.ConfigToRotation(Calcule.ScalaireToConfig(b - a)), Vector3.one), meshInfo, ObjetDynamiques.meshs[Voxel.tableau[type].exception]);
			return;
		}
		// A specific mesh replaces the procedural cube and is lowered by half a unit; its rotation
		// follows the direction from a to b.
		if (Voxel.tableau[type].specific != 0)
		{
			ProceduralCube.Specific(Matrix4x4.TRS(Voxel.GetVecteur(a) - Vector3.up / 2, Calcule.ConfigToRotation(Calcule.ScalaireToConfig(b - a)), Vector3.one), meshInfo, Voxel.tableau[type].specific);
		}
		else
		{
			int config;
			if (niveaux.Length > 1)
			{
				config = Calcule.ScalaireToConfig(b - a);
			}
			else
			{
				config = 0;
			}
			neo.proceduralCube.Cube(0, Voxel.GetVecteur(a), (byte)config, aConfig, niveaux[0], 1f, meshInfo, 3, signe);
		}
		// Single-level ghosts stop here; the second end uses the next type's entry and the mask
		// bConfig.
		if (niveaux.Length <= 1)
		{
			return;
		}
		if (Voxel.tableau[type + 1].specific != 0)
		{
			ProceduralCube.Specific(Matrix4x4.TRS(Voxel.GetVecteur(b) - Vector3.up / 2, Calcule.ConfigToRotation(Calcule.ScalaireToConfig(a - b)), Vector3.one), meshInfo, Voxel.tableau[type + 1].specific);
		}
		else
		{
			neo.proceduralCube.Cube(0, Voxel.GetVecteur(b), Calcule.ScalaireToConfig(a - b), bConfig, niveaux[1], 1f, meshInfo, 3, signe);
		}
	}

	/// <summary>
	/// Same as the single-buffer overload, but structures go through ObjetDynamiques into the
	/// special and intermediate buffers, and meshFantome, when set, wins over specific.
	/// </summary>
	public virtual void GetMesh(MeshInfoClasse meshInfo, MeshInfoClasse meshInfoSpecial, MeshInfoClasse meshInfoIntermediaire)
	{
		int signe = (Voxel.tableau[type].anti != 1) ? 1 : (-2);
		if (Voxel.tableau[type].exception != 0)
		{
			ObjetDynamiques.GetMesh(this, Matrix4x4.TRS(Voxel.GetVecteur(a), Calcule.ConfigToRotation(Calcule.ScalaireToConfig(b - a)), Vector3.one), meshInfoSpecial, meshInfoIntermediaire);
			return;
		}
		int mesh = (Voxel.tableau[type].meshFantome == 0) ? Voxel.tableau[type].specific : Voxel.tableau[type].meshFantome;
		if (mesh != 0)
		{
			ProceduralCube.Specific(Matrix4x4.TRS(Voxel.GetVecteur(a) - Vector3.up / 2, Calcule.ConfigToRotation(Calcule.ScalaireToConfig(b - a)), Vector3.one), meshInfoSpecial, mesh);
		}
		else
		{
			int config;
			if (niveaux.Length > 1)
			{
				config = Calcule.ScalaireToConfig(b - a);
			}
			else
			{
				config = 0;
			}
			neo.proceduralCube.Cube(0, Voxel.GetVecteur(a), (byte)config, aConfig, niveaux[0], 1f, meshInfo, 3, signe);
		}
		if (niveaux.Length > 1)
		{
			mesh = (Voxel.tableau[type + 1].meshFantome == 0) ? Voxel.tableau[type + 1].specific : Voxel.tableau[type + 1].meshFantome;
			if (mesh != 0)
			{
				ProceduralCube.Specific(Matrix4x4.TRS(Voxel.GetVecteur(b) - Vector3.up / 2, Calcule.ConfigToRotation(Calcule.ScalaireToConfig(a - b)), Vector3.one), meshInfoSpecial, mesh);
			}
			else
			{
				neo.proceduralCube.Cube(0, Voxel.GetVecteur(b), Calcule.ScalaireToConfig(a - b), bConfig, niveaux[1], 1f, meshInfo, 3, signe);
			}
		}
	}

	/// <summary>
	/// Preview of a type at an index and direction without a ghost: the pair is one face over (dir
	/// + 1), and 31 &amp; ~config shows every low face bit except the one toward the pair, with
	/// level -1.
	/// </summary>
	public static void GetMesh(int index, int type, int dir, MeshInfoClasse meshInfo)
	{
		int signe = (Voxel.tableau[type].anti != 1) ? 1 : (-2);
		int paire = index + Calcule.FaceIndexToScalaire(dir + 1);
		if (Voxel.tableau[type].exception != 0)
		{
			ProceduralCube.Specific(Matrix4x4.TRS(Voxel.GetVecteur(index), Calcule.ConfigToRotation(Calcule.ScalaireToConfig(paire - index)), Vector3.one), meshInfo, ObjetDynamiques.meshs[Voxel.tableau[type].exception]);
			return;
		}
		if (Voxel.tableau[type].specific != 0)
		{
			ProceduralCube.Specific(Matrix4x4.TRS(Voxel.GetVecteur(index) - Vector3.up / 2, Calcule.ConfigToRotation(Calcule.ScalaireToConfig(paire - index)), Vector3.one), meshInfo, Voxel.tableau[type].specific);
		}
		else
		{
			int config;
			if (Voxel.tableau[type].paire != 0)
			{
				config = Calcule.ScalaireToConfig(paire - index);
			}
			else
			{
				config = 0;
			}
			neo.proceduralCube.Cube(0, Voxel.GetVecteur(index), (byte)config, (byte)(31 & ~Calcule.ScalaireToConfig(paire - index)), -1, 1f, meshInfo, 3, signe);
		}
		if (Voxel.tableau[type].paire == 0)
		{
			return;
		}
		if (Voxel.tableau[type + 1].specific != 0)
		{
			ProceduralCube.Specific(Matrix4x4.TRS(Voxel.GetVecteur(paire) - Vector3.up / 2, Calcule.ConfigToRotation(Calcule.ScalaireToConfig(index - paire)), Vector3.one), meshInfo, Voxel.tableau[type + 1].specific);
		}
		else
		{
			neo.proceduralCube.Cube(0, Voxel.GetVecteur(paire), Calcule.ScalaireToConfig(index - paire), (byte)(31 & ~Calcule.ScalaireToConfig(index - paire)), -1, 1f, meshInfo, 3, signe);
		}
	}

	/// <summary>
	/// Same as the four-argument overload, but structure and specific meshes go to meshInfoSpecial
	/// while procedural cubes stay in meshInfo.
	/// </summary>
	public static void GetMesh(int index, int type, int dir, MeshInfoClasse meshInfo, MeshInfoClasse meshInfoSpecial)
	{
		int signe = (Voxel.tableau[type].anti != 1) ? 1 : (-2);
		int paire = index + Calcule.FaceIndexToScalaire(dir + 1);
		if (Voxel.tableau[type].exception != 0)
		{
			ProceduralCube.Specific(Matrix4x4.TRS(Voxel.GetVecteur(index), Calcule.ConfigToRotation(Calcule.ScalaireToConfig(paire - index)), Vector3.one), meshInfoSpecial, ObjetDynamiques.meshs[Voxel.tableau[type].exception]);
			return;
		}
		if (Voxel.tableau[type].specific != 0)
		{
			ProceduralCube.Specific(Matrix4x4.TRS(Voxel.GetVecteur(index) - Vector3.up / 2, Calcule.ConfigToRotation(Calcule.ScalaireToConfig(paire - index)), Vector3.one), meshInfoSpecial, Voxel.tableau[type].specific);
		}
		else
		{
			int config;
			if (Voxel.tableau[type].paire != 0)
			{
				config = Calcule.ScalaireToConfig(paire - index);
			}
			else
			{
				config = 0;
			}
			neo.proceduralCube.Cube(0, Voxel.GetVecteur(index), (byte)config, (byte)(31 & ~Calcule.ScalaireToConfig(paire - index)), -1, 1f, meshInfo, 3, signe);
		}
		if (Voxel.tableau[type].paire == 0)
		{
			return;
		}
		if (Voxel.tableau[type + 1].specific != 0)
		{
			ProceduralCube.Specific(Matrix4x4.TRS(Voxel.GetVecteur(paire) - Vector3.up / 2, Calcule.ConfigToRotation(Calcule.ScalaireToConfig(index - paire)), Vector3.one), meshInfoSpecial, Voxel.tableau[type + 1].specific);
		}
		else
		{
			neo.proceduralCube.Cube(0, Voxel.GetVecteur(paire), Calcule.ScalaireToConfig(index - paire), (byte)(31 & ~Calcule.ScalaireToConfig(index - paire)), -1, 1f, meshInfo, 3, signe);
		}
	}

	/// <summary>
	/// Picks the ghost material of a boxed type: structure, specific mesh, or plain cube.
	/// </summary>
	public static int GetMaterialId(object type)
	{
		if (Voxel.tableau[RuntimeServices.UnboxInt32(type)].exception == 0)
		{
			if (Voxel.tableau[RuntimeServices.UnboxInt32(type)].specific == 0)
			{
				return Voxel.tableau[RuntimeServices.UnboxInt32(type)].matFantome;
			}
			return Voxel.tableau[RuntimeServices.UnboxInt32(type)].matFantomeSpecial;
		}
		return Voxel.tableau[RuntimeServices.UnboxInt32(type)].matFantomeIntermediaire;
	}

	public virtual bool IsStructure()
	{
		return Voxel.tableau[type].exception != 0;
	}

	/// <summary>
	/// Mean position of the occupied cells.
	/// </summary>
	public virtual Vector3 CalculerCentre()
	{
		Vector3 result = Vector3.zero;
		for (int i = 0; i < cases.Length; i++)
		{
			result += Voxel.GetVecteur(cases[i]);
		}
		return result / cases.Length;
	}

	/// <summary>
	/// True when the tag is a substring of "CubeFantome".
	/// </summary>
	public virtual bool CheckTag(string tag)
	{
		return "CubeFantome".Contains(tag);
	}

	[Boo.Lang.DuckTyped]
	public virtual object GetSelection()
	{
		return this;
	}

	public virtual bool Persistant()
	{
		return true;
	}

	public virtual Groupe GetGroupe()
	{
		return groupe;
	}
}
