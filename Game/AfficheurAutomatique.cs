/*
 * Queues debug drawings (voxel selections, polylines, text labels) under caller-chosen ids and
 * draws them later on one shared object. Each public call only records the request time and a
 * delegate in the id's Tache. FixedUpdate on the Afficheur object runs a task's pending delegate
 * once at least 0.5 s have passed since that task last ran, and erases a task that reaches its
 * check with no new request. A display therefore stays up only while its caller asks again, or
 * calls Conserver, before each check; the enumerators are read when the delegate runs, not when
 * the call is made.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class AfficheurAutomatique : MonoBehaviour
{
	[System.Serializable]
	public class Tache
	{
		public string nom;
		public float tempsDemande;
		public float tempsFait;
		public Action faire;

		public GameObject _obj;
		/// <summary>
		/// Created on first use, and again whenever the Unity object has been destroyed, as a child
		/// of the Afficheur object at the world origin.
		/// </summary>
		public virtual GameObject obj
		{
			get
			{
				if (!_obj)
				{
					_obj = new GameObject(nom, typeof(MeshFilter), typeof(MeshRenderer));
					_obj.transform.parent = AfficheurAutomatique.GetTop().transform;
					_obj.transform.position = Vector3.zero;
					_obj.transform.rotation = Quaternion.identity;
				}
				return _obj;
			}
		}
		public virtual Renderer renderer
		{
			get
			{
				return obj.renderer;
			}
		}

		public virtual SuperMesh superMesh
		{
			get
			{
				SuperMesh rslt = obj.GetComponent<SuperMesh>();
				if (!rslt)
					rslt = obj.AddComponent<SuperMesh>();
				return rslt;
			}
		}

		public virtual LineRenderer lineRenderer
		{
			get
			{
				LineRenderer rslt = obj.GetComponent<LineRenderer>();
				if (!rslt)
					rslt = obj.AddComponent<LineRenderer>();
				return rslt;
			}
		}

	}

	[System.NonSerialized]
	public static Dictionary<object, Tache> id2tache = new Dictionary<object, Tache>();
	[System.NonSerialized]
	public static int nextId = 1;


	protected static Tache Get(object id)
	{
		Tache rslt;
		// GetTop makes sure the component whose FixedUpdate runs the tasks exists, also for an id
		// used in an earlier scene; the first use of an id creates its entry.
		GetTop();
		if (!id2tache.TryGetValue(id, out rslt))
		{
			rslt = new Tache();
			rslt.nom = "Aff_" + (nextId++);
			id2tache.Add(id, rslt);
		}
		return rslt;
	}

	protected static void Effacer(object id)
	{
		Tache tache = Get(id);
		Architecte.RemoveComponent(tache.obj);
		id2tache.Remove(id);
	}

	public static void Voxels(object id, IEnumerable liste) // VECTEURS
	{
		Voxels(id, liste.GetEnumerator());
	}

	public static void Voxels(object id, IEnumerator liste) // VECTEURS
	{
		Tache tache = Get(id);
		tache.tempsDemande = Time.time;
		tache.faire = delegate
		{
			MeshInfoClasse mi = new MeshInfoClasse();

			IntClasse selection = new IntClasse();
			while (liste.MoveNext())
			{
				object f = liste.Current;
				// Items may be Vector3 positions, converted to voxel scalar indices, or anything
				// Convert.ToInt32 accepts, taken as an index already.
				selection.Add((f is Vector3) ? Voxel.GetScalaire((Vector3)f) : Convert.ToInt32(f));
			}
			TerrainOutils.RendreSelection(	mi,
														selection );

			tache.renderer.material = new StaticVar<Material>((Material)Resources.Load("Materials/Gizmo")).Get();
			tache.renderer.receiveShadows = false;
			tache.renderer.castShadows = false;

			tache.superMesh.SetMesh(mi);

		};
	}

	public static void Parcours(object id, IEnumerable liste)
	{
		Parcours(id, liste.GetEnumerator());
	}

	public static void Parcours(object id, IEnumerator liste)
	{
		Tache tache = Get(id);
		tache.tempsDemande = Time.time;
		tache.faire = delegate
		{
		LineRenderer lr = tache.lineRenderer;
		float largeur = 0.3f;

		Color couleur = Color.yellow;

		lr.material = new StaticVar<Material>((Material)Resources.Load("Materials/Rayon")).Get();
		lr.receiveShadows = false;
		lr.castShadows = false;
		lr.SetWidth(largeur, largeur);
		lr.SetColors(couleur, couleur);

		Classeur<Vector3> points = new Classeur<Vector3>();

		while (liste.MoveNext())
		{
			object p = liste.Current;
			// Same item rule as Voxels, but converted the other way: integer indices become
			// positions, and the line runs through them in enumeration order.
			points.Add(p is Vector3 ? (Vector3)p : Calcule.GetVecteur(Convert.ToInt32(p)));
		}

		lr.SetVertexCount(points.Count);
		for (int I = 0; I < points.Count; I++)
		{
			lr.SetPosition(I, points[I]);
		}

		};
	}

	public static void Etiquettes(object id, IEnumerable listePositions, IEnumerable listeEtiquettes) // VECTEURS
	{
		Etiquettes(id, listePositions.GetEnumerator(), listeEtiquettes.GetEnumerator());
	}

	public static void Etiquettes(object id, IEnumerator listePositions, IEnumerator listeEtiquettes) // VECTEURS
	{
		Tache tache = Get(id);
		tache.tempsDemande = Time.time;
		tache.faire = delegate
		{

		// Each run discards the previous labels, so repeated requests don't pile up text objects.
		if (tache._obj)
		{
			Architecte.RemoveComponent(tache._obj);
			tache._obj = null;
		}

		// Only the label enumerator is rewound; positions and labels are paired in order, and
		// whichever list is longer has its extra items ignored.
		listeEtiquettes.Reset();

		int numero = 0;
		while (listePositions.MoveNext())
		{
			object f = listePositions.Current;
			if (listeEtiquettes.MoveNext())
			{
				Vector3 pos = f is Vector3 ? (Vector3)f : Calcule.GetVecteur(Convert.ToInt32(f));
				string etiquette = listeEtiquettes.Current.ToString();

				string nomTexte = "Text " + (numero++);
				GameObject go = new GameObject(nomTexte + " (parent)");
				GameObject goChld = new GameObject(nomTexte + " (child)");
				go.transform.parent = tache.obj.transform;
				go.transform.position = pos;
				go.transform.rotation = Quaternion.identity;
				go.AddComponent<Facing>().regardeLaCamera = true;
				go.GetComponent<Facing>().gardeLeNord = true;
				goChld.transform.parent = go.transform;
				goChld.transform.position = go.transform.position;
				// The child is turned half a turn about y relative to the parent, which Facing
				// keeps turned toward the camera.
				int negate = 180;
				Quaternion rot = goChld.transform.rotation;
				Vector3 eu = rot.eulerAngles;
				eu.y = negate;
				rot.eulerAngles = eu;
				goChld.transform.rotation = rot;

				Font charset = new StaticVar<Font>((Font)Resources.Load("Fonts/Segoe_Bold_12pt_Green")).Get();

				MeshRenderer mr = goChld.AddComponent<MeshRenderer>();
				mr.material = charset.material;
				// The font's own material, shared by the labels: reading mr.material would copy it per label.
				charset.material.color = new Color(0.5f, 0.2f, 0, 1);

				TextMesh tm = goChld.AddComponent<TextMesh>();
				tm.text = etiquette;
				tm.font = charset;
			}
		}

		};
	}

	public static void Vide(object id)
	{
		Tache tache = Get(id);
		tache.tempsDemande = Time.time;
		tache.faire = delegate
		{
			// Reading tache.obj creates the object first if none exists, so the removal always has
			// a target.
			Architecte.RemoveComponent(tache.obj);
		};
	}

	public static void Conserver(object id)
	{
		Tache t = Get(id);
		// A zero request time means nothing is pending; an empty delegate then counts as a request
		// so the next check keeps the display instead of erasing it, while a real pending request
		// is left as is.
		if (t.tempsDemande == 0)
		{
			t.tempsDemande = Time.time;
			t.faire = delegate { };
		}
	}

	[System.NonSerialized]
	public static GameObject top;
	public static GameObject GetTop()
	{
		if (!top)
			top = new GameObject("Afficheur", typeof(AfficheurAutomatique));

		return top;
	}

	public virtual void FixedUpdate()
	{
		// Erasing waits until after the loop because Effacer removes dictionary entries, which is
		// not allowed while enumerating the keys.
		Classeur<object> aEffacer = new Classeur<object>();
		foreach (object id in id2tache.Keys)
		{
			Tache tache = Get(id);
			// Example: a task that ran at 10.0 is looked at again at 10.5; if a request came in
			// meanwhile it runs and restarts the wait, otherwise it is erased.
			if (Time.time >= tache.tempsFait + 0.5f)
			{
				if (tache.tempsDemande > 0)
				{
					tache.faire();
					tache.faire = null;
					tache.tempsDemande = 0;
					tache.tempsFait = Time.time;
				}
				else // > tempsFait
					aEffacer.Add(id);
			}
		}

		foreach (object id in aEffacer)
		{
			Effacer(id);
		}
	}
}
