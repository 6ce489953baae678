/*
 * Runs an older two-cell door that blocks its cells and opens and closes like Porte, but also
 * links the pathfinding nodes on either side of it. Nouvelle places it, marks its cells, starts
 * CreerPassage as a coroutine and caches its cells through SetCases, calling both by reflection.
 * Once Architecte.dejaJoue is set, CreerPassage pairs the side cells, and Ouvrir adds links both
 * ways to PathNode.portes and remembers each end in passages. Couper, run from OnDestroy when
 * Architecte.commence is set, removes those links and frees the walkable cells.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class VieillePorte : ObjetDynamique, Passage
{
	[NonSerialized] public static UnityScript.Lang.Array liste = new();

	public GameObject obj;
	public int index;
	public int dir;
	private bool ouverte;
	private int cross;
	private int[] cases;

	private IntClasse passages;

	public static VieillePorte Nouvelle(int i, int d)
	{
		Donnees.Log("Tentative de faire une porte");

		var obj = (GameObject)Instantiate(
			Resources.Load("Prefabs/ObjetsDynamiques/Porte/Porte"),
			Vector3.one,
			Calcule.ConfigToRotation(Calcule.FaceIndexToConfig(d + 1))
		);

		// The old door itself (not a Porte, which has neither CreerPassage nor SetCases).
		var porte = (VieillePorte)obj.AddComponent(typeof(VieillePorte));
		porte.obj               = obj;
		porte.obj.transform.position
			= Voxel.GetVecteur(i) - Vector3.up / 2.0f -
			  Calcule.FaceIndexToVecteur(d + 1) / 2.0f;
		porte.index             = i;
		porte.dir               = Calcule.InvertFaceIndex(d + 1) - 1;
		// The axis across the door (as CreerPassage sets it): the cases cached below need it
		// before the game has started too, while CreerPassage still waits.
		porte.cross             = Voxel.GetScalaire(Vector3.Cross(Calcule.FaceIndexToVecteur(porte.dir + 1), Vector3.up));
		Architecte.GetVoxel(porte.index).obstacle = porte;
		Architecte.GetVoxel(porte.index + Calcule.FaceIndexToScalaire(porte.dir + 1)).obstacle = porte;
		// If Architecte.dejaJoue is already set, the whole coroutine runs inside StartCoroutine;
		// otherwise it polls every frame, and the links appear later.
		var passage = porte.GetType().InvokeMember("CreerPassage", BindingFlags.InvokeMethod, null, porte, new object[0]);
		Neo.StartCoroutine((IEnumerator)passage);
		porte.Fermer();
		// Fills the cache that CheckOccupe scans; within this class the cache is set only here and
		// is never refreshed.
		porte.GetType().InvokeMember("SetCases", BindingFlags.InvokeMethod, null, porte, new object[] { porte.GetCases() });
		return porte;
	}

	public virtual void Start()
	{
		liste.Add(this);

		pv = 10;
	}

	public virtual void OnDestroy()
	{
		// Links and cells are undone only when Architecte.commence is set; otherwise only the list
		// entry is removed.
		if (Architecte.commence) Couper();
		liste.Remove(this);
	}

	public virtual IEnumerator CreerPassage()
	{
		while (!Architecte.dejaJoue) yield return new WaitForSeconds(0);
		passages = new IntClasse();
		cross = Voxel.GetScalaire(Vector3.Cross(Calcule.FaceIndexToVecteur(dir + 1), Vector3.up));

		Paire p = null;
		var s = index;
		// A pair is linked only when the door cell has a path node and both side cells resolve to
		// non-zero values.
		if (PathNode.Load(s) != null)
		{
			p   = new Paire(0, 0);
			p.a = PathNode.VersDirection(s + cross, 3);
			p.b = PathNode.VersDirection(s - cross, 3);
			if (p.a != 0 && p.b != 0) Ouvrir(p, index);
		}

		s = index + Calcule.FaceIndexToScalaire(dir + 1);
		if (PathNode.Load(s) != null)
		{
			p   = new Paire(0, 0);
			p.a = PathNode.VersDirection(s + cross, 3);
			p.b = PathNode.VersDirection(s - cross, 3);
			// Both pairs pass index, not s, as the cell recorded in the links.
			if (p.a != 0 && p.b != 0) Ouvrir(p, index);
		}
	}

	/// <summary>
	/// Records a link from each end of the pair to the other, tagged with scalaire, refreshes both
	/// nodes and keeps both ends for Couper.
	/// </summary>
	public virtual void Ouvrir(Paire paire, object scalaire)
	{
		EnsembleQuatuor q = null;
		try
		{
			// A failing lookup is taken to mean this end has no set yet, so a new set is created
			// and stored.
			q = PathNode.portes[paire.a];
		}
		catch (Exception e)
		{
			q                      = new EnsembleQuatuor();
			PathNode.portes[paire.a] = q;
		}

		q.Add(new Quatuor(2, paire.b, 10, (int)scalaire));
		try
		{
			q = PathNode.portes[paire.b];
		}
		catch (Exception e)
		{
			q                      = new EnsembleQuatuor();
			PathNode.portes[paire.b] = q;
		}

		q.Add(new Quatuor(2, paire.a, 10, (int)scalaire));

		// Nodes are refreshed only after both links exist.
		PathNode.MiseAJour(paire.a);
		PathNode.MiseAJour(paire.b);
		passages.Add(paire.a);
		passages.Add(paire.b);
		// The log shows an end as ouvert only if its node exists and Vers toward the other end is
		// non-zero.
		Donnees.Log(
			"Passage entre " + Voxel.GetVecteur(paire.a) + " et " +
			Voxel.GetVecteur(paire.b) +
			"\nA : " + (PathNode.Load(paire.a) == null ? "null" :
				PathNode.Vers(paire.b, 3) == 0 ? "null" : "ouvert") +
			"\nB : " + (PathNode.Load(paire.b) == null ? "null" :
				PathNode.Vers(paire.a, 3) == 0 ? "null" : "ouvert")
		);
	}

	public virtual void Couper()
	{
		// Computed fresh rather than taken from the cache, then sorted and handed to RemoveLinksBy
		// for every end.
		var cases = GetCases();
		Array.Sort(cases);

		foreach (var extremite in passages)
		{
			// A failure at one end, such as a missing set, is ignored, so the remaining ends are
			// still processed.
			try
			{
				var liens = PathNode.portes[extremite];
				liens.RemoveLinksBy(cases);
			}
			catch (Exception e)
			{
				// ignored
			}
		}

		// Ends are refreshed only after every link has been removed.
		foreach (var extremite in passages)
		{
			PathNode.MiseAJour(extremite);
		}

		foreach (var t in cases)
		{
			try
			{
				// Cells that are not walkable are left alone; a walkable cell loses this door as
				// its obstacle only if the door still holds it, and is refreshed either way.
				if (!Architecte.GetVoxel(t, false).Marchable()) continue;

				if (Architecte.GetVoxel(t).obstacle == this) Architecte.GetVoxel(t).obstacle = null;
				PathNode.MiseAJour(t);
			}
			catch (Exception e)
			{
				// ignored
			}
		}
	}

	public virtual void Fermer()
	{
		ouverte = false;
	}

	public virtual void Engager(Brixtron b)
	{
		Donnees.Log("Qqun s'engage " + ouverte);

		if (!ouverte) activer();
	}

	public virtual void activer()
	{
		ouverte = true;
		obj.transform.GetChild(0).GetComponent<Animation>().Play("Ouvrir");
		Donnees.Log("Ouvrir la porte");
		Neo.Relais(CheckOccupe, 0.5f); //temps avant de fermer la porte
	}


	public virtual void CheckOccupe()
	{
		var occupe = false;

		foreach (var cellule in cases)
		{
			if (cellule == 0) continue;
			var occupant = Architecte.GetVoxel(cellule).brixtron;
			if (occupant == null || occupant.AReserveLaCase(cellule) == 0) continue;
			occupe = true;
			break;
		}

		if (!occupe) //si personne à l'interieur
		{
			 ouverte = false;
			obj.transform.GetChild(0).GetComponent<Animation>().Play("Fermer");
			Donnees.Log("Fermer la porte");
		}
		else Neo.Relais(CheckOccupe, 0.2f); //temps avant de fermer la porte
	}

	public override int[] GetCases()
	{
		return new[]
		       {
			       index,
			       index + Calcule.FaceIndexToScalaire(dir + 1),
			       PathNode.VersDirection(index + cross, 3),
			       PathNode.VersDirection(index - cross, 3),
			       PathNode.VersDirection(index + Calcule.FaceIndexToScalaire(dir + 1) + cross, 3),
			       PathNode.VersDirection(index + Calcule.FaceIndexToScalaire(dir + 1) - cross, 3)
		       };
	}
	
	public virtual void SetCases(int[] i) { this.cases = i; }

	public virtual void Dommage(Hashtable h)
	{
		var qte = Convert.ToInt32(h["qte"]);
		var ori = (Vector3)h["origine"];
		var exp = (GameObject)h["expediteur"];

		pv -= qte;
		obj.transform.GetChild(0).GetComponent<Animation>().Play("Vibration2");
		var effet = Particules.Emettre("ParticulesPorte", this.obj.transform.position, this.obj.transform.rotation, 3);
		effet.transform.Rotate(90, 0, 0);
		if (this.obj.transform.InverseTransformPoint(ori).y < 0) effet.transform.Rotate(0, 180, 0);
		effet.transform.position += new Vector3(0f, 1.25f, -0.35f);
		Neo.Efface(effet, 3);
		// Same breaking rule as Porte: pieces spawn once the points reach zero or below.
		if (pv > 0) return;

		var porte = (GameObject)Instantiate(
			Resources.Load("Prefabs/ObjetsDynamiques/Porte/PorteMorceaux"),
			transform.position,
			transform.rotation
		);
		Neo.PrendCetteMerde(porte);
		var rbs = porte.GetComponentsInChildren(typeof(Rigidbody));
		foreach (Rigidbody rb in rbs)
			rb.AddExplosionForce(Convert.ToSingle(h["qte"]), ori, 0, -1.5f, ForceMode.Impulse);
		Architecte.RemoveComponent(gameObject);
	}

	public virtual int Accepte() => 0;
	public virtual int Donne() => 0;

	public virtual int Index() => index;

	public override bool Check(int scalaire)
	{
		if (scalaire == index || scalaire == index + Calcule.FaceIndexToScalaire(dir + 1)) return true;
		else return false;
	}

	public virtual bool Bloque()
	{
		return true;
	}

	public virtual bool Accede(int scalaire)
	{
		return false;
	}

	public virtual int[] GetCasesAccessibles()
	{
		return GetCases().Skip(2).ToArray();
	}

	public virtual float Delais() => 1;
	public virtual string Anim() { return "walk"; }
	public virtual int Deplacement() { return 0; }
	
	public virtual bool Ok(int a, int b, Brixtron c) => !c.Mechant();
	public virtual bool Libre(int a, int b, Brixtron c) => true;
}
