/*
 * Shows a single on-screen button that returns the player to the "SceneSplashScreen" scene when
 * clicked.
 */
using System;
using UnityEngine;

[Serializable]
public class SceneFinDuJeu : MonoBehaviour
{
	public SceneFinDuJeu()
	{
	}
	
	public virtual void Start()
	{
	}
	
	public virtual void Update()
	{
	}
	
	public virtual void OnGUI()
	{
		if (GUI.Button(new Rect(100, 100, 300, 100), "Retour au jeu"))
			Application.LoadLevel("SceneSplashScreen");
	}
	
	public virtual void Main()
	{
	}
}
