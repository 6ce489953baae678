/*
 * Abstract value source; GetBoolValue reads null as false and otherwise casts the value to bool.
 */
using UnityEngine;

public abstract class UIProperty1 : MonoBehaviour
{
    public abstract object GetValue();
    public abstract void SetValue(object o);

    public bool GetBoolValue()
    {
        var o = GetValue();
        return (o != null && (bool)o);
    }
}
