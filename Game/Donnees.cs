/*
 * Static helpers shared across the game: array shuffling and key sorting, clamping and null-based
 * assignment, hex and percent-escape text conversion, short/long packing, enumeration and
 * reflection utilities, and logging routed to UnityEngine.Debug. StaticVar and MemberVar back the
 * wrappers in Var.cs. They read the caller's file, line and column from a stack trace and keep one
 * Var per site, or per site and object, in private dictionaries, so repeated calls from one spot
 * get the same storage.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using UnityEngine;

public class Donnees
{
	public delegate int FKey <in T> (T val);

	public static Hashtable dompe  = new Hashtable ();

	public static Log logger;

	/// <summary>
	/// Nothing in this class removes entries, so each stored Var lasts for the rest of the process.
	/// </summary>
	private static Dictionary<string,object> staticVars = new Dictionary<string, object>();
	private static Dictionary<string,object> memberVars = new Dictionary<string, object>();

	/// <summary>
	/// Partial Fisher–Yates done in place: slot i swaps with a random index from i to the end, so
	/// the first n slots hold a random pick. n defaults to the full length and must not exceed it.
	/// </summary>
	public static T[] Shuffle <T> (T[] a, int n = -1) {
		System.Random r = new System.Random();
		if (n < 0) {
			n = a.Length;
		}
		for (int i = 0; i < n; i++) {
			int j = i + r.Next(a.Length - i);
			T val = a[i];
			a[i] = a[j];
			a[j] = val;
		}
		return a;
	}

	/// <summary>
	/// Raises x to m only when x is below it, e.g. x = 3 and m = 5 sets x to 5 and returns true.
	/// </summary>
	public static bool Augment (ref int x, int m) {
		if (x < m) {
			x = m;
			return true;
		}
		return false;
	}

	public static bool Augment (ref float x, float m) {
		if (x < m) {
			x = m;
			return true;
		}
		return false;
	}

	public static bool Augment (ref double x, double m) {
		if (x < m) {
			x = m;
			return true;
		}
		return false;
	}

	public static bool Diminish (ref int x, int m) {
		if (x > m) {
			x = m;
			return true;
		}
		return false;
	}

	public static bool Diminish (ref float x, float m) {
		if (x > m) {
			x = m;
			return true;
		}
		return false;
	}

	public static bool Diminish (ref double x, double m) {
		if (x > m) {
			x = m;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Assigns only while x is null; for a non-nullable value type x == null is always false, so it
	/// never assigns.
	/// </summary>
	public static bool AssignZ <T> (ref T x, T y) {
		if (x == null) {
			x = y;
			return true;
		}
		return false;
	}

	public static T Or <T> (T x, T y) {
		return x != null ? x : y;
	}

	public static T Assign <T> (ref T x, T y) {
		return x = y;
	}

	public static void Swap <T> (ref T x, ref T y) {
		T temp = x;
		x = y;
		y = temp;
	}

	/// <summary>
	/// Compares only the simple Name across every loaded assembly, so when a name repeats, the
	/// first type found wins; null if none match.
	/// </summary>
	public static System.Type GetType (string className) {
		return AppDomain.CurrentDomain
			.GetAssemblies ()
			.SelectMany (assembly => assembly.GetTypes (), (assembly, type) => new { assembly, type })
			.Where (a => a.type.Name == className)
			.Select (a => a.type)
			.FirstOrDefault ();
	}

	public static void Log (object o) {
		UnityEngine.Debug.Log (o);
	}

	public static void LogWarning (object o) {
		UnityEngine.Debug.LogWarning (o);
	}

	public static void LogError (object o) {
		UnityEngine.Debug.LogError (o);
	}

	public static string IntToHex1 (int i) {
		char c = (char)(i > 9 ? 'A' + (i - 10) : '0' + i);
		return string.Empty + c;
	}

	public static string IntToHex2 (int i) {
		int i1 = (i >> 4) & 0xF;
		int i2 = i & 0xF;
		return IntToHex1 (i1) + IntToHex1 (i2);
	}

	public static int Hex1ToInt (char h) {
		return h >= 'a' ? h - 'a' + 10 : h >= 'A' ? h - 'A' + 10 : h - '0';
	}

	public static int Hex2ToInt (char h1, char h2) {
		int i1 = Hex1ToInt (h1);
		int i2 = Hex1ToInt (h2);
		return i1 << 4 | i2;
	}

	/// <summary>
	/// Letters and digits stay as they are, chars up to 0xFF become %XX and wider ones %uXXXX, e.g.
	/// "a b" gives "a%20b".
	/// </summary>
	public static string StringToText (string s) {
		string text = string.Empty;
		for (int i = 0; i < s.Length; i++) {
			char c = s [i];
			if (c >= '0' && c <= '9' || c >= 'a' && c <= 'z' || c >= 'A' && c <= 'Z') {
				text += c;
			}
			else if (c > 0xFF) {
				text += "%u" + IntToHex2 (c >> 8) + IntToHex2 (c);
			}
			else {
				text += "%" + IntToHex2 (c);
			}
		}
		return text;
	}

	public static string TextToString (string text) {
		string s = string.Empty;
		for (int i = 0; i < text.Length; i++) {
			// StringToText writes only uppercase hex digits, so a 'u' after '%' always marks the
			// wide form. Input must be well formed, because a '%' near the end indexes past the
			// string.
			if (text [i] == '%' && text [i + 1] == 'u') {
				s += (char) (Hex2ToInt (text [i + 2], text [i + 3]) << 8 | Hex2ToInt (text [i + 4], text [i + 5]));
				i += 5;
			}
			else if (text [i] == '%') {
				int c = Hex2ToInt (text [i + 1], text [i + 2]);
				s += (char) c;
				i += 2;
			}
			else {
				s += text [i];
			}
		}
		return s;
	}

	/// <summary>
	/// Casting to ushort first stops sign extension, so a = -1 contributes 0xFFFF; a fills the
	/// lowest 16 bits and d the highest.
	/// </summary>
	public static long LongFrom4Short (short a, short b, short c, short d) {
		return ((ushort) a) | (((long) ((ushort) b)) << 16) | (((long) ((ushort) c)) << 32) | (((long) ((ushort) d)) << 48);
	}

	public static void LongTo4Short (long l, out short a, out short b, out short c, out short d) {
		a = (short) (ushort) l;
		b = (short) (ushort) (l >> 16);
		c = (short) (ushort) (l >> 32);
		d = (short) (ushort) (l >> 48);
	}

	/// <summary>
	/// Each key is computed once, then Array.Sort reorders a in place by ascending key; equal keys
	/// may change order.
	/// </summary>
	public static void Sort <T> (T[] a, FKey <T> key) {
		int[] keys = new int[a.Length];
		for (int i = 0; i < a.Length; i++) {
			keys [i] = key (a [i]);
		}
		Array.Sort<int, T> (keys, a);
	}

	/// <summary>
	/// Returns an IEnumerator, so the result can be walked only once; null inputs are skipped.
	/// </summary>
	public static IEnumerator Union (IEnumerable a, IEnumerable b) {
		if (a != null) {
			foreach (object o in a) {
				yield return o;
			}
		}
		if (b != null) {
			foreach (object o in b) {
				yield return o;
			}
		}
	}

	/// <summary>
	/// Returns true as soon as one element exists, and false for null or no elements.
	/// </summary>
	public static bool Vide (IEnumerable a) {
		if (a != null) {
			foreach (object o in a) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Two nulls count as equal; otherwise both are walked in step, and the first mismatch or
	/// length difference gives false.
	/// </summary>
	public static bool Equals (IEnumerable i, IEnumerable j) {
		if (i == null) {
			return j == null;
		}
		if (j == null) {
			return false;
		}
		IEnumerator E = i.GetEnumerator ();
		IEnumerator F = j.GetEnumerator ();
		while (true) {
			if (!E.MoveNext ()) {
				return !F.MoveNext ();
			}
			else if (!F.MoveNext ()) {
				return false;
			}
			else if (!object.Equals (E.Current, F.Current)) {
				return false;
			}
		}
	}

	/// <summary>
	/// Type.GetType needs a namespace-qualified name, unlike Donnees.GetType. Only public static
	/// methods are found, and a null args array invokes with no arguments.
	/// </summary>
	public static object StaticMessage (string className, string methodName, object[] args) {
		Type classType = Type.GetType (className);
		MethodInfo methodInfo = classType.GetMethod (methodName, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
		return methodInfo.Invoke (null, args);
	}
	public static object StaticMessage (string className, string methodName, object arg) {
		object[] args = { arg };
		return StaticMessage (className, methodName, args);
	}
	public static object StaticMessage (string className, string methodName) {
		return StaticMessage (className, methodName, null);
	}

	public static string PrintAll (IEnumerable list) {
		return PrintAll (list, ", ");
	}

	/// <summary>
	/// A delimiter is added only once the text is non-empty, so leading items that print as empty
	/// add no separator.
	/// </summary>
	public static string PrintAll (IEnumerable list, string delimiter) {
		string text = string.Empty;
		foreach (object o in list) {
			text += (text == string.Empty ? string.Empty : delimiter) + o.ToString ();
		}
		return text;
	}

	/// <summary>
	/// Copies each element into a new Classeur; a null source gives an empty one.
	/// </summary>
	public static IEnumerable Clone (IEnumerable a) {
		Classeur<object> b = new Classeur<object> ();
		if (a != null) {
			foreach (object o in a) {
				b.Add (o);
			}
		}
		return b;
	}

	public static IEnumerable<T> Clone <T> (IEnumerable<T> a) {
		Classeur<T> b = new Classeur<T> ();
		if (a != null) {
			foreach (T o in a) {
				b.Add (o);
			}
		}
		return b;
	}

	/// <summary>
	/// Entries whose key or value fails the cast are logged and skipped instead of stopping the
	/// copy.
	/// </summary>
	public static Dictionary<TKey,TValue> Dico <TKey,TValue> (Hashtable h) {
		Dictionary<TKey,TValue> res = new Dictionary<TKey, TValue> ();
		foreach (object key in h.Keys) {
			try {
				res.Add ((TKey) key, (TValue) h [key]);
			}
			catch (Exception ex) {
				LogWarning (ex);
			}
		}
		return res;
	}

	/// <summary>
	/// Frame 0 is this method, so depth + 1 selects the caller, and wrappers pass depth 1 to key on
	/// their own caller. Only the first call from a site stores init; later calls return the stored
	/// Var. Frames without file info give a null name and zero numbers, so those sites share one
	/// id.
	/// </summary>
	public static Var<T> StaticVar <T> (T init, int depth = 0) {
		StackTrace t = new StackTrace (true);
		// t.GetFrame (0) is here (Donnees.StaticVar)
		// t.GetFrame (1) is the original caller
		StackFrame f = t.GetFrame (depth + 1);
		string staticVarId = f.GetFileName () + ":" + f.GetFileLineNumber () + ":" + f.GetFileColumnNumber ();
		{
			object o;
			if (staticVars.TryGetValue (staticVarId, out o)) {
				return o as Var<T>;
			}
		}
		Log ("Creating var at " + staticVarId);
		Var<T> result = new Var<T> (init);
		staticVars.Add (staticVarId, result);
		return result;
	}

	public static Var<T> StaticVar <T> () {
		return StaticVar<T> (default (T), 1);
	}

	public static Var<T> MemberVar <T> (T init, object o, int depth = 0) {
		StackTrace t = new StackTrace (true);
		// t.GetFrame (0) is here (Donnees.MemberVar)
		// t.GetFrame (1) is the original caller
		StackFrame f = t.GetFrame (depth + 1);
		string source = f.GetFileName () + ":" + f.GetFileLineNumber () + ":" + f.GetFileColumnNumber ();
		// Adding the owner's hash code gives each object its own Var per site; objects with equal
		// hash codes share one, and a null o throws.
		string memberVarId =  source + ":" + o.GetHashCode ();
		{
			object o2;
			if (memberVars.TryGetValue (memberVarId, out o2)) {
				return o2 as Var<T>;
			}
		}
		Log ("Creating var for " + o + " at " + source);
		Var<T> result = new Var<T> (init);
		memberVars.Add (memberVarId, result);
		return result;
	}

}
