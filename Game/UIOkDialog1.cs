/*
 * A generic dialog that each frame pushes its title, description, button texts and actions into
 * its labels and buttons, so fields set after it appears still show. nButtons controls the buttons
 * shown: 1 hides the second, and 0 hides both.
 */
using UnityEngine;
using System;

public class UIOkDialog1 : MonoBehaviour 
{
	public UILabel uiTitle;
	public UILabel uiDescription;
	public UICommandButton1 command1;
	public UICommandButton1 command2;

	public string title;
	public string description;
	public string text1;
	public string text2;
	public int nButtons = 1;
	public Action on1;
	public Action on2;
	
	void Update()
	{
		if(command1 != null) {
			// An empty text leaves the button's label as it was, because the button skips empty
			// text.
			command1.text = text1; 
			command1.gameObject.SetActive(nButtons>=1);
		}
		if(command2 != null) {
			command2.text = text2; 
			command2.gameObject.SetActive(nButtons>=2);
		}
		if(uiTitle != null) {
			uiTitle.text = title;
		}
		if(uiDescription != null) {
			uiDescription.text = description;
		}
		if(command1!=null) command1.onClick = on1;
		if(command2!=null) command2.onClick = on2;
	}
	
}
