/*
 * Holds tooltip contents in inspector fields and, because of ExecuteInEditMode, pushes them to the
 * UITooltip1 every frame, even in the editor; enabling shows it and disabling hides it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Tooltip : MonoBehaviour
{
    public enum Width
    {
        Small,
        Medium,
        Large,
    }

    public enum Direction
    {
        Down,
        Left,
        Right,
        Up,
    }

    public UITooltip1 tooltip;

    public string title;
    public string content;

    public Vector2 position;

	public Direction direction = Direction.Down;
    public Width width;

    private UIAnchor anchor = null;

    /// <summary>
    /// Searches from the tooltip upward for the first UIAnchor and caches it, returning
    /// worldPosition in that anchor's local space, or unchanged when none exists, in which case the
    /// search repeats on each call.
    /// </summary>
    public Vector2 LocalPosition(Vector3 worldPosition)
    {
        if (anchor == null)
        {
            Transform current = tooltip.transform;

            while (current.parent != null && current.GetComponent<UIAnchor>() == null)
            {
                current = current.parent;
            }

            anchor = current.GetComponent<UIAnchor>();
        }

        if (anchor != null)
        {
            return anchor.transform.InverseTransformPoint(worldPosition);
        }
        else
        {
            return worldPosition;
        }
    }

    void Update()
    {
        // The casts map enum members by underlying value: Direction.Left (1) becomes the ArrowDir
        // member whose value is 1.
        tooltip.Init(position, (UITooltip1.ArrowDir)direction, (UITooltip1.BoxWidth)width, title, content);
    }

    void OnEnable()
    {
        Update();
        tooltip.Show();
    }

    void OnDisable()
    {
        tooltip.Hide();
    }
}
