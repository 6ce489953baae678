using System;
using UnityEngine;

/// <summary>
/// The game's logger, a component on "Jeu": each level writes one line to the Unity log.
/// </summary>
public class Log : MonoBehaviour
{
	public void Debug(object message) { UnityEngine.Debug.Log("[DEBUG] " + message); }

	public void Info(object message) { UnityEngine.Debug.Log("[INFO] " + message); }

	public void Warn(object message) { UnityEngine.Debug.LogWarning("[WARN] " + message); }

	public void Warn(object message, Exception e) { Warn(message + " " + e); }

	public void Error(object message) { UnityEngine.Debug.LogError("[ERROR] " + message); }

	public void Error(object message, Exception e) { Error(message + " " + e); }
}
