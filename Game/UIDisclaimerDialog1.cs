/*
 * Passes its two actions to the two command buttons every frame, so actions assigned later still
 * reach them.
 */
using UnityEngine;
using System;

public class UIDisclaimerDialog1 : MonoBehaviour 
{
	public UICommandButton1 command1;
	public UICommandButton1 command2;
	
	public Action on1;
	public Action on2;
	
	void Update()
	{
		if(command1!=null) command1.onClick = on1;
		if(command2!=null) command2.onClick = on2;
	}
	
}
