using UnityEngine;

/// <summary>
/// Slides this object sideways so its widget bounds stay inside the left and right screen margins.
/// </summary>
public class UIAutoMove1 : MonoBehaviour
{
	public float marginLeft = 100;
	public float marginRight = 100;
	public float smoothTime = 0.3f;
	public bool alwaysAdjust;
	public int roundFactor;
	
	private Vector2 exScreen = new Vector2(0, 0);

	public float deltaRight;
	public Bounds bounds;
	
	private float adjustUntil;
	private float xVelocity;

	void Start ()
	{
		adjustUntil = Time.time + 0.5f;
	}
	
	void OnChange()
	{
		adjustUntil = Time.time + 0.5f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Recalculates every frame for half a second after Start or OnChange, then only when the
		// screen size changes.
		if(alwaysAdjust || adjustUntil >= Time.time) {
			CalculateAdjustments();
		}		
		else if(exScreen.x != Screen.width || exScreen.y != Screen.height) {
			exScreen = new Vector2(Screen.width, Screen.height);
			CalculateAdjustments();
		}
		ApplyAdjustments();
	}
	
	void CalculateAdjustments()
	{
		bounds = NGUIMath.CalculateRelativeWidgetBounds(transform.parent,transform);
		// No widget shown (empty bounds at the origin): nothing to keep inside the margins.
		if(bounds.size == Vector3.zero) { deltaRight = 0; return; }
		// A shift right only where the left margin is crossed, and at most what the right margin
		// leaves. Example: width 800, margins 100, bounds 200..600 gives 0; 40..760 gives
		// min(60, -60) = -60.
		deltaRight = Mathf.Min(
			Mathf.Max(0, marginLeft - bounds.min.x),
			Screen.width - bounds.max.x - marginRight
		);
	}
	
	void ApplyAdjustments()
	{
		var pos = transform.localPosition;
		var posTo = pos + Vector3.right * deltaRight;
		
		if(roundFactor > 0)
		{
			posTo.x = Mathf.Round(posTo.x/roundFactor) * roundFactor;
		}
		
		pos.x = Mathf.SmoothDamp(pos.x, posTo.x, ref xVelocity, smoothTime);
		transform.localPosition = pos;
		
		// The remaining distance is kept so later frames keep easing toward the target without
		// recalculating.
		deltaRight = posTo.x - pos.x;
	}
}
