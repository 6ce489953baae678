/*
 * A growable int array with a separate count that serves as a list, a stack and a sorted set.
 * Find, Contains, Ajout, Retrait and EnleverPlusProche go through BinarySearch, which expects
 * values[0..count) in ascending order, so only Ajout, Retrait and Sort keep that order. ToBuiltin
 * and the non-generic enumerator trim the backing array to count before handing it out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FSM;

// Use this instead of List<int>
// to avoid garbage collector hick-ups
[System.Serializable]
public class IntClasse : IEnumerable, IEnumerable<int>
{
	int[] values;
	int count;
	
	public IntClasse() { Clear(); }
	
	public IntClasse(IEnumerable<int> list)
	{
		// An int[] is adopted without copying, so the caller's array becomes this list's storage
		// and its full length is the count.
		if(list is int[]) { values = list as int[]; count = values.Length; return; }
		Clear(); 
		if(list != null) foreach(int v in list) Push(v);
	}

	IEnumerator IEnumerable.GetEnumerator() { Array.Resize(ref values, count); return values.GetEnumerator(); }
	
	public int this[int i] { get { return values[i]; } set { values[i] = value; } }
	public int Count { get { return count; } }
	public int Length { get { return count; } }
	public int length { get { return count; } }
	public int Last { get { return values[count-1]; } }
	public bool Empty { get { return count == 0; } }
	public void Alloc(int size) { Array.Resize(ref values, size); count = size; }

	/// <summary>
	/// When full, capacity doubles, or becomes 1 if it was 0. Add returns the new item's index,
	/// while Push returns the new count.
	/// </summary>
	public int Add(int x) { if(count >= values.Length) Array.Resize(ref values, values.Length > 0? values.Length<<1 : 1);
		values[count] = x; return count++; }
	public int Push(int x) { Add(x); return count; }
	public int Pop( ) { return values[--count]; }

	public void Swap(int i, int j) { int t = values[i]; values[i] = values[j]; values[j] = t; }

	public void Insert(int i, int x) 
	{ 	if(count >= values.Length) Array.Resize(ref values, values.Length > 0? values.Length<<1 : 1);
		if(i < count) Array.Copy(values, i, values, i+1, count-i);  values[i] = x; count++; }
	
	public bool Remove(int x) 
	{ 	for(int i=0; i<count; i++) if(values[i] == x) { RemoveAt(i); return true; } return false; }
	
	public void RemoveAt(int i) 
	{ 	if(count < 1 || i < 0  || i >= count) return;
		--count; Array.Copy(values, i+1, values, i, count-i); }
	
	public void RemoveRange(int i, int n) 
	{ 	if(count <= n) { Clear(); return; }
		// When n is at least count, the list empties whatever i is.
		count -= n; Array.Copy(values, i+n, values, i, count-i); }

	public void Clear() { count = 0; values = new int[10]; }

	/// <summary>
	/// The other list's array is shared, so element writes show in both until one of them resizes.
	/// </summary>
	public void ReadFrom(IntClasse other) { count = other.count; values = other.values; }
	
	public IntClasse Clone() { var copy = new IntClasse((int[])values.Clone()); copy.count = count; return copy; }
	public void Sort() { Array.Sort(values, 0, count); }
	public int[] ToBuiltin() { Array.Resize(ref values, count); return values; }
	public int[] ToBuiltin(Type someT) { return ToBuiltin(); }
	
	public int BinarySearch(int x)
	{
		// Any x above the last value gets insertion point count, which also keeps the scan below
		// from running past the end.
		if(count == 0 || x > values[count-1]) return ~count;
		
		int l = 0;
		// Jumps forward in halving steps while values[l+d] <= x, then scans linearly. For
		// {1,3,5,7,9} and x=6, d starts at 2 so no jump happens, the scan stops at index 3 (value
		// 7) and the result is ~3.
		for(int d = count >> 1; d > 2; d >>= 1) if(values[l + d] <= x) l += d;
		while(values[l] < x) l++;
		return values[l] == x? l : ~l;
	}

	public int Find(int x) { var l = BinarySearch(x); return l >= 0 && l < count? l : -1; }
	public bool Contains(int x) { var l = BinarySearch(x); return l >= 0 && l < count; }
	
	public int Ajout(int x)
	{ 	var l = BinarySearch(x); if(l >= 0) return -1; else l = ~l;
		Insert(l, x); return l;
	}
	public int Retrait(int x)
	{ 	var l = BinarySearch(x); if(l < 0) return -1;
		RemoveAt(l); return l;
	}
	
	/// <summary>
	/// Drops the first i items.
	/// </summary>
	public void Enlever(int i) { RemoveRange(0, i); }

	/// <summary>
	/// Removes x, or else the next larger value, and returns it. Returns 0 when every value is
	/// below x.
	/// </summary>
	public int EnleverPlusProche(int x)
	{ 	var l = BinarySearch(x); if(l < 0) { l = ~l; } 
		if(l >= count) return 0; 
		var removed = values[l];
		RemoveAt(l); return removed;
	}

	/// <summary>Plain integer lists carry no tag; Groupe overrides this.</summary>
	public virtual bool CheckTag(string tag) { return false; }

	/// <summary>
	/// Builds "a, b, c" from the live items.
	/// </summary>
	public string AuRapport()
	{
		var s = string.Empty;
		if(count > 0) s += values[0];
		for(int i=1; i<count; i++) { s += ", "; s += values[i]; }
		return s;
	}
	
		public IEnumerator<int> GetEnumerator() { for(int i = 0; i < count; i++) yield return values[i]; }
	
	public static implicit operator int[](IntClasse list) { return list.ToBuiltin(); }
	public static implicit operator IntClasse(int[] array) { return new IntClasse(array); }
}
