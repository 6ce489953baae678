/*
 * Every frame, calls a public parameterless method named by condition on target through
 * reflection, and shows or hides objDisplay by its bool result. When the visibility changes, the
 * grid is repositioned a frame later.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class UISubmenuCondition1:MonoBehaviour
{
	public MonoBehaviour target;
	public string condition;
	public UnityEngine.GameObject objDisplay;
	public UIGrid grid;
	public void Update()
	{
		if (objDisplay!=null && target!=null && !String.IsNullOrEmpty(condition)) {
			Go ();
		}
	}
	IEnumerator WaitAndReposition()
	{
		yield return new WaitForSeconds(0.0f);
		grid.Reposition();
	}
	void Go()
	{
		var t=target.GetType();
		// If no method has that name, nothing happens.
		var m=t.GetMethod(condition);
		if (m!=null) {
			try {
				var wasActive=objDisplay.activeSelf;
				// A result that is not a bool, or an exception inside the method, is caught and
				// logged as a warning.
				objDisplay.SetActive((bool)m.Invoke(target,new System.Object[]{}));
				if (grid!=null && objDisplay.activeSelf!=wasActive) {
					StartCoroutine(WaitAndReposition());
				}
			} catch(System.Exception x) {
				Debug.LogWarning(x);
			}
		}
	}
}
