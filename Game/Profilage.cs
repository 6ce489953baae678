using System.Collections;

/// <summary>
/// The profile of one named sample (Neo.BeginSample/EndSample): its calls and their total time in
/// milliseconds. prop holds what a report keeps between its runs (PerformanceTester).
/// </summary>
public class Profilage
{
	public string nom;
	public int appels;
	public float duree;
	public Hashtable prop = new Hashtable();
}
