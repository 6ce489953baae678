/*
 * Holds message queues keyed by a letter. Courrier.messages has one Adresse per character from 'A'
 * (65) to 'z', 58 in all, found by subtracting 65 from the first character of a key. Each Adresse
 * numbers its messages in order and keeps only recent ones. A Commis is a reader with its own
 * cursor over one address, and it registers that address on construction so later Get and Add
 * calls find it.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Adresse
{
    public UnityScript.Lang.Array[] messages;
    /// <summary>
    /// effaces is the number of the oldest message still stored and qte the number of the next one;
    /// message n sits in slot n - effaces.
    /// </summary>
    public int effaces;
    public int qte;
    
    public Adresse() 
    {
        messages = new UnityScript.Lang.Array[1000];
    }
    
    public Adresse(int i)
    {
        messages = new UnityScript.Lang.Array[1000];
    }
    
    /// <summary>
    /// Messages before effaces, or not yet added, give an empty Array instead.
    /// </summary>
    public virtual UnityScript.Lang.Array Courrier(int a)
    {
        if (a >= effaces && a < qte)
        {
            return messages[a - effaces];
        }
        else
        {
            return new UnityScript.Lang.Array(0);
        }
    }
    
    /// <summary>
    /// Near the end of the array the newer half moves to the front. After 999 adds, slots 500 to
    /// 999 move to 0 to 499 and effaces becomes 500, so message 500 is then read from slot 0 and
    /// the next add goes to slot 499.
    /// </summary>
    public virtual void Add(UnityScript.Lang.Array data)
    {
        messages[qte - effaces] = data;
        qte++;
        //si on arrive au l'index du tableau on efface la première moitié et on donne la deuxième version la place du début
        if (qte - effaces >= (messages.Length - 1))
        {
            int i = default(int);
            while (i < Mathf.FloorToInt(messages.Length/2))
            {
                messages[i] = messages[i + Mathf.FloorToInt(messages.Length/2)];
                i++;
            }
            effaces = effaces + Mathf.FloorToInt(messages.Length/2);
        }
    }
}

[System.Serializable]
public class Commis
{
    public string adresse;
    /// <summary>
    /// Number of the next message this reader will take.
    /// </summary>
    public int index;
    
    public Commis(string s) 
    { 
        adresse = s;
        Courrier.Add(s);
    }
    
    public virtual bool Disponible() 
    { 
        return index < Courrier.Get(adresse).qte;
    }
    
    public virtual UnityScript.Lang.Array Next()
    {
        index++;
        return Courrier.Get(adresse, index - 1);
    }
    
    public virtual void Add(UnityScript.Lang.Array a)
    {
        Courrier.Add(adresse, a);
    }
}

[System.Serializable]
public class Courrier : MonoBehaviour
{
    [System.NonSerialized]
    public static Adresse[] messages = new Adresse[58];
    
    public static UnityScript.Lang.Array Get(int a, int b)
    {
        return Courrier.messages[a].Courrier(b);
    }

    //valide pour a-z et A-Z
    public static UnityScript.Lang.Array Get(string s, int b)
    {
        int a = s[0];
        a = a - 65;
        return Courrier.messages[a].Courrier(b);
    }
    
    public static Adresse Get(string s)
    {
        int a = s[0];
        a = a - 65;
        
        return Courrier.messages[a];
    }
    
    public static void Add(string s, UnityScript.Lang.Array b)
    {
        int a = s[0];
        a = a - 65;
        Courrier.messages[a].Add(b);
    }
    
    public static void Add(int a, UnityScript.Lang.Array b)
    {
        Courrier.messages[a].Add(b);
    }
    
    //le plus efficace
    public static void Add(UnityScript.Lang.Array b)
    {
        // The address comes from the character at index 0 of b's first element, so a message
        // carries its own key.
        int a = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Boo.Lang.Runtime.RuntimeServices.GetSlice(b[0], string.Empty, new object[] {0}));
        a = a - 65;
        Courrier.messages[a].Add(b);
    }

    public static void Add(string s)
    {
        int a = s[0];
        a = a - 65;
        // Creates the address only if none exists yet, so registering a letter twice keeps its
        // messages.
        if (Courrier.messages[a] == null)
        {
            Courrier.messages[a] = new Adresse();
        }
    }
    
    public static void Add(int a)
    {
        if (Courrier.messages[a] == null)
        {
            Courrier.messages[a] = new Adresse();
        }
    }
}
