// Stand-in for Unity's legacy networking and WWW (engine not rebuilt). Network.Connect opens a real
// TCP connection to the game's server (stubs/MultiplayerServer), reports the error Unity would and
// takes the slot that the server gives (Network.player); a NetworkView's RPC goes out as one line,
// "RPC <object> <method> <arguments…>", which the server relays to the other players; the calls that
// arrive are made during the frame (FrameRunner), on the [RPC] methods of the scripts beside the
// NetworkView of the object of that name, as Unity does. WWW makes a real HTTP GET.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum NetworkConnectionError { NoError = 0, CreateSocketOrThreadFailure = -2, ConnectionFailed = 15 }

	public enum RPCMode { Others = 1 }

	/// <summary>Marks a method that the other players may call through a NetworkView.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute { }

	public struct NetworkPlayer
	{
		internal int index;

		public override string ToString() { return index.ToString(); }
	}

	public class NetworkView : Behaviour
	{
		public void RPC(string name, RPCMode mode, params object[] args)
		{
			Network.Send(string.Join(" ", new[] { "RPC", gameObject.name, name }.Concat(args.Select(a => Convert.ToString(a, CultureInfo.InvariantCulture)))));
		}
	}

	public static class Network
	{
		static TcpClient client;
		static StreamWriter sortie;
		static readonly ConcurrentQueue<string> recus = new ConcurrentQueue<string>();

		/// <summary>This player: its index is the slot that the server gave.</summary>
		public static NetworkPlayer player { get; private set; }

		public static NetworkConnectionError Connect(string ip, int port)
		{
			Disconnect();
			try
			{
				client = new TcpClient();
				if (!client.ConnectAsync(ip, port).Wait(5000)) return Failed();
				NetworkStream flux = client.GetStream();
				flux.ReadTimeout = 5000;
				var entree = new StreamReader(flux);
				string[] accueil = (entree.ReadLine() ?? "").Split(' ');
				if (accueil[0] != "slot") return Failed();
				player = new NetworkPlayer { index = int.Parse(accueil[1]) };
				flux.ReadTimeout = Timeout.Infinite;
				sortie = new StreamWriter(flux) { AutoFlush = true };
				TcpClient connexion = client;
				new Thread(() => Recevoir(connexion, entree)) { IsBackground = true }.Start();
				return NetworkConnectionError.NoError;
			}
			catch (ArgumentException) { return Failed(); } // an address that is none
			catch (AggregateException) { return Failed(); }
			catch (IOException) { return Failed(); }
			catch (SocketException) { Disconnect(); return NetworkConnectionError.CreateSocketOrThreadFailure; }
		}

		static NetworkConnectionError Failed()
		{
			Disconnect();
			return NetworkConnectionError.ConnectionFailed;
		}

		static void Recevoir(TcpClient connexion, StreamReader entree)
		{
			try
			{
				for (string ligne; (ligne = entree.ReadLine()) != null && connexion == client;) recus.Enqueue(ligne);
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
		}

		public static bool connected { get { return client != null && client.Connected; } }

		public static void Disconnect()
		{
			client?.Dispose();
			client = null;
			sortie = null;
			recus.Clear();
		}

		internal static void Send(string ligne)
		{
			if (sortie == null) Debug.LogError("Can't send RPC function since no connection was started");
			else sortie.WriteLine(ligne);
		}

		/// <summary>Makes the calls that arrived since the last frame.</summary>
		internal static void Deliver()
		{
			while (recus.TryDequeue(out string ligne))
			{
				string[] mots = ligne.Split(' ');
				GameObject objet = mots[0] == "RPC" ? GameObject.Find(mots[1]) : null;
				if (objet == null || objet.GetComponent<NetworkView>() == null) { Debug.LogError("RPC call failed: no NetworkView for " + ligne); continue; }
				foreach (MonoBehaviour script in objet.GetComponents<MonoBehaviour>())
					foreach (MethodInfo m in script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					{
						if (m.Name != mots[2] || m.GetCustomAttribute<RPC>() == null) continue;
						object[] args = m.GetParameters().Select((p, i) => Convert.ChangeType(mots[3 + i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
						try { m.Invoke(script, args); }
						catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
					}
			}
		}
	}

	public class WWW
	{
		static readonly HttpClient http = new HttpClient();
		readonly Task<string> request;

		public WWW(string url) { request = http.GetStringAsync(url); }

		public bool isDone { get { return request.IsCompleted; } }
		public string text { get { return request.Status == TaskStatus.RanToCompletion ? request.Result : ""; } }
		public string error { get { return request.IsFaulted ? request.Exception.InnerException.Message : null; } }
	}
}
