using UnityEngine;
using System;

/// <summary>
/// Static front of the scene's one-button dialog (UIOkDialog1): Show fills and opens it, Hide
/// closes it. The first call finds the dialog, so the scene calls Hide once while it is open.
/// </summary>
public static class OkDialog
{
	static UIOkDialog1 dialog;

	static UIOkDialog1 Dialog()
	{
		if (!dialog) dialog = (UIOkDialog1)UnityEngine.Object.FindObjectOfType(typeof(UIOkDialog1));
		return dialog;
	}

	public static void Show(string title, string text, string button, Action onOk)
	{
		UIOkDialog1 d = Dialog();
		d.title = title;
		d.description = text;
		d.text1 = button;
		d.on1 = onOk;
		d.nButtons = 1;
		d.gameObject.SetActive(true);
	}

	public static void Hide()
	{
		Dialog().gameObject.SetActive(false);
	}
}
