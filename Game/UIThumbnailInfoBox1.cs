/*
 * A detail panel that mirrors the populator's selected thumbnail item. When the selection changes,
 * Refresh copies the thumbnail, title and descriptions. It enables each command button only when
 * the item table has a key equal to that button's callback, and it hides the container when
 * nothing is selected.
 */
using UnityEngine;

public class UIThumbnailInfoBox1:MonoBehaviour
{
	public UITexture thumbnail;
	public UILabel title;
	public UILabel desc1;
	public UILabel desc2;
	public UICallbackButton1 command1;
	public UICallbackButton1 command2;
	public bool editableTitle;
	public UIMenuPopulator1 populator;
	public Transform container;
	public UIThumbnailItem1 menuItem;
	private UIThumbnailItem1 exMenuItem;

	public void Refresh()
	{
		container.gameObject.SetActive (menuItem != null);
		if (menuItem == null)
			return;
		if (thumbnail != null && menuItem.thumbnail != null) { thumbnail.mainTexture = menuItem.thumbnail.mainTexture; }
		// When the item has forceRename set, the title is skipped and the label keeps its current
		// text.
		if (title != null && menuItem.title != null && !menuItem.forceRename) { title.text = menuItem.title.text; }
		if (desc1 != null && menuItem.desc1 != null) { desc1.text = menuItem.desc1.text; }
		if (desc2 != null && menuItem.desc2 != null) { desc2.text = menuItem.desc2.text; }
		// A button is disabled when the item table lacks the key named by its callback.
		if (command1!=null) { command1.disabled=!menuItem.item.ContainsKey(command1.callback); }
		if (command2!=null) { command2.disabled=!menuItem.item.ContainsKey(command2.callback); }
	}
	void Update()
	{
		// The selection must be a UIThumbnailItem1 or null; any other item type makes the cast
		// throw.
		if (populator != null) { menuItem = (UIThumbnailItem1)populator.selected; }
		// The check compares references, so later edits to the same item are not copied until the
		// selection changes.
		if (exMenuItem!=menuItem) {
			exMenuItem=menuItem;
			Refresh();
		}
	}
}
