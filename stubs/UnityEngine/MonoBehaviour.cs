// Stand-in for UnityEngine.MonoBehaviour (engine not rebuilt): coroutines and Invoke, stepped by the
// FrameRunner.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>A running coroutine; yielding it waits until it has ended.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal float resumeAt;
		internal int yieldFrame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		/// <summary>Whether what it yielded last lets it go on in this phase of the frame.</summary>
		internal bool Ready(object phase)
		{
			switch (waitFor)
			{
				// Not again in the frame it yielded in, as Unity resumes it a frame later at the earliest.
				case null: return phase == null && Time.frameCount != yieldFrame;
				case WaitForSeconds _: return phase == null && Time.frameCount != yieldFrame && Time.time >= resumeAt;
				case Coroutine c: return phase == null && c.done;
				default: return waitFor.GetType() == phase as Type;
			}
		}

		/// <summary>Runs the routine up to its next yield.</summary>
		internal void Advance()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				if (!top.MoveNext())
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				waitFor = y is WaitForSeconds w ? w : y is YieldInstruction ? y : null;
				if (y is WaitForSeconds s) resumeAt = Time.time + s.seconds;
				yieldFrame = Time.frameCount;
				return;
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<KeyValuePair<float, string>> invokes = new List<KeyValuePair<float, string>>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine(this, routine);
			c.Advance();
			if (!c.done) coroutines.Add(c);
			return c;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines) c.done = true;
			coroutines.Clear();
		}

		public void Invoke(string methodName, float time) { invokes.Add(new KeyValuePair<float, string>(Time.time + time, methodName)); }
	}
}
