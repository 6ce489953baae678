/*
 * Spawns a particle-effect prefab by name from Prefabs/EffetsParticules and hands it to Neo.Efface
 * with a lifetime, ten seconds unless one is given.
 */
using UnityEngine;

public class Particules {
	public static GameObject Emettre(string nom, Vector3 position, Quaternion orientation){
		return Emettre(nom,position,orientation,10);
	}
	public static GameObject Emettre(string nom, Vector3 position, Quaternion orientation, float duree){
		GameObject resultat = Object.Instantiate(Resources.Load("Prefabs/EffetsParticules/"+nom), position, orientation) as GameObject;
		Neo.Efface(resultat,duree);
		return resultat;
	}
}
