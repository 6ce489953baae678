/*
 * Keeps values under sorted keys, each key owning a Classeur of the values pushed with it. Pop and
 * priority use the first key in SortedDictionary order, and Pop drops a key once its Classeur is
 * empty, which keeps Empty correct.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PriorityQueue<TKey, TValue>  {
	private SortedDictionary<TKey, Classeur<TValue>> dico;

	public PriorityQueue() {
		dico = new SortedDictionary<TKey, Classeur<TValue>>();
	}

	public bool Empty {get {return dico.Count == 0;}}

	/// <summary>
	/// Summed over every key on each read, so its cost grows with the number of keys.
	/// </summary>
	public int Count {
		get {
			int sz = 0;
			foreach (TKey key in dico.Keys) {
				sz += dico[key].Count;
			}
			return sz;
		}
	}

	public void Push(TKey key, TValue val) {
		Classeur<TValue> item;
		if (dico.TryGetValue(key, out item)) {
			item.Add(val);
		} else {
			item = new Classeur<TValue>();
			item.Add(val);
			dico.Add(key, item);
		}
	}

	private bool TryGetFirst(out TKey key) {
		IEnumerator<TKey> keys = dico.Keys.GetEnumerator();
		if (keys.MoveNext()) {
			key = keys.Current;
			return true;
		} else {
			key = default(TKey);
			return false;
		}
	}

	public TValue Pop() {
		TKey key;
		if (TryGetFirst(out key)) {
			Classeur<TValue> cl = dico[key];
			TValue val = cl.Pop();
			if (cl.Count == 0) {
				dico.Remove(key);
			}
			return val;
		} else {
			// An empty queue gives default values rather than throwing; priority does the same.
			return default(TValue);
		}
	}

	public void Clear() {
		dico.Clear();
	}

	public TKey priority {
		get {
			TKey key;
			if (TryGetFirst(out key)) {
				return key;
			} else {
				return default(TKey);
			}
		}
	}

	/// <summary>
	/// Yields each key once per value it holds, in the same order as Values, so the two can be
	/// walked in step.
	/// </summary>
	public IEnumerator<TKey> Keys {
		get {
			foreach (TKey key in dico.Keys) {
				Classeur<TValue> vals = dico[key];
				for (int j = 0; j < vals.Count; j++) {
					yield return key;
				}
			}
		}
	}

	public IEnumerator<TValue> Values {
		get {
			foreach (TKey key in dico.Keys) {
				Classeur<TValue> vals = dico[key];
				for (int j = 0; j < vals.Count; j++) {
					yield return vals[j];
				}
			}
		}
	}
}
