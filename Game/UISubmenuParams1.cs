/*
 * Data on a submenu button; UISubmenuButton1 passes it to the submenu it opens, which stores it as
 * callerParams.
 */
using UnityEngine;

public class UISubmenuParams1:MonoBehaviour
{
	public string command;
	public string mode;
}
