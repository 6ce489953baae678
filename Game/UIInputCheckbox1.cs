/*
 * A settings input backed by a checkbox. A stored value is parsed from its text, so it must read
 * as true or false.
 */
using UnityEngine;

public class UIInputCheckbox1 : UIInputWidget1 
{
	public UILabel title;
	public UICheckbox checkbox;
	
	public override object Value { 
		get	{ return checkbox.isChecked; }
		set {
			checkbox.isChecked = bool.Parse(value.ToString());
		}
	}

}
