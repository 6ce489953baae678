/*
 * Runs a door that holds two grid cells as their obstacle, opens when a brixtron engages it,
 * closes once none of its cells is reserved, and breaks into pieces when damage drops its points
 * to zero or below. Nouvelle spawns the prefab and calls Placer, and Start calls Placer again
 * before joining the shared liste. activer plays the opening and schedules CheckOccupe, which
 * schedules itself again until it can close the door, scanning the cells Placer cached.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

[Serializable]
public class Porte : ObjetDynamique, Passage
{
	[NonSerialized] public static UnityScript.Lang.Array liste = new();

	public GameObject obj;
	public int index;
	public int dir;
	private bool ouverte;
	private int cross;
	/// <summary>
	/// Filled by Placer from GetCases: the next Placer call frees these cells, and CheckOccupe
	/// scans them.
	/// </summary>
	private int[] cases;

	private IntClasse passages;

	/// <summary>
	/// Records cell i and stores the inverse of face d as dir; the spawn position is only
	/// temporary, because Placer moves the object right after.
	/// </summary>
	public static Porte Nouvelle(int i, int d)
	{
		Donnees.Log("Tentative de faire une porte");

		var obj = (GameObject)Instantiate(
			Resources.Load("Prefabs/ObjetsDynamiques/Porte/Porte"),
			Vector3.one,
			Calcule.ConfigToRotation(Calcule.FaceIndexToConfig(d + 1))
		);

		var porte = (Porte)obj.AddComponent(typeof(Porte));
		porte.obj               = obj;
		porte.index             = i;
		porte.dir               = Calcule.InvertFaceIndex(d + 1) - 1;
		porte.Placer();
		return porte;
	}

	/// <summary>
	/// The door stands on the cells that index and dir name. Start places it again, as the arena
	/// turns index and dir after Nouvelle (ArenaLoad): the cells it held are freed.
	/// </summary>
	void Placer()
	{
		// Null on the first call from Nouvelle, so nothing is freed then; later only cells this
		// door still owns are cleared, and another obstacle placed there is kept.
		if (cases != null)
			foreach (var c in cases)
				if (Architecte.GetVoxel(c).obstacle == this) Architecte.GetVoxel(c).obstacle = null;
		int d = Calcule.InvertFaceIndex(dir + 1) - 1;
		obj.transform.position
			= Voxel.GetVecteur(index) - Vector3.up / 2.0f -
			  Calcule.FaceIndexToVecteur(d + 1) / 2.0f;
		obj.transform.rotation = Calcule.ConfigToRotation(Calcule.FaceIndexToConfig(d + 1));
		// The axis across the door: GetCases names the cells on either side of it with it.
		cross             = Voxel.GetScalaire(Vector3.Cross(Calcule.FaceIndexToVecteur(dir + 1), Vector3.up));
		Architecte.GetVoxel(index).obstacle = this;
		Architecte.GetVoxel(index + Calcule.FaceIndexToScalaire(dir + 1)).obstacle = this;
		// Cached only after index, dir and cross are current, because GetCases reads all three.
		cases = GetCases();
	}

	public virtual void Start()
	{
		Placer();
		liste.Add(this);
		pv = 10 + Neo.gameMode.bonusHitPointsForDoors;
	}

	public virtual void OnDestroy()
	{
		// Recomputed from the current index, dir and cross rather than taken from the cache; a
		// cell is cleared only if this door is still its obstacle.
		var cases = GetCases();
		
		foreach (var t in cases)
		{
			var voxel = Architecte.GetVoxel(t);
			if (voxel.obstacle == this) voxel.obstacle = null;
		}

		liste.Remove(this);
	}

	public virtual void Fermer()
	{
		ouverte = false;
	}

	public virtual void Engager(Brixtron b)
	{
		Donnees.Log("Qqun s'engage " + ouverte);

		// Only a closed door opens, so several walkers engaging an open door start no extra
		// CheckOccupe chains.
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
			// A cell counts only if a brixtron stands on it and AReserveLaCase returns non-zero
			// for that cell; the first such cell ends the scan.
			if (occupant == null || occupant.AReserveLaCase(cellule) == 0) continue;
			occupe = true;
			break;
		}
		
		// While occupied, the check repeats every 0.2 s, so the door stays open until the first
		// check that finds all its cells free.
		if (!occupe) //si personne à l'interieur
		{
			 ouverte = false;
			obj.transform.GetChild(0).GetComponent<Animation>().Play("Fermer");
			Donnees.Log("Fermer la porte");
		}
		else Neo.Relais(CheckOccupe, 0.2f); //temps avant de fermer la porte
	}

	/// <summary>
	/// Six cells: the two door cells, then the neighbours on both sides of each along cross, passed
	/// through VersDirection with 3; GetCasesAccessibles keeps the last four.
	/// </summary>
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


	public virtual void Dommage(Hashtable h)
	{
		var qte = Convert.ToInt32(h["qte"]);
		var ori = (Vector3)h["origine"];
		var exp = (GameObject)h["expediteur"];

		pv -= qte;
		obj.transform.GetChild(0).GetComponent<Animation>().Play("Vibration2");
		var effet = Particules.Emettre("ParticulesPorte", this.obj.transform.position, this.obj.transform.rotation, 3);
		effet.transform.Rotate(90, 0, 0);
		// The effect is turned round when the hit came from the negative local y side of the door.
		if (this.obj.transform.InverseTransformPoint(ori).y < 0) effet.transform.Rotate(0, 180, 0);
		effet.transform.position += new Vector3(0f, 1.25f, -0.35f);
		Neo.Efface(effet, 3);
		// With 10 points, hits of 4 leave 6, then 2, then -2, so the third hit breaks the door.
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

	public virtual float Delais() => 0.16f;
	public virtual string Anim() { return "walk"; }
	public virtual int Deplacement() { return 0; }
	
	public virtual bool Ok(int a, int b, Brixtron c) => !c.Mechant();
	public virtual bool Libre(int a, int b, Brixtron c) => true;
}
