/*
 * Links a parent menu (up) with the submenu it opens (down). A press or click plays a select sound
 * if this button is not already selected. It then closes the parent's open child, opens or
 * re-opens down with the UISubmenuParams1 from this GameObject, and finally marks itself selected
 * in the parent.
 */
using UnityEngine;

public class UISubmenuButton1:MonoBehaviour
{
	public UISubmenu1 up;
	public UISubmenu1 down;
	public UIPlaySound1 sound;
	void Start()
	{
		// Forwarders that have no target are pointed at this button, so events from its children
		// reach these handlers.
		var forwarders=GetComponentsInChildren<UIForwardEvents>();
		foreach(var forwarder in forwarders) {
			if (forwarder.target==null) { forwarder.target=gameObject; }
		}
	}
	public void OnPress()
	{
		Go ();
	}
	public void OnClick()
	{
		Go ();
	}
	public void OnHover(bool forward)
	{
		if (sound!=null && forward) { SoundEvent(sound,"OnRollover"); }
	}
	void Go()
	{
		if (sound!=null && up!=null && up.selectedChild!=this) { SoundEvent(sound, "OnSelect"); }
	
		if (up != null) {
			up.Collapse();
		}
		if (down != null) {
			// Trace: down is Opened. up.Collapse sends it MessageClose (WantClose), and ReOpen
			// then turns that into WantReOpen. The shared submenu replays with the new button's
			// params.
			if (down.opened && up!=null && up.selectedChild!=null && up.selectedChild!=this && up!=down) {
				down.ReOpen(GetComponent<UISubmenuParams1>());
			} else {
				down.Open(GetComponent<UISubmenuParams1>());
			}
		}
		if (up != null) {
			up.Select (this);	
		}
	}
	void SoundEvent(MonoBehaviour sound,string eventName)
	{
		sound.SendMessage (eventName, this, SendMessageOptions.DontRequireReceiver);
	}
	public void OnActivate(bool forward)
	{
		// Broadcasts to each child transform, not to the button itself.
		foreach (Transform tr in transform) {
			tr.BroadcastMessage ("OnActivate", forward, SendMessageOptions.DontRequireReceiver);
		}
	}
}
