/*
 * Integer-to-integer dictionary that also carries a name, a colour and a separate set of integers
 * called reserve, all set in the constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class DicoMeshCouleur : Dictionary<int, int>
{
    public string nom;
    public Color couleur;
    public HashSet<int> reserve;

    public DicoMeshCouleur(string nom, Color couleur)
    {
        this.nom = nom;
        this.couleur = couleur;
        reserve = new HashSet<int>();
    }
}
