using UnityEngine;

/// <summary>A soul: a named object that a firefly carries back to an attracting point (Luciole.SetRetour).</summary>
public class Ame : MonoBehaviour
{
	public string nom;
}
