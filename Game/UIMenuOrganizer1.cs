/*
 * When activated, refreshes a built menu: Check methods run on each button and its tooltip
 * placement is set, then the grid repositions and appendTo's BoxCollider is resized to enclose
 * every child's BoxCollider plus colliderPadding.
 */
using UnityEngine;
using System.Reflection;
using System.Collections.Generic;

public class UIMenuOrganizer1 : MonoBehaviour
{
    public GameObject appendTo;
    public GameObject mainButton;

    public Vector2 colliderPadding;

    public Tooltip.Direction tooltipDirection;
    public Vector2 tooltipRelativePosition;

    void OnActivate()
    {
        // Populate runs first, so active states changed by Check calls are in place before the
        // grid repositions.
        Populate();
        Grid();
    }

    private IEnumerable<Transform> Population()
    {
        if (appendTo != null)
        {
            foreach (Transform child in appendTo.transform)
            {
                yield return child;
            }
        }

        if (mainButton != null)
        {
            yield return mainButton.transform;
        }
    }

    private void Populate()
    {
        if (appendTo == null) return;

        foreach (var child in Population())
        {
            foreach (var script in child.GetComponents<Component>())
            {
                var type = script.GetType();
                // Every component with a public method named Check, UICallCondition1 included, is
                // called with no arguments.
                var method = type.GetMethod("Check");

                if (method != null)
                {
                    method.Invoke(script, new object[] { });
                }
            }

            var tooltip = child.GetComponent<UIShowTooltip1>();

            if (tooltip != null)
            {
                tooltip.direction = tooltipDirection;
                tooltip.relativePosition = tooltipRelativePosition;
            }
        }
    }

    private void Grid()
    {
        if (appendTo == null) return;

        var grid = appendTo.GetComponent<UIGrid>();

        if (grid != null)
        {
            grid.Reposition();
        }

        var menu = appendTo.GetComponent<BoxCollider>();

        if (menu != null)
        {
            // Starts as a zero-size box at the local origin, which the result therefore always
            // includes. Example: 40 by 40 child boxes centred at (0,0) and (0,-50) span y -70 to
            // 20, giving centre y -25 and size (40,90); padding (10,10) makes it (50,100).
            var b = new Bounds(Vector3.zero, Vector3.zero);

            foreach (Transform t in appendTo.transform)
            {
                var box = t.GetComponent<BoxCollider>();

                if (box != null)
                {
                    b.Encapsulate(Box2Bounds(box));
                }
            }

            b.Expand(colliderPadding);

            Bounds2Box(b, menu);
        }
    }

    private Bounds Box2Bounds(BoxCollider box)
    {
        // Uses the child's local position plus collider centre in appendTo's space, ignoring child
        // rotation and scale.
        return new Bounds(box.transform.localPosition + box.center, box.size);
    }

    private void Bounds2Box(Bounds bounds, BoxCollider box)
    {
        // Keeps the collider's own z centre; only x and y follow the bounds.
        box.center = new Vector3(
            bounds.center.x,
            bounds.center.y,
            box.center.z);

        box.size = bounds.size;
    }
}
