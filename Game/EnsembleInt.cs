/*
 * Wraps a HashSet of integers with French-named add, remove and count calls, plus export to a
 * plain or sorted array and a text form.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class EnsembleInt : HashSet<int>
{
    public EnsembleInt() {}

    public virtual bool Ajout(int i) { return Add(i); }
    public virtual bool Retrait(int i) { return Remove(i); }
    public virtual int Compter() { return Count; }

    public virtual int[] VersArray() {
        int[] r = new int[Count];
        CopyTo(r);
        return r;
    }
    
    /// <summary>
    /// Bubble sort: passes repeat until one swaps nothing, giving ascending order, so {3, 1, 2}
    /// becomes 1, 2, 3.
    /// </summary>
    public virtual int[] VersArrayTrie() {
        int[] r = VersArray();
        bool permutation;
        permutation = false;
        while (true) {
            permutation = false;
            for (int i=1;i < r.Length;i++) {
                if (r[i-1] > r[i]) {
                    int temp = r[i-1];
                    r[i-1] = r[i];
                    r[i] = temp;
                    permutation = true;
                }
            }
            if (!permutation) break;
        }
        return r;
    }

    
    /// <summary>
    /// Joins the sorted values with commas and no separator before the first; an empty set gives an
    /// empty string.
    /// </summary>
    public virtual string AuRapport() {
        string r = string.Empty;
        int[] tries = VersArrayTrie();
        for (int i = 0; i < tries.Length; i++) {
            r = r + ((r == string.Empty) ? string.Empty : ", ") + tries[i];
        }
        return r;
    }
}
