using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A unit's route finder (Brixtron.navigateur): Option sets how the next search judges its
/// target, Evaluer searches a route over the PathNode links (A*, within a number of explored
/// cells) and logs to ProfilerDeConstruction its time, the cells it explored and its kind, and Pop
/// hands out the route's steps one by one as the unit walks.
/// </summary>
public class Navigateur
{
	/// <summary>What the last search settled on: the route's end cell, and a voxel to break there.</summary>
	public class Evaluateur
	{
		public int index;
		public int choix;
	}

	/// <summary>Cells still to walk, the next one first.</summary>
	public List<int> chemin = new List<int>();
	/// <summary>The first cells of chemin; 0 past its end.</summary>
	public int[] parcours = new int[4];
	/// <summary>The step handed out by the last Pop: 0 none this time, -1 the route is broken.</summary>
	public int next;
	/// <summary>True once the last search has its answer.</summary>
	public bool feuVert = true;
	/// <summary>0: no route; 1: the target is reached; 2: a route to the nearest cell found.</summary>
	public int retour;
	/// <summary>Time of the last search.</summary>
	public float timer2;
	public Evaluateur evaluateur = new Evaluateur();

	Brixtron unite;
	int acces, blocage, choix, qte;
	bool inverse;
	int[] cibles;
	int permission;
	float bloqueDepuis = -1;

	public Navigateur(Brixtron unite)
	{
		this.unite = unite;
		Option(new Hashtable());
	}

	/// <summary>
	/// Options of the next searches: OptionAcces (TouchOption.DESSUS or PLACABLE), OptionBlocage
	/// (1: cells held by other units are closed), OptionChoix (TouchOption.INEXACTE or TROUVER_MUR
	/// when the target may be out of reach), OptionQte (cells explored at most), OptionVitesse
	/// ("inverse": go as far as possible from the target). A missing key takes its default.
	/// </summary>
	public void Option(Hashtable options)
	{
		acces = options["OptionAcces"] == null ? TouchOption.DESSUS : Convert.ToInt32(options["OptionAcces"]);
		blocage = options["OptionBlocage"] == null ? 0 : Convert.ToInt32(options["OptionBlocage"]);
		choix = options["OptionChoix"] == null ? 0 : Convert.ToInt32(options["OptionChoix"]);
		qte = options["OptionQte"] == null ? 5000 : Convert.ToInt32(options["OptionQte"]);
		inverse = "inverse".Equals(options["OptionVitesse"]);
	}

	public void Evaluer(int cible, int permission)
	{
		Evaluer(new int[] { cible }, permission);
	}

	/// <summary>
	/// Searches a route from the unit's cell to one of cibles with links of at most this
	/// permission (2: a loaded unit does not climb). The answer is ready when it returns.
	/// </summary>
	public void Evaluer(int[] cibles, int permission)
	{
		feuVert = false;
		float debut = Time.realtimeSinceStartup;
		Reinitialiser();
		this.cibles = cibles;
		this.permission = permission;
		int depart = unite.index;
		Dictionary<int, int> g = new Dictionary<int, int> { { depart, 0 } };
		Dictionary<int, int> parent = new Dictionary<int, int>();
		HashSet<int> fermes = new HashSet<int>();
		PriorityQueue<int, int> ouverts = new PriorityQueue<int, int>();
		ouverts.Push(0, depart);
		int fin = 0, meilleur = depart, distMeilleur = Distance(depart), mur = 0, devantMur = 0, distMur = int.MaxValue;
		while (fermes.Count < qte && !ouverts.Empty)
		{
			int c = ouverts.Pop();
			if (!fermes.Add(c))
				continue;
			int dist = Distance(c);
			if (!inverse && Atteint(c))
			{
				fin = c;
				break;
			}
			if (inverse ? dist > distMeilleur : dist < distMeilleur)
			{
				meilleur = c;
				distMeilleur = dist;
			}
			if (choix == TouchOption.TROUVER_MUR)
				foreach (int d in new[] { 1, -1, Voxel.forward, -Voxel.forward })
					for (int k = 0; k < 2; k++)
					{
						int w = c + d + k * Voxel.up;
						int dw = Distance(w);
						if (dw < dist && dw < distMur && Voxel.Plein(w))
						{
							mur = w;
							devantMur = c;
							distMur = dw;
						}
					}
			int[] noeud = PathNode.Load(c);
			for (int i = 0, p = 0; p <= permission && p < PathNode.AUCUNE; )
			{
				if (PathNode.Reload(noeud) == 0 || PathNode.Check(i, (byte)p) == 0)
				{
					p++;
					continue;
				}
				i++;
				int w = PathNode.next[0], cout = g[c] + PathNode.next[2], avant;
				if (fermes.Contains(w) || !Libre(w) || (g.TryGetValue(w, out avant) && avant <= cout))
					continue;
				g[w] = cout;
				parent[w] = c;
				ouverts.Push(cout + (inverse ? 0 : Distance(w)), w);
			}
		}
		evaluateur.choix = 0;
		if (fin != 0)
			retour = 1;
		else if (inverse || choix != 0)
		{
			fin = choix == TouchOption.TROUVER_MUR && mur != 0 ? devantMur : meilleur;
			evaluateur.choix = choix == TouchOption.TROUVER_MUR ? mur : 0;
			retour = fin == depart ? 0 : 2;
		}
		else
			retour = 0;
		evaluateur.index = fin != 0 ? fin : depart;
		if (retour != 0)
			for (int w = fin; w != depart; w = parent[w])
				chemin.Insert(0, w);
		Actualiser();
		if (ProfilerDeConstruction.checkPathFinding) ProfilerDeConstruction.LogPathFinding(Time.realtimeSinceStartup - debut);
		ProfilerDeConstruction.LogAutre(fermes.Count);
		ProfilerDeConstruction.Log(inverse ? "Fuite" : (acces == TouchOption.PLACABLE ? "Placable" : "Dessus") + (choix == TouchOption.TROUVER_MUR ? ", mur" : choix == TouchOption.INEXACTE ? ", inexacte" : ""));
		timer2 = Time.time;
		feuVert = true;
	}

	/// <summary>The route's next cell, or 0 when there is no route left to walk.</summary>
	public int Check()
	{
		Avancer();
		return chemin.Count == 0 ? 0 : chemin[0];
	}

	public int Count()
	{
		Avancer();
		return chemin.Count;
	}

	/// <summary>The route's last cell, or 0.</summary>
	public int GetFin()
	{
		return chemin.Count == 0 ? 0 : chemin[chemin.Count - 1];
	}

	public void Reinitialiser()
	{
		chemin.Clear();
		next = 0;
		bloqueDepuis = -1;
		Actualiser();
	}

	/// <summary>The unit goes past this cell of the route without stopping on it.</summary>
	public void Skip(int cellule)
	{
		chemin.Remove(cellule);
		Actualiser();
	}

	/// <summary>
	/// Puts the next step in next. When another unit holds that cell, attente is called at once,
	/// the coroutine waits for the cell up to a second, and attente is called again; a way round is
	/// searched after three seconds of waiting.
	/// </summary>
	public IEnumerator Pop(System.Action attente)
	{
		next = 0;
		if (Check() == 0)
			yield break;
		int c = chemin[0];
		PathNode.Load(unite.index);
		if (PathNode.PermissionVers(c) == PathNode.AUCUNE)
		{
			Reinitialiser();
			next = -1;
			yield break;
		}
		if (Libre(c, true))
		{
			bloqueDepuis = -1;
			next = c;
			yield break;
		}
		attente();
		if (bloqueDepuis < 0)
			bloqueDepuis = Time.time;
		else if (Time.time - bloqueDepuis > 3)
		{
			int garde = blocage;
			blocage = 1;
			Evaluer(cibles, permission);
			blocage = garde;
		}
		float limite = Time.time + 1;
		while (Time.time < limite && !Libre(c, true))
			yield return new WaitForFixedUpdate();
		attente();
	}

	bool Libre(int c)
	{
		return Libre(c, blocage != 0);
	}

	/// <summary>A cell is closed by an object that is not a passage, and (bloque) by another unit.</summary>
	bool Libre(int c, bool bloque)
	{
		Voxel v = Architecte.GetVoxel(c);
		if (v.obstacle != null && !(v.obstacle is Passage))
			return false;
		return !bloque || v.brixtron == null || v.brixtron == unite;
	}

	bool Atteint(int c)
	{
		foreach (int cible in cibles)
			if (acces == TouchOption.PLACABLE ? Voxel.Placable(c, cible) : c == cible)
				return true;
		return false;
	}

	/// <summary>Estimated cost from c to the nearest target, in link cost units.</summary>
	int Distance(int c)
	{
		int meilleure = int.MaxValue;
		foreach (int cible in cibles)
		{
			int dx = Math.Abs(Voxel.GetX(c) - Voxel.GetX(cible)), dz = Math.Abs(Voxel.GetZ(c) - Voxel.GetZ(cible));
			meilleure = Math.Min(meilleure, 10 * (dx + dz) - 6 * Math.Min(dx, dz) + 5 * Math.Abs(Voxel.GetY(c) - Voxel.GetY(cible)));
		}
		return meilleure;
	}

	/// <summary>Drops the cells of the route the unit has reached.</summary>
	void Avancer()
	{
		int i = chemin.IndexOf(unite.index);
		if (i < 0)
			return;
		chemin.RemoveRange(0, i + 1);
		Actualiser();
	}

	void Actualiser()
	{
		for (int i = 0; i < parcours.Length; i++)
			parcours[i] = i < chemin.Count ? chemin[i] : 0;
	}
}
