/*
 * Builds a menu's buttons on start from the Hashtable array returned by menuScript's public Build
 * method. Each table describes one button through the keys position, click, toggle, condition,
 * icon and hint. A HotCorner entry reuses mainButton, while the others are instantiated from
 * buttonPrefab, parented under appendTo and retargeted. Components are then wired so clicks,
 * toggles and visibility conditions reach members of menuScript by reflection.
 */
using System.Collections;

using UnityEngine;

public class UIMenuBuilder1 : MonoBehaviour
{
    public UnityEngine.Object buttonPrefab;

    public GameObject appendTo;
    public GameObject hoverRetarget;
    public GameObject forwardRetarget;

    public GameObject mainButton;

    public MonoBehaviour menuScript;

    // executed when the script is being loaded by the engine
    void Start()
    {
        Rebuild();
    }

    // build a new menu based on what `menuScript` returns
    private void Rebuild()
    {
        var children = (Hashtable[])null;

        if (menuScript != null)
        {
            var type = menuScript.GetType();
            var method = type.GetMethod("Build");

            if (method != null)
            {
                children = (Hashtable[])method.Invoke(menuScript, new object[] { });
            }
        }

        // Existing children are destroyed only when Build returned an array, so a missing Build
        // method keeps the old buttons.
        if (children != null)
        {
            if (appendTo != null)
            {
                foreach (Transform child in appendTo.transform)
                {
                    // Destroy takes effect at the end of the frame, so the old buttons still sit
                    // under appendTo while the new ones are added.
                    Destroy(child.gameObject);
                }
            }

            foreach (Hashtable child in children)
            {
                // A Hashtable returns null for a missing key, so absent entries reach the Assign
                // methods as null and are skipped there; a missing position yields an ordinary
                // prefab button.
                var button = MakeButton((string)child["position"]);

                AssignClick(button, (string)child["click"]);
                AssignToggle(button, (string)child["toggle"]);
                AssignCondition(button, (string)child["condition"]);
                AssignIcon(button, (string)child["icon"]);
                AssignTooltip(button, (string[])child["hint"]);
            }
        }
    }

    #region Button Factory

    // creates a new sub-menu button. or, set/use the main button,
    // which is a special case for the entry to the menu.
    private GameObject MakeButton(string position)
    {
        if (position == "HotCorner")
        {
            // entry to menu - use prepackaged
            return mainButton;
        }
        else
        {
            // normal button - create from prefab
            var button = (GameObject)Instantiate(buttonPrefab, Vector3.zero, Quaternion.identity);

            // Only prefab buttons get this setup; the HotCorner main button keeps its own parent,
            // hover and forward targets but still receives the click, toggle, condition, icon and
            // hint settings.
            Append(button);
            HoverRetarget(button);
            ForwardRetarget(button);

            return button;
        }
    }

    #endregion

    #region Configure Buttons

    // append buttons to the host object, if assigned
    private void Append(GameObject g)
    {
        if (appendTo != null)
        {
            g.transform.parent = appendTo.transform;
        }

        // Reparenting keeps the world transform, so position and scale are reset to put the button
        // at the parent's origin with unit scale.
        g.transform.localPosition = Vector3.zero;
        g.transform.localScale = Vector3.one;
    }

    // if hover retarget assigned, assign all hover ops there
    private void HoverRetarget(GameObject g)
    {
        if (hoverRetarget != null)
        {
            var h = g.GetComponent<UIHoverOther1>();

            if (h == null)
            {
                h = g.AddComponent<UIHoverOther1>();
            }

            h.target = hoverRetarget;
        }
    }

    // if forward retarget assigned, point forwarding
    // objects to `forwardRetarget`
    private void ForwardRetarget(GameObject g)
    {
        if (forwardRetarget != null)
        {
            var forwarders = g.GetComponents<UIForwardEvents>();

            foreach (var forward in forwarders)
            {
                // Forwarders whose target was set in the prefab keep it; only unset ones are
                // pointed at forwardRetarget.
                if (forward.target == null)
                {
                    forward.target = forwardRetarget;
                }
            }
        }
    }

    // configure a primary action on mouse-up
    private void AssignClick(GameObject g, string click)
    {
        if (string.IsNullOrEmpty(click)) return;

        var method = g.GetComponent<UICallMethod1>();

        if (method == null)
        {
            method = g.AddComponent<UICallMethod1>();
        }

        var button = g.GetComponent<UIButtonClick1>();

        if (button == null)
        {
            button = g.AddComponent<UIButtonClick1>();
        }

        // Resulting chain: UIButtonClick1.OnClick plays this UICallMethod1, which invokes the
        // method named click on menuScript.
        button.message = method;

        method.target = menuScript;
        method.message = click;
    }

    // set up a toggle
    private void AssignToggle(GameObject g, string toggle)
    {
        if (string.IsNullOrEmpty(toggle)) return;

        var button = g.GetComponent<UIButtonToggle1>();

        if (button == null)
        {
            button = g.AddComponent<UIButtonToggle1>();
        }

        var value = g.GetComponent<UIPropertyVariable1>();

        if (value == null)
        {
            value = g.AddComponent<UIPropertyVariable1>();
        }

        button.property = value;

        value.target = menuScript;
        // value is typed as UIPropertyVariable1, whose own name field hides Component.name, so
        // this sets the bound member name, not the object's name.
        value.name = toggle;
    }

    private void AssignCondition(GameObject g, string condition)
    {
        if (g == null || string.IsNullOrEmpty(condition)) return;

        var method = g.GetComponent<UICallCondition1>();

        // Unlike click and toggle, a condition is wired only when the button already has a
        // UICallCondition1; none is added.
        if (method != null)
        {
            method.target = menuScript;
            method.condition = condition;
        }
    }

    // resource to slot into the button's texture receiver component (if there is one)
    private void AssignIcon(GameObject g, string path)
    {
        if (g == null) return;

        var set = g.GetComponent<UISetTexture1>();

        if (set != null)
        {
            // The icon value is a Resources path under Textures/UI/; for example Save loads
            // Textures/UI/Save.
            set.SetTexture((Texture)Resources.Load("Textures/UI/" + path));
        }
    }

    // props to tooltip
    private void AssignTooltip(GameObject g, string[] hint)
    {
        if (g == null || hint == null) return;

        var tooltip = g.GetComponent<UIShowTooltip1>();

        if (tooltip == null) return;

        // hint needs title and text entries; an optional third entry names a Tooltip.Width member
        // such as Large, and an unknown name makes Enum.Parse throw.
        tooltip.title = hint[0];
        tooltip.text = hint[1];

        if (hint.Length > 2 && !string.IsNullOrEmpty(hint[2]))
        {
            tooltip.width = (Tooltip.Width)System.Enum.Parse(typeof(Tooltip.Width), hint[2]);
        }
    }

    #endregion
}
