/*
 * Counts events and accumulates timings into one bucket per whole second of real time. Log,
 * LogPathFinding and LogAutre add to the newest bucket and start the collector on first use.
 * Demarer then has Entretiens poll every 0.05 s, closing the current Seconde and opening a new one
 * when the integer second changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProfilerDeConstruction  {
	
	[System.NonSerialized] public static bool checkPathFinding = true;
	[System.NonSerialized] public static List<Seconde> ensemble;
	[System.NonSerialized] public static int seconde;
	
	public static void Log(string info){
		if(ensemble == null) Demarer();
		ensemble[ensemble.Count-1].Add(info);
	}
	
	public static void LogPathFinding(float temps){
		if(ensemble == null) Demarer();
		ensemble[ensemble.Count-1].AddPathFinding(temps);
	}
	
	
	public static void LogAutre(float temps){
		if(ensemble == null) Demarer();
		ensemble[ensemble.Count-1].AddAutre(temps);
		
	}
	
	public static void Demarer(){
		ensemble = new List<Seconde>();
		ensemble.Add(new Seconde());
		// Seconds are truncated, so 3.01 s and 3.97 s share bucket 3.
		seconde = (int)Time.realtimeSinceStartup;
		
		Neo.Relais(Entretiens, 0.05f);
	}
	
	public static void Entretiens(){
		int secondeCourante = (int)Time.realtimeSinceStartup;
		if (seconde != secondeCourante){
			ensemble[ensemble.Count-1].Fermer();
			ensemble.Add(new Seconde());
			seconde = secondeCourante;
		}
		
		// Reschedules itself, so polling goes on for the rest of the run.
		Neo.Relais(Entretiens, 0.05f);
	}
	
	
	[System.Serializable]
	public class Seconde {
		public Dictionary<string,int> ensemble;
		public int 	  frameCount;
		public float  date;
		public float horlogeReelle;
		
		public float tempsPathFinding;
		public float tempsAutre;
		
		public float frameRateInGame;
		public float frameRateReel;
		/// <summary>
		/// Snapshots the frame count, game time and real time so that Fermer can measure the
		/// interval.
		/// </summary>
		public Seconde(){
			frameCount = Time.frameCount;
			date = Time.time;
			horlogeReelle = Time.realtimeSinceStartup;
			ensemble = new Dictionary<string,int>();

		}
		
		public virtual void Fermer(){
			float delais = Time.time-date;
			float delaisReel = Time.realtimeSinceStartup - horlogeReelle;
			int delaisFrame = Time.frameCount - frameCount;
			// Frame rates are frames over elapsed game time and over elapsed real time, e.g. 60
			// frames over 1.0 s gives 60.
			frameRateInGame = delaisFrame/delais;
			frameRateReel = delaisFrame/delaisReel;
			
			
			string resultat = "Seconde "+Mathf.FloorToInt(Time.realtimeSinceStartup)+" : ";
			int requetes;
			requetes=0;
			string details = "";
			foreach (string nouvelle in ensemble.Keys) {
				details += nouvelle +" - "+ensemble[nouvelle]+";\n";
				requetes += ensemble[nouvelle];
			}
			// Path-finding time is reported in milliseconds per frame, e.g. 0.12 s over 60 frames
			// gives 2; tempsAutre is divided per frame and reported as a count.
			resultat += requetes+" requêtes, frameRateInGame : "+Mathf.FloorToInt(frameRateInGame)+
				"; "+Calcule.Arrondir(tempsPathFinding*1000/delaisFrame,3)+" milisecondes de PathFinding; "+
					Mathf.Round(tempsAutre/delaisFrame)+" cases verifiees par frame\n"+ details;
		}
		
		public virtual void Add(string nouvelle){
			// Counts each distinct info string; the sum over all keys gives the request total.
			if (!ensemble.ContainsKey(nouvelle)) ensemble.Add(nouvelle,0);
			ensemble[nouvelle]  += 1;
		}
		
		public virtual void AddPathFinding(float temps){
			tempsPathFinding += temps;
		}
		
		public virtual void AddAutre(float temps){
			tempsAutre += temps;
		}
	}
	
	[System.Serializable]
	public class Entree {
		public float date;
		public string info;
	}
	
}
