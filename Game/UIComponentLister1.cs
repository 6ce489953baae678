/*
 * Refreshes the list of scripts on the target object every frame, in the editor as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIComponentLister1 : MonoBehaviour {

	public GameObject target;
	public MonoBehaviour[] components;
	
	void Update () {
		components = target.GetComponents<MonoBehaviour>();
	}
}
