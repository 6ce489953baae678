/*
 * Uses reflection to call a named public method on a target script when one of the chosen events
 * arrives. Unless immediate is set, a request does not run at once: the first Update turns willGo
 * into go, and the next Update makes the call.
 */
using UnityEngine;
using System;
using System.Reflection;

public class UICallMethod2 : MonoBehaviour {
	
	public bool onPress;
	public bool onClick = true;
	public bool onEnable;
	public bool onDisable;
	public bool onStart;
	public bool onOpened;
	public bool onClosed;
	public bool onHover;
	public bool onHoverIn;
	public bool onHoverOut;

	public MonoBehaviour target;
	public string message;
	public string[] args;
	
	public bool immediate;

	bool go=false;
	bool willGo=false;
	
	public void OnClick()	{	if(onClick)		Request();	}
	public void OnPress()	{	if(onPress)		Request();	}
	public void OnEnable()	{	if(onEnable)	Request();	}
	// A disabled object gets no Update, so the call on disable is made at once.
	public void OnDisable()	{	if(onDisable)	Go();	}
	public void OnOpened()	{	if(onOpened)	Request();	}
	public void OnClosed()	{	if(onClosed)	Request();	}
	/// <summary>
	/// Plain onHover fires on both enter and leave, while onHoverIn and onHoverOut each pick one
	/// direction.
	/// </summary>
	public void OnHover(bool forward) { if(onHover || (onHoverIn && forward) || (onHoverOut && !forward) ) Request(); }
	
	public void Start() {
		if(onStart)		Request();	
	}
	
	void Request() {
		if(immediate) {
			Go();
			return;
		}
		willGo = true;
	}
	
	void Update() {
		if(go) {
			go = false;
			Go();
		}
		if(willGo) {
			willGo = false;
			go = true;
		}
	}
	
	public void Go() {
		if(target == null || string.IsNullOrEmpty(message)) return;
		Type t = target.GetType();
		MethodInfo method = t.GetMethod(message);
		if(method != null) {	
			// The string args become the call's arguments, so their count and types must match the
			// method's parameters or Invoke throws. A null args array calls the method with no
			// arguments.
			method.Invoke(target, args != null ? args : new object[] {} );
		}
		else {
			Debug.LogWarning("UICallMethod2.Go() : method '"+message+"' of script '"+target.name+"' doesn't exist.");
		}
	}
}
