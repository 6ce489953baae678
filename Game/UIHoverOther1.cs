/*
 * Relays each hover change to target as an OnHoverOther message.
 */
using UnityEngine;

public class UIHoverOther1 : MonoBehaviour
{
    public GameObject target;

    public void OnHover(bool isOver)
    {
        target.SendMessage("OnHoverOther", isOver, SendMessageOptions.DontRequireReceiver);
    }
}
