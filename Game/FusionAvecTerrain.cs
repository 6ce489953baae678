/*
 * Sinks its object one unit per second; once it is a unit below its start, it removes itself and
 * raises the terrain there by valeur, which is 0.1 when unset.
 */
using UnityEngine;


public class FusionAvecTerrain : MonoBehaviour {

	public Vector3 pDebut;
	public float valeur;
	void Start () {
		pDebut = this.transform.position;
		if (valeur == 0) valeur = 0.1f;
	}
	

	void Update () {
		this.transform.Translate(Vector3.down * 1f * Time.deltaTime,Space.World);
		
		if (pDebut.y - this.transform.position.y < 1) return;
	
		var position = this.transform.position;
		
		Architecte.RemoveComponent(this.gameObject);
		Architecte.AugmenterLeTerrain(position,valeur);
	}
}
