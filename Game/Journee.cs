/*
 * Runs a looping day clock: Heure advances 24 hours every Longueur seconds unless paused and wraps
 * to 0–24.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class Journee : MonoBehaviour
{
    public float Heure;
    public float Longueur;
    public bool Pause;
    [NonSerialized]
    public static Journee instance;
    public virtual void Update()
    {
        Longueur = Mathf.Clamp(Longueur, 1, 10000);
        if (!(Pause))
            Heure = Heure + 24 * Time.deltaTime / Longueur;
        Heure = Mathf.Repeat(Heure, 24);
    }
    public virtual void Start()
    {
        instance = this;
    }
}
