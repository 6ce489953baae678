/*
 * Base class for one populated menu entry. The populator sets populator and item, then calls Init
 * with the entry's table.
 */
using System.Collections;
using UnityEngine;

public abstract class UIMenuItem1 : MonoBehaviour
{
	[HideInInspector] public UIMenuPopulator1 populator;
	[HideInInspector] public Hashtable item;
  
	public bool selected;
	
	public abstract void Init(Hashtable item); 
}
