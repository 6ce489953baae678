/*
 * On click, plays the assigned UIMessage1 forward; without one, nothing happens.
 */
using UnityEngine;

public class UIButtonClick1 : UIActivator1
{
    public UIMessage1 message;

    void OnClick()
    {
        if (message != null)
        {
            message.Play(true);
        }
    }
}
