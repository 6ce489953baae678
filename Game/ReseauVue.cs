using UnityEngine;

/// <summary>
/// The block changes between the players, on "Jeu" in a networked game (beside its NetworkView):
/// each frame the local player's queued changes go to the others, and theirs are built here as
/// remote changes, which are not sent again.
/// </summary>
public class ReseauVue : MonoBehaviour
{
	void Update()
	{
		while (Reseau.player.envois.Count > 0)
		{
			int[] b = Reseau.player.envois.Dequeue();
			networkView.RPC("Bloc", RPCMode.Others, b[0], b[1], b[2], b[3], b[4]);
		}
	}

	[RPC]
	void Bloc(int index, int paire, int type, int variante, int niveaux)
	{
		CubeFantome.Bloc(index, paire, type, variante, niveaux, true);
	}
}
