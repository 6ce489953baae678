// Replacement of UnityScript.Lang.Array (UnityScript runtime not shipped): a JavaScript-style list that holds any values, null included.
using System;
using System.Collections;

namespace UnityScript.Lang
{
	public class Array : CollectionBase
	{
		public Array() { }

		// new Array(n) is empty, with room for n items.
		public Array(int capacity) : base(capacity) { }

		public Array(params object[] items)
		{
			InnerList.AddRange(items);
		}

		public static implicit operator Array(System.Array items)
		{
			if (items == null) return null;
			Array result = new Array(items.Length);
			foreach (object item in items) result.InnerList.Add(item);
			return result;
		}

		public object this[int index]
		{
			get => InnerList[index];
			set => InnerList[index] = value;
		}

		public int length => InnerList.Count;

		public void Add(object value) => InnerList.Add(value);

		public int Push(object value)
		{
			InnerList.Add(value);
			return InnerList.Count;
		}

		public int Unshift(object value)
		{
			InnerList.Insert(0, value);
			return InnerList.Count;
		}

		// Removes and returns the first item; null when empty.
		public object Shift()
		{
			if (InnerList.Count == 0) return null;
			object first = InnerList[0];
			InnerList.RemoveAt(0);
			return first;
		}

		public void Remove(object value) => InnerList.Remove(value);

		public System.Array ToBuiltin(Type type) => InnerList.ToArray(type);

		public override string ToString() => string.Join(",", InnerList.ToArray());
	}

	public static class Extensions
	{
		public static int get_length(System.Array a) => a.Length;
	}
}
