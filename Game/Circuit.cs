using System;
using System.Collections.Generic;

/// <summary>
/// Node table addressed by index or by name. A copy shares its source's tables until its first
/// write, which clones them.
/// </summary>
public class Circuit<T>
{
	Classeur<T> noeuds;
	Dictionary<string, int> s2i;

	Circuit<T> original;

	public Circuit()
	{
		noeuds = new Classeur<T>();
		s2i = new Dictionary<string, int>();
		original = this;
	}

	/// <summary>
	/// Neither this copy nor autre owns the shared tables any more, so each clones before its
	/// first write.
	/// </summary>
	public Circuit(Circuit<T> autre)
	{
		noeuds = autre.noeuds;
		s2i = autre.s2i;
		original = autre.original = null;
	}

	private void Clone()
	{
		noeuds = noeuds.Clone();
		s2i = new Dictionary<string, int>(s2i);
		original = this;
	}

	/// <summary>
	/// Overwrites the node for name s, or appends it and records its index when s is new.
	/// </summary>
	public int Noeud(string s, T o)
	{
		if (this != original) Clone();
		int i;
		try
		{
			i = s2i[s];
			noeuds[i] = o;
		}
		catch (Exception e)
		{
			i = noeuds.Add(o);
			s2i.Add(s, i);
		}
		return i;
	}
	public int Noeud(int i, T o)
	{
		if (this != original) Clone();
		try
		{
			// Classeur's indexer reaches its spare capacity past Count, so a new index is sent to the
			// catch here.
			if (i >= noeuds.Count) throw new IndexOutOfRangeException();
			noeuds[i] = o;
		}
		catch (Exception e)
		{
			// Refuses an index of 100 or more that is at least twice Count: with 60 nodes, 150
			// throws and 110 is allowed.
			if (i >= 100 && i >= 2 * noeuds.Count)
			{
				throw new Exception(string.Empty + i);
			}
			noeuds.Alloc(i + 1);
			noeuds[i] = o;
		}
		return i;
	}

	/// <summary>
	/// Builds a copy holding only the listed nodes, in list order; items are int indices or string
	/// names. Items that match nothing are logged and skipped. Names follow their nodes to the new
	/// indices.
	/// </summary>
	public Circuit<T> SousCircuit(System.Collections.IEnumerable liste)
	{
		Circuit<T> c = new Circuit<T>(this);
		Classeur<T> b = new Classeur<T>();
		Dictionary<string, int> m = new Dictionary<string, int>();
		foreach (object i in liste)
		{
			try
			{
				int k = (int)i;
				int n = b.Add(noeuds[k]);
				foreach (var p in s2i) if (p.Value == k) m[p.Key] = n;
				continue;
			}
			catch (Exception e)
			{
			}
			try
			{
				int j = s2i[(string)i];
				m[(string)i] = b.Add(noeuds[j]);
			}
			catch (Exception e)
			{
				Donnees.LogWarning(e);
			}
		}
		c.noeuds = b;
		c.s2i = m;
		return c;
	}
}
