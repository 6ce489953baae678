/*
 * Shows or hides this GameObject from the bool returned by target's public parameterless method
 * named condition, then, if includeIndirectCall, also calls target's public Check with the
 * condition name.
 */
using UnityEngine;
using System;
using System.Reflection;

public class UICallCondition1 : MonoBehaviour
{
    public MonoBehaviour target;
    public string condition;
    public bool includeIndirectCall = true;

    public void Check()
    {
        if (target == null || string.IsNullOrEmpty(condition)) return;

        Type type = target.GetType();
        MethodInfo method = type.GetMethod(condition);
        if (method != null)
        {
            // The result is cast to bool, so the condition method must return bool.
            gameObject.SetActive((bool)method.Invoke(target, new object[] { }));
        }

        if(includeIndirectCall)
        {
            method = type.GetMethod("Check");
            if(method != null)
            {
                    method.Invoke(target, new object[] {condition });
            }
        }
    }
}
