/*
 * Keeps a static table of named rooms, handing out ids from 1 upward.
 */
using System;
using UnityEngine;

[Serializable]
public class Salle
{
	[NonSerialized] public static Salle[] liste = new Salle[65535];
	[NonSerialized] public static short compte  = 1;

	public string fonction;
	public bool valide;

	/// <summary>
	/// Returns the id before incrementing, so slot 0 stays empty and Check(0) is false.
	/// </summary>
	public static short Nouvelle(string s)
	{
		liste[compte] = new Salle(s);
		return compte++;
	}

	public Salle(string s)
	{
		fonction = s;
		valide   = true;
	}

	public static bool Check(short index) => liste[index] != null && liste[index].valide;

	public static void Explorer(int[] porte)
	{
		var nouvPorte = new IntClasse();
		var nouvLim   = new IntClasse();
		foreach (var t in porte)
		{
			nouvPorte.Ajout(t);
			nouvLim.Add(t + Voxel.forward);
		}
	}
}
