using UnityEngine;

/// <summary>
/// Survival's end of game, in the EndStrategy category: the game is lost when the players' last
/// crystal is gone, and the end-of-game scene follows.
/// </summary>
public class LoseStrategy : EndStrategy
{
	bool cristaux;

	void Update()
	{
		if (SpawnerCristal.dico.Count != 0) cristaux = true;
		else if (cristaux)
		{
			cristaux = false;
			Application.LoadLevel("SceneFinDuJeu");
		}
	}
}
