using System.Collections.Generic;

/// <summary>
/// Files d'attente dont la récupération du maximum est garantie.
/// Le type de clé utilisée pour définir l'ordre des objets doit être int.
/// On ne peut pas insérer d'objets double, ni de clés à double.
/// </summary>
public class IntHeap<T> {
	/// <summary>
	/// Two sorted lists kept as inverse maps; keys and items must each be unique, and T must be
	/// comparable.
	/// </summary>
	SortedList<int, T> k2v;
	SortedList<T, int> v2k;	

	public IntHeap() {
		this.k2v = new SortedList<int, T>();
		this.v2k = new SortedList<T, int>();
	}

	public int Count {
		get {return this.k2v.Count;}
	}

	public void Push(int k, T x) {
		// Pushing an existing item first drops its old key, so it is moved, not duplicated. A key
		// already used by another item makes Add throw after the item was removed.
		this.RemoveItem(x);
		this.k2v.Add(k, x);
		this.v2k.Add(x, k);
	}

	public T Pop() {
		// Largest key is at the end of the sorted list; an empty heap throws.
		T res = this.k2v.Values[this.Count - 1];
		this.k2v.RemoveAt(this.Count - 1);
		this.v2k.Remove(res);
		return res;
	}

	public int PeekMaxKey() {
		return this.k2v.Keys[this.Count - 1];
	}

	public T PeekMaxItem() {
		return this.k2v.Values[this.Count - 1];
	}

	public bool Contains(T x) {
		return this.v2k.ContainsKey(x);
	}

	public int KeyOf(T x) {
		int index = this.v2k.IndexOfKey(x);
		// A missing item yields 0, which is indistinguishable from a real key of 0.
		return index < 0 ? 0 : this.v2k.Values[index];
	}

	public T ItemOf(int k) {
		int index = this.k2v.IndexOfKey(k);
		if (index < 0) {
			// Missing key is signalled by a NullReferenceException.
			throw null;
		} else {
			return this.k2v.Values[index];
		}
	}

	public bool RemoveKey(int k) {
		int index = this.k2v.IndexOfKey(k);
		if (index < 0) {
			return false;
		} else {
			this.v2k.Remove(this.k2v.Values[index]);
			this.k2v.RemoveAt(index);
			return true;
		}
	}

	public bool RemoveItem(T x) {
		int index = this.v2k.IndexOfKey(x);
		if (index < 0) {
			return false;
		} else {
			int k = this.v2k.Values[index];
			this.v2k.RemoveAt(index);
			index = this.k2v.IndexOfKey(k);
			this.k2v.RemoveAt(index);
			return true;
		}
	}
}
