using System;
using UnityEngine;

/// <summary>Reads the value a Demenageur changes.</summary>
public delegate float GetValeur();
/// <summary>Writes the value a Demenageur changes.</summary>
public delegate void SetValeur(float valeur);

/// <summary>
/// A cutscene mover on its own object: between two game times it moves parent (the camera) by a
/// named function, or adds an amount to a value through a getter and setter (SmoothAdd), along
/// the named easing curve (Courbes). Moves are applied as increments, so overlapping ones add up.
/// It removes itself when its time is over or when parent is set to null (Sequence.Stop).
/// </summary>
public class Demenageur : MonoBehaviour
{
	public GameObject parent;
	public string fonction;
	public float debut, fin;
	public UnityScript.Lang.Array args;
	public AnimationCurve courbe;
	float precedent, delta, prochainBrassage;
	Vector3 direction, decalage, dernierePosition;
	GetValeur get;
	SetValeur set;

	/// <summary>
	/// With no cible it works for itself (SmoothAdd). fonction and its args: TranslationAbsolue (displacement in world axes), TranslationLocale
	/// (displacement in the object's axes), TranslationVers (point, distance), RotationLocale
	/// (euler angles), RotationAutour (centre, degrees about the vertical), RegarderVers (point,
	/// turned to by the end), RegarderPoint (point, kept in view), RegarderDevant (faces where it
	/// moves), Brasser ([amplitude [, changes per second]]), Bezier (control points).
	/// </summary>
	public static Demenageur Nouveau(GameObject cible, string fonction, float debut, float fin, UnityScript.Lang.Array args, string easing)
	{
		var d = new GameObject("Demenageur " + fonction).AddComponent<Demenageur>();
		d.parent = cible ? cible : d.gameObject;
		d.fonction = fonction;
		d.debut = debut;
		d.fin = fin;
		d.args = args;
		d.courbe = Courbes.Get(easing);
		d.dernierePosition = d.parent.transform.position;
		if (fonction == "TranslationVers") d.direction = ((Vector3)args[0] - cible.transform.position).normalized;
		if (fonction == "RegarderVers") d.direction = cible.transform.forward;
		return d;
	}

	/// <summary>Adds delta to the value over duree seconds; other changes made meanwhile are kept.</summary>
	public static Demenageur SmoothAdd(float delta, float duree, string easing, GetValeur get, SetValeur set)
	{
		Demenageur d = Nouveau(null, "SmoothAdd", Time.time, Time.time + duree, null, easing);
		d.delta = delta;
		d.get = get;
		d.set = set;
		return d;
	}

	void Update()
	{
		if (!parent)
		{
			Destroy(gameObject);
			return;
		}
		float t = fin > debut ? Mathf.Clamp01((Time.time - debut) / (fin - debut)) : 1;
		float e = courbe.Evaluate(t);
		Appliquer(parent.transform, e, e - precedent, t >= 1);
		precedent = e;
		if (t >= 1) Destroy(gameObject);
	}

	void Appliquer(Transform cible, float e, float de, bool fini)
	{
		switch (fonction)
		{
			case "SmoothAdd":
				set(get() + delta * de);
				break;
			case "TranslationAbsolue":
				cible.position += (Vector3)args[0] * de;
				break;
			case "TranslationLocale":
				cible.position += cible.rotation * (Vector3)args[0] * de;
				break;
			case "TranslationVers":
				cible.position += direction * Convert.ToSingle(args[1]) * de;
				break;
			case "RotationLocale":
				cible.rotation = cible.rotation * Quaternion.Euler((Vector3)args[0] * de);
				break;
			case "RotationAutour":
				Vector3 centre = (Vector3)args[0];
				Quaternion tour = Quaternion.Euler(0, Convert.ToSingle(args[1]) * de, 0);
				cible.position = centre + tour * (cible.position - centre);
				cible.rotation = tour * cible.rotation;
				break;
			case "RegarderVers":
				cible.rotation = Quaternion.LookRotation(Vector3.Lerp(direction, ((Vector3)args[0] - cible.position).normalized, e));
				break;
			case "RegarderPoint":
				cible.rotation = Quaternion.LookRotation((Vector3)args[0] - cible.position);
				break;
			case "RegarderDevant":
				if (cible.position != dernierePosition) cible.rotation = Quaternion.LookRotation(cible.position - dernierePosition);
				dernierePosition = cible.position;
				break;
			case "Brasser":
				cible.position -= decalage;
				if (fini) decalage = Vector3.zero;
				else if (Time.time >= prochainBrassage)
				{
					decalage = UnityEngine.Random.insideUnitSphere * (args.length > 0 ? Convert.ToSingle(args[0]) : 0.5f);
					prochainBrassage = Time.time + 1 / (args.length > 1 ? Convert.ToSingle(args[1]) : 20f);
				}
				cible.position += decalage;
				break;
			case "Bezier":
				Bezier.Init((Vector3[])args[0]);
				cible.position = Bezier.Eval(e);
				break;
		}
	}
}
