/*
 * Plays the game's sound events through AkSoundEngine and keeps the shared RelaisData relay state
 * for them. Start loads the sound bank and resets the relay, and each later level load resets it
 * again. The reset clears the data dictionary and the three emitter lists, registers this object
 * for generic messages and puts the main camera in each list. Most methods take no arguments and
 * read their inputs from RelaisData.data keys such as Msg_Nom, Msg_Emetteur and Msg_Surface, so
 * callers must write those keys before the call.
 */
using UnityEngine;

public class SonEmbiants : MonoBehaviour
{
	/// <summary>
	/// Set by InitRelais, so the static NouvelEmetteur only works after some SonEmbiants has
	/// started; each reset points it at the latest one.
	/// </summary>
	static SonEmbiants instance;
	public bool debugMessageGenerique = true;


	
	/*--------------------------------------------------------------------
	* Initialisation
	*--------------------------------------------------------------------*/
	void Start ()
	{
		InitAK();
		InitRelais();
	}
	
	
	/// <summary>
	/// Unity calls this after each scene load, so emitters registered in the previous scene are
	/// dropped and the new scene's main camera is registered.
	/// </summary>
	void OnLevelWasLoaded (int level)
	{
		InitRelais();
	}
	
	void InitAK ()
	{
		uint BankID = new uint();
		// Runs only from Start, whereas InitRelais runs again on every level load.
		AkSoundEngine.LoadBank("CS_Prototype_1.bnk", AkSoundEngine.AK_DEFAULT_POOL_ID, out BankID);
	}
	
	void InitRelais()
	{
		// After this clear, each emitter list holds only the camera, so other emitters must
		// register again.
		RelaisData.data.Clear();
		RelaisData.listeSonSFX.Clear();
		RelaisData.listeSonUI.Clear();
		RelaisData.listeSonMusic.Clear();
		
		// Message générique
		RelaisMessageCS.Inscrire(gameObject);
		
		// Mise en surbrillance pour SEBrickBlock
		RelaisData.data["Picking.garsQuiFaitLeSon"] = gameObject.GetInstanceID();
	
		// The camera goes in every list so volume changes reach the object that most event methods
		// below post on.
		RelaisData.listeSonSFX.Add(Camera.main.gameObject);
		RelaisData.listeSonUI.Add(Camera.main.gameObject);
		RelaisData.listeSonMusic.Add(Camera.main.gameObject);
		
		instance = this;
	}
	
	
	/*--------------------------------------------------------------------
	* Méthodes appellées - Sons génériques
	*--------------------------------------------------------------------*/
	void Time_Dawn () {AkSoundEngine.PostEvent("Time_Dawn", Camera.main.gameObject);}
	void Time_Dusk () {AkSoundEngine.PostEvent("Time_Dusk", Camera.main.gameObject);}
	void Time_Day () {AkSoundEngine.PostEvent("Time_Day", Camera.main.gameObject);}
	void Time_Night () {AkSoundEngine.PostEvent("Time_Night", Camera.main.gameObject);}

	
	// Roulette
    void Radial_Menu_Open () {AkSoundEngine.PostEvent("Radial_Menu_Open", Camera.main.gameObject);}
    void Radial_Menu_Close () {AkSoundEngine.PostEvent("Radial_Menu_Close", Camera.main.gameObject);}
    void Radial_Menu_Rollover_On () {AkSoundEngine.PostEvent("Radial_Menu_Rollover_On", Camera.main.gameObject);}
    void Radial_Menu_Rollover_Off () {AkSoundEngine.PostEvent("Radial_Menu_Rollover_Off", Camera.main.gameObject);}
    void Radial_Menu_Confirm () {AkSoundEngine.PostEvent("Radial_Menu_Confirm", Camera.main.gameObject);}
	void Brick_Cancel () {AkSoundEngine.PostEvent("Brick_Cancel", Camera.main.gameObject);}
	
	// Bricks
	void Brikify ()
	{
		// The surface switch is set before posting so the Brickify event plays with the surface
		// stored under the Brickify key.
		AkSoundEngine.SetSwitch("SFX_Surface", RelaisData.data["Brickify"] as string, Camera.main.gameObject);
		AkSoundEngine.PostEvent("Brickify", Camera.main.gameObject);
	}
	
	void Brick_Place () { AkSoundEngine.PostEvent("Brick_Place", Camera.main.gameObject); }
	void Brick_Turn () { AkSoundEngine.PostEvent("Brick_Turn", Camera.main.gameObject); }

	// Ambiances
	void Wind () {AkSoundEngine.PostEvent("Wind", Camera.main.gameObject);}
	void Music() {AkSoundEngine.PostEvent("Music", Camera.main.gameObject);}	

	// Arbre
	void Tree_Hit () {
		// Posts the event named in Msg_Nom on the object in Msg_Emetteur rather than on the
		// camera, so the sound comes from that object.
		AkSoundEngine.PostEvent(RelaisData.data["Msg_Nom"] as string, RelaisData.data["Msg_Emetteur"] as GameObject);
	}
	
	// Bricktron
	void Bricktron_Select ()     {AkSoundEngine.PostEvent("Bricktron_Select", Camera.main.gameObject);}
	void Bricktron_Action ()     {AkSoundEngine.PostEvent("Bricktron_Go", Camera.main.gameObject);}
	
	// Message générique
	void MessageGenerique_Surface ()
	{
		GameObject emetteur = RelaisData.data["Msg_Emetteur"] as GameObject;
		// Same order as Brikify: the Msg_Surface switch is set on the emitter before the Msg_Nom
		// event is posted on it.
		AkSoundEngine.SetSwitch("SFX_Surface", RelaisData.data["Msg_Surface"] as string, RelaisData.data["Msg_Emetteur"] as GameObject);
		AkSoundEngine.PostEvent(RelaisData.data["Msg_Nom"] as string, RelaisData.data["Msg_Emetteur"] as GameObject);
	}
	
	void MessageGenerique ()
	{
		Donnees.Log("AkSoundEngine.PostEvent() : "+RelaisData.data["Msg_Nom"]);
		GameObject emetteur = RelaisData.data["Msg_Emetteur"] as GameObject;
		// With no emitter object but a stored position, a temporary SonTemp object with an
		// AutoDeleteCS component is created there so the event still plays at that world point.
		if (emetteur == null && RelaisData.data["Msg_Position"] != null) {
			emetteur = new GameObject("SonTemp");
			emetteur.AddComponent("AutoDeleteCS");
			emetteur.transform.position = (Vector3)RelaisData.data["Msg_Position"];
		}
		// The switch is optional: it is applied only when the Msg_Switch_Group key exists and
		// holds a non-empty string, with Msg_Switch_Data as the value.
		if (RelaisData.data.ContainsKey("Msg_Switch_Group") && !string.IsNullOrEmpty(RelaisData.data["Msg_Switch_Group"] as string)) {
			AkSoundEngine.SetSwitch(RelaisData.data["Msg_Switch_Group"] as string, RelaisData.data["Msg_Switch_Data"] as string, emetteur);	
		}
		AkSoundEngine.PostEvent(RelaisData.data["Msg_Nom"] as string, emetteur);
	}
	
	void SetVolumeUI ()
	{
		foreach (GameObject monSon in RelaisData.listeSonSFX) {
			// Unity's bool conversion skips entries whose objects have been destroyed since they
			// were registered.
			if (monSon) {
				AkSoundEngine.SetRTPCValue("UI_Volume", RelaisData.volumeUI, monSon);
			}
		}
	}
	
	void SetVolumeSFX ()
	{
		// Set without a game object, so this RTPC value applies globally rather than per emitter.
		AkSoundEngine.SetRTPCValue("SFX_Volume", RelaisData.volumeSon*1.00f);
	}
	
	void SetVolumeAmbiance()
	{
		foreach (GameObject monSon in RelaisData.listeSonSFX) {
			if (monSon) {
				AkSoundEngine.SetRTPCValue("Environment_Volume", RelaisData.volumeAmbiance, monSon);
			}
		}
		AkSoundEngine.SetRTPCValue("Environment_Volume", RelaisData.volumeAmbiance, Camera.main.gameObject);
	}
	
	void SetVolumeMusic()
	{
		foreach (GameObject monSon in RelaisData.listeSonSFX) {
			if (monSon) {
				AkSoundEngine.SetRTPCValue("Music_Volume", RelaisData.volumeMusique, monSon);
			}
		}
	}
	
	
	/*--------------------------------------------------------------------
	* Sources GameObjet
	*--------------------------------------------------------------------*/
	void NouvelEmetteurSFX ()
	{
		GameObject emetteur = RelaisData.data["Msg_Emetteur"] as GameObject;
		// A null emitter is ignored, and the Contains check keeps each object in the list at most
		// once.
		if (emetteur == null) {return;}
		if (!RelaisData.listeSonSFX.Contains(emetteur)) {RelaisData.listeSonSFX.Add(emetteur);}
	}
	
	/// <summary>
	/// Registers emetteur as an emitter; the type string does not change which list it goes to, and
	/// unknown types register nothing. Throws if no SonEmbiants has started yet.
	/// </summary>
	public static void NouvelEmetteur(string type, GameObject emetteur)
	{
		// Stored first because NouvelEmetteurSFX reads the emitter back from this key; the key
		// keeps this value even when type matches no case.
		RelaisData.data["Msg_Emetteur"] = emetteur;
		switch (type)
		{
			case "SFX":
				instance.NouvelEmetteurSFX();
				break;
			case "UI":
				instance.NouvelEmetteurSFX();
				break;
			case "Music":
				instance.NouvelEmetteurSFX();
				break;
		}		
	}
}
