/*
 * A settings slider that maps its 0..1 position onto the range min..max. Refresh shows the value
 * rounded, or multiplied by 100 when percent is set.
 */
using UnityEngine;

public class UIInputSlider1 : UIInputWidget1 
{
	public UILabel title;
	public UILabel data;
	public UISlider slider;
	public float min = 0f;
	public float max = 1f;
	public bool percent = false;
	
	public override object Value { 
		get
		{
			return Mathf.Lerp(min, max, slider.sliderValue);
		}
		
		set 
		{
			var t = float.Parse(value.ToString());
			// Values outside the range clamp to the ends: with min 0 and max 10, 2.5 gives 0.25
			// and 12 gives 1.
			slider.sliderValue = t <= min ? 0 : t >= max ? 1 : (t - min)/(max-min);
		}
	}

	public override void Refresh() {

		var v = (float)Value;
		
		if(slider!=null && data!=null) {
			
			if(percent) {
				data.text = "" + Mathf.RoundToInt(100f * v) + "%";
			}
			else {
				data.text = "" + Mathf.RoundToInt(v);
			}
		}
		
		base.Refresh();
	}
}
