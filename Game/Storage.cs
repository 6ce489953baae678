/*
 * Stores values per key for a set of typed variables. Each StorageVar registers with a StorageDico
 * and gets an id that selects its own dictionary. A key missing from that dictionary reads as the
 * variable's default.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StorageDico<K, T>
{
	public int nVars;
	public Classeur<Dictionary<K, T>> dico;

	public StorageDico()
	{
		nVars = 0;
		dico = new Classeur<Dictionary<K, T>>();
	}

	//T (type de valeur) n'est pas Type, mais StorageVar<T> est un Type authentique, que l'on peut manipuler directement
	public int FollowVar(StorageVar<K, T> v)
	{
		dico.Add(new Dictionary<K, T>());
		// The id is the number of variables registered before this one, and Get and Set use it to
		// index dico.
		return nVars++;
	}

	public T Get(K key, StorageVar<K, T> v)
	{
		Dictionary<K, T> d = dico[v.id];
		T val;
		if (d.TryGetValue(key, out val))
			return val;
		else
			return v.GetDefault(key);
	}

	public void Set(K key, StorageVar<K, T> v, T val)
	{
		Dictionary<K, T> d = dico[v.id];
		if (d.ContainsKey(key))
		{
			d[key] = val;
		}
		else
		{
			// A new key equal to the default is not stored, so it still reads as the default. A
			// key already present is overwritten, even with the default.
			if (!Compare(val,v.GetDefault(key)))
				d.Add(key, val);
		}
	}

	private static bool Compare(T a, T b)
	{
		return Equals(a, b);
	}

}

public class StorageVar<K, T>
{
	StorageDico<K, T> _dico;
	T _default;
	public int id;

	public int enumValue;
	public int enumMask;

	static Dictionary<Type, int> enumTypes = new Dictionary<Type, int>();

	public StorageVar(Type enumT, StorageDico<K,T> dico)
		: this(enumT, dico, default(T))
	{
	}
	public StorageVar(Type enumT , StorageDico<K, T> dico, T val)
	{
		_dico = dico;
		_default = val;
		id = dico.FollowVar(this);

		if (!enumTypes.ContainsKey(enumT))
		{
			// enumTypes is shared by all StorageVar objects with the same K and T. Each new type
			// passed as enumT gets the next index, so the third distinct type gets mask 4.
			enumTypes.Add(enumT, enumTypes.Count);
		}
		enumValue = enumTypes[enumT];
		enumMask = 1 << enumValue;
	}

	public T GetDefault(K key)
	{
		return _default;
	}

	public T Get(K key)
	{
		return _dico.Get(key, this);
	}

	public void Set(K key, T val)
	{
		_dico.Set(key, this, val);
	}
}
