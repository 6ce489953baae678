using UnityEngine;

/// <summary>A soul: a named object that a firefly carries back to an attracting point (Luciole.SetRetour).</summary>
public class Ame : MonoBehaviour
{
	public string nom;

	/// <summary>The soul of a unit that died at position: a firefly rises from there and carries it to
	/// the nearest attracting point (a crystal), which takes it in ("AddAme").</summary>
	public static Ame Nouvelle(string nom, Vector3 position)
	{
		Luciole luciole = new GameObject("Luciole").AddComponent<Luciole>();
		luciole.transform.position = luciole.centre = position;
		luciole.forward = Vector3.up;
		Ame ame = new GameObject("Ame").AddComponent<Ame>();
		ame.nom = nom;
		luciole.SetRetour(ame);
		return ame;
	}
}
