/*
 * Checks the general library: hierarchical state machines, a message bank and channel, sorted and
 * indexed containers, heaps and queues, a linked list, a spatial tree and circuits, data helpers
 * and bit types. Most facts build fresh objects and compare results with traced values.
 * RelaisData's static tables are cleared before and after use, and the state-machine component
 * fact resets the frame loop first. Sub derives from Go, so several facts check dispatch by base
 * type as well as by exact type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FSM;
using Messaging;
using UnityEngine;
using Xunit;

// Issue 2, jobs 1-10: the 003/004 library (state machines, messaging, containers, helpers).
public class LibraryTests
{
	class Go : Message { }
	class Tick : Message { }
	class Sub : Go { }

	// Job 1: entry/exit order, guarded transition, Pre/PostChildren timing, backlog, state tree; a throwing reaction frees the run.
	[Fact]
	public void Fsm_EntersExitsReactsAndTransits()
	{
		var log = new List<string>();
		var root = new State("root");
		var a = new State("A", root);
		var b = new State("B", root);
		var a1 = new State("A1", a);
		bool open = false;
		// run is declared before B's entry action captures it, so that action can send a Tick into
		// the same run while the transition is under way.
		StateRun run = null;
		root.Entry(() => log.Add("+root"));
		root.Exit(() => log.Add("-root"));
		b.Exit(() => log.Add("-B"));
		a.Entry(() => log.Add("+A"));
		a1.Entry(() => log.Add("+A1"));
		a1.Exit(() => log.Add("-A1"));
		a.Exit(() => log.Add("-A"));
		b.Entry(() => { log.Add("+B"); run.HandleMessage(new Tick()); });
		// The guard reads open when each Go arrives, not when the transition is set up.
		a.TransitTo<Go>(b, m => open);
		a1.React<Go>(m => log.Add("a1"));
		// With PreChildren, root's handler runs before the active children's handlers; the default
		// timing runs it after them.
		root.React<Go>(m => log.Add("pre"), Handler.TimingType.PreChildren);
		root.React<Go>(m => log.Add("post"));
		b.React<Tick>(m => log.Add("tick"));
		root.React<Sub>(m => throw new InvalidOperationException());
		run = new StateRun(root);
		// Start enters root, then A, the first child made, then A1; B is not entered.
		run.Start();
		// The guard is closed, so the log gets pre, a1 and post, and no transition happens.
		run.HandleMessage(new Go());
		open = true;
		// Now A's transition wins over A1's reaction, so there is no a1: pre, -A1, -A, +B, post.
		// The Tick sent from +B waits for the end of this Go, which is why its tick follows post.
		run.HandleMessage(new Go());
		Assert.Throws<InvalidOperationException>(() => run.HandleMessage(new Sub()));
		// The Tick after the throw is still handled, which gives the last tick.
		run.HandleMessage(new Tick());
		Assert.Equal("+root +A +A1 pre a1 post pre -A1 -A +B post tick tick", string.Join(" ", log));
		Assert.Equal("-root\n-   B\n", run.DebugCurrentStateTree());
		log.Clear();
		run.Stop();
		// Stop exits the innermost state first.
		Assert.Equal(new[] { "-B", "-root" }, log);
	}

	// Job 2: a bank's messages replayed into a channel reach the listeners of their type and base types.
	[Fact]
	public void Messaging_ChannelGetsWhatTheBankSends()
	{
		var got = new List<string>();
		var channel = new Channel();
		// The handler is kept in a variable so the same delegate can be unregistered later.
		Channel.Handler<Go> onGo = m => got.Add("go");
		channel.Register<Sub>(m => got.Add("sub"));
		channel.Register(onGo);
		var bank = new MessageBank();
		new Sub().SendTo(bank);
		new Go().SendTo(bank);
		bank.Poll(new Action<Message>(channel.HandleMessage));
		// Poll replays the bank in send order: the Sub reaches both its own handler and the Go
		// handler for its base type, and the Go reaches only the Go handler.
		Assert.Equal(new[] { "sub", "go", "go" }, got);
		channel.Unregister(onGo);
		new Sub().SendTo(channel);
		// Once onGo is unregistered, a Sub sent straight to the channel reaches only the Sub
		// handler.
		Assert.Equal(new[] { "sub", "go", "go", "sub" }, got);
	}

	class Machine : StateChart.StateMachineComponent
	{
		public List<string> log = new List<string>();
		protected override State CreateFSM()
		{
			var root = new State("root");
			var idle = new State("Idle", root);
			var on = new State("On", root);
			// Idle moves to On on the first DeltaTime message carrying this frame's
			// Time.deltaTime.
			idle.TransitTo<DeltaTime>(on, m => m.DeltaTime == Time.deltaTime);
			on.Entry(() => log.Add("on"));
			on.React<DrawGUI>(m => log.Add("gui"));
			return root;
		}
	}

	// Job 3: the component builds its graph at Start and feeds it frame messages.
	[Fact]
	public void StateMachineComponent_RunsGraphFromFrames()
	{
		FrameRunner.Reset();
		var m = new GameObject("m").AddComponent<Machine>();
		m.HandleMessage(new DeltaTime(1)); // before Start: dropped
		FrameRunner.Step();
		// One step runs Start and then the frame messages: DeltaTime moves Idle to On, which logs
		// "on", and the later DrawGUI gives "gui".
		Assert.Equal(new[] { "on", "gui" }, m.log);
	}

	// Job 4: Classeur as growable array and sorted set; MultiSet counts.
	[Fact]
	public void Classeur_SortedSetAndMultiSet()
	{
		var c = new Classeur<int>();
		foreach (int x in new[] { 5, 2, 9, 7, 1, 8, 3, 6, 4, 0, 11, 10 }) c.Ajout(x);
		// A duplicate is refused with -1 and the count stays 12.
		Assert.Equal(-1, c.Ajout(5));
		Assert.Equal(12, c.Count);
		Assert.Equal(0, c.Retrait(5));
		// With 5 gone, 4 and 6 are equally close and 6 is taken.
		Assert.Equal(6, c.EnleverPlusProche(5));
		c.Enlever(2);
		c.Insert(0, 42);
		Assert.Equal(11, c.Pop());
		Assert.True(c.Remove(3));
		// The trace: 0 to 11 less 5 and 6; Enlever(2) drops the two smallest, 0 and 1; Insert puts
		// 42 in front as in a plain array; Pop takes the last, 11; Remove takes the value 3.
		Assert.Equal("42, 2, 4, 7, 8, 9, 10", c.AuRapport());
		// The implicit conversion gives the 7 stored items as an array.
		int[] arr = c;
		Assert.Equal(7, arr.Length);
		var ms = new MultiSet<string>();
		ms.Add("a"); ms.Add("a"); ms.Add("b");
		Assert.Equal(1, ms.Remove("a"));
		Assert.Equal(0, ms.Remove("b"));
		// Remove returns how many copies are left: 1, then 0, and -1 once the item is absent.
		Assert.Equal(-1, ms.Remove("b"));
		Assert.Equal(new[] { "a" }, ms.ToArray());
	}

	// Job 5: IntClasse keeps a sorted set through its own binary search.
	[Fact]
	public void IntClasse_SortedSet()
	{
		var c = new IntClasse();
		// 17 and 40 share no factor, so (i * 17) % 40 hits each of 0 to 39 once; doubled, this
		// adds every even number up to 78 out of order.
		for (int i = 0; i < 40; i++) c.Ajout((i * 17) % 40 * 2);
		Assert.Equal(Enumerable.Range(0, 40).Select(i => i * 2), c);
		Assert.Equal(30, c.Find(60));
		Assert.False(c.Contains(61));
		// A miss gives the complement of the insertion point, as List.BinarySearch does: 61 would
		// go at index 31.
		Assert.Equal(~31, c.BinarySearch(61));
		Assert.Equal(30, c.Retrait(60));
		// 60 is gone, so 61's nearest value is 62, one away.
		Assert.Equal(62, c.EnleverPlusProche(61));
		Assert.Equal(0, c.EnleverPlusProche(99));
		// 40 less 60 and 62 leaves 38, so the call with 99 removed nothing.
		Assert.Equal(38, c.Count);
	}

	// Job 6: Donnees helpers; RelaisData moves the Msg_ keys of the shared table into the queued message.
	[Fact]
	public void Donnees_HelpersAndRelaisData()
	{
		Assert.True(Donnees.Equals(new List<int> { 1, 2 }, new[] { 1, 2 }));
		Assert.False(Donnees.Equals(new[] { 1, 2 }, new[] { 1 }));
		int x = 3;
		// Augment raises x from 3 to 5 and returns true; Diminish with 9 is not lower, so it
		// returns false and x stays 5.
		Assert.True(Donnees.Augment(ref x, 5));
		Assert.False(Donnees.Diminish(ref x, 9));
		Assert.Equal(5, x);
		Assert.Equal("b", Donnees.Or<string>(null, "b"));
		// é is escaped as the single byte %E9, not as a two-byte UTF-8 sequence.
		Assert.Equal("a%20%E9", Donnees.StringToText("a é"));
		Assert.Equal("a é", Donnees.TextToString("a%20%E9"));
		// €, outside the one-byte range used for é, still round-trips.
		Assert.Equal("5 €", Donnees.TextToString(Donnees.StringToText("5 €")));
		short p, q, r, s;
		Donnees.LongTo4Short(Donnees.LongFrom4Short(-1, 2, -3, 4), out p, out q, out r, out s);
		// Four shorts, negatives included, are packed into a long and come back with their signs.
		Assert.Equal(new short[] { -1, 2, -3, 4 }, new[] { p, q, r, s });
		Assert.Equal("1; 2", Donnees.PrintAll(new[] { 1, 2 }, "; "));

		RelaisData.messages.Clear();
		// RelaisData's tables are static and shared, so they are emptied here and again at the
		// end.
		RelaisData.data.Clear();
		RelaisData.data["Msg_Nom"] = "boum";
		RelaisData.data["autre"] = 1;
		// AddMessage moves only the keys starting with Msg_ into the new message for 7; the other
		// keys stay in data.
		RelaisData.AddMessage(7, "MessageGenerique");
		var msg = RelaisData.messages.Single();
		Assert.Equal(7, msg.destinataire);
		Assert.Equal("boum", msg.data["Msg_Nom"]);
		Assert.False(RelaisData.data.ContainsKey("Msg_Nom"));
		Assert.True(RelaisData.data.ContainsKey("autre"));
		RelaisData.data.Clear();
		RelaisData.messages.Clear();
	}

	enum Couleur { }

	// Job 7: Index ids stay dense (removing the last one too), a value set over another drops it;
	// InfoTable; StorageVar defaults; call-site vars.
	[Fact]
	public void Index_InfoTable_Storage_Vars()
	{
		var idx = new Index<string>();
		Assert.Equal(0, idx["a"]);
		Assert.Equal(1, idx["b"]);
		Assert.Equal(-1, idx.Add("a"));
		Assert.Equal(2, idx.Add("c"));
		Assert.Equal(0, idx.Remove("a"));
		// Removing "a" frees id 0, and the last item, "c", moves into that slot so the ids stay
		// dense.
		Assert.Equal("c", idx[0]);
		Assert.Equal(0, idx["c"]);
		Assert.Equal(1, idx.Remove("b"));
		Assert.False(idx.Contains("b"));
		Assert.Equal(-1, idx.Remove("b"));
		// RemoveAt returns the item, here the last one, and leaves the index empty.
		Assert.Equal("c", idx.RemoveAt(0));
		Assert.Equal(0, idx.Count);
		Assert.False(idx.Contains("c"));
		idx.Add("x"); idx[0] = "y";
		// Setting slot 0 to "y" also drops "x" from the lookup.
		Assert.False(idx.Contains("x"));

		var t = new InfoTable();
		t["x"] = 4;
		Assert.Equal(4, t["x"]);
		// A missing key gives a non-null value.
		Assert.NotNull(t["y"]);

		var dico = new StorageDico<string, int>();
		var v = new StorageVar<string, int>(typeof(Couleur), dico, 7);
		v.Set("k", 7);
		// Setting a value equal to the default 7 stores nothing; 3 is stored, and an unknown key
		// gives 7.
		Assert.Empty(dico.dico[v.id]);
		v.Set("k", 3);
		Assert.Equal(3, v.Get("k"));
		Assert.Equal(7, v.Get("z"));

		var seen = new List<string>();
		object o1 = new object(), o2 = new object();
		for (int i = 0; i < 2; i++) {
			seen.Add(new StaticVar<string>("s" + i).Get());
			seen.Add(new StaticVar<string>("t" + i).data);
			seen.Add(new MemberVar<string>(i == 0 ? o1 : o2, "m" + i).Get());
		}
		// Each StaticVar is tied to its call site: on the second pass it returns the value stored
		// on the first pass, so "s1" and "t1" are not used. MemberVar is also tied to its object,
		// and the new object o2 gets "m1".
		Assert.Equal(new[] { "s0", "t0", "m0", "s0", "t0", "m1" }, seen);
		var w = new Var<int>(2);
		w.data += 1;
		// ToString gives the type's runtime name, with its generic arity, in parentheses, then the
		// value.
		Assert.Equal("(Var`1)3", w.ToString());
	}

	// Job 8: Tas handles survive removal mid-walk; IntHeap max; PriorityQueue order; ListeChainee stack.
	[Fact]
	public void Tas_Heaps_Queue_List()
	{
		var tas = new Tas<int>();
		for (int i = 1; i <= 4; i++) tas.Add(i);
		var walked = new List<int>();
		foreach (Item<int> it in tas) {
			walked.Add(it.Valeur);
			if (it.Valeur % 2 == 1) tas.Remove(it);
		}
		// Removing during foreach does not break the walk: all four are visited, and 1 and 3 are
		// taken out.
		Assert.Equal(new[] { 1, 2, 3, 4 }, walked);
		Assert.Equal(new[] { 2, 4 }, tas.Cast<Item<int>>().Select(it => it.Valeur));

		var heap = new IntHeap<string>();
		heap.Push(5, "a"); heap.Push(9, "b"); heap.Push(1, "c");
		// Pushing "b" again with 0 replaces its key 9, so the top key is 5.
		heap.Push(0, "b");
		Assert.Equal(5, heap.PeekMaxKey());
		Assert.Equal("a", heap.Pop());
		Assert.Equal(0, heap.KeyOf("b"));
		Assert.True(heap.RemoveKey(1));
		// The Pop of "a" and RemoveKey(1) on "c" leave only "b".
		Assert.Equal(1, heap.Count);

		var pq = new PriorityQueue<int, string>();
		pq.Push(3, "c"); pq.Push(1, "a"); pq.Push(1, "b");
		Assert.Equal(3, pq.Count);
		Assert.Equal(1, pq.priority);
		Assert.Equal("b", pq.Pop());
		// The lowest priority comes out first, and with equal priorities the one pushed last comes
		// out first: b before a.
		Assert.Equal("a", pq.Pop());
		Assert.Equal("c", pq.Pop());
		Assert.True(pq.Empty);
		// Popping an empty queue gives null.
		Assert.Null(pq.Pop());

		var l = new ListeChainee<int>();
		l.Push(1); l.Push(2);
		var l3 = l.Augmented(3);
		Assert.Equal(new[] { 1, 2, 3 }, l3);
		Assert.Equal(2, l.Pop());
		// Augmented returns a list with 3 added and leaves l alone: l still pops 2 and then 1.
		// Enumeration runs oldest first, while Pop takes the newest.
		Assert.Equal(new[] { 1 }, l.ToBuiltin());
		Assert.Equal(1, l.Pop());
		Assert.True(l.Empty);
	}

	// Job 9: PlaneTree finds by point, box and layer, and removes; a sub-circuit keeps names with their
	// nodes; a copy keeps its nodes when its source writes; a node set at a new index counts.
	[Fact]
	public void PlaneTree_And_Circuit()
	{
		var tree = new PlaneTree();
		var p = Enumerable.Range(0, 8).Select(i => "p" + i).ToArray();
		// Point i is (i, i % 3, 7 - i), on layer 1 for i below 4 and layer 2 otherwise; p2 is (2,
		// 2, 5), the same point as q.
		for (int i = 0; i < 8; i++) tree.AddPoint(new Vector3(i, i % 3, 7 - i), p[i], i < 4 ? 1 : 2);
		tree.AddPoint(new Vector3(2, 2, 5), "q", 2);
		Assert.Equal("p2", tree.GetObjectAtPoint(new Vector3(2, 2, 5), 1));
		Assert.Equal("q", tree.GetObjectAtPoint(new Vector3(2, 2, 5), 2));
		var pts = new Classeur<Vector3>();
		var objs = new Classeur<object>();
		// The box spans x 2 to 5, y 0 to 2 and z 2 to 5. On layer 2 it holds p4 (4,1,3), p5
		// (5,2,2) and q (2,2,5); p5 and q lie on the faces, so the faces count as inside.
		Assert.Equal(3, tree.GetPointsInsideBox(new Bounds(new Vector3(3.5f, 1, 3.5f), new Vector3(3, 2, 3)), pts, objs, 2));
		Assert.Equal(new object[] { "p4", "p5", "q" }, objs.OrderBy(o => o));
		tree.RemovePoint(new Vector3(2, 2, 5), p[2]);
		objs.Clear();
		// With p2 removed, only q is left at that point.
		Assert.Equal(1, tree.GetObjectsAtPoint(new Vector3(2, 2, 5), objs));
		Assert.Equal("q", objs[0]);
		Assert.Null(tree.GetObjectAtPoint(new Vector3(9, 9, 9)));

		var circuit = new Circuit<int>();
		circuit.Noeud("a", 1); circuit.Noeud("b", 2); circuit.Noeud("c", 3);
		// The sub-circuit maps "c" to 0 and the parent's node 1, "b", to 1, keeping its name. "d"
		// is new there, at 2, and the parent's indices are unchanged.
		var sub = circuit.SousCircuit(new object[] { "c", 1 });
		Assert.Equal(0, sub.Noeud("c", 30));
		Assert.Equal(1, sub.Noeud("b", 20));
		Assert.Equal(2, sub.Noeud("d", 40));
		Assert.Equal(2, circuit.Noeud("c", 4));
		Assert.Equal(3, circuit.Noeud("d", 5));
		var copie = new Circuit<int>(circuit);
		circuit.Noeud("e", 6);
		// The copy took four nodes before "e" was added to the source, so its next index is 4.
		Assert.Equal(4, copie.Noeud("f", 7));
		var parIndice = new Circuit<int>();
		parIndice.Noeud(0, 1);
		// A node set at index 0 counts, so "a" gets 1.
		Assert.Equal(1, parIndice.Noeud("a", 2));
	}

	// Issue 20: every object stored at one point comes back, not only the first found.
	[Fact]
	public void PlaneTree_GivesEveryObjectAtAPoint()
	{
		var tree = new PlaneTree();
		foreach (string o in new[] { "a", "b", "c" }) tree.AddPoint(new Vector3(1, 2, 3), o);
		var objs = new Classeur<object>();
		Assert.Equal(3, tree.GetObjectsAtPoint(new Vector3(1, 2, 3), objs));
		Assert.Equal(new object[] { "a", "b", "c" }, objs.OrderBy(o => o));
	}

	// Job 10: Marqueur bits; IntMask; Scalaire fields (p and g too); Operator; string and int extenders.
	[Fact]
	public void Bits_Scalaire_Operators_Extenders()
	{
		var mk = new Marqueur(64);
		mk.Marquer(37); mk.Inverser(3); mk.Modifier(63, true); mk.Enlever(3);
		// Bit 3, flipped on and then removed, is free, as is bit 5, which was never touched.
		Assert.True(mk.Present(37) && mk.Present(63) && mk.Libre(3) && mk.Libre(5));
		mk.Clear();
		Assert.True(mk.Libre(37));

		IntMask m = 0b0101;
		Assert.True(m.Intersects(0b0100) && !m.Intersects(0b1010));
		// Intersects needs any shared bit; Contains needs them all, and 0b0011 fails on bit 1.
		Assert.True(m.Contains(0b0001) && !m.Contains(0b0011));
		m.Add(0b0010); m.Subtract(0b0001);
		// 0101 plus 0010 gives 0111, and taking 0001 away leaves 0110.
		Assert.Equal(0b0110, (int)m);

		var s = new Scalaire(3, 1000, 17);
		Assert.Equal(new Vector3(3, 1000, 17), (Vector3)s);
		s.PlusEgal(new Scalaire(1, 1, 1));
		s.y = 5;
		// PlusEgal adds field by field: 3 + 1 and 17 + 1, while y is overwritten with 5.
		Assert.Equal((4, 5, 18), (s.x, s.y, s.z));
		s.p = 0x9a1;
		Assert.Equal((1, 9, 26), (s.x, s.y, s.z));
		s.g = 5 | (33 << 6) | (40 << 12);
		Assert.Equal(5 | (33 << 6) | (40 << 12), s.g);
		// g packs three 6-bit fields: the low bits give x 5, bits 6 to 11 give z 33, and bits 12
		// up give y 40.
		Assert.Equal((5, 40, 33), (s.x, s.y, s.z));

		Assert.Equal(7.5f, Operator<float>.Add(5, 2.5f));
		// Integer Divide truncates: 7 / 2 is 3.
		Assert.Equal(3, Operator<int>.Divide(7, 2));
		// One shared letter is enough: the j of "bonjour".
		Assert.True("bonjour".ContainsLetters("xyz j"));
		Assert.False("".ContainsLetters("a"));
		Assert.Equal(1184165, 3627.Inv32());
	}
}
