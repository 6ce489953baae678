/*
 * A header widget with a title, a time text, an icon and a colour. Each Update, including in the
 * editor, pushes only the changed values to the children named Title, Time and Texture. A change
 * to remaining rewrites content as minutes and seconds.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UITimer1:MonoBehaviour
{
	public string title;
	public string content;
	public int remaining;
	public Texture icon;
	public Color color;
	
	string exTitle;
	string exContent;
	int exRemaining;
	Texture exIcon;
	Color exColor;

	void Update()
	{
		if (title!=exTitle) {
			exTitle=title;
			transform.Find("Title").GetComponent<UILabel>().text=title;
		}
		// remaining is checked before content, so a new remaining replaces content. Setting
		// content alone shows the text as it is.
		if (remaining!=exRemaining) {
			exRemaining=remaining;
			content=FormatTime(remaining);
			transform.Find ("Time").GetComponent<UILabel>().text=content;
		}
		if (content!=exContent) {
			exContent=content;
			transform.Find("Time").GetComponent<UILabel>().text=content;
		}
		if (icon!=exIcon) {
			exIcon=icon;
			transform.Find("Texture").GetComponent<UITexture>().mainTexture=icon;
		}
		if (color!=exColor) {
			exColor=color;
			transform.Find("Time").GetComponent<UILabel>().color=color;
		}
	}
	string FormatTime(int x)
	{
		// Example: 125 becomes "02:05" and 3600 becomes "60:00", since minutes are not capped. A
		// value of -5 gives "00:-5".
		return TwoDigits(x/60)+":"+TwoDigits(x%60);
	}
	string TwoDigits(int x)
	{
		string s=string.Empty+x;
		// Pads only up to two characters; 100 stays "100".
		while(s.Length<2) { s="0"+s; }
		return s;
	}
}
