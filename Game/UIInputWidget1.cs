/*
 * Base class for settings inputs, each bound to one key in settings.p. On the first Update, the
 * stored value is loaded into the widget, and Refresh writes the widget's value back. With
 * autoSubmit, any difference is written in the same frame; otherwise, only OnSubmit writes.
 */
using UnityEngine;

public abstract class UIInputWidget1 : MonoBehaviour
{
	public UISettings1 settings;
	public string name;
	public bool autoSubmit;
	
	private bool updated;
	private bool willRefresh;
	
	public abstract object Value { get; set; }
	
	public virtual void Init() {
		if(settings!=null && !string.IsNullOrEmpty(name) && settings.p.ContainsKey(name)) {
			Value = settings.p[name];
		}
	}
	
	public virtual bool ShouldRefresh() {
		// A missing key counts as a change, so autoSubmit creates it on the first frame. Values
		// are compared by their text, so a stored "True" matches a checkbox's true.
		if(settings!=null && !string.IsNullOrEmpty(name) && 
			(!settings.p.ContainsKey(name) || settings.p[name].ToString() != Value.ToString())
		) {
			return true;
		}
		return false;
	}
	
	public virtual void Refresh() {
		if(settings!=null && !string.IsNullOrEmpty(name)) {
			Debug.Log("settings.p["+name+"] was "+settings.p[name]+", want "+ Value);
			settings.p[name] = Value;
		}
	}
	
	void Update() {
		
		if(!updated) {
			Init ();
			updated = true;
		}
		
		if(autoSubmit && ShouldRefresh()) {
			willRefresh = true;
		}
		
		if(willRefresh) {
			Refresh();
			willRefresh = false;
		}
	}
	
	void OnSubmit() {
		Refresh ();
	}
}
