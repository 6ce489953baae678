/*
 * Send invokes the target's public parameterless method named message by reflection and returns
 * its result, or null when target, message or method is missing, warning only for a missing
 * method.
 */
using UnityEngine;
using System.Reflection;

public abstract class UIActivator1 : MonoBehaviour
{
    protected object Send(Component target, string message)
    {
        if (target == null || string.IsNullOrEmpty(message)) return null;

        var type = target.GetType();
        var method = type.GetMethod(message);

        if (method != null)
        {
            return method.Invoke(target, new object[] { });
        }

        Debug.LogWarning("UIActivator1.Send() : method '" + message + "' doesn't exist.");

        return null;
    }
}
