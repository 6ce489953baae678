/*
 * Drives a score panel made of player rows built from a prefab inside a grid, plus a header timer.
 * SetPlayerCount rebuilds the rows only when the count differs, then repositions the grid later.
 * The setters only write fields on UIPlayerInfo1 and UITimer1, which push them to their widgets in
 * their own Update.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class UIScoreMenu1:MonoBehaviour
{
	private List<UIPlayerInfo1> players=new List<UIPlayerInfo1>();
	public UIGrid grid;
	public UITimer1 timer;
	public UnityEngine.Object playerInfoPrefab;
	public UnityEngine.GameObject objDisplay;
	public int criticalRemaining;
	public Color regularColor;
	public Color criticalColor;
	public Color disabledColor;
	void Start()
	{
		Init ();
	}
	IEnumerator WaitAndReposition()
	{
		// Defers the reposition past the current frame, because objects destroyed in Init are only
		// removed at the end of the frame and would otherwise still be laid out.
		yield return new WaitForSeconds(0.0f);
		grid.Reposition();
	}
	public void SetVisible(bool visible)
	{
		if (objDisplay!=null) {
			objDisplay.SetActive(visible);
		}
	}
	public void SetPlayerCount(int n)
	{
		// If the count is unchanged, the existing rows and their data are kept. Otherwise every
		// row is rebuilt: going from 3 to 4 destroys 3 rows and creates 4 new ones.
		if (players.Count == n)
			return;
		Init();
		for (int i=0;i<n;i++) {
			AddPlayer();
		}
		StartCoroutine(WaitAndReposition());
	}
	public void SetPlayerInfo(int i, string name, string data1, string data2, Color color)
	{
		// i must be below the number of rows created, or the list indexer throws.
		var player = players[i];
		player.title = name;
		player.data1 = data1;
		player.data2 = data2;
		player.color = color;
	}
	public void SetTimerInfo(string title, int remaining)
	{
		timer.title = title;
		timer.remaining = remaining;
		timer.gameObject.SetActive (true);
		// The comparison is strict: with criticalRemaining at 10, a value of 9 shows criticalColor
		// and 10 shows regularColor.
		timer.color = (remaining < criticalRemaining) ? criticalColor : regularColor;
	}
	public void SetHeaderInfo(string title, string content, bool visible)
	{
		// Shows free text instead of a countdown. The timer's remaining value is left unchanged.
		timer.title = title;
		timer.content = content;
		timer.gameObject.SetActive (visible);
		timer.color = regularColor;
	}
	public void SetHeaderIcon(Texture icon)
	{
		timer.icon = icon;
	}
	void Init()
	{
		// Destroys every child of the grid, not only the rows this class added.
		foreach (Transform tr in grid.transform)
			GameObject.Destroy(tr.gameObject);
		players.Clear();
	}
	void AddPlayer()
	{
		// The prefab must be a GameObject. A row without UIPlayerInfo1 stays in the grid but gets
		// no index for SetPlayerInfo.
		var o=Instantiate(playerInfoPrefab, Vector3.zero, Quaternion.identity) as UnityEngine.GameObject;
		o.transform.parent=grid.transform;
		// The local scale is reset after parenting, so the row takes on the grid's scale.
		o.transform.localScale=Vector3.one;
		o.layer=grid.gameObject.layer;
		var player=o.GetComponent<UIPlayerInfo1>();
		if(player!=null) { players.Add(player);}
	}
}
