/*
 * Each frame, the text is copied into the label unless the text is empty. A click sends OnSelect
 * to the sound and then calls whatever onClick a dialog has assigned, and hovering in sends
 * OnRollover.
 */
using UnityEngine;
using System;

public class UICommandButton1 : MonoBehaviour
{
	public UILabel label;
	public string text;
	public Action onClick;
	public UIPlaySound1 sound;

	public void Update()
	{
		if(label!=null && !string.IsNullOrEmpty(text)) label.text = text;
	}
	
	public void OnClick() {
		if(sound != null) { 
			SoundEvent(sound, "OnSelect");
		}
		if(onClick!=null) onClick();
	}
	
	public void OnHover(bool forward) {
		if(sound != null && forward) {
			SoundEvent(sound, "OnRollover");
		}
	}
	
	void SoundEvent(MonoBehaviour sound, string eventName)
	{
		sound.SendMessage(eventName, this, SendMessageOptions.DontRequireReceiver);
	}
}
