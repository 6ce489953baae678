/*
 * Sends OnActivate to the target every frame while this object or another one reports a hover,
 * then one OnActivate(false) after the hover ends and delay seconds pass. The sound gets OnSlideIn
 * or OnSlideOut only when the state it last heard changes.
 */
using UnityEngine;

public class UIButtonActivate1 : MonoBehaviour
{
	public GameObject target;
	public bool isOver;
	public bool isOverOther;
	public float delay;
	public UIPlaySound1 sound;
	
	bool wasHover;
	bool wasHoverSound;
	float startWait;
	
	void Update ()
	{
		var over = isOver || isOverOther;
		if(wasHover != over) { startWait = Time.time; wasHover = over; }
			
		if(target != null)
		{
			// Example: delay 0.5 and the hover ends at 10.0, so false goes out on the first frame
			// at or after 10.5. Resetting startWait to 0 stops it from repeating.
			if(over || (startWait>0 && Time.time >= startWait+delay))
			{
				target.SendMessage("OnActivate", over, SendMessageOptions.DontRequireReceiver);
				startWait = 0;
				
				if(sound != null && wasHoverSound != over) {
					SoundEvent(sound, over ? "OnSlideIn" : "OnSlideOut");			
					wasHoverSound = over;
				}
			}
		}
	}
	
	void OnHover(bool isOver) 
	{
		this.isOver = isOver;
	}

	void OnHoverOther(bool isOver) 
	{
		isOverOther = isOver;
	}
	
	void SoundEvent(MonoBehaviour sound, string eventName)
	{
		sound.SendMessage(eventName, this, SendMessageOptions.DontRequireReceiver);
	}
}
