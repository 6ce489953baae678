using UnityEngine;
using Solmerex.Trigger;

namespace Solmerex.Trigger
{
    /// <summary>
    /// Receivers are found by member name, so renaming a member stops the methods that use the old
    /// name.
    /// </summary>
    public enum Trigger
    {
        OnAny, // any trigger that occurs
        OnDebut, // started
        OnFin, // finished
        OnInvalide, // invalid
        OnParams, // new params
        OnMort, // death
        OnHover, // hovering
        OnNever, // never triggers
        OnImpact, // impact with a decently fast object
        Apply, // values to apply (ClickConfirm: its start values are set)
        Comment1, // free use (ClickConfirm: its life span is over)
    }

    /// <summary>
    /// Sent to every handler; sender is the sending component and timestamp the Time.time at
    /// sending.
    /// </summary>
    public class TriggerInfo
    {
        public Trigger trigger;
        public Component sender;
        public float timestamp;
        public object data;
    }
}
