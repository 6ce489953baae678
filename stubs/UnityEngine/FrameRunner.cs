// Stand-in support (engine not rebuilt): the scene and the frame loop that Unity runs. The Player
// and the tests step frames through it; each frame advances Time by a fixed step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class FrameRunner
	{
		internal static readonly List<GameObject> Scene = new List<GameObject>();
		static readonly List<KeyValuePair<float, Object>> doomed = new List<KeyValuePair<float, Object>>();
		static string levelToLoad;

		/// <summary>Builds a scene by name (the Player's scene functions); false when it knows none.</summary>
		public static Func<string, bool> SceneLoader;
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;
		public static string LoadedLevel = "";

		internal static void Register(GameObject g)
		{
			g.inScene = true;
			Scene.Add(g);
		}

		/// <summary>Closes the scene as the engine does at exit: every object is destroyed (OnDestroy runs).</summary>
		public static void Close()
		{
			foreach (GameObject g in Scene.ToArray()) DestroyNow(g);
			Scene.Clear();
			doomed.Clear();
		}

		/// <summary>Empties the scene and restarts the clock, the input and the random draws.</summary>
		public static void Reset()
		{
			Close();
			levelToLoad = null;
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			Random.seed = 0;
		}

		/// <summary>Replaces the scene with the named one at the end of this frame.</summary>
		public static void RequestLevel(string name) { levelToLoad = name; }

		/// <summary>Empties the scene (keeping what was marked DontDestroyOnLoad) and builds the named one.</summary>
		public static bool LoadLevel(string name)
		{
			levelToLoad = null;
			foreach (GameObject g in Scene.ToArray()) if (!g.keptOnLoad && (g.transform.parent == null)) DestroyNow(g);
			LoadedLevel = name;
			bool known = SceneLoader != null && SceneLoader(name);
			foreach (GameObject g in Scene.ToArray()) if (g.keptOnLoad) foreach (Component c in g.components) if (Messages.Has(c, "OnLevelWasLoaded")) Messages.Invoke(c, "OnLevelWasLoaded", 0);
			return known;
		}

		internal static void ScheduleDestroy(Object o, float at) { doomed.Add(new KeyValuePair<float, Object>(at, o)); }

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				foreach (Transform child in g.transform.Children()) DestroyNow(child.gameObject);
				foreach (Component c in g.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
				g.destroyed = g.transform.destroyed = true;
				g.transform.SetParentRaw(null);
				Scene.Remove(g);
			}
			else if (o is Component c)
			{
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c is Behaviour b && b.awake)
				{
					if (b.enabled && c.gameObject.activeInHierarchy) Messages.Call(b, "OnDisable");
					Messages.Call(b, "OnDestroy");
				}
				(c as MonoBehaviour)?.StopAllCoroutines();
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		internal static void Renumber(Object o) { o.NewId(); }

		static IEnumerable<MonoBehaviour> Running()
		{
			return Scene.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray());
		}

		static void Each(string method)
		{
			foreach (MonoBehaviour b in Running().ToArray())
				if (b.enabled && b.started && !b.destroyed && b.gameObject.activeInHierarchy) Messages.Call(b, method);
		}

		static void Resume(object phase)
		{
			foreach (MonoBehaviour b in Running().ToArray())
				foreach (Coroutine c in b.coroutines.ToArray())
				{
					if (c.done || b.destroyed || !c.Ready(phase)) continue;
					try { c.Advance(); }
					catch (Exception e) { c.done = true; Debug.LogException(e); }
					if (c.done) b.coroutines.Remove(c);
				}
		}

		/// <summary>One frame: Start for new scripts, the network's calls, FixedUpdate, Update, coroutines, Invoke,
		/// LateUpdate, the cameras' OnRenderImage, OnGUI, end-of-frame coroutines, then destruction and
		/// level loading.</summary>
		public static void Step()
		{
			Time.Advance();
			foreach (MonoBehaviour b in Running().ToArray())
				if (!b.started && b.awake && b.enabled && !b.destroyed)
				{
					b.started = true;
					Messages.Call(b, "Start");
				}
			Network.Deliver();
			Each("FixedUpdate");
			Resume(typeof(WaitForFixedUpdate));
			Each("Update");
			Resume(null);
			foreach (MonoBehaviour b in Running().ToArray())
				foreach (var due in b.invokes.Where(i => i.Key <= Time.time).ToArray())
				{
					b.invokes.Remove(due);
					Messages.Call(b, due.Value);
				}
			Each("LateUpdate");
			Camera.RenderAll();
			GUI.BeginFrame();
			Each("OnGUI");
			Resume(typeof(WaitForEndOfFrame));
			// Float sums put a time due on this frame a hair after it: 1e-4 s absorbs that.
			foreach (var d in doomed.Where(d => d.Key <= Time.time + 1e-4f).ToArray())
			{
				doomed.Remove(d);
				DestroyNow(d.Value);
			}
			Input.EndFrame();
			if (levelToLoad != null) LoadLevel(levelToLoad);
		}

		public static void Run(int frames)
		{
			for (int i = 0; i < frames && !QuitRequested; i++) Step();
		}
	}
}
