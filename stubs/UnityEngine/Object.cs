// Stand-in for UnityEngine.Object (engine not rebuilt): names, instance ids, destruction, cloning.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum HideFlags { None = 0, DontSave = 4 }

	public class Object
	{
		static int nextId = 1;
		readonly int id = nextId++;
		string ownName = "";
		internal bool destroyed;
		public HideFlags hideFlags;

		public virtual string name { get { return ownName; } set { ownName = value; } }

		public int GetInstanceID() { return id; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }

		public override int GetHashCode() { return id; }

		/// <summary>Destroys at the end of the frame, or once t seconds have passed.</summary>
		public static void Destroy(Object o, float t = 0f)
		{
			if (IsNull(o)) return;
			FrameRunner.ScheduleDestroy(o, Time.time + t);
		}

		public static void DestroyImmediate(Object o) { if (!IsNull(o)) FrameRunner.DestroyNow(o); }

		public static void DontDestroyOnLoad(Object o)
		{
			// Child objects are marked here too, while Unity keeps only root objects and warns for
			// others.
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			if (go != null) go.keptOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Clone(original, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }

		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			// This returns the copy's first component of that type, while Unity returns the copy
			// of the very component passed in.
			if (original is Component c) return Clone(c.gameObject, position, rotation) is GameObject g ? g.GetComponent(c.GetType()) : null;
			if (original is GameObject go)
			{
				GameObject copy = go.CloneTree(null);
				copy.name = go.name + "(Clone)";
				if (position.HasValue) copy.transform.position = position.Value;
				if (rotation.HasValue) copy.transform.rotation = rotation.Value;
				copy.Activate();
				return copy;
			}
			// This is a shallow copy, so reference fields such as a Material's property table stay
			// shared with the original, unlike in Unity's copy.
			Object o = (Object)original.MemberwiseClone();
			FrameRunner.Renumber(o);
			o.name = original.name + "(Clone)";
			return o;
		}

		internal void NewId() { typeof(Object).GetField("id", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(this, nextId++); }

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

		public static Object[] FindObjectsOfType(Type type)
		{
			return FrameRunner.Scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).Cast<Object>().ToArray();
		}
	}
}
