/*
 * Schedules long-running Ouvrier jobs across frames under a time budget. AjouterContrat stores
 * each job in the shared actifs stack and uses its slot as ouvrierID. Progresser walks the jobs
 * round-robin from iOuvrier, which persists between calls, and gives each a short Travailler
 * slice. Once a job reports Fini, Progresser removes it and raises SignalTerminer. AnnulerContrat
 * removes a job early and raises SignalAnnuler instead. CommencerFrame and TerminerFrame bracket
 * each frame, and the frame counter they advance lets Progresser tell a job's first visit in a
 * frame.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ListeOuvrier
{
    public Ouvrier[] data;
    public int capacity;
    public int count;

    public ListeOuvrier()
    {
        capacity = 10;
        count = 0;
        data = new Ouvrier[capacity];
    }

    /// <summary>
    /// When the array is full, capacity doubles and the entries are copied over: with capacity 10,
    /// the eleventh Add makes it 20.
    /// </summary>
    public virtual void Add(Ouvrier v)
    {
        if (count >= capacity)
        {
            capacity = capacity << 1;
            Ouvrier[] temp = new Ouvrier[capacity];
            Array.Copy(data, temp, capacity >> 1);
            data = temp;
        }
        data[count] = v;
        count++;
    }

    /// <summary>
    /// Removes and returns the last entry, clearing its slot. Capacity halves once fewer than a
    /// quarter of the slots are used: at capacity 20, popping down to count 4 shrinks it to 10 and
    /// copies the first 10 slots.
    /// </summary>
    public virtual Ouvrier Pop()
    {
        count--;
        Ouvrier v = data[count];
        data[count] = null;
        if (count < (capacity >> 2))
        {
            capacity = capacity >> 1;
            Ouvrier[] temp = new Ouvrier[capacity];
            Array.Copy(data, temp, capacity);
            data = temp;
        }
        return v;
    }
}

[System.Serializable]
public class Ouvrier
{
    /// <summary>
    /// Index of this job in Contremaitre.actifs, or -1 while it is not scheduled; EffacerContrat
    /// keeps it in step when entries move.
    /// </summary>
    public int ouvrierID;
    public int priorite;
    /// <summary>
    /// Value of Contremaitre.iFrame when Progresser last visited this job. It is -1 until the first
    /// visit, so that visit passes iFrame + 1 to Deranger.
    /// </summary>
    public int dernierFrame;
    public Action SignalAnnuler;
    public Action SignalTerminer;
    
    protected Ouvrier()
    {
        ouvrierID = -1;
        dernierFrame = -1;
    }
    
    public virtual void Travailler(double tempsDebut, double dureeMax) {}
    public virtual void Deranger(int nFrame) {}
    /// <summary>
    /// The base job reports itself finished and never resting, so Progresser works it once and
    /// drops it on its first visit.
    /// </summary>
    public virtual bool Fini() { return true; }
    public virtual bool AuRepos() { return false; }
}

[System.Serializable]
public class Contremaitre : MonoBehaviour
{
    [System.NonSerialized]
    public static ListeOuvrier actifs = new ListeOuvrier();
    [System.NonSerialized]
    public static int iOuvrier;
    [System.NonSerialized]
    public static int iFrame;
    [System.NonSerialized]
    public static double finFrame;
    [System.NonSerialized]
    public static double debutFrame;
    
    public static void AjouterContrat(Ouvrier ouvrier, int priorite)
    {
        Contremaitre.AjouterContrat(ouvrier, priorite, null, null);
    }
    
    /// <summary>
    /// A job that already has a slot is left as it is, including its priority and callbacks.
    /// </summary>
    public static void AjouterContrat(Ouvrier ouvrier, int priorite, Action SignalAnnuler, Action SignalTerminer)
    {
        if (ouvrier.ouvrierID < 0)
        {
            ouvrier.ouvrierID = Contremaitre.actifs.count;
            Contremaitre.actifs.Add(ouvrier);
            ouvrier.priorite = priorite;
            ouvrier.SignalAnnuler = SignalAnnuler;
            ouvrier.SignalTerminer = SignalTerminer;
        }
    }
    
    /// <summary>
    /// Swap-removal: the last job moves into the freed slot and takes its ID before Pop drops the
    /// tail. When the job is itself last, i equals j and it simply pops.
    /// </summary>
    private static void EffacerContrat(Ouvrier ouvrier)
    {
        int i = Contremaitre.actifs.count - 1;
        int j = ouvrier.ouvrierID;

        Contremaitre.actifs.data[i].ouvrierID = j;
        Contremaitre.actifs.data[j] = Contremaitre.actifs.data[i];
        Contremaitre.actifs.Pop();
        ouvrier.ouvrierID = -1;
    }
    
    /// <summary>
    /// Null jobs and IDs outside the live range are ignored, so cancelling twice does nothing the
    /// second time.
    /// </summary>
    public static void AnnulerContrat(Ouvrier ouvrier)
    {
        if (ouvrier != null && ouvrier.ouvrierID >= 0 && ouvrier.ouvrierID < Contremaitre.actifs.count)
        {
            Contremaitre.EffacerContrat(ouvrier);
            if (ouvrier.SignalAnnuler != null)
            {
                ouvrier.SignalAnnuler();
            }
        }
        
    }
    
    /// <summary>
    /// Runs one last Travailler with a far longer budget than the 0.001 seconds Progresser gives,
    /// then unschedules the job and signals completion, without the range check AnnulerContrat
    /// makes.
    /// </summary>
    public static void FinirContrat(Ouvrier ouvrier)
    {
        ouvrier.Travailler(Time.realtimeSinceStartup, 3627);
        Contremaitre.EffacerContrat(ouvrier);
        if (ouvrier.SignalTerminer != null)
        {
            ouvrier.SignalTerminer();
        }
    }
    
    public static void AnnulerContrats(Ouvrier[] ouvriers)
    {
        if (ouvriers != null)
        {
            for (int i = 0; i < ouvriers.Length; i++)
            {
                Contremaitre.AnnulerContrat(ouvriers[i]);
            }
        }
    }
    
    /// <summary>
    /// i counts jobs visited in a row that did no work, and any Travailler call resets it, so the
    /// loop ends only after count idle visits in a row. Once the budget, in seconds like
    /// realtimeSinceStartup, is spent, a job still gets one zero-length call on its first visit in
    /// a frame, while later visits do nothing.
    /// </summary>
    public static void Progresser(double tempsDebut, double dureeMax )
    {
        
        if ( Contremaitre.actifs.count == 0 )
        {
            return;
        }
        Neo.BeginSample("Contremaitre.Progresser");
        
        int i = 0;
        bool budgetEpuise = false;
        while ( i < Contremaitre.actifs.count )
        {
            if (!( (Time.realtimeSinceStartup - tempsDebut) < dureeMax ))
            {
                budgetEpuise = true;
            }

            if ( Contremaitre.iOuvrier >= Contremaitre.actifs.count )
            {
                Contremaitre.iOuvrier = 0;
            }

            Ouvrier ouvrier = Contremaitre.actifs.data[ Contremaitre.iOuvrier ];
            if ( ouvrier.dernierFrame != Contremaitre.iFrame )
            {
                // Passes how many frames went by since the last visit; for example, iFrame 7 after
                // 5 gives 2.
                ouvrier.Deranger(Contremaitre.iFrame - ouvrier.dernierFrame);
                ouvrier.dernierFrame = Contremaitre.iFrame;
                if ( !ouvrier.AuRepos() ) 
                {
                    ouvrier.Travailler(Time.realtimeSinceStartup, (!budgetEpuise) ? ( 0.001f):( 0));
                    i = 0;
                }
            }
            else if ( !budgetEpuise && !ouvrier.AuRepos() )
            {
                
                ouvrier.Travailler(Time.realtimeSinceStartup, 0.001f);
                i = 0;
            }
            else
            {
                i++;
            }
            // Finished jobs are removed here whichever branch ran, and their SignalTerminer fires
            // after removal.
            if ( ouvrier.Fini() )
            {
                Contremaitre.EffacerContrat(ouvrier);
                if ( ouvrier.SignalTerminer != null )
                {
                    ouvrier.SignalTerminer();
                }
            }
            Contremaitre.iOuvrier++;
        }
        
        Neo.EndSample();
        return;
    }
    
    /// <summary>
    /// Returns the time since the last TerminerFrame, that is, the gap between frames.
    /// </summary>
    public static double CommencerFrame()
    {
        Contremaitre.debutFrame = Time.realtimeSinceStartup;
        return Contremaitre.debutFrame - Contremaitre.finFrame;
    }
    
    /// <summary>
    /// Advancing iFrame here is what makes Progresser treat each job as unvisited in the next
    /// frame. Returns how long the frame took since CommencerFrame.
    /// </summary>
    public static double TerminerFrame()
    {
        Contremaitre.iFrame++;
        Contremaitre.finFrame = Time.realtimeSinceStartup;
        return Contremaitre.finFrame - Contremaitre.debutFrame;
    }
}
