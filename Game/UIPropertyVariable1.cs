/*
 * Binds a value to a public field or property of target, named by name, through reflection, with a
 * private fallback value.
 */
using System;
using System.Linq;
using System.Reflection;

using UnityEngine;

public class UIPropertyVariable1 : UIProperty1
{
    public MonoBehaviour target;
    /// <summary>
    /// Hides Component.name, so code holding this type sets the member name, not the object's name.
    /// </summary>
    public System.String name;

    public bool useInternalBackup;
    private System.Object value;


    public override object GetValue()
    {
        if (target != null && !string.IsNullOrEmpty(name))
        {
            var type = target.GetType();
            // Takes the first public member with that name; when it is neither a field nor a
            // property, the backup value is returned instead.
            var property = type.GetMember(name).FirstOrDefault();

            if (property != null)
            {
                if (property is FieldInfo)
                {
                    return ((FieldInfo)property).GetValue(target);
                }
                else if (property is PropertyInfo)
                {
                    return ((PropertyInfo)property).GetGetMethod().Invoke(target, new object[] { });
                }
            }
        }

        return value;
    }

    public override void SetValue(System.Object value)
    {
        if (target != null && !string.IsNullOrEmpty(name))
        {
            var type = target.GetType();
            var property = type.GetMember(name).FirstOrDefault();

            if (property != null)
            {
                if (property is FieldInfo)
                {
                    ((FieldInfo)property).SetValue(target, value);
                }
                else if (property is PropertyInfo)
                {
                    ((PropertyInfo)property).GetSetMethod().Invoke(target, new object[] { value });
                }
            }
        }
        else if (useInternalBackup)
        {
            // The backup is written only when target or name is missing, not when the member
            // lookup fails; GetValue returns it in both cases, null if never set.
            this.value = value;
        }
    }
}
