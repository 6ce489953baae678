/*
 * Checks game-library pieces one fact at a time: cube topology, mesh and voxel builders, soft
 * values, house scripts, triggers, a timed buffer, a Socket.IO client, RSA encryption and
 * network-interface lookup. Facts that depend on frames call FrameRunner.Reset first, then drive
 * the library's per-frame code with FrameRunner.Step or Run. Frame counts in these facts are
 * counted from that reset. Borrowed process state is given back: Console.Out in a finally block,
 * and the socket server through using.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using Geometrie;
using Solmerex.Trigger;
using UnityEngine;
using Xunit;
using Num = System.Numerics.BigInteger;

// Issue 3, jobs 1-10: mesh builders, soft values, house scripts, triggers, network client, crypto.
public class Library2Tests
{
	// Job 1: 6 faces, 8 corners, 24 directed edges; twins run opposite and share their faces.
	[Fact]
	public void Cube_FacesCornersEdges()
	{
		Assert.Equal((6, 8, 24), (Cube.f.Length, Cube.s.Length, Cube.a.Length));
		foreach (Face f in Cube.f)
			for (int i = 0; i < 4; i++)
			{
				// Edge i of a face ends at the face's next corner, so corners and edges go round
				// in the same order; (i + 1) % 4 wraps corner 3's edge back to corner 0.
				Assert.Same(f.s[(i + 1) % 4], f.a[i].s[1]);
				Assert.Equal(0f, Vector3.Dot(f.a[i].vecteur, f.normale));
				// Every corner of every face lies half a unit out along that face's normal, which
				// fits a unit cube centred on the origin.
				Assert.Equal(0.5f, Vector3.Dot(f.s[i].position, f.normale));
			}
		for (int i = 0; i < 12; i++)
		{
			// Edges are stored in two halves: edge i + 12 is the twin of edge i and has the
			// opposite vector.
			Assert.Equal(-Cube.a[i].vecteur, Cube.a[i + 12].vecteur);
			// The start corner of an edge lies on the plane of its second face, f[1], as well as
			// its first.
			Assert.Equal(0.5f, Vector3.Dot(Cube.a[i].s[0].position, Cube.a[i].f[1].normale));
		}
		foreach (Sommet s in Cube.s)
			for (int j = 0; j < 3; j++) Assert.Equal((s, 0.5f), (s.a[j].s[0], Vector3.Dot(s.position, s.f[j].normale)));
	}

	/// <summary>
	/// G packs cell coordinates with the Voxel seen from a Mecanique subclass; the last assert of
	/// the next fact unpacks it through Scalaire.
	/// </summary>
	class Meca : Mecanique { public static int G(int x, int y, int z) { return Voxel.GetScalaire(x, y, z); } }

	// Job 2: the benchmark times every case on the real clock and its Voxel packs like Scalaire.
	[Fact]
	public void Mecanique_TimesEachCase()
	{
		var output = new StringWriter();
		TextWriter stdout = Console.Out;
		Console.SetOut(output);
		// The finally block puts stdout back even if TestScalaire throws, so later output is not
		// lost into the writer.
		try { Mecanique.TestScalaire(); } finally { Console.SetOut(stdout); }
		// RemoveEmptyEntries drops the empty piece after the final newline, so the count is the
		// number of printed lines.
		string[] lines = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
		Assert.Equal(21, lines.Length);
		// The first line is the empty-loop time, measured on the real clock, so only its sign is
		// stable enough to check.
		Assert.True(float.Parse(lines[0].Substring("Vide : ".Length)) > 0);
		Assert.StartsWith("SplitScalaire x=y+z : ", lines[18]);
		// Unlike the timed lines, this last line is a computed value and is compared exactly.
		Assert.Equal("3627.Inv32() = 1184165", lines[20]);
		// A y of 1000 survives the round trip, so the middle field holds at least 10 bits.
		Assert.Equal(new Vector3(3, 1000, 17), (Vector3)new Scalaire(Meca.G(3, 1000, 17)));
	}

	// Job 3: deduplicated corners, quads and double sides into a Mesh; the compact builder; voxel packing.
	[Fact]
	public void MeshBuilders_AndVoxelMeshInfo()
	{
		var m = new MeshInfoSimple();
		int[] c = new int[4];
		// The low bit of i gives x and the high bit gives y, so indices 0 to 3 are (0,0), (1,0),
		// (0,1), (1,1), all facing -forward.
		for (int i = 0; i < 4; i++) c[i] = m.Sommet(new Vector3(i & 1, i >> 1, 0), -Vector3.forward, new Vector2(i & 1, i >> 1), Vector2.zero);
		// The same position, normal and uv as corner 2 gives back index 2 instead of adding a
		// vertex.
		Assert.Equal(2, m.Sommet(new Vector3(0, 1, 0), -Vector3.forward, new Vector2(0, 1), Vector2.zero));
		// Only the normal differs, yet a new index 4 is made, so deduplication also compares
		// normals.
		Assert.Equal(4, m.Sommet(new Vector3(0, 1, 0), Vector3.forward, new Vector2(0, 1), Vector2.zero));
		// Quad(0, 2, 3, 1) becomes the triangles 0,2,3 and 0,3,1, the first six indices checked
		// below.
		m.Quad(c[0], c[2], c[3], c[1]);
		// DoubleTriangle adds 0,1,3 and then 1,0,3, the same face wound the other way so it shows
		// from behind. The 3 matches the index of that fourth triangle.
		Assert.Equal(3, m.DoubleTriangle(c[0], c[1], c[3]));
		Assert.Same(m, m.GetModifiable());
		Mesh mesh = m.Rendre(new Mesh());
		// Five vertices: the four corners plus the one with the other normal, which is written
		// even though no triangle uses it.
		Assert.Equal(5, mesh.vertexCount);
		Assert.Equal(new[] { 0, 2, 3, 0, 3, 1, 0, 1, 3, 1, 0, 3 }, mesh.triangles);
		// The rendered mesh read back and copied into another builder keeps its 5 vertices and 4
		// triangles.
		MeshModifiable copy = new MeshInfoSimple().Lire(mesh).Transcrire(new MeshInfoSimple());
		Assert.Equal((5, 4), (copy.GetVertexCount(), copy.GetTriangleCount()));

		var compact = new MeshInfoCompact();
		int a = compact.Sommet(Vector3.zero, Vector3.up, Vector2.zero, Vector2.zero);
		int b = compact.Sommet(Vector3.right, Vector3.up, new Vector2(1, 0), Vector2.zero);
		int d = compact.Sommet(Vector3.forward, Vector3.up, new Vector2(0, 1), Vector2.zero);
		// The compact builder deduplicates too: the first corner again gives 0.
		Assert.Equal(0, compact.Sommet(Vector3.zero, Vector3.up, Vector2.zero, Vector2.zero));
		Assert.True(compact.Triangle(a, d, b));
		// Asking for the same triangle twice is refused with false.
		Assert.False(compact.Triangle(a, d, b));
		mesh = compact.Rendre(new Mesh());
		Assert.Equal(new[] { Vector3.zero, Vector3.right, Vector3.forward }, mesh.vertices);
		Assert.Equal(new[] { Vector2.zero, new Vector2(1, 0), new Vector2(0, 1) }, mesh.uv);
		// Vertices keep their insertion order a, b, d, so triangle a, d, b renders as 0, 2, 1.
		Assert.Equal(new[] { 0, 2, 1 }, mesh.triangles);

		// 300 and 1023 take the coordinates past one byte. With niveauxDessus given the mode reads
		// DYNAMIC; without it (below) it reads STATIC.
		var v = new VoxelMeshInfo(300, 5, 1023, 3, 9, 1, niveauxDessus: 0x3210);
		Assert.Equal((300, 5, 1023, 3, 9, 1), (v.x, v.y, v.z, v.type, v.variante, v.config));
		Assert.Equal((0x3210, (int)VoxelMode.DYNAMIC), (v.niveaux, v.mode));
		// The first four heights are 0, 1/6, 2/6 and 3/6, matching the nibbles 0, 1, 2, 3 of
		// 0x3210 read from the low end, each divided by 6.
		Assert.Equal(new[] { 0, 1, 2, 3 }.Select(k => k * (1f / 6f)), v.GetHauteurs(new float[8]).Take(4));
		Assert.Equal((int)VoxelMode.STATIC, new VoxelMeshInfo(0, 0, 0, 0, 0, 0).mode);
		Assert.Equal(15, VoxelMeshInfo.GetSommetConfigFromFaceConfig(1));
		v.GetUv(out Vector2 uv);
		// The uv is (variante, type), here (9, 3).
		Assert.Equal(new Vector2(9, 3), uv);
	}

	// Job 4: soft values move each frame; a finished one leaves without stopping the others; chained moves, in the order asked; Show.
	[Fact]
	public void ValeurMolle_MovesEachFrame()
	{
		FrameRunner.Reset();
		var a = new ValeurMolle(0);
		var b = new ValeurMolle(0);
		var g = new ValeurMolle<string>("x");
		a.Demenage(10, 0.04f);
		// b's easing returns -1 until t reaches 1 and the target after that, so b shows -1 for its
		// whole first move and then goes on to 4.
		b.Demenage(10, 0.07f, (x, y, t) => t < 1 ? -1 : y);
		b.DemenageEnsuite(4, 0.01f);
		g.Demenage("y", 0.05f);
		FrameRunner.Step();
		// Every value in this fact fits a 0.02 s frame. a is halfway after 0.02 of 0.04; the
		// string g stays "x" until its 0.05 s is over.
		Assert.Equal((5f, -1f, "x"), (a.Get(), b.Get(), g.Get()));
		ValeurMolleUpdater.instance.show = true;
		FrameRunner.Run(2);
		// a finished at 0.04 s, so liste only holds b's -1, the one float move still running.
		Assert.Equal(new[] { -1f }, ValeurMolleUpdater.instance.liste);
		Assert.Equal((10f, -1f, "y"), (a.Get(), b.Get(), g.Get()));
		FrameRunner.Run(2);
		// b's 0.07 s ends in the fourth frame, its chained 0.01 s move lands in the fifth, and
		// then nothing is left.
		Assert.Equal((4f, false), (b.Get(), b.EstActive()));
		var seen = new List<string>();
		foreach (float x in new[] { 1f, 2f, 3f }) { a.DemenageEnsuite(x, 0.01f); g.DemenageEnsuite(x.ToString(), 0.01f); }
		for (int i = 0; i < 3; i++) { FrameRunner.Step(); seen.Add(a.Get() + g.Get()); }
		// Each 0.01 s move lands within one frame and they run in the order queued; a's float
		// prints as "1", so the pairs read "11", "22", "33".
		Assert.Equal(new[] { "11", "22", "33" }, seen);
	}

	// Issue 20: a zero-duration move made in the frame the value was made lands and ends at once (both kinds).
	[Fact]
	public void ValeurMolle_ZeroDurationMoveInItsFirstFrame()
	{
		FrameRunner.Reset();
		var a = new ValeurMolle(0);
		var g = new ValeurMolle<string>("x");
		a.Demenage(5, 0);
		g.Demenage("y", 0);
		// No frame is stepped: both kinds land and are inactive as soon as Demenage is called.
		Assert.Equal((5f, false, "y", false), (a.Get(), a.EstActive(), g.Get(), g.EstActive()));
	}

	class Maison : ScriptMaison
	{
		public List<string> log = new List<string>();
		public override void Start() { log.Add("start"); }
		public override void Update() { log.Add("update"); }
		public override void OnDestroy() { log.Add("destroy"); }
		public void Somme(int x, int y) { log.Add("somme " + (x + y)); }
		public void Dis(string s) { log.Add(s); }
	}

	// Job 5: a house script hosted by its driver gets the frame calls and messages by name.
	[Fact]
	public void ScriptMaison_DrivenAndMessaged()
	{
		FrameRunner.Reset();
		var go = new GameObject("maison");
		var s = new Maison();
		// GameObject.AddComponent(script) returns the driver that hosts s; the next line checks
		// the links both ways.
		var driver = (ScriptMaisonDriver)go.AddComponent(s);
		Assert.Equal((s, go, (MonoBehaviour)driver), (driver.script, s.gameObject, s.monoBehaviour));
		var t = (Maison)ScriptMaison.AddComponent(new GameObject("autre"), typeof(Maison));
		// One frame gives both scripts start and then update.
		FrameRunner.Step();
		// The int array is spread over Somme's two parameters, so the log gets "somme 5".
		s.SendMessage("Somme", new[] { 2, 3 });
		s.SendMessage("Dis", "oui");
		s.SendMessage("Absent", null, SendMessageOptions.DontRequireReceiver);
		// Without DontRequireReceiver a missing method throws, and nothing is logged.
		Assert.Throws<Exception>(() => s.SendMessage("Absent"));
		UnityEngine.Object.Destroy(go);
		// Destroy takes effect during this step: s still gets its update and then destroy, while t
		// only updates.
		FrameRunner.Step();
		Assert.Equal(new[] { "start", "update", "somme 5", "oui", "update", "destroy" }, s.log);
		Assert.Equal(new[] { "start", "update", "update" }, t.log);
	}

	class Receveur : MonoBehaviour
	{
		/// <summary>
		/// The log is static so that Tout writes to it as well, giving one ordered record across
		/// both components.
		/// </summary>
		public static List<string> log = new List<string>();
		public void OnTriggerPreprocess(TriggerInfo t) { log.Add("pre"); }
		public void OnTriggerStart(TriggerInfo t) { log.Add("start"); }
		public void OnFin(TriggerInfo t) { log.Add("fin " + t.data + " " + t.sender.name); }
		public void OnTriggerEnd(TriggerInfo t) { log.Add("end"); }
	}

	class Tout : MonoBehaviour
	{
		public void OnAny(TriggerInfo t) { Receveur.log.Add("any " + t.trigger); }
		public void OnTriggerPostprocess(TriggerInfo t) { Receveur.log.Add("post"); }
	}

	// Job 6: a trigger reaches each MonoBehaviour of the target, by name or else OnAny, with its pre/post hooks.
	[Fact]
	public void SendTrigger_ReachesReceivers()
	{
		FrameRunner.Reset();
		Receveur.log.Clear();
		var go = new GameObject("cible");
		go.AddComponent<Receveur>();
		go.AddComponent<Tout>();
		var sender = new GameObject("source").AddComponent<Tout>();
		go.SendTrigger(Trigger.OnFin, 7);
		sender.SendTrigger(go, Trigger.OnMort);
		// OnFin goes through Receveur first (pre, start, its own OnFin with data 7 and sender
		// "cible", end) and then Tout, which has no OnFin and gets OnAny and post. For OnMort,
		// Receveur only logs pre, and the sender's own Tout is not called.
		Assert.Equal(new[] { "pre", "start", "fin 7 cible", "end", "any OnFin", "post", "pre", "any OnMort", "post" }, Receveur.log);
	}

	// Job 7: entries show once their time has passed, in push order; Pop takes the newest, Trim keeps the newest;
	// indexes, enumeration and CopyTo go by the visible entries.
	[Fact]
	public void NetworkTimedArray_TimedOrder()
	{
		double now = 0;
		// The clock reads the local now, so the fact moves time by assigning to it. Pop returns
		// Invalid (-1) when nothing is visible.
		var arr = new NetworkTimedArray<int>(() => now) { Invalid = -1 };
		var events = new List<string>();
		arr.Popped += (t, d) => events.Add("pop " + d);
		// 1 to 5 are pushed with a 0.1 s delay, except 3, which gets 1 s.
		for (int i = 1; i <= 5; i++) arr.Push(i, i == 3 ? 1 : 0.1);
		Assert.Empty(arr);
		now = 0.5;
		// At 0.5, 1, 2, 4 and 5 are visible, newest first. The fifth slot keeps int's default 0,
		// not Invalid.
		Assert.Equal(new[] { 5, 4, 2, 1, 0 }, arr.Get(5));
		Assert.Equal(5, arr.Pop());
		now = 2;
		// At 2 s, 3 shows up in its push place between 2 and 4.
		Assert.Equal(new[] { 1, 2, 3, 4 }, arr.Get(4).Reverse());
		arr.Trim(2);
		// Trim(2) keeps the two newest, 3 and 4; index 0 is the older one.
		Assert.Equal(new[] { 3, 4 }, new[] { arr[0], arr[1] });
		arr.RemoveAt(0);
		// RemoveAt(0) drops 3, Check reads 4 without removing it, Pop takes it, and Pop on an
		// empty array gives -1 and raises no event.
		Assert.Equal((4, 4, -1), (arr.Check(), arr.Pop(), arr.Pop()));
		Assert.Equal(new[] { "pop 5", "pop 4" }, events);
		foreach (int i in new[] { 6, 7, 8, 9 }) arr.Push(i, i == 7 ? 0.1 : 0);
		now = 2.05;
		arr.RemoveAt(1);
		arr[1] = 5;
		var copy = new int[3];
		arr.CopyTo(copy, 1);
		// At 2.05, 7 is still hidden, so the view is 6, 8, 9. RemoveAt(1) drops 8, arr[1] = 5
		// replaces 9, and CopyTo from index 1 leaves copy as 0, 6, 5.
		Assert.Equal(new[] { 6, 5, 0, 6, 5 }, arr.Cast<int>().Concat(copy));
	}

	// Job 8: handshake, WebSocket open and join, heartbeat, JSON with and without ack, text, errors and disconnects.
	[Fact]
	public void WebSocketClient_TalksSocketIO()
	{
		FrameRunner.Reset();
		new GameObject("Jeu").AddComponent<Log>();
		using var server = new SocketIOServer();
		var client = new WebSocketClient();
		var got = new List<string>();
		client.Connected += m => got.Add("C " + m);
		client.Message += m => got.Add("M " + m);
		client.Error += m => got.Add("E " + m);
		client.Disconnected += m => got.Add("D " + m);
		string Next()
		{
			// Next pumps the client and waits up to 10 ms per try for a frame the server received;
			// after 500 tries it returns null, so a missing frame fails an assert instead of
			// hanging.
			for (int i = 0; i < 500; i++) { client.Update(); if (server.Received.TryTake(out string f, 10)) return f; }
			return null;
		}
		// Until pumps the client until n events are recorded, or for about 5 s.
		void Until(int n) { for (int i = 0; i < 500 && got.Count < n; i++) { client.Update(); Thread.Sleep(10); } }

		Assert.Equal(NetworkConnectionError.NoError, client.Connect(server.Host, server.Port));
		Assert.Equal(SocketIOServer.Handshake, client.handshake);
		// Connect does the handshake; the first frame the client sends is the join to the /play
		// endpoint.
		Assert.Equal("1::/play", Next());
		server.Send("2::");
		// The heartbeat the server sends is echoed back unchanged.
		Assert.Equal("2::", Next());
		client.sendJSONMessage("{\"a\":1}");
		Assert.Equal("4::/play:{\"a\":1}", Next());
		client.sendJSONMessage("{}", ack: d => got.Add("A " + d));
		// A JSON message with an ack carries id 1 and the + flag; the reply calls the ack with the
		// data.
		Assert.Equal("4:1+:/play:{}", Next());
		client.sendMessage(new ArrayList { "hi", 2 });
		// The list is sent as comma-joined text with id 2, the next after the ack's 1.
		Assert.Equal("3:2:/play:hi,2", Next());
		foreach (string f in new[] { "5::/play:{}", "8::", "7:::boom", "0::/play" }) server.Send(f);
		Until(6);
		// The server's disconnect frame for /play goes to Disconnected, but connected stays true
		// until the client disconnects itself.
		Assert.True(client.connected);
		client.Disconnect();
		Assert.Equal("0::/play", Next());
		// The local disconnect sends its own 0::/play and raises "Local Disconnect".
		Until(7);
		Assert.Equal(new[] { "C 1::", "C 1::/play", "M {\"a\":1}", "A [{}]", "E 7:::boom", "D 0::/play", "D Local Disconnect" }, got);
	}

	// Job 9: Encrypt is textbook RSA with the shipped public key (e = 0x25).
	[Fact]
	public void Crypto_EncryptsWithPublicKey()
	{
		var crypto = new Crypto();
		// Start is expected to return 0.
		Assert.Equal(0, crypto.Start());
		crypto.InitPublic();
		string c = crypto.Encrypt("licence");
		Num n = Num.Parse("00c5b3179f6db36e05b253b9c64243350bccfd931424c42d44cfda955141783dd2b4bd1312b3f12984481a442dcd46e85af9868a53c24606bf7a51321c4e067aa8e80281b8c0e30aa2826b20a7e9746bfa5d0d4074716d5e4f629e063071e2c49d95c3b5df2aa817ae5646bb46cc66e1da6725fdf60456453f7dfe9928135dfba46d1bf32b706e06cd24c4058b00c6a1182903b9cf8c5033fa8dc6153c8ab8a4aaa0b7821e4b2497aea43ffe1734f411b318ed624f4c864773799def9381c697578e2658024de5a56839149616960eb54091ab26fefd2c3259cf28c8ffd3321599e7b6164ffc7430e473fc2738784920e08874b85ebb2557af493cfdc6a3d78487", System.Globalization.NumberStyles.HexNumber);
		// The message bytes are read as an unsigned big-endian integer.
		Num m = new Num(System.Text.Encoding.UTF8.GetBytes("licence"), true, true);
		// Convert.FromHexString reads c back in the same unsigned big-endian form, which must
		// equal m to the power 0x25 mod n exactly.
		Assert.Equal(Num.ModPow(m, 0x25, n), new Num(Convert.FromHexString(c), true, true));
	}

	// Job 10: Start keeps the address of the fastest interface that reports a speed and a full address.
	[Fact]
	public void Authentication_FastestInterface()
	{
		FrameRunner.Reset();
		var auth = new GameObject("auth").AddComponent<Authentication>();
		FrameRunner.Step();
		// The filter keeps interfaces that have a speed and a physical address of at least 12 hex
		// digits, the 6 bytes that PhysicalAddress.ToString prints without separators.
		var nics = NetworkInterface.GetAllNetworkInterfaces().Where(n => n.Speed >= 0 && n.GetPhysicalAddress().ToString().Length >= 12);
		// The same choice, fastest first or "" when none qualifies, is made here, so the check
		// holds on any machine.
		Assert.Equal(nics.OrderByDescending(n => n.Speed).Select(n => n.GetPhysicalAddress().ToString()).FirstOrDefault() ?? "", auth.MacAddress);
	}
}
