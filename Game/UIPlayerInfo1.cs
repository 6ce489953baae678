/*
 * Shows one player row's name, two data texts and a colour on child widgets found by name. Each
 * Update, including in the editor, compares the public fields with cached copies and pushes only
 * the values that changed.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIPlayerInfo1:MonoBehaviour
{
	public string title;
	public string data1;
	public string data2;
	public Color color;
	/// <summary>
	/// The caches start as null or default. A null title or a fully transparent black colour is
	/// therefore never pushed on the first Update.
	/// </summary>
	string exTitle;
	string exData1;
	string exData2;
	Color exColor;
	void Update()
	{
		if (title!=exTitle) {
			exTitle=title;
			transform.Find("PlayerName").GetComponent<UILabel>().text=title;
		}
		if (data1!=exData1) {
			exData1=data1;
			transform.Find("Data1_Text").GetComponent<UILabel>().text=data1;
		}
		if (data2!=exData2) {
			exData2=data2;
			transform.Find("Data2_Text").GetComponent<UILabel>().text=data2;
		}
		// One colour tints all four child widgets together.
		if (color!=exColor) {
			exColor=color;
			transform.Find("PlayerName").GetComponent<UILabel>().color=color;
			transform.Find("TabColor").GetComponent<UISprite>().color=color;
			transform.Find("Data1_Text").GetComponent<UILabel>().color=color;
			transform.Find("Data2_Text").GetComponent<UILabel>().color=color;
		}
	}
}
