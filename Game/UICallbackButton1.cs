/*
 * A button that, on click, plays a select sound and runs the Action stored under the callback key
 * of the populator's selected item. Clicks and hover sounds are ignored while the button is
 * disabled or while a populator has nothing selected. Each frame, the disabled tweener plays
 * toward the disabled state.
 */
using UnityEngine;
using System;

public class UICallbackButton1 : MonoBehaviour
{
	public UIMenuPopulator1 populator;
	public string callback;
	public UITweener disabledTweener;
	public bool disabled;
	public UIPlaySound1 sound;

	void Update()
	{
		if(disabledTweener!=null) disabledTweener.Play(disabled);
	}

	public void OnClick() {
		GoSound();
		Go();
	}
	
	public void OnHover(bool forward) {
		// && binds tighter than ||, so a missing populator does not block; only a populator
		// without a selection, or the disabled flag, does.
		if(populator != null && populator.selected == null || disabled) return;
		if(sound != null && forward) {
			SoundEvent(sound, "OnRollover");
		}
	}

	void GoSound() {
		if(populator != null && populator.selected == null || disabled) return;
		if(sound != null) {
			SoundEvent(sound, "OnSelect");
		}
	}
	
	void Go() {
		if(populator != null && populator.selected == null || disabled) return;		
		if(populator != null && populator.selected.item.ContainsKey(callback)) {
			// The stored value must be an Action, or the cast throws.
			Action callbackDelegate = (Action) populator.selected.item[callback];
			if(callbackDelegate!=null) callbackDelegate();
		}
	}
	
	void SoundEvent(MonoBehaviour sound, string eventName)
	{
		sound.SendMessage(eventName, this, SendMessageOptions.DontRequireReceiver);
	}
}
