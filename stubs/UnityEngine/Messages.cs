// Stand-in support (engine not rebuilt): finds and calls scripts' message methods by name, as
// Unity's SendMessage and its lifecycle calls do (private and inherited methods included).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static class Messages
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(Behaviour); t = t.BaseType)
				list.AddRange(t.GetMethods(All).Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition())));
			return cache[(type, name)] = list.ToArray();
		}

		internal static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(All)) if (!f.IsInitOnly && !f.IsLiteral) yield return f;
		}

		/// <summary>Calls the method; one taking a parameter gets the value, a parameterless one takes
		/// any message. A coroutine method is started as a coroutine. Returns the method's result.</summary>
		internal static object Invoke(object target, string name, object value, bool withValue = true)
		{
			MethodInfo[] ms = Find(target.GetType(), name);
			MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == (withValue && value != null ? 1 : 0)) ?? ms.FirstOrDefault();
			if (m == null) throw new MissingMethodException(target.GetType().Name, name);
			object[] args = m.GetParameters().Length == 0 ? new object[0] : new[] { value };
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
		}

		internal static bool Has(object target, string name) { return Find(target.GetType(), name).Length > 0; }

		/// <summary>A lifecycle call: runs the method if the script has one; an IEnumerator result runs
		/// as a coroutine.</summary>
		internal static void Call(Object target, string name)
		{
			if (!Has(target, name)) return;
			object r;
			try { r = Invoke(target, name, null, false); }
			catch (Exception e) { Debug.LogException(e); return; }
			if (r is IEnumerator e2 && target is MonoBehaviour mb) mb.StartCoroutine(e2);
		}

		internal static bool Send(IList<Component> components, string name, object value)
		{
			bool any = false;
			foreach (Component c in components.ToArray())
			{
				if (c.destroyed || !Has(c, name)) continue;
				any = true;
				try
				{
					if (Invoke(c, name, value) is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
				}
				catch (Exception e) { Debug.LogException(e); }
			}
			return any;
		}
	}
}
