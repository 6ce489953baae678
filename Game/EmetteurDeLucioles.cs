using System.Collections;
using CompilerGenerated;
using UnityEngine;

/// <summary>
/// Emits fireflies (Luciole) around itself at night: the dimmer follows the night fade of the day
/// clock (Pulseur.LongFade), and while it is up (or always with alwaysEmit) one light is emitted
/// every intervalle seconds until nombre are alive. The lights fade out with the dimmer.
/// </summary>
public class EmetteurDeLucioles : MonoBehaviour
{
	/// <summary>Night level, 0 by day to 1 at night.</summary>
	public class Gradateur
	{
		public float position;
	}

	public bool alwaysEmit;
	public int nombre = 10;
	public float intervalle = 1;
	public float rayon = 5;
	/// <summary>Seconds the dimmer takes to rise at dusk and to fall at dawn.</summary>
	public float dureeFondu = 20;
	/// <summary>The object cloned for each light; without it a bare object carries the Luciole.</summary>
	public GameObject modele;
	public Gradateur gradateur = new Gradateur();
	/// <summary>The living lights; a light removes itself when it dissipates.</summary>
	public UnityScript.Lang.Array lucioles = new UnityScript.Lang.Array();
	Pulseur pulseur;
	float prochaine;

	public virtual void Update()
	{
		// Made at the first frame, once the day clock has started.
		if (pulseur == null) pulseur = new Pulseur(dureeFondu, 1);
		gradateur.position = pulseur.LongFade;
		if ((alwaysEmit || gradateur.position >= 0.1f) && lucioles.length < nombre && Time.time >= prochaine)
		{
			prochaine = Time.time + intervalle;
			Emettre();
		}
	}

	public virtual Luciole Emettre()
	{
		GameObject objet = modele ? (GameObject)Instantiate(modele) : new GameObject("Luciole");
		Vector2 cercle = Random.insideUnitCircle;
		objet.transform.position = transform.position + new Vector3(cercle.x, 0, cercle.y) * rayon;
		Luciole luciole = objet.GetComponent<Luciole>();
		if (!luciole) luciole = objet.AddComponent<Luciole>();
		luciole.emetteur = this;
		luciole.centre = transform.position;
		luciole.forward = new Vector3(cercle.x, 0, cercle.y).normalized;
		lucioles.Add(luciole);
		return luciole;
	}

	/// <summary>Calls fonction delais seconds from now.</summary>
	public virtual void Relais(vf fonction, float delais)
	{
		StartCoroutine(PlusTard(fonction, delais));
	}

	IEnumerator PlusTard(vf fonction, float delais)
	{
		yield return new WaitForSeconds(delais);
		fonction();
	}
}
