/*
 * A list entry with a label. Init takes the title from the item table and selects the entry when
 * "selected" is true; a click also selects it.
 */
using System.Collections;
using UnityEngine;

public class UITextItem1:UIMenuItem1
{
	public UILabel title;
	public override void Init (Hashtable item)
	{
		if (title!=null) { title.text=(string)item["title"]; }
		// The table must hold a bool under "selected": a missing key unboxes null and throws.
		if ((bool)item["selected"]) {
			populator.Select(this);
		}
	}
	public void OnClick()
	{
		if (populator!=null) { populator.Select(this); }
	}
}
