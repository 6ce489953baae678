// Stand-in for Unity's legacy Network and WWW (engine not rebuilt): Connect opens a real TCP
// connection and reports the error Unity would; WWW makes a real HTTP GET.
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum NetworkConnectionError { NoError = 0, CreateSocketOrThreadFailure = -2, ConnectionFailed = 15 }

	public static class Network
	{
		static TcpClient client;

		public static NetworkConnectionError Connect(string ip, int port)
		{
			Disconnect();
			try
			{
				client = new TcpClient();
				if (!client.ConnectAsync(ip, port).Wait(5000)) return NetworkConnectionError.ConnectionFailed;
				return NetworkConnectionError.NoError;
			}
			catch (System.AggregateException) { return NetworkConnectionError.ConnectionFailed; }
			catch (SocketException) { return NetworkConnectionError.CreateSocketOrThreadFailure; }
		}

		public static bool connected { get { return client != null && client.Connected; } }

		public static void Disconnect()
		{
			client?.Dispose();
			client = null;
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
