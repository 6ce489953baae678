/*
 * Shows a shared Tooltip after the pointer has hovered for delay seconds and hides it on leaving,
 * filling it with this object's texts, width, direction and position. A zero time field means
 * nothing is scheduled.
 */
using UnityEngine;

public class UIShowTooltip1 : MonoBehaviour
{
    public Tooltip tooltip;
    public Tooltip.Direction direction;
    public Tooltip.Width width;
    public Vector2 relativePosition;

    public float delay;

    public string title;
    public string text;

    private float tempsAfficher = 0f;
    private float tempsCacher = 0f;

    void Start()
    {
        if (tooltip == null)
        {
            // Falls back to a scene object named Tooltip when none is assigned.
            var obj = GameObject.Find("Tooltip");

            if (obj != null)
            {
                tooltip = obj.GetComponent<Tooltip>();
            }
        }
    }

    public void OnHover(bool isOver)
    {
        // Re-entering while a show is pending keeps the first deadline; entering cancels any
        // pending hide, and leaving cancels a pending show.
        if (isOver && tempsAfficher == 0)
        {
            tempsAfficher = Time.time + delay;
            tempsCacher = 0;
        }

        if (!isOver && tempsCacher == 0)
        {
            tempsAfficher = 0;
            tempsCacher = Time.time;
        }
    }

    void Update()
    {
        if (tooltip == null) return;

        bool showTooltip = tempsAfficher != 0 && Time.time >= tempsAfficher;
        bool hidingTooltip = tempsCacher != 0 && Time.time >= tempsCacher;

        if (showTooltip)
        {
            tooltip.title = title;
            tooltip.content = text;
            tooltip.direction = direction;
            tooltip.width = width;
            // Placed in the tooltip anchor's local space, offset by relativePosition.
            tooltip.position = tooltip.LocalPosition(transform.position) + relativePosition;

            // Enabling runs Tooltip.OnEnable, which initialises and shows it; disabling hides it.
            tooltip.enabled = true;
            tempsAfficher = 0;
        }
        else if (hidingTooltip)
        {
            tooltip.enabled = false;
            tempsCacher = 0;
        }
    }
}
