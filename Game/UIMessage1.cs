/*
 * Base for actions that UIButtonClick1 starts by calling Play(true).
 */
using UnityEngine;

public abstract class UIMessage1 : MonoBehaviour
{
    public abstract void Play(bool forward);
}
