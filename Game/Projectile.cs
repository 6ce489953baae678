using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A thrown rock or a shot arrow on a ballistic arc: each physics tick it moves, falls, and stops
/// on the first unit it meets (which takes "Dommage") or on a filled cell. One extra instance, made
/// when the arrow queue is first used, checks and shoots the queued arrows.
/// </summary>
public class Projectile : MonoBehaviour
{
	const float gravite = 9.81f;
	/// <summary>Seconds from queuing an arrow to its release, once the bow's pull has ended.</summary>
	const float delaiDeTir = 0.4f;
	const int degats = 2;
	static List<PreFleche> attente = new List<PreFleche>();
	static Projectile archer;

	public Vector3 vitesse;
	bool fleche;
	Vector3 depart;

	/// <summary>Arrows waiting to be checked and released.</summary>
	public static List<PreFleche> flechesEnAttente
	{
		get
		{
			if (!archer) archer = new GameObject("Projectiles").AddComponent<Projectile>();
			return attente;
		}
	}

	/// <summary>The launch speed that carries a throw at angle (radians up) over distance and hauteur.</summary>
	public static float CalculerForce(float angle, float distance, float hauteur)
	{
		float cos = Mathf.Cos(angle);
		return Mathf.Sqrt(gravite * distance * distance / (2 * cos * cos * (distance * Mathf.Tan(angle) - hauteur)));
	}

	/// <summary>The launch velocity: force along the horizontal direction, raised by angle.</summary>
	public static Vector3 CalculerArc(Vector3 direction, float force, float angle)
	{
		direction.y = 0;
		return direction.normalized * force * Mathf.Cos(angle) + Vector3.up * force * Mathf.Sin(angle);
	}

	public static Projectile Lancer(GameObject objet, Vector3 vitesse)
	{
		var projectile = objet.AddComponent<Projectile>();
		projectile.vitesse = vitesse;
		projectile.depart = objet.transform.position;
		return projectile;
	}

	/// <summary>Velocity from depart to visee, angle (radians) above the straight line.</summary>
	static Vector3 Viser(Vector3 depart, Vector3 visee, float angle)
	{
		Vector3 ecart = visee - depart;
		float distance = new Vector2(ecart.x, ecart.z).magnitude;
		angle += Mathf.Atan2(ecart.y, distance);
		return CalculerArc(ecart, CalculerForce(angle, distance, ecart.y), angle);
	}

	/// <summary>
	/// One tick of flight, looked at every half unit of its way. True when it stops: on a unit
	/// (touche) more than a cell from the start, on a filled cell, or below the world.
	/// </summary>
	static bool Pas(ref Vector3 position, ref Vector3 vitesse, Vector3 depart, out Brixtron touche)
	{
		Vector3 avant = position;
		position += vitesse * Time.fixedDeltaTime;
		vitesse += Vector3.down * gravite * Time.fixedDeltaTime;
		touche = null;
		int n = Mathf.Max(1, Mathf.CeilToInt((position - avant).magnitude * 2));
		for (int i = 1; i <= n; i++)
		{
			Vector3 p = Vector3.Lerp(avant, position, (float)i / n);
			if ((p - depart).magnitude > 1)
				foreach (Brixtron b in Brixtron.liste)
					if (b && (b.transform.position + Vector3.up / 2 - p).magnitude < 0.7f)
						touche = b;
			if (touche || p.y < 0 || Architecte.GetVoxel(Voxel.GetScalaire(Calcule.RoundVecteur(p))).check)
			{
				position = p;
				return true;
			}
		}
		return false;
	}

	/// <summary>The unit a shot would hit, flown ahead for at most 10 seconds.</summary>
	static GameObject Simuler(Vector3 position, Vector3 vitesse)
	{
		Vector3 depart = position;
		for (int i = 0; i < 500; i++)
			if (Pas(ref position, ref vitesse, depart, out Brixtron touche)) return touche ? touche.gameObject : null;
		return null;
	}

	void FixedUpdate()
	{
		if (this == archer)
		{
			Tirer();
			return;
		}
		Vector3 position = transform.position;
		bool arret = Pas(ref position, ref vitesse, depart, out Brixtron touche);
		transform.position = position;
		if (fleche) transform.rotation = Quaternion.LookRotation(vitesse);
		if (!arret) return;
		if (touche)
			Neo.Message(touche, "Dommage", new Boo.Lang.Hash { { "qte", degats }, { "origine", depart }, { "expediteur", gameObject } });
		if (fleche) Destroy(gameObject, 5);
		Destroy(this);
	}

	/// <summary>
	/// A queued arrow is checked on the first tick (its onCheck hears what it would hit, and a
	/// false answer drops it), then released as a copy of its source after delaiDeTir, unless its
	/// source was cleared meanwhile.
	/// </summary>
	void Tirer()
	{
		foreach (PreFleche f in attente.ToArray())
		{
			if (f.source == null)
			{
				attente.Remove(f);
				continue;
			}
			Vector3 origine = f.source.transform.position;
			Vector3 vitesseFleche = Viser(origine, f.cible ? f.cible.transform.position + Vector3.up / 2 : f.point, f.angle);
			if (!f.verifiee)
			{
				f.verifiee = true;
				if (f.onCheck != null && !f.onCheck(Simuler(origine, vitesseFleche))) attente.Remove(f);
			}
			else if (Time.time >= f.temps + delaiDeTir)
			{
				var copie = (GameObject)Instantiate(f.source, origine, f.source.transform.rotation);
				copie.renderer.enabled = true;
				Lancer(copie, vitesseFleche).fleche = true;
				attente.Remove(f);
			}
		}
	}
}
