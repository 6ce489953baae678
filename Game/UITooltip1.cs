using UnityEngine;

/// <summary>
/// The tooltip box that Tooltip drives: placed at the given point, with its title and text, the
/// arrow of its direction shown and the width of its size. It sits on its own object (Show and
/// Hide switch that object), not on Tooltip's, which must stay findable by name.
/// </summary>
public class UITooltip1 : MonoBehaviour
{
	// Same value order as Tooltip.Direction and Tooltip.Width, which Tooltip casts to these.
	public enum ArrowDir { Down, Left, Right, Up }
	public enum BoxWidth { Small, Medium, Large }

	public UILabel title;
	public UILabel content;
	public UISprite background;
	/// <summary>One arrow object per ArrowDir, in its order.</summary>
	public GameObject[] arrows = new GameObject[4];
	/// <summary>Box width in pixels per BoxWidth, in its order.</summary>
	public int[] widths = { 160, 240, 360 };

	public void Init(Vector2 position, ArrowDir dir, BoxWidth width, string title, string content)
	{
		transform.localPosition = new Vector3(position.x, position.y, transform.localPosition.z);
		int w = widths[(int)width];
		if (this.title != null) this.title.text = title;
		if (this.content != null) { this.content.text = content; this.content.lineWidth = w; }
		if (background != null)
		{
			Vector3 s = background.transform.localScale;
			background.transform.localScale = new Vector3(w, s.y, s.z);
		}
		for (int i = 0; i < arrows.Length; i++)
			if (arrows[i] != null) arrows[i].SetActive(i == (int)dir);
	}

	public void Show() { gameObject.SetActive(true); }

	public void Hide() { gameObject.SetActive(false); }
}
