/*
 * Handles the options menu's actions: quitting, returning to the game by closing the options
 * submenu, and applying settings. Start waits one frame, reads the garsQuiFaitLeSon id from
 * RelaisData, applies mute and the four volumes, defaults welcomeDisclaimers to true and shows the
 * disclaimer according to it. Each volume setter writes a level from 0 to 99 into RelaisData and
 * posts a message to that id.
 */
using UnityEngine;
using System.Collections;

public class UIMainMenu1 : MonoBehaviour
{
	public UISettings1 settings;
	public GameObject objDisplay;
	/// <summary>The welcome disclaimer: shown at start only while welcomeDisclaimers is true.</summary>
	public GameObject objDisclaimer;
	
	bool mute = false;
	
	int garsQuiFaitLeSon = 0;

	public void Exit()
	{
		Application.Quit();
	}
	
	public void ReturnToGame()
	{
		// The display is a submenu's content: it closes through the submenu, whose state follows.
		if(objDisplay!=null) 
			objDisplay.transform.parent.GetComponent<UISubmenu1>().Close();
	}
	
	public IEnumerator Start()
	{
	
		// Everything after this line runs on a later frame, not during Start itself.
		yield return new WaitForSeconds(0);
		
		if(RelaisData.data.ContainsKey("Picking.garsQuiFaitLeSon")) {
			// The stored value must be a boxed int. Without this key, the messages go to id 0.
			garsQuiFaitLeSon = (int)RelaisData.data["Picking.garsQuiFaitLeSon"];
		}
		AppliquerVolumeMute();
		// If the setting was never stored, it is stored as true, so the disclaimer shows.
		if(!settings.p.ContainsKey("welcomeDisclaimers"))
			settings.p["welcomeDisclaimers"] = true;
		if(objDisclaimer!=null)
			objDisclaimer.SetActive(bool.Parse(settings.p["welcomeDisclaimers"].ToString()));
		
	}
	
	public void AppliquerVolumeMute()
	{
		if(settings == null || !settings.p.ContainsKey("volumeMute"))
			return;
		// Mute is read before all four channels are applied; a channel whose own key is missing
		// keeps its previous level.
		mute = bool.Parse(settings.p["volumeMute"].ToString());
		AppliquerVolumeUI();
		AppliquerVolumeSon();
		AppliquerVolumeMusique();
		AppliquerVolumeAmbiance();
	}
	
	public void AppliquerVolumeUI()
	{
		if(settings == null || !settings.p.ContainsKey("volumeUI"))
			return;

		// A 0..1 level is scaled to percent and capped at 99: 0.5 gives 50 and 1 gives 99. Mute
		// gives 0 whatever is stored.
		float volumeUI = mute ? 0 : float.Parse(settings.p["volumeUI"].ToString());
		Debug.Log("UIMainMenu1.AppliquerVolumeUI() : "+volumeUI);
		RelaisData.volumeUI = Mathf.Min(volumeUI*100f, 99f);
		// The level travels in RelaisData.volumeUI, not in the message, which carries an empty
		// table.
		RelaisData.AddMessage(garsQuiFaitLeSon,"SetVolumeUI", new Hashtable());
	}

	public void AppliquerVolumeSon()
	{
		if(settings == null || !settings.p.ContainsKey("volumeSon"))
			return;
		
		float volumeSon = mute ? 0 : float.Parse(settings.p["volumeSon"].ToString());
		Debug.Log("UIMainMenu1.AppliquerVolumeSon() : "+volumeSon);
		RelaisData.volumeSon = Mathf.Min(volumeSon*100f, 99f);
		// Same scale as the UI level, paired with RelaisData.volumeSon and the SetVolumeSFX
		// message.
		RelaisData.AddMessage(garsQuiFaitLeSon, "SetVolumeSFX" , new Hashtable());
	}
	
	
	public void AppliquerVolumeMusique()
	{
		if(settings == null || !settings.p.ContainsKey("volumeMusique"))
			return;

		float volumeMusique = mute ? 0 : float.Parse(settings.p["volumeMusique"].ToString());
		Debug.Log("UIMainMenu1.AppliquerVolumeMusique() : "+volumeMusique);
		RelaisData.volumeMusique = Mathf.Min(volumeMusique*100f, 99f);
		RelaisData.AddMessage(garsQuiFaitLeSon,"SetVolumeMusic", new Hashtable());
	}
	
	public void AppliquerVolumeAmbiance()
	{
		if(settings == null || !settings.p.ContainsKey("volumeAmbiance"))
			return;
		
		float volumeAmbiance = mute ? 0 : float.Parse(settings.p["volumeAmbiance"].ToString());
		Debug.Log("UIMainMenu1.AppliquerVolumeAmbiance() : "+volumeAmbiance);
		RelaisData.volumeAmbiance = Mathf.Min(volumeAmbiance*100f, 99f);
		RelaisData.AddMessage(garsQuiFaitLeSon,"SetVolumeAmbiance", new Hashtable());
	}
	
	/// <summary>
	/// Only parses and logs the flag; nothing else changes.
	/// </summary>
	public void AppliquerDebugMode()
	{
		if(settings == null || !settings.p.ContainsKey("debugMode"))
			return;
		
		bool debugMode = bool.Parse(settings.p["debugMode"].ToString());
		Debug.Log("UIMainMenu1.AppliquerDebugMode() : "+debugMode);
	}
	
	/// <summary>
	/// Only logs the flag; within this class, the disclaimer's visibility is set in Start alone.
	/// </summary>
	public void AppliquerDisclaimers()
	{
		if(settings == null || !settings.p.ContainsKey("welcomeDisclaimers"))
			return;
		
		bool bShowWelcomeDisclaimers = bool.Parse(settings.p["welcomeDisclaimers"].ToString());
		Debug.Log("UIMainMenu1.AppliquerDisclaimers() : "+bShowWelcomeDisclaimers);
	}
}
