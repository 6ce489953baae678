using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The multiplayer link over the engine's Network, and the local player's seat in the game.
/// </summary>
public static class Reseau
{
	/// <summary>The local player; slot 0 in solo play.</summary>
	public static JoueurReseau player = new JoueurReseau();

	/// <summary>Connected, the local player takes the slot that the server gives, and "Jeu" gets
	/// the view that carries the block changes (ReseauVue).</summary>
	public static NetworkConnectionError Connect(string ip, int port)
	{
		NetworkConnectionError erreur = Network.Connect(ip, port);
		if (erreur == NetworkConnectionError.NoError)
		{
			player.index = int.Parse(Network.player.ToString());
			Neo.instance.gameObject.AddComponent<NetworkView>();
			Neo.instance.gameObject.AddComponent<ReseauVue>();
		}
		return erreur;
	}

	public static void Disconnect()
	{
		Network.Disconnect();
	}

	public class JoueurReseau
	{
		/// <summary>Slot 0..3 of the local player.</summary>
		public int index;
		/// <summary>Block changes to send to the other players, oldest first (ReseauVue sends them).</summary>
		public readonly Queue<int[]> envois = new Queue<int[]>();

		public void Bloc(int index, int paire, int type, int variante, int niveaux)
		{
			envois.Enqueue(new int[] { index, paire, type, variante, niveaux });
		}
	}
}
