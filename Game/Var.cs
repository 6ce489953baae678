/*
 * Wraps a value behind Get and Set. Var stores the value itself, while StaticVar and MemberVar
 * delegate to a Var that Donnees keeps per call site, or per site and object. As a result,
 * constructing one repeatedly at the same spot yields shared storage.
 */
using UnityEngine;

public abstract class AbstractVar <T>
{
	public T data	{
		get { return Get (); }
		set { Set (value); }
	}
	public override string ToString () {
		// GetType().Name of a generic class includes its arity, giving text such as "(Var`1)5".
		return "(" + GetType ().Name + ")" + data;
	}
	public abstract T Get ();
	public abstract void Set (T x);
}

public class Var <T> : AbstractVar <T>
{
	private T _data;
	public Var () {
		_data = default (T);
	}
	public Var (T x) {
		_data = x;
	}
	public override T Get () { return (_data); }
	public override void Set (T x) { _data = x; }
}

public class StaticVar <T> : AbstractVar <T>
{
	private Var<T> v;
	public StaticVar () {
		// Depth 1 makes Donnees key on the caller of this constructor, not on the constructor
		// itself.
		v = Donnees.StaticVar<T> (default (T), 1);
	}
	public StaticVar (T x) {
		v = Donnees.StaticVar<T> (x, 1);
	}
	private StaticVar (Var<T> v2) {
		v = v2;
	}
	public override T Get () { return v.Get (); }
	public override void Set (T x) { v.Set (x); }
	public static implicit operator Var<T> (StaticVar<T> sv) {
		return sv != null ? sv.v : null;
	}
	/// <summary>
	/// Wraps the given Var directly without registering it under any call site.
	/// </summary>
	public static implicit operator StaticVar<T> (Var<T> v) {
		return new StaticVar<T> (v);
	}
}

public class MemberVar <T> : AbstractVar <T>
{
	private Var<T> v;
	public MemberVar (object o) {
		v = Donnees.MemberVar<T> (default (T), o, 1);
	}
	public MemberVar (object o, T x) {
		v = Donnees.MemberVar<T> (x, o, 1);
	}
	private MemberVar (Var<T> v2) {
		v = v2;
	}
	public override T Get () { return v.Get (); }
	public override void Set (T x) { v.Set (x); }
	public static implicit operator Var<T> (MemberVar<T> sv) {
		return sv != null ? sv.v : null;
	}
	public static implicit operator MemberVar<T> (Var<T> v) {
		return new MemberVar<T> (v);
	}
}
