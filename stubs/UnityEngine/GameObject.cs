// Stand-in for UnityEngine.GameObject (engine not rebuilt): components, activation, lookup, messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene, keptOnLoad;
		bool activeOwn = true;
		/// <summary>
		/// Any string is accepted here, unlike Unity, where setting a tag that is not defined in
		/// the tag manager throws.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// This field keeps any int, unlike Unity, which rejects a layer outside 0 to 31 with an
		/// error.
		/// </summary>
		public int layer;

		public GameObject(string name) : this(name, true) { }

		public GameObject(string name, params Type[] types) : this(name, true)
		{
			foreach (Type t in types) AddComponent(t);
		}

		/// <summary>An object outside the scene, as a loaded asset is: its scripts don't run.</summary>
		internal GameObject(string name, bool scene)
		{
			this.name = name;
			Attach(new Transform());
			if (scene) FrameRunner.Register(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeOwn; } }

		public bool activeInHierarchy
		{
			get { return activeOwn && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeOwn == value) return;
			bool was = activeInHierarchy;
			activeOwn = value;
			if (!was && activeInHierarchy) Activate();
			else if (was && !activeInHierarchy) Deactivate();
		}

		/// <summary>Awakes and enables the scripts of this object and its active children.</summary>
		internal void Activate()
		{
			if (!inScene || !activeInHierarchy) return;
			foreach (Component c in components.ToArray()) (c as Behaviour)?.Wake();
			foreach (Transform child in transform.Children()) child.gameObject.Activate();
		}

		void Deactivate()
		{
			foreach (Component c in components.ToArray()) (c as Behaviour)?.Sleep();
			foreach (Transform child in transform.Children()) if (child.gameObject.activeOwn) child.gameObject.Deactivate();
		}

		void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (inScene && activeInHierarchy) (c as Behaviour)?.Wake();
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className) { return AddComponent(TypeByName(className)); }

		internal static Type TypeByName(string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(c => !(c as Object).destroyed); }

		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed); }

		public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }

		public T[] GetComponents<T>() { return components.OfType<T>().Where(c => !(c as Object).destroyed).ToArray(); }

		IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform child in transform.Children())
				foreach (GameObject g in child.gameObject.Tree(includeInactive)) yield return g;
		}

		public T GetComponentInChildren<T>() { return Tree(false).SelectMany(g => g.GetComponents<T>()).FirstOrDefault(); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Tree(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray(); }

		public static GameObject Find(string name)
		{
			string[] path = name.Trim('/').Split('/');
			foreach (GameObject g in FrameRunner.Scene.ToArray())
			{
				if (!g.activeInHierarchy || g.name != path[path.Length - 1]) continue;
				Transform t = g.transform;
				int i = path.Length - 2;
				for (; i >= 0 && t.parent != null && t.parent.name == path[i]; i--) t = t.parent;
				if (i < 0 && (!name.StartsWith("/") || t.parent == null)) return g;
			}
			return null;
		}

		/// <summary>
		/// When no live component has the method and options is RequireReceiver, this stub throws
		/// MissingMethodException, unlike Unity, which logs an error and carries on;
		/// BroadcastMessage below does the same.
		/// </summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Messages.Send(components, methodName, value) && options == SendMessageOptions.RequireReceiver)
				throw new MissingMethodException("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Messages.Send(Tree(false).SelectMany(g => g.components).ToList(), methodName, value) && options == SendMessageOptions.RequireReceiver)
				throw new MissingMethodException("BroadcastMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		/// <summary>Copies this object, its components' fields and its children; references inside
		/// the copied tree are pointed at their copies.</summary>
		internal GameObject CloneTree(Transform parent)
		{
			var map = new Dictionary<object, object>();
			GameObject copy = CopyInto(parent, map);
			foreach (Component c in map.Values.OfType<Component>())
				foreach (var f in Messages.Fields(c.GetType()))
					if (f.GetValue(c) is Object o && map.TryGetValue(o, out object mapped)) f.SetValue(c, mapped);
			return copy;
		}

		GameObject CopyInto(Transform parent, Dictionary<object, object> map)
		{
			var copy = new GameObject(name, true) { tag = tag, layer = layer, activeOwn = activeOwn, hideFlags = hideFlags };
			map[this] = copy;
			Transform t = copy.transform;
			t.CopyLocal(transform);
			map[transform] = t;
			if (parent != null) t.SetParentRaw(parent);
			foreach (Component c in components.Skip(1))
			{
				Component k = c.CopyComponent();
				copy.Attach(k);
				map[c] = k;
			}
			foreach (Transform child in transform.Children()) child.gameObject.CopyInto(t, map);
			return copy;
		}
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
