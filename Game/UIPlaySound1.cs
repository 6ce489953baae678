/*
 * Forwards UI sound events to separately assigned sound behaviours as a "Jouer" message. Nothing
 * happens when no behaviour is assigned or sound is globally disabled, and a target without that
 * method is silently ignored.
 */
using UnityEngine;
public class UIPlaySound1:MonoBehaviour
{
	/// <summary>
	/// Static, so setting it mutes every instance at once.
	/// </summary>
	public static bool disableSound=false;
	public UIMainMenu1 menu;
	public MonoBehaviour sonSelect;
	public MonoBehaviour sonRollover;
	public MonoBehaviour sonSlideIn;
	public MonoBehaviour sonSlideOut;
	public void OnSelect ()
	{
		if (sonSelect!=null && !disableSound) {
			sonSelect.SendMessage("Jouer",null,SendMessageOptions.DontRequireReceiver);
		}
	}
	public void OnRollover ()
	{
		if (sonRollover!=null && !disableSound) {
			sonRollover.SendMessage ("Jouer", null, SendMessageOptions.DontRequireReceiver);
		}
	}
	public void OnSlideIn ()
	{
		if (sonSlideIn != null && !disableSound) {
			sonSlideIn.SendMessage("Jouer",null,SendMessageOptions.DontRequireReceiver);
		}
	}
	public void OnSlideOut ()
	{
		if (sonSlideOut != null && !disableSound) {
			sonSlideOut.SendMessage("Jouer",null,SendMessageOptions.DontRequireReceiver);
		}
	}
}
