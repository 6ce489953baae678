/*
 * Shows the panel when enabled and plays the fade on OnTerrainReady. Once the fade tweener is no
 * longer enabled, Update hides the panel, and the started flag ensures this happens once per fade.
 */
using UnityEngine;

public class UILoadingScreen1 : MonoBehaviour {
	
	public GameObject objPanel;
	public UITweener tweenerFade; 
	public bool started = false;
	
	public void Start()
	{
	
	}

	public void OnEnable()
	{
		if(objPanel!=null) objPanel.SetActive(true);
	}
	
	public void OnTerrainReady()
	{
		if(tweenerFade!=null) tweenerFade.Play(true);
		started = true;
	}
	
	public void Update()
	{
		if(tweenerFade != null) {
			if(!tweenerFade.enabled && started) {
				started = false;
				if(objPanel!=null) objPanel.SetActive(false);
			}
		}
	}
}
