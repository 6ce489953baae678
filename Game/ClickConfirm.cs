/*
 * Plays a one-off click ring: the circle starts at rayonStart and epaisseurStart, and each
 * AnimateurDeVariable gets lifeSpan as its duration and is enabled. After one frame, Trigger.Apply
 * is sent and the end values are set. After lifeSpan, Trigger.Comment1 is sent and the object is
 * destroyed a frame later.
 */
using System;
using UnityEngine;
using System.Collections;
using Solmerex.Trigger;


[Serializable]
public class ClickConfirm : MonoBehaviour
{
	public CercleRenderer cercle;
	public float rayonStart;
	public float rayonEnd;
	public float epaisseurStart;
	public float epaisseurEnd;
	public float lifeSpan;

	// Start is called once before the first execution of Update after the MonoBehaviour is created
	public IEnumerator Start()
	{
		cercle.rayon = rayonStart;
		cercle.epaisseur = epaisseurStart;
		foreach (AnimateurDeVariable comp in GetComponents(typeof(AnimateurDeVariable)))
		{
			comp.animDuree = lifeSpan;
			comp.enabled = true;
		}
		
		yield return new WaitForSeconds(0);
		this.SendTrigger(Trigger.Apply);
		
		cercle.rayon = rayonEnd;
		cercle.epaisseur = epaisseurEnd;
		yield return new WaitForSeconds(lifeSpan);
		
		this.SendTrigger(Trigger.Comment1);
		yield return new WaitForSeconds(0);
		Destroy(gameObject);
	}
}
