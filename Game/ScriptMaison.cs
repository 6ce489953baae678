/*
 * Lets plain classes act like Unity scripts. AddComponent attaches a ScriptMaisonDriver
 * MonoBehaviour that holds the script and gives the script its GameObject, transform and driver.
 * SendMessage imitates Unity's version by finding a public method on the script through
 * reflection.
 */
using UnityEngine;
using System.Reflection;
using System.Runtime.InteropServices;
using System;

public abstract class ScriptMaison
{
	public GameObject gameObject;
	public Transform transform;
	public MonoBehaviour monoBehaviour;

	protected ScriptMaison()
	{
	}

	public void SendMessage(string message, [Optional, DefaultParameterValue(null)] object value, [Optional, DefaultParameterValue(SendMessageOptions.RequireReceiver)] SendMessageOptions options)
	{
		Type type = this.GetType();
		// GetMethod with only a name finds public methods only, and throws AmbiguousMatchException
		// when the name is overloaded.
		MethodInfo M = type.GetMethod(message);
		if (M != null)
		{
			object[] param;
			if (value != null)
			{
				// An array is spread into separate arguments, so new object[]{1, "a"} calls a
				// method with two parameters. Any other non-null value becomes the only argument.
				if (value is Array)
					param = new System.Collections.ArrayList((Array)value).ToArray();
				else
				{
					param = new object[1];
					param[0] = value;
				}
			}
			else
			{
				param = new object[0];
			}
			M.Invoke(this, param);
		}
		else
		{
			// With any other option, a missing method is silently ignored.
			if (options == SendMessageOptions.RequireReceiver)
			{
				throw new Exception("ScriptMaison.SendMessage() requires receiver");
			}
		}
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void FixedUpdate()
	{
	}

	public virtual void OnGUI()
	{
	}

	public virtual void OnDestroy()
	{
	}

	public static ScriptMaison AddComponent(GameObject g, Type type)
	{
		// The cast gives null when the type does not derive from ScriptMaison.
		ScriptMaison s = Activator.CreateInstance(type) as ScriptMaison;
		AddComponent(g, s);
		return s;
	}

	internal static Component AddComponent(GameObject g, ScriptMaison s)
	{
		// Unity calls the driver's Start only after AddComponent returns, so script is set by
		// then.
		ScriptMaisonDriver d = g.AddComponent<ScriptMaisonDriver>();
		d.script = s;
		s.gameObject = g;
		s.transform = g.transform;
		s.monoBehaviour = d;
		return d;
	}
}

public static class GameObjectExtender
{
	public static Component AddComponent(this GameObject g, ScriptMaison s)
	{
		return ScriptMaison.AddComponent(g, s);
	}
}
