// Stand-in for the game's socket.io 0.9 server (not rebuilt): on loopback, it answers the HTTP
// handshake and the WebSocket frames that WebSocketClient uses, and lets a test push frames.
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public sealed class SocketIOServer : IDisposable
{
	/// <summary>The address the client is pointed at: this machine.</summary>
	public readonly string Host = "127.0.0.1";
	/// <summary>A free port, found at start.</summary>
	public readonly int Port;
	/// <summary>Every frame the client sent, in order.</summary>
	public readonly BlockingCollection<string> Received = new BlockingCollection<string>();
	public const string Handshake = "sid1:60:60:websocket";
	readonly HttpListener http = new HttpListener();
	WebSocket socket;

	public SocketIOServer()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		http.Prefixes.Add("http://" + Host + ":" + Port + "/");
		http.Start();
		Task.Run(Serve);
	}

	async Task Serve()
	{
		while (http.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = await http.GetContextAsync(); } catch { return; }
			if (ctx.Request.IsWebSocketRequest) _ = Task.Run(async () => Talk((await ctx.AcceptWebSocketAsync(null)).WebSocket));
			else if (ctx.Request.Url.AbsolutePath == "/socket.io/1/")
			{
				ctx.Response.OutputStream.Write(Encoding.ASCII.GetBytes(Handshake));
				ctx.Response.Close();
			}
			else { ctx.Response.StatusCode = 404; ctx.Response.Close(); }
		}
	}

	// Connect "1::", join an endpoint "1::/ep" (answered), message "3" and JSON "4" (echoed to the
	// sender; "4:id+" is answered with the ack "6:::id+[data]"), heartbeat "2::" and "0" are only kept.
	void Talk(WebSocket ws)
	{
		socket = ws;
		Send("1::");
		var buffer = new byte[65536];
		while (ws.State == WebSocketState.Open)
		{
			WebSocketReceiveResult r;
			try { r = ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).Result; } catch { return; }
			if (r.MessageType == WebSocketMessageType.Close)
			{
				ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait();
				return;
			}
			string frame = Encoding.UTF8.GetString(buffer, 0, r.Count);
			string[] p = frame.Split(':', 4);
			Received.Add(frame);
			if (p[0] == "1" && p[2] != "") Send(frame);
			else if (p[0] == "4" && p[1].EndsWith("+")) Send("6:::" + p[1] + "[" + p[3] + "]");
			else if (p[0] == "3" || p[0] == "4") Send(p[0] + "::" + p[2] + ":" + p[3]);
		}
	}

	public void Send(string frame)
	{
		lock (this) socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(frame)), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
	}

	public void Dispose() { http.Close(); }
}
