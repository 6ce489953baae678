/*
 * A settings field that shows the title of the current choice and, when activated, opens a
 * populated list beside it. Picking an entry copies its title into the label and closes the list,
 * and OnSubmit stores that entry back through the populator. Update follows the populator's ready
 * flag to tell when the list has been built, rebuilt or disabled.
 */
using UnityEngine;
using System;

public class UIInputList1 : MonoBehaviour
{
	public UILabel data;
	
	public Transform menusRoot;
	public UISubmenu1 menuUp;
	
	public Transform populatorRoot;
	public UIMenuPopulator1 populator;
	public UISubmenu1 populatorMenu;
	public MonoBehaviour populatorScript;
	
	bool ready = false;
	
	void OnEnable()
	{
		Debug.Log("UIInputList1.OnEnable()");
		
		if(populator!=null && data!=null) {
		
			if(populatorScript!=null) {
				populator.populator = populatorScript;
			}

			if(populatorMenu!=null && menuUp!=null) {
				populatorMenu.up = menuUp;
			}
			
			var selectedItem = populator.GetCurrentItem();
			try { 
				// A null item shows Unknown. A title that is not a string fails the cast, and the
				// error is only logged.
				data.text = (selectedItem!=null) ? (string)selectedItem["title"] : "Unknown";
			}
			catch(Exception e) { Debug.Log (e); } 
		}
	}
	
	bool forward = false;
	
	public void Open () {
		Debug.Log ("UIInputList1.Open()");
		
		ready = false;
		
		if(populatorMenu != null && populatorScript != null)
		{
			populatorMenu.onOpening = delegate {
				populator.populator = populatorScript;
			};		
		}
		
		Align();
	}
	
	public void Close () {
		Debug.Log ("UIInputList1.Close()");
		forward = false;
		
		populatorMenu.Close();
		populatorMenu.up.Select(null);
		if(populator != null) populator.ready = false;
		ready = false;
	}
	
	void OnActivate(bool forward) {
		Go(forward);
	}
	
	void OnClick() {
		
	}
	
	void OnSubmit() {
		if(populator!=null && selected!=null) {
			populator.SetCurrentItem(selected.item);
		}
	}
	
	void Go(bool forward) {
		// Only a change of direction acts, so OnActivate(true) repeated every frame while hovered
		// opens the list just once.
		if(this.forward != forward) {
			this.forward = forward;
			
			if(forward) {
				Open();
			}
			else {
				Close();
			}
		}
	}
	
	UITextItem1 selected;
	
	void Align () {
		if(populatorRoot != null && menusRoot != null)
		{
			var bounds = NGUIMath.CalculateRelativeWidgetBounds(menusRoot, transform);
			// Bounds are those of this field, measured in menusRoot's space, and the list sits 16
			// units past their right edge: max.x 200 gives x 216. The list keeps its own y and z.
			var target = new Vector3(bounds.max.x+16, bounds.max.y, 0);
			target.y = populatorRoot.localPosition.y;
			target.z = populatorRoot.localPosition.z;
			populatorRoot.localPosition = target;
		}
	}
	
	void GetData() { 
		if(data!=null && populator!=null && populator.selected!=null) {
			// The cast throws if the selected entry is a different kind of menu item.
			var textItem = (UITextItem1) populator.selected;
			if(textItem!=null && textItem.title != null) {
				data.text = textItem.title.text;
				selected = textItem;
			}
		}
	}
	
	void Update () {
	
		if(populator==null) return;
		
		// On the frame the list finishes building, the label takes the current selection and the
		// populator's selection is cleared before the check below.
		if(populator.ready && !ready) {
			GetData();
			populator.Select(null);
		}
		
		// When the list stops being ready, because it was disabled or is rebuilding, this field
		// closes.
		if(!populator.ready && ready) {
			Close();
		}

		ready = populator.ready;
		
		// Any selection made while the list is ready counts as the pick: its title is copied and
		// the list closes.
		if(ready && populator.selected != null) {
			GetData();
			Close();
		}
	}
}
