/*
 * Watches a public field, named by variable, on target through reflection and, when its value
 * changes, eases the field from the old value to the new one over animDuree seconds along a named
 * curve. Without a target or such a field it animates its own stored value instead.
 */
#pragma warning disable 1591

using System;
using UnityEngine;
using System.Reflection;

[System.Serializable]
[ExecuteInEditMode]
public class AnimateurDeVariable : MonoBehaviour
{
	public MonoBehaviour target;
	public string variable;
	public float animDuree;
	public string animCourbe;
	public AnimationCurve animCurve;
	public bool anim = false;
	public bool ready = false;
	public bool editorTime = false;
	private float animDebut;
	private float animFin;
	private object value = null;
	private object valueDebut;
	private object valueFin;
	private Func<object, object, float, object> valueLerp;


	public virtual void Start()
	{
		value = null;
		ready = false;
	}

	public virtual void LateUpdate()
	{
		float time = Time.time;

		if ( !ready || value == null )
		{
			value = GetValue();

			anim = false;
			ready = true;
		}

		object valueNouveau = GetValue();

		// A change while animating restarts from the current in-between value; the animation's own
		// writes match value and trigger nothing.
		if ( !object.Equals(valueNouveau, value))
		{
			anim = true;
			animCurve = Courbes.Get(animCourbe);	// if a new value is assigned to variable, start the animation
			animDebut = time;
			animFin = animDebut + animDuree;
			valueDebut = value;
			valueFin = valueNouveau;

			// The blend is chosen by the old value's runtime type; other types jump to the new
			// value at the end. Example: a float changing from 0 to 10 at time 5 with animDuree 2
			// gets Lerp(0, 10, curve(0.5)) at time 6.
			switch (value.GetType().ToString())
			{
				case "System.Single":
					valueLerp = (a, b, t) => Mathf.Lerp((float)a, (float)b, t);
					break;
				case "UnityEngine.Vector3":
					valueLerp = (a, b, t) => Vector3.Lerp((Vector3)a, (Vector3)b, t);
					break;
				case "UnityEngine.Color":
					valueLerp = (a, b, t) => Color.Lerp((Color)a, (Color)b, t);
					break;
				default:

					valueLerp = (a, b, t) => t < 1 ? a : b;
					break;
			}
		}

		if (anim)
		{
			if ( time >= animFin)
			{
				value = valueFin;
				SetValue(value);
				anim = false;
			}
			else
			{
				float normTime;
				if (animDebut == animFin)
					normTime = 0;
				else
					normTime = animCurve.Evaluate( (time-animDebut) / (animFin-animDebut) );

				value = valueLerp(valueDebut, valueFin, normTime);
				SetValue(value);
			}
		}

	}

	public virtual object GetValue()
	{
		if (target != null)
		{
			FieldInfo field = target.GetType().GetField(variable);
			if (field != null)
				return field.GetValue(target);
		}
		return 		value;
	}

	public virtual void SetValue(object value)
	{
		if (target != null)
		{
			FieldInfo field = target.GetType().GetField(variable);
			if (field != null)
			{
				field.SetValue(target, value);
				return;
			}
		}

		this.value = value;
	}

}
