/*
 * A UIMessage1 that, played in either direction, calls target's public parameterless method named
 * message and, if includeIndirectCall, also target's public Call with that name.
 */
using UnityEngine;
using System;
using System.Reflection;

public class UICallMethod1 : UIMessage1
{
    public MonoBehaviour target;
    public string message;
    public bool includeIndirectCall = true;

    public override void Play(bool forward)
    {
        Go();
    }

	private void Go()
    {
        if (target == null || string.IsNullOrEmpty(message)) return;

        Type type = target.GetType();
        MethodInfo method = type.GetMethod(message);
        if (method != null)
        {
            method.Invoke(target, new object[] { });
        }

        // Both calls can run: a target having the named method and a Call method receives both.
        if(includeIndirectCall)
        {
            method = type.GetMethod("Call");
            if(method != null)
            {
                method.Invoke(target, new object[] {message });
            }
        }
    }
}
