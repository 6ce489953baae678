using UnityEngine;

/// <summary>
/// A rock (type 0) or crystal (type 1) lying loose: units pick it up whole ("Ramassable"), throw
/// it or load it into a catapult.
/// </summary>
public class Roche : Ressource
{
	public int type;

	public static Roche Nouvelle(int index)
	{
		return Nouvelle(index, 0);
	}

	public static Roche Nouvelle(int index, int type)
	{
		var objet = (GameObject)Instantiate(Resources.Load(type == 0 ? "Prefabs/Roches et garnottes/Roche" : "Prefabs/Roches et garnottes/Cristal"), Voxel.GetVecteur(index), Quaternion.identity);
		objet.tag = "Ramassable";
		Neo.ClasseMoi("Roches", objet);
		var roche = objet.AddComponent<Roche>();
		roche.type = type;
		return roche;
	}
}
