// Put this on controls that should save the current interface

using UnityEngine;

/// <summary>
/// On click sends "OnSubmit" to each target and to settings.
/// </summary>
public class UIApplyButton1 : MonoBehaviour
{
	public MonoBehaviour[] targets;	
	public UISettings1 settings;
		
	void OnClick ()
	{
		if (targets != null) {
			foreach(MonoBehaviour target in targets) {
				// Null entries are skipped, and targets without a handler are ignored.
				if (target != null) target.SendMessage("OnSubmit", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		if (settings != null) settings.SendMessage("OnSubmit", SendMessageOptions.DontRequireReceiver);
	}	
}
