// Replacement of UnityScript.Lang.UnityRuntimeServices (UnityScript runtime not shipped): duck-typed calls and for-in loops whose variable writes back into lists.
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		// A coroutine called on a script (scriptBaseType) starts at once, as UnityScript does.
		public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
		{
			object result = RuntimeServices.Invoke(target, name, args);
			if (result is IEnumerator routine && target is MonoBehaviour script && scriptBaseType.IsInstanceOfType(target))
				return script.StartCoroutine(routine);
			return result;
		}

		public static object GetProperty(object target, string name) => RuntimeServices.GetProperty(target, name);

		public static IEnumerator GetEnumerator(object collection) =>
			collection is IList list ? new ListEnumerator(list) : ((IEnumerable)collection).GetEnumerator();

		// The loop variable's new value goes back into the list being walked.
		public static void Update(IEnumerator enumerator, object newValue)
		{
			if (enumerator is ListEnumerator e && !Equals(e.list[e.index], newValue)) e.list[e.index] = newValue;
		}

		sealed class ListEnumerator : IEnumerator
		{
			public readonly IList list;
			public int index = -1;

			public ListEnumerator(IList list) { this.list = list; }

			public object Current => list[index];

			public bool MoveNext() => ++index < list.Count;

			public void Reset() => index = -1;
		}
	}
}
