using UnityEngine;

/// <summary>
/// A UI sound: Jouer, sent by UIPlaySound1, posts the Wwise event on the main camera, where
/// SonEmbiants applies the volumes.
/// </summary>
public class JoueurDeSon : MonoBehaviour
{
	public string evenement;

	void Jouer()
	{
		AkSoundEngine.PostEvent(evenement, Camera.main.gameObject);
	}
}
