/*
 * Links a boolean UIProperty1 to a receiver: clicks invert the property, and whenever its value
 * changes Update sends eventName with the new value to eventReceiver.
 */
using UnityEngine;

public class UIButtonToggle1 : UIActivator1
{
    public UIProperty1 property;
    public string eventName;
    public GameObject eventReceiver;

    protected bool wasActive = false;

    void Start()
    {
        if (property == null) return;

        // wasActive stays false here, so a true starting value is sent again by the first Update.
        Go(property.GetBoolValue());
    }

    void OnClick()
    {
        if (property == null) return;
        property.SetValue(!property.GetBoolValue());
    }

    void Update()
    {
        if (property == null) return;

        bool isActive = property.GetBoolValue();

        if (wasActive != isActive)
        {
            Go(isActive);
            wasActive = isActive;
        }
    }

    public void Go(bool forward)
    {
        // An empty name becomes Set and stays so, even when there is no receiver.
        if (string.IsNullOrEmpty(eventName)) eventName = "Set";
        if (eventReceiver == null) return;

        eventReceiver.SendMessage(eventName, forward, SendMessageOptions.DontRequireReceiver);
    }
}
