/*
 * Submenus form a tree linked by up (the parent) and activeChild (the parent's open child). Open
 * first closes the parent's open child, then sends MessageOpen. The overridden guards keep a Want
 * state waiting until this menu has no open child, and until the parent is not busy and its
 * activeChild is right for the request. Entry hooks show or hide the tweener object, play the
 * tween forward or back, and keep busy, opened and the parent's activeChild up to date. Opening
 * and Closing finish once the tweener is no longer enabled.
 */
using System;
using UnityEngine;

public class UISubmenu1:SubmenuState
{
	public Transform root;
	public UISubmenu1 up;
	public UITweener tweener;
	public bool opened;
	public bool busy;
	public UISubmenu1 activeChild;
	public UISubmenuButton1 selectedChild;
	public UISubmenuParams1 callerParams;
	public Action onOpening;
	public void Start()
	{
		base.Start ();
		// Only submenus with a parent start hidden; a top-level menu keeps its visibility.
		if (up != null) {
			Visible(false);
		}
	}
	public void Collapse()
	{
		if (activeChild != null) {
			activeChild.Close();
		}
	}
	public void Close()
	{
		// Children are closed first, because the close guard needs activeChild to be null, which a
		// child sets in Entry_Closed.
		Collapse ();
		HandleMessage (new MessageClose ());
	}
	public void Open()
	{
		Open (null);
	}
	public void Open(UISubmenuParams1 callerParams)
	{
		// A null argument keeps the previous callerParams.
		if (callerParams != null) {
			this.callerParams = callerParams;
		}
		if (up != null) {
			up.Collapse();
		}
		HandleMessage (new MessageOpen ());
	}
	public void ReOpen()
	{
		ReOpen (null);
	}
	public void ReOpen(UISubmenuParams1 callerParams)
	{
		if (callerParams != null) {
			this.callerParams = callerParams;
		}
		Debug.Log ("UISubmenu1.ReOpen() : "+gameObject.name);
		HandleMessage (new MessageReOpen ());		
	}
	public void Select(UISubmenuButton1 button)
	{
		// Selecting the same button again does nothing, so its OnActivate is not repeated.
		if (selectedChild == button)
			return;
		if (selectedChild != null) { selectedChild.OnActivate(false); }
		selectedChild = button;
		if (selectedChild != null) { selectedChild.OnActivate(true); }
	}
	public void Visible(bool isActive)
	{
		if (tweener != null) {
			tweener.gameObject.SetActive(isActive);
		}
	}
	public override void Entry_Opening ()
	{
		Visible (true);
		busy = true;
		if (tweener != null) { tweener.Play (true); }
		if (up != null) {
			up.activeChild = this;
		}
		if (onOpening!=null) { onOpening();}
	}
	public override void Entry_Closing ()
	{
		opened = false;
		busy = true;
		if (tweener != null) { tweener.Play (false); }
	}
	public override void Entry_ReOpening ()
	{
		// The tween is reset and the menu hidden here. Trans_ReOpening_Opening passes at once, so
		// Opening replays the tween from the start.
		if (tweener!=null) { tweener.Reset();}
		Visible (false);
	}
	public override void Exit_ReOpening ()
	{
	}
	public override void Entry_Opened ()
	{
		busy = false;
		opened = true;
		SendMessage ("OnOpened",null,SendMessageOptions.DontRequireReceiver);
	}
	public override void Entry_Closed ()
	{
		Visible (false);
		busy = false;
		if (up != null) { up.activeChild=null; }
		SendMessage ("OnClosed",null,SendMessageOptions.DontRequireReceiver);
	}
	public override bool Trans_WantOpen_Opening (DeltaTime m)
	{
		// Example: sibling B is open and A.Open is called. up.Collapse closes B, and A waits in
		// WantOpen until B's Entry_Closed clears up.activeChild and the parent is not busy.
		return activeChild==null && 
			(up==null || (!up.busy && up.activeChild==null)) &&
				true;
	}
	public override bool Trans_WantClose_Closing (DeltaTime m)
	{
		// Only the parent's current active child can start closing.
		return activeChild==null && 
			(up==null || (!up.busy && up.activeChild==this)) &&
				true;
	}
	public override bool Trans_WantReOpen_ReOpening (DeltaTime m)
	{
		return activeChild==null && 
			(up==null || (!up.busy && up.activeChild==this)) &&
				true;
	}
	public override bool Trans_Opening_Opened (DeltaTime m)
	{
		// OnChange is sent to root on every guard check while animating, so the layout can follow
		// the tween.
		if (root!=null) { root.SendMessage("OnChange",null,SendMessageOptions.DontRequireReceiver);}
		if (tweener == null)
			return true;
		// Opening waits until the tweener is no longer enabled, which is taken as the end of the
		// tween.
		return !tweener.enabled;
	}
	public override bool Trans_Closing_Closed (DeltaTime m)
	{
		if (root!=null) { root.SendMessage("OnChange",null,SendMessageOptions.DontRequireReceiver);}
		if (tweener == null)
			return true;
		return !tweener.enabled;
	}
	public override bool Trans_ReOpening_Opening (DeltaTime m)
	{
		return true;
	}
}
