/*
 * Drives a scripted benchmark: it loads a level or save, plays a named cinematic, and logs frame
 * timing plus per-function profiling until the cinematic ends. Start is a coroutine that resolves
 * the game objects and sets depart; Update then calls PrintLogs every frame. Every delai seconds
 * it passes "Bang", and at the end it passes "End". PrintLogs keeps frame durations in durees and
 * dureesReal and appends report text to the three string fields. Dompe writes those strings to
 * files under Info and clears them, either when dompe seconds of frames have built up or on
 * destroy.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

[Serializable]
public class PerformanceTester : MonoBehaviour
{
	public string map;
	public string partie;
	public string cinematique;
	public bool autoQuit;
	public int framerateMax;
	public bool logPerformance;
	public bool logTimes;
	public bool logTimesReal;
	/// <summary>
	/// Time.time when measuring began, or the time of the last "Bang"; zero means Update does
	/// nothing.
	/// </summary>
	public float depart;
	/// <summary>
	/// Seconds between "Bang" reports; Start turns zero into 10.
	/// </summary>
	public float delai;
	/// <summary>
	/// Seconds of measured frames that trigger a dump to numbered files; zero or less means a
	/// single dump on destroy.
	/// </summary>
	public float dompe;
	
	public Neo neo;
	public Architecte architecte;
	public int appels;
	public float duree;
	public float dureeReal;
	public Classeur<float> durees;
	public Classeur<float> dureesReal;
	public float time;
	public float timeReal;
	
	/// <summary>
	/// Frame seconds summed since the last Dompe, compared against dompe.
	/// </summary>
	public float dureeDepuisDompe;
	public int dompeIndex;
	public string sPerformance;
	public string sPerformanceTimes;
	public string sPerformanceTimesReal;
	
	public PerformanceTester()
	{
		durees = new Classeur<float>();
		dureesReal = new Classeur<float>();
		sPerformance = String.Empty;
		sPerformanceTimes = String.Empty;
		sPerformanceTimesReal = String.Empty;
	}
	
	public virtual IEnumerator Start()
	{
		if (String.IsNullOrEmpty(map))
			map = String.Empty;
		if (String.IsNullOrEmpty(partie))
			partie = String.Empty;
		if (String.IsNullOrEmpty(cinematique))
			cinematique = String.Empty;
		if ((!(neo))) {
			neo = ((Neo)GameObject.Find("Jeu").GetComponent(typeof(Neo)));
			Donnees.Log(("Yo " + neo));
		}
		if ((!(architecte))) {
			// architecte is read from neo only after this short wait.
			yield return new WaitForSeconds(0.1f);
			architecte = neo.architecte;
			Donnees.Log(("Yo " + architecte));
		}
		if ((delai == 0))
			delai = 10;
		bool aCharger = (map != String.Empty);
		if (!aCharger)
			aCharger = (partie != String.Empty);
		// A level and a save can both be given; Architecte.Jouer receives both prefixed paths,
		// with an empty string for the one that is unset.
		if (aCharger) {
			try {
				if ((map != String.Empty))
					map = ("Info/Niveaux/" + map);
				if ((partie != String.Empty))
					partie = ((("Info/Sauvegarde/" + partie) + "/"));
				// Ends a game already running before starting the requested one.
				if (Architecte.commence)
					architecte.Terminer();
				StartCoroutine(architecte.Jouer(map, partie));
			} catch (Exception e) {
				Donnees.LogWarning(e);
			}
		}
		if (cinematique != String.Empty) {
			// Polls every 0.1 s until the game reports it has started, so the cinematic lookup
			// runs on a loaded level.
			while ((!(Architecte.commence)))
				yield return new WaitForSeconds(0.1f);
			try {
				Cinematiques.sequenceEnCoure = Cinematiques.sequences[cinematique];
				Cinematiques.sequenceEnCoure.Play();
				Cinematiques.delaiCommence = 0;
				PrintLogs("Start");
			} catch (Exception e) {
				Donnees.LogWarning(e);
			}
		}
		yield return new WaitForSeconds(0.1f);
		// Setting depart here is what enables Update, so logging starts only after all setup
		// above.
		depart = Time.time;
	}
	
	public virtual void Update()
	{
		// Logging runs only while a cinematic is both named and active.
		if ((depart == 0))
			return;
		if ((cinematique != String.Empty) && (Cinematiques.sequenceEnCoure != null)) {
			if ((!(Cinematiques.sequenceEnCoure.enCoure))) {
				PrintLogs("End");
				depart = 0;
				if (autoQuit)
					Application.Quit();
			} else {
				if ((Time.time >= (depart + delai))) {
					PrintLogs("Bang");
					// Advancing by delai rather than resetting to Time.time keeps reports on a
					// fixed grid. For example, with delai 10 and depart 5, reports fall at 15, 25,
					// 35 even if one frame lands at 15.3.
					depart = (depart + delai);
				} else
					PrintLogs(String.Empty);
			}
		}
	}
	
	/// <summary>
	/// The locals shadow the fields: each call builds its text locally, and only calls with a
	/// non-empty mode append it to the fields.
	/// </summary>
	public virtual void PrintLogs(string mode)
	{
		string sPerformance = String.Empty;
		string sPerformanceTimes = String.Empty;
		string sPerformanceTimesReal = String.Empty;

		if (logPerformance) {
			sPerformance += (("\n" + Format(76, 0, (("--- Performance Log : " + Time.time) + " ---"))) + "\n");
			foreach (string cle in Neo.profilages.Keys) {
				// Profiling keys containing "--" are skipped.
				if (cle.IndexOf("--") >= 0)
					continue;
				try {
					Profilage prof = Neo.profilages[cle];
					if (prof == null)
						continue;
					// Each profile keeps four snapshot values in prop. On each "Bang" the previous
					// end snapshot becomes the start, and the current totals become the new end,
					// so the difference is the activity of the last interval.
					if ((!(prof.prop.ContainsKey("AppelsDebutSec"))))
						prof.prop["AppelsDebutSec"] = 0;
					if ((!(prof.prop.ContainsKey("AppelsFinSec"))))
						prof.prop["AppelsFinSec"] = 0;
					if ((!(prof.prop.ContainsKey("DureeDebutSec"))))
						prof.prop["DureeDebutSec"] = 0;
					if ((!(prof.prop.ContainsKey("DureeFinSec"))))
						prof.prop["DureeFinSec"] = 0;
					if ((mode == "Bang")) {
						prof.prop["AppelsDebutSec"] = prof.prop["AppelsFinSec"];
						prof.prop["AppelsFinSec"] = prof.appels;
						prof.prop["DureeDebutSec"] = prof.prop["DureeFinSec"];
						prof.prop["DureeFinSec"] = prof.duree;
					}
					int appelsDebutSec = Convert.ToInt32(prof.prop["AppelsDebutSec"]);
					int appelsFinSec = Convert.ToInt32(prof.prop["AppelsFinSec"]);
					float dureeDebutSec = Convert.ToSingle(prof.prop["DureeDebutSec"]);
					float dureeFinSec = Convert.ToSingle(prof.prop["DureeFinSec"]);
					// Columns: interval calls, average time per interval call, total calls, and
					// total average time. Max(...,1) keeps a zero count from dividing by zero.
					if ((mode != String.Empty))
						sPerformance += (Format(40, 0, (prof.nom + ":")) + " " + Format(5, 1, (appelsFinSec - appelsDebutSec)) + " " + Format(12, 1, ((dureeFinSec - dureeDebutSec) / Mathf.Max((appelsFinSec - appelsDebutSec), 1))) + " " + Format(7, 1, prof.appels) + " " + Format(12, 1, (prof.duree / Mathf.Max(prof.appels, 1))) + " " + "\n");
				} catch (Exception e) {
					Donnees.LogWarning(e);
				}
			}
		}
		if (logPerformance || logTimes || logTimesReal) {
			// The first logged frame only sets the reference times and applies framerateMax to
			// both target and capture rate; durations are recorded from the second frame on.
			if (time == 0) {
				time = Time.time;
				timeReal = Time.realtimeSinceStartup;
				if (framerateMax > 0) {
					Application.targetFrameRate = framerateMax;
					Time.captureFramerate = framerateMax;
				}
			} else {
				durees.Add((Time.time - time));
				dureesReal.Add((Time.realtimeSinceStartup - timeReal));
				time = Time.time;
				timeReal = Time.realtimeSinceStartup;
				appels = (appels + 1);
			}
			// duree sums deltaTime between reports but is recomputed from durees when a report is
			// written.
			duree = (duree + Time.deltaTime);
			if (mode == "Bang" || mode == "End") {
				duree = 0;
				for (int i = 0; i < durees.Count; ++i)
					duree += durees[i];
				float moyenne = (duree / appels);
				float variance = 0;
				// Spread is measured in frames per second: each frame's 1/duration is compared
				// with 1/mean.
				for (int i = 0; i < durees.Count; ++i)
					variance += Mathf.Pow((1 / durees[i] - 1 / moyenne), 2);
				variance /= Mathf.Max(1, (appels - 1));
				float sD = Mathf.Sqrt(variance);
				int[] plages = new int[10];
				for (int i = 0; i < durees.Count; ++i) {
					// Histogram bucket = how many standard deviations a frame's fps lies from the
					// mean fps, capped at 9. Example: mean 0.02 s (50 fps), frame 0.025 s (40
					// fps), sD 5 gives |40-50|/5 = 2, so bucket 2.
					int j = Mathf.Min((plages.Length - 1), Mathf.FloorToInt((Mathf.Abs((1 / durees[i] - 1 / moyenne)) / sD)));
					++plages[j];
				}
				dureeReal = 0;
				for (int i = 0; i < dureesReal.Count; ++i)
					dureeReal += dureesReal[i];
				moyenne = (dureeReal / appels);
				variance = 0;
				for (int i = 0; i < dureesReal.Count; ++i)
					variance += Mathf.Pow((1 / dureesReal[i] - 1 / moyenne), 2);
				variance /= Mathf.Max(1, (appels - 1));
				float sDreal = Mathf.Sqrt(variance);
				int[] plagesReal = new int[10];
				for (int i = 0; i < dureesReal.Count; ++i) {
					int j = Mathf.Min((plagesReal.Length - 1), Mathf.FloorToInt((Mathf.Abs((1 / dureesReal[i] - 1 / moyenne)) / sDreal)));
					++plagesReal[j];
				}
				dureeDepuisDompe = (dureeDepuisDompe + duree);
				// Rounded to one decimal: 583 frames over 10.0 s gives RoundToInt(583)/10 = 58.3.
				float fps = (Mathf.RoundToInt((10 * (appels / duree))) / 10f);
				float fpsReal = (Mathf.RoundToInt((10 * (appels / dureeReal))) / 10f);
				float sDround = (Mathf.RoundToInt((10 * sD)) / 10f);
				float sDrealround = (Mathf.RoundToInt((10 * sDreal)) / 10f);
				sPerformance += (Format(40, 0, (((((("FPS: " + fps) + " (real=") + fpsReal) + "; ") + appels) + " calls)")) + "\n");
				sPerformance += (Format(40, 0, (((("Std. Deviation: " + sDround) + " (real=") + sDrealround) + ")")) + "\n");
				sPerformance += (Format(40, 0, (((("Distri: [" + FORMAT(plages)) + "]  (real=[") + FORMAT(plagesReal)) + "])")) + "\n");
				// Counters and duration lists reset after every report, so each report covers only
				// its own interval.
				appels = 0;
				duree = 0;
				if (logTimes) {
					for (int i = 0; i < durees.Count; ++i)
						sPerformanceTimes = (sPerformanceTimes + " " + durees[i]);
					sPerformanceTimes = (sPerformanceTimes + "\n");
				}
				if (logTimesReal) {
					for (int i = 0; i < dureesReal.Count; ++i)
						sPerformanceTimesReal = (sPerformanceTimesReal + " " + dureesReal[i]);
					sPerformanceTimesReal = (sPerformanceTimesReal + "\n");
				}
				durees.Clear();
				dureesReal.Clear();
			}
		}
		if (logPerformance) {
			// The header, with date, Unity build/editor, version, platform, the Authentication
			// component's MacAddress and data path, goes before the first report.
			if ((mode == "Start"))
				sPerformance = ("\n" + DateTime.Now.ToString() + "\n" + "Unity " + ((!(Application.isEditor)) ? "Build" : "Editor") + " " + Application.unityVersion + " (" + Application.platform + ")" + "\n" + "  " + ((Authentication)GameObject.Find("Jeu").GetComponent(typeof(Authentication))).MacAddress + "@" + Application.dataPath + "\n\n" + "Function: Calls (sec) / Avg Time Per Call (sec) / Calls (total) / Avg Time Per Call (total)" + "\n\n" + sPerformance);
			else if ((mode == "End")) {
				sPerformance = (sPerformance + (("\n\n" + "--- End of Log ---") + "\n"));
				Donnees.Log(("PerformanceTester:\n" + sPerformance));
			}
		}
		if ((mode != String.Empty)) {
			this.sPerformance += sPerformance;
			this.sPerformanceTimes += sPerformanceTimes;
			this.sPerformanceTimesReal += sPerformanceTimesReal;
			// Checked only on report calls, so a dump happens at a "Bang" or "End" after dompe
			// seconds have built up.
			if ((dompe > 0) && (dureeDepuisDompe >= dompe)) {
				dompeIndex = (dompeIndex + 1);
				Dompe();
			}
		}
	}
	
	public virtual void Dompe()
	{
		// With dompe set, files are numbered inside folders, for example Info/Performance/3.txt;
		// otherwise one file such as Info/Performance.txt is overwritten.
		string index = String.Empty;
		if ((dompe > 0)) {
			try {
				index = ("/" + dompeIndex);
				if (logPerformance)
					System.IO.Directory.CreateDirectory("Info/Performance");
				if (logTimes)
					System.IO.Directory.CreateDirectory("Info/Times");
				if (logTimesReal)
					System.IO.Directory.CreateDirectory("Info/TimesReal");
			} catch (Exception e) {
				Donnees.LogWarning(e);
			}
		}
		if (logPerformance)
			File.WriteAllText(("Info/Performance" + index + ".txt"), sPerformance);
		if (logTimes)
			File.WriteAllText(("Info/Times" + index + ".txt"), sPerformanceTimes);
		if (logTimesReal)
			File.WriteAllText(("Info/TimesReal" + index + ".txt"), sPerformanceTimesReal);
		// Cleared after writing, so each numbered file holds only the text since the previous
		// dump.
		sPerformance = String.Empty;
		sPerformanceTimes = String.Empty;
		sPerformanceTimesReal = String.Empty;
		dureeDepuisDompe = 0;
	}
	
	public virtual void OnDestroy()
	{
		// In numbered mode a final file is written only if frames built up since the last dump; in
		// single-file mode the dump always happens.
		if ((dompe > 0)) {
			dompeIndex = (dompeIndex + 1);
			if ((dureeDepuisDompe > 0))
				Dompe();
		} else
			Dompe();
	}
	
	public virtual void Main()
	{
	}
	
	/// <summary>
	/// Pads s to n characters. align 0 adds spaces on the right. align 1 alternates sides to center
	/// the text: "ab" with n 5 becomes " ab", then " ab ", then "  ab ". Longer strings are
	/// returned unchanged.
	/// </summary>
	internal string Format(int n, int align, object o)
	{
		string s = o.ToString();
		for (int i = s.Length; i < n; ++i)
			s = (((align == 0) || ((align == 1) && ((i % 2) != 0))) ? (s + " ") : (" " + s));
		return s;
	}
	
	/// <summary>
	/// Joins the counts with ", ": {1, 2, 3} gives "1, 2, 3".
	/// </summary>
	internal string FORMAT(int[] objs)
	{
		string strRange = String.Empty;
		for (int i = 0; i < objs.Length; ++i)
			strRange = (strRange + (((strRange != String.Empty)) ? (", ") : (String.Empty)) + objs[i]);
		return strRange;
	}
}
