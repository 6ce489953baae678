/*
 * A settings input whose value is its label's text; a stored value is written in its string form.
 */
using UnityEngine;

public class UIInputText1 : UIInputWidget1 
{
	public UILabel title;
	public UILabel input;
	
	public override object Value { 
		get { return input.text; }
		set { input.text = value.ToString(); }
	}
}
