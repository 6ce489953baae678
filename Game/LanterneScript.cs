/*
 * Each frame, samples a gradient by the current hour and lets its alpha switch a point light on or
 * off and scale its intensity, range and the material's glow.
 */
using System;
using UnityEngine;

[Serializable]
public class LanterneScript : MonoBehaviour
{
    public GameObject pointLight;
    public float range;
    public float intensity;
    public Gradient LanterneGradient;
    public virtual void Update()
    {
        var hour = Journee.instance.Heure;
        var val = hour / 24;
        var color = LanterneGradient.Evaluate(val);
        Light light = (Light) pointLight.GetComponent(typeof(Light));
        // At zero alpha only the light is switched off, so _IllumPower keeps its last nonzero
        // value.
        if (color.a != 0)
        {
            if (!light.enabled)
            {
                light.enabled = true;
            }

            // Alpha 0.5 with intensity 2 gives 1.
            light.intensity = color.a * intensity;
            light.range = color.a * range;
            light.color = color;
            renderer.material.SetFloat("_IllumPower", color.a);
        }
        else
        {
            light.enabled = false;
        }
    }
}
