// Stand-in for UnityEngine.Component and Behaviour (engine not rebuilt): the owner object's shortcuts
// and the enabled flag that drives OnEnable/OnDisable.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(string type) { return owner.GetComponent(type); }
		public Component[] GetComponents(Type type) { return owner.GetComponents(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return owner.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { owner.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { owner.BroadcastMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { owner.BroadcastMessage(methodName, null, options); }

		public Renderer renderer { get { return owner.renderer; } }
		public Animation animation { get { return owner.animation; } }
		public Collider collider { get { return owner.collider; } }
		public Light light { get { return owner.light; } }
		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public NetworkView networkView { get { return owner.GetComponent<NetworkView>(); } }

		internal virtual Component CopyComponent()
		{
			var c = (Component)MemberwiseClone();
			c.NewId();
			return c;
		}
	}

	public class Behaviour : Component
	{
		bool on = true;
		internal bool awake, started;

		public bool enabled
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				if (!awake || !owner.activeInHierarchy) return;
				Messages.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}

		/// <summary>Awake once, then OnEnable, as an active object's script gets them.</summary>
		internal void Wake()
		{
			if (destroyed) return;
			if (!awake)
			{
				awake = true;
				Messages.Call(this, "Awake");
			}
			if (on && !destroyed) Messages.Call(this, "OnEnable");
		}

		internal void Sleep()
		{
			if (on && awake) Messages.Call(this, "OnDisable");
			(this as MonoBehaviour)?.StopAllCoroutines();
		}

		internal override Component CopyComponent()
		{
			var b = (Behaviour)base.CopyComponent();
			b.awake = b.started = false;
			return b;
		}
	}
}
