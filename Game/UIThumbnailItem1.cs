/*
 * A menu entry with a thumbnail, title, two descriptions and optional action callbacks, filled
 * from a Hashtable by Init. The thumbnail is shown when "thumbnail" is set; otherwise the
 * placeholder is shown. The checkbox uses the parent as its radio root, and each callback or flag
 * is copied only when its key is present.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIThumbnailItem1:UIMenuItem1
{
	public UITexture thumbnail;
    public UITexture thumbnailMissing;
	public UILabel title;
	public UILabel desc1;
	public UILabel desc2;

	public Action onLoad;
	public Action onSave;
	public Action onDelete;
	public Action onRename;
	public UICheckbox checkbox;
    public bool forceRename;

	public override void Init (Hashtable item)
	{
        if (thumbnail != null)
        {
            // A missing key reads as null, which hides the thumbnail and shows the placeholder.
            Texture thumb = (Texture)item["thumbnail"];
            if (thumb != null)
            {
                thumbnail.mainTexture = thumb;
            }
            thumbnail.gameObject.SetActive(thumb != null);
            if (thumbnailMissing != null)
            {
                thumbnailMissing.gameObject.SetActive(thumb == null);
            }
        }
        else if (thumbnailMissing != null)
        {
            // Only when there is no thumbnail widget can the placeholder's texture come from
            // "thumbnailMissing".
            Texture thumb = (Texture)item["thumbnailMissing"];
            if (thumb != null)
            {
                thumbnailMissing.mainTexture = thumb;
            }
        }
		// Missing keys set the label text to null.
		if (title != null) { title.text = (string)item["title"];}
		if (desc1 != null) { desc1.text = (string)item["desc1"]; }
		if (desc2 != null) { desc2.text = (string)item["desc2"]; }
		// Items sharing this parent act as one radio group.
		if (checkbox!=null) { checkbox.radioButtonRoot=transform.parent; }
		if (item.ContainsKey("onLoad")) { onLoad=(Action)item["onLoad"]; }
		if (item.ContainsKey("onSave")) { onSave=(Action)item["onSave"];}
		if (item.ContainsKey("onDelete")) { onDelete=(Action)item["onDelete"];}
		if (item.ContainsKey("onRename")) { onRename=(Action)item["onRename"]; }
		// UIThumbnailInfoBox1 reads this flag to skip copying the title.
		if (item.ContainsKey("forceRename")) { forceRename=(bool)item["forceRename"];}
	}
	public void OnClick()
	{
		if (populator!=null) { populator.Select(this); }
	}
	public void OnActivate(bool forward)
	{
		// The checkbox must be assigned; the selection calls this to set its checked state.
		checkbox.isChecked = forward;
	}
}
