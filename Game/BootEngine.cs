/*
 * Starts a level from the menu's persistent parameters. Start copies the map, partie, mode and
 * multiplayer flag into fields. OnBootGame connects to the server in multiplayer, then runs the
 * architect's Jouer coroutine on that map and partie. OnLeaveGame disconnects, ends the architect
 * and returns to SceneMenu. Start must run before OnBootGame, which only reads the fields Start
 * filled.
 */
using UnityEngine;
using System;
using System.IO;

[Serializable]
public class BootEngine : MonoBehaviour 
{
	public Neo neo;
	public PersistentGameParameters @params;
	public String map;
	public String partie;
	public String mode;
	public bool multiplayer = false;
	
	public virtual void Start() 
	{
		neo = GameObject.Find("Jeu").GetComponent<Neo>();
		@params = PersistentGameParameters.Find();
		// With no parameters object, a fixed level path, an empty partie, Neo's current mode and
		// single player are used.
		map = @params == null? "Info/Niveaux/Tit map nombre" : @params.architecteMap;
		partie =  @params == null? string.Empty : @params.architectePartie;
		mode =  @params == null? neo.modeDeJeu : @params.modeDeJeu;
		multiplayer = (@params != null) && @params.multiplayer;
		neo.modeDeJeu = mode;
	}
	
	public void OnConnecitonErrorOK()
	{
		OkDialog.Hide();
		Application.LoadLevel("SceneMenu");
	}
	
	public void OnBootGame()
	{
		if (multiplayer)
		{
			Neo.modeMP = true;
			// The server address stored in the options (the scene's settings, loaded at their Start); none or an empty one is this machine.
			string ip = GameObject.Find("Settings").GetComponent<UISettings1>().p["multiplayerIP"] as string;
			Neo.multiplayerIP = string.IsNullOrEmpty(ip) ? "127.0.0.1" : ip;
			Architecte.logger.Info("BootEngine.OnBootGame() booting multiplayer game IP: " + Neo.multiplayerIP);
			if (Reseau.Connect(""+Neo.multiplayerIP, 3000)!=NetworkConnectionError.NoError )
			{
				// On a failed connect the dialog's button calls OnConnecitonErrorOK, and the
				// return keeps Jouer from starting.
				OkDialog.Show("Connection Error", "We could not connect to the server.\nPlease verify your server is running and try again.", "Return to Main Menu", new System.Action(OnConnecitonErrorOK));	
				return;
			}
		}
		
		StartCoroutine(neo.architecte.Jouer(map,partie));
		System.IO.Directory.CreateDirectory("Info/Niveaux");
		System.IO.Directory.CreateDirectory("Info/Sauvegarde");
		Architecte.logger.Info("BootEngine.OnBootGame() avant CommencerLaMusique()");
		Architecte.logger.Info("BootEngine.OnBootGame() apres CommencerLaMusique()");
	}
	
	public void OnLeaveGame()
	{
		if (Neo.modeMP)
			Reseau.Disconnect();
		neo.architecte.Terminer();
		Application.LoadLevel("SceneMenu");
	}
}
