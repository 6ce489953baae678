/*
 * Loads nextScene by name, either right away on Start when skip is set or whenever LoadNextScene
 * is called; an empty name does nothing.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

public class UISplashScreen1:MonoBehaviour
{
	public string nextScene;
	public bool skip=false;
	public void Start()
	{
		if (skip) { LoadNextScene();}
	}
	public void LoadNextScene()
	{
		if (!String.IsNullOrEmpty (nextScene)) {
			Application.LoadLevel(nextScene);
		}
	}
}
