// Stand-in for the game's multiplayer server (not rebuilt). It listens on a TCP port (3000, the one
// BootEngine connects to), greets each player with the lowest free slot ("slot N": 0 for the
// first, 1 for the second…) and relays every line that a player sends (the calls that the engine
// stand-in's NetworkView.RPC writes: the block changes) to the other players.
//     dotnet run --project stubs/MultiplayerServer [-- PORT [ADDRESS]]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public sealed class MultiplayerServer : IDisposable
{
	readonly TcpListener ecoute;
	readonly Dictionary<int, TcpClient> joueurs = new Dictionary<int, TcpClient>();

	/// <summary>Listens at once (a SocketException when the port is taken).</summary>
	public MultiplayerServer(IPAddress adresse, int port)
	{
		ecoute = new TcpListener(adresse, port);
		ecoute.Start();
		new Thread(Accueillir) { IsBackground = true }.Start();
	}

	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 3000;
		IPAddress adresse = args.Length > 1 ? IPAddress.Parse(args[1]) : IPAddress.Any;
		new MultiplayerServer(adresse, port);
		Console.WriteLine("server: listening on " + adresse + ":" + port);
		Thread.Sleep(Timeout.Infinite);
	}

	void Accueillir()
	{
		try
		{
			while (true)
			{
				TcpClient joueur = ecoute.AcceptTcpClient();
				int slot = 0;
				lock (joueurs)
				{
					while (joueurs.ContainsKey(slot)) slot++;
					joueurs[slot] = joueur;
					Ecrire(joueur, "slot " + slot);
				}
				Console.WriteLine("server: player in slot " + slot);
				new Thread(() => Relayer(slot, joueur)) { IsBackground = true }.Start();
			}
		}
		catch (Exception e) when (Fin(e)) { }
	}

	/// <summary>The server stopped or the player gone: the thread ends.</summary>
	static bool Fin(Exception e)
	{
		return e is IOException || e is SocketException || e is ObjectDisposedException || e is InvalidOperationException;
	}

	void Relayer(int slot, TcpClient joueur)
	{
		try
		{
			var entree = new StreamReader(joueur.GetStream());
			for (string ligne; (ligne = entree.ReadLine()) != null;)
			{
				Console.WriteLine("server: slot " + slot + ": " + ligne);
				lock (joueurs)
					foreach (KeyValuePair<int, TcpClient> autre in joueurs)
						if (autre.Key != slot) Ecrire(autre.Value, ligne);
			}
		}
		catch (Exception e) when (Fin(e)) { }
		lock (joueurs) joueurs.Remove(slot);
		joueur.Dispose();
		Console.WriteLine("server: slot " + slot + " left");
	}

	static void Ecrire(TcpClient joueur, string ligne)
	{
		try
		{
			var sortie = new StreamWriter(joueur.GetStream()) { AutoFlush = true };
			sortie.WriteLine(ligne);
		}
		catch (Exception e) when (Fin(e)) { }
	}

	public void Dispose()
	{
		ecoute.Stop();
		lock (joueurs)
			foreach (TcpClient joueur in joueurs.Values) joueur.Dispose();
	}
}
