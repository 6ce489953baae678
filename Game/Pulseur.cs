/*
 * Produces fade and pulse factors tied to the day clock. LongFade ramps up after 18h, falls to
 * zero by 5:30 and is cached once per frame. ShortFade saturates it, and the pulse members
 * multiply ShortFade by a cosine wave between two bounds, with a random phase for each instance.
 */
using UnityEngine;

public class Pulseur {
	
	[System.NonSerialized] public static Journee journee;

	public float longFade;
	public int dernierCheck;

	public float longFadeDuration;
	public float shortPluseDuration;
	public Vector2 interval;
	public float pulseOffset;

	public Pulseur (float longFadeDuration, float shortPluseDuration)
		: this(longFadeDuration, shortPluseDuration, 0,1){
	}

	public Pulseur (float longFadeDuration, float shortPluseDuration, float min, float max){
		if (!journee) journee = Journee.instance;
		this.longFadeDuration = longFadeDuration;
		this.shortPluseDuration = shortPluseDuration;
		this.interval = new Vector2(min,max);
		this.pulseOffset = Random.value*Mathf.PI*4;
	}

	public virtual float heure{
		get {
			float h = 0;
			h = !journee ? 6 : journee.Heure;
			// Shifts the clock so that 18h reads 0, e.g. 20h gives 2 and 6h gives 12; with no
			// Journee it assumes 6h.
			return (h+24-18)%24;
		}
	}

	public virtual float LongFade{
		get {
			if (dernierCheck != Time.frameCount){
				float longueurCycle = !journee ? 250 : journee.Longueur;
				float heureInterval = longueurCycle/24;
				float longFadeDurationAdapte = longFadeDuration/heureInterval;
				// Worked case: a 240 s cycle gives 10 s per hour, and a 20 s duration gives a down
				// ramp that starts at 95 and reaches 0 at 115, i.e. 11.5 shifted hours. Lerp
				// clamps, so the value stays 0 beyond that.
				float longFadeDebut = (11.5f-longFadeDurationAdapte)*heureInterval;
				float heureActuelle = heure*heureInterval;
				dernierCheck = Time.frameCount;
				longFade = Mathf.Min(Mathf.Lerp(  0, 1, heureActuelle 										  /longFadeDuration),
				                     Mathf.Lerp(  1, 0, (heureActuelle-longFadeDebut) 					  /longFadeDuration)
				                     );
			}
			return longFade;
		}
	}

	public virtual float ShortFade{
		get {
			// Reads the cached field rather than LongFade, so it reflects the last LongFade read;
			// it reaches 1 once longFade is 0.2.
			return Mathf.Min(longFade*5,1);
		}
	}

	public virtual float ShortPulse{
		get {
			
			float periode = (Time.time+pulseOffset)/shortPluseDuration*Mathf.PI*2;
			return ShortFade*modulation(interval.x,interval.y,periode);
		}
	}

	public virtual float ShortPulseInterval(float min, float max){
		
		float periode = (Time.time+pulseOffset)/shortPluseDuration*Mathf.PI*2;
		return ShortFade*modulation(min,max,periode);
	}

	public virtual float LongPulse{
		get {
			// Same wave, but with a period five times the short one.
			float periode = (Time.time+pulseOffset)/(shortPluseDuration*5)*Mathf.PI*2;
			return ShortFade*(modulation(interval.x,interval.y,periode));
		}
	}
	
	public virtual float modulation(float min, float max, float periode){
		// Gives min at phase 0 and max at phase π.
		return Mathf.Lerp(min,max,0.5f-Mathf.Cos(periode)/2);
	}
}
