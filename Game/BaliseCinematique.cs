using UnityEngine;

/// <summary>
/// A marker of a cutscene path (a BALISE line): its path, its rank in the path, where it is and
/// the colour the editor shows it in.
/// </summary>
public class BaliseCinematique
{
	public int cheminId;
	public int baliseId;
	public Vector3 pos;
	public Color couleur = Color.white;

	public BaliseCinematique(int cheminId, int baliseId, Vector3 pos)
	{
		this.cheminId = cheminId;
		this.baliseId = baliseId;
		this.pos = pos;
	}
}
