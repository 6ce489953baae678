/*
 * Fills a container with one prefab copy for each table that a populator script returns from
 * GetMenuItems. The call is made by reflection, with options taken from the calling submenu:
 * command, mode, settings and a new-name label. A rebuild starts on enable, activation or click,
 * and runs as a coroutine that clears the old children, waits a frame, adds the items, pads the
 * grid's last row with fillers and then sets ready. Only one entry is selected at a time. The
 * script is also called by name through GetCurrentChoice and SetCurrentChoice to read and store
 * the current value.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UIMenuPopulator1 : MonoBehaviour
{
	public MonoBehaviour populator;
	public Transform container;
	public UISubmenu1 menu;
	public string mode;
	public string command;
	public Object prefab;
	public Object prefabFiller;
	public UIMenuItem1 selected;
	public UISettings1 settings;
	public UILabel newNameLabel;
	
	public UIGrid grid;
	
	public bool ready = false;
	
	public bool autoSelect = false;
	public bool repositionClipping = false;
	
	List<UIMenuItem1> menuItems = new List<UIMenuItem1>();
	
	void OnEnable()
	{
		Refresh();
	}
	
	void OnActivate()
	{
		Refresh();
	}
	
	void OnClick()
	{
		Refresh();
	}
	
	void OnDisable()
	{
		ready = false;
	}
	
	public void Refresh()
	{
		ready = false;
		// A build still running is dropped, so that its items are not added a second time.
		StopAllCoroutines();
		StartCoroutine(Build(delegate { ready = true; } )); 
	}
	
	public Hashtable GetOptions()
	{
		if(menu!=null && menu.callerParams!=null) {
			// Parameters from the caller override the inspector's command and mode, and remain in
			// those fields afterwards.
			command = menu.callerParams.command;
			mode = menu.callerParams.mode;
		}
		var options = new Hashtable {
			{ "command",command },
			{ "mode",mode },
			{ "settings", settings!=null ? settings.p : new Hashtable() }
		};
		if(newNameLabel!=null) {
			options["newName"] = newNameLabel;
		}
		return options;
	}
	
	public Hashtable GetCurrentItem()
	{
		var options = GetOptions();
		// Until the list is built, the populator script supplies the current item. Once it is
		// ready, the selected entry's table is used, or null if nothing is selected.
		return !ready ? 
					(Hashtable)populator.GetType().GetMethod("GetCurrentChoice").Invoke(populator, new object[] {options}) 
					: (selected!=null) ? selected.item : null;
	}
	
	public void SetCurrentItem(Hashtable item)
	{
		Debug.Log("UIMenuPopulator1.SetCurrentItem() : "+(item!=null ? item["title"] : null));
		
		var options = GetOptions();
		if(item!=null) {
			// A null item stores nothing.
			populator.GetType().GetMethod("SetCurrentChoice").Invoke(populator, new object[]{options, item});
		}
	}
	
	IEnumerator Build(System.Action onDone)
	{
		IEnumerable<Hashtable> items = null;
		// Without a populator script, the build still clears the list and ends ready with no
		// entries.
		if(populator!=null) {
			try {	
				var options = GetOptions();
				// If GetMenuItems fails or returns the wrong type, the error is logged and the
				// build ends before Clear, so the old items stay and ready stays false.
				items = (IEnumerable<Hashtable>) populator.GetType().GetMethod("GetMenuItems").Invoke(populator, new object[] {options});
			}
			catch(System.Exception e) { 
				Debug.LogWarning(e); yield break;
			}
		}
		
		Clear();
		
		// Destroy takes effect at the end of the frame, so after this wait the old children are
		// gone before the new ones are laid out.
		yield return new WaitForSeconds(0);
		
		int n=0;
		
		menuItems.Clear();
		if(items!=null)
		{
			try 
			{
				// The items are enumerated here, so a lazily produced sequence that throws midway
				// keeps the entries added before the error.
				foreach(var item in items)
				{
					menuItems.Add(
						AddItem(item, n)	
					);
					++n;
				}
			}
			catch(System.Exception e) { 
				Debug.LogWarning(e); 
			} 
		}
		
		if(grid != null)
		{
			var len = grid.maxPerLine;
			// Fillers complete the last row: with maxPerLine 4, 10 items give (4 - 2) % 4 = 2
			// fillers, and 8 items give 0.
			var want = len > 0 ? (len - (n % len)) % len : 0;
			
			for(var i = 0; i < want; i++)
				AddFiller(n++);
			
			grid.Reposition();
		}
		
		if(repositionClipping)
		{
			var panels = GetComponentsInChildren<UIDraggablePanel>();
			foreach(var pan in panels)
			{
				pan.repositionClipping = true;
				// Each draggable panel below is moved back to its origin and has its clipping
				// repositioned.
				pan.transform.localPosition = Vector3.zero;
			}
		}
		
		if(onDone!=null) onDone();
	}
	
	void Update() 
	{
		if(!ready) return;
		
		// Once the build is done, an empty selection is filled with the first entry, so an outside
		// Select(null) is undone on the next frame.
		if(autoSelect && selected==null && menuItems.Count>0) {
			Select(menuItems[0]);
		}
	}
	
	void Clear() 
	{
		// Deselecting first means the old entry receives OnActivate(false) before it is destroyed.
		Select(null);
		foreach (Transform t in container.transform) {
			Destroy(t.gameObject);
		}
	}
	
	UIMenuItem1 AddItem(Hashtable item, int i)
	{
		
		var go = (GameObject)Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
		go.name = "Item "+i;
		go.transform.parent = container;
		// Setting the parent keeps the copy's world scale, so the local scale is reset to one
		// afterwards.
		go.transform.localScale = Vector3.one; 
		go.layer = container.gameObject.layer;
		var selMenuItem = go.GetComponent<UIMenuItem1>();
		if(selMenuItem !=null ) {
			// populator and item are set before Init, so Init can read them.
			selMenuItem.populator = this;
			selMenuItem.item = item;
			selMenuItem.Init(item);
		}
		return selMenuItem;
	}
	
	void AddFiller(int i)
	{
		if(prefabFiller == null) return;
		
		var go = (GameObject)Object.Instantiate(prefabFiller, Vector3.zero, Quaternion.identity);
		go.name = "Item "+i;
		go.transform.parent = container;
		go.transform.localScale = Vector3.one; 
		go.layer = container.gameObject.layer;
	}
	
	public void Select(UIMenuItem1 uiItem) {	
		
		// The old entry is released before the new one is marked, so selecting the same entry
		// again sends false and then true.
		if(selected != null) {
			selected.selected = false;
			selected.SendMessage("OnActivate", false, SendMessageOptions.DontRequireReceiver);
		}
		
		selected = uiItem;
		
		if(selected != null) {
			selected.selected = true;
			selected.SendMessage("OnActivate", true, SendMessageOptions.DontRequireReceiver);
		}
		
	}
}
