/*
 * Parses a cinematic script into groups of lines and plays them frame by frame, each group driving
 * one actor: the camera, a spawned character, a light, a prefab or world events. The constructor
 * turns the text into Paquet lists of Ligne and registers waypoints and curves while it parses.
 * Play saves camera, day, worker, skybox, time-scale and Vidangeur state, then gives every Paquet
 * a Didascalie that keeps rescheduling its own Play through Neo.Relais until it is stopped. Paquet
 * 0 is the master clock: its first argument is the total length, and when that runs out it calls
 * Cinematiques.Stop. Stop restores the saved state, disposes of the actors created during the run
 * and resets each paquet to its parsed lines, so the sequence can play again. All Didascalies
 * share the sequence's actor tables, its time origin tempsDebut and its position offset trans.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System.Globalization;

[System.Serializable]
public partial class Sequence
{

	// Texte entré
	
	public List<Paquet> paquets = new List<Paquet>();
	/// <summary>
	/// True between Play and Stop; both methods check it, so neither does its work twice in a row.
	/// </summary>
	public bool enCoure = false;

	// STATES
	
	public Hashtable acteurs = new Hashtable();
	/// <summary>
	/// Per-actor records under the same names as acteurs; SPAWN stores the name, its Paquet and
	/// path progress here, and SELECT and the path commands read them back.
	/// </summary>
	public Hashtable acteurInfo = new Hashtable();
	/// <summary>
	/// Offset set by ORIGIN and subtracted from the vectors of the relative commands (TRANSLATION,
	/// ROTATION, MOVE, SPAWN and LOOK facing, COLOR, SCALE); Stop resets it to zero.
	/// </summary>
	public Vector3 trans = Vector3.zero;
	/// <summary>
	/// Time.time at the moment the start delay ran out; GetTemps measures sequence time from it, so
	/// every stored deadline is in sequence seconds.
	/// </summary>
	public float tempsDebut = 0;

	/// <summary>
	/// State captured by Play and put back by Stop, from the camera pose down to whether the
	/// Vidangeur existed.
	/// </summary>
	public Vector3 vieillePosition;
	public Quaternion vieilleRotation;
	public Single vieilEloignement;
	public Single vieilleBrume;
	public Single vieilleHeure;
	public Single vieilleLongueurJournee;
	public Boolean vieillePauseJournee;
	public Single vieilleFOV;
	public Boolean vieuxTerrainActif;
	public Boolean vieuxArbresActif;
	public Single vieilleSkyboxRotation;
	/// <summary>
	/// Time scale and physics step at Play; the TIMESCALE setter scales fixedDeltaTime by their
	/// ratio, so the physics rate follows the new time scale.
	/// </summary>
	public float vieuxTimeScale;
	public float vieuxFixedDeltaTime;
	public bool vieuxVidangeurExiste;

	/// <summary>
	/// Waypoints per path id, filled by BALISE lines during parsing; each list index equals that
	/// waypoint's id. Stop does not clear it, so a replay reuses the parsed paths.
	/// </summary>
	public Dictionary<int, List<BaliseCinematique>> balises =
		new Dictionary<int, List<BaliseCinematique>>();

	public bool balisesActives;
	/// <summary>
	/// Curve entries added during parsing, as {"Bezier", points} or {"Cubique", number, points,
	/// points}.
	/// </summary>
	public Classeur<UnityScript.Lang.Array> courbes = new Classeur<UnityScript.Lang.Array>();

	/// <summary>
	/// Whether the script wants the camera under scripted control. CONTROL sets it, most camera
	/// commands run only while it is true, and it is copied to CameraScript.cinematique whenever
	/// control is handed back.
	/// </summary>
	public bool cinematique = false;

	/// <summary>
	/// A line starts a new paquet when the nearest earlier line that is not a "--" comment is empty
	/// or absent; otherwise it joins the last paquet. For example "CAMERA", "-- note", "WAIT : 2",
	/// "", "SPAWN : …" gives two paquets, the first holding CAMERA and WAIT.
	/// </summary>
	public Sequence(string s) 
	{
		// Import des lignes de paquet,
		// Coupe le string en fonction des fins de ligne "LF CR" et "LF"
		char delimiteur1 = '\r';
		char delimiteur2 = '\n';
		
		// Splitting this way leaves a trailing \r on some lines, which the Trim below removes;
		// blank lines stay as empty entries, so the paquet boundaries survive.
		string[] lignes = s.Split(new string[] {
			delimiteur2 + string.Empty + delimiteur1,
			delimiteur2 + string.Empty
		}, StringSplitOptions.None);
		
		for (var i = 0; i < lignes.Length; i++) 
		{
			lignes[i] = lignes[i].Trim();
			// Blank lines and "--" comments create no Ligne. The look-back below also skips
			// comments, so a comment never splits a paquet.
			if (!(lignes[i] == string.Empty || lignes[i].StartsWith("--")))
			{
				// The Ligne is built before it is placed, so BALISE, BEZIER and CUBIC lines
				// register their data in the sequence at this point.
				Ligne l = new Ligne(lignes[i], this);
				int j = i - 1;
				while (j >= 0 && lignes[j].StartsWith("--")) j--;
				if (j < 0 || lignes[j] == string.Empty)
					paquets.Add(new Paquet(l, paquets.Count));
				else paquets[paquets.Count - 1].Add(l);
				// Points the line at the paquet it landed in, whether new or existing.
				l.paquet = paquets[paquets.Count - 1];
			}
		}
		// lues snapshots the parsed lines; Stop rebuilds each paquet from it.
		foreach (Paquet p in paquets)
			p.lues = p.ToArray();

	}

	/// <summary>
	/// Each Didascalie created below takes its sequence from Cinematiques.sequenceEnCoure, not from
	/// this object, and schedules its own first step.
	/// </summary>
	public virtual void Play() 
	{



		if (!enCoure) 
		{
			enCoure = true;
			vieillePosition = Camera.main.transform.position;
			vieilleRotation = Camera.main.transform.rotation;
			vieilEloignement = ((CameraScript)Camera.main.GetComponent(typeof(CameraScript))).Eloignement;
			vieilleFOV = Camera.main.fieldOfView;
			vieilleBrume = 0;
			vieilleHeure = Journee.instance.Heure;
			vieilleLongueurJournee = Journee.instance.Longueur;
			vieillePauseJournee = Journee.instance.Pause;
			// The day clock runs during the sequence; Stop puts back the saved pause flag, hour
			// and length.
			Journee.instance.Pause = false;
			// A worker counts as running when its ouvrierID is 0 or more. Only running workers are
			// cancelled here, and only those get a new contract from Stop.
			vieuxTerrainActif = Architecte.paysagiste.ouvrierID >= 0;
			vieuxArbresActif = Architecte.jardinier.ouvrierID >= 0;
			if (Cinematiques.interrompreLOD)
			{
				if(vieuxTerrainActif)Contremaitre.AnnulerContrat(Architecte.paysagiste);
				if(vieuxArbresActif)Contremaitre.AnnulerContrat(Architecte.jardinier);
			}
			// Only the skybox yaw is saved; Stop rebuilds the rotation from the current x and z
			// angles and this y.
			vieilleSkyboxRotation = GameObject.Find("Skybox3d").transform.rotation.eulerAngles.y;
			vieuxTimeScale = Time.timeScale;
			vieuxFixedDeltaTime = Time.fixedDeltaTime;

			// The Vidangeur is switched off for the run when an instance exists; Stop restores the
			// saved flag.
			if(Vidangeur.instance)
			{
				vieuxVidangeurExiste = Vidangeur.instance.existe;
				Vidangeur.instance.existe = false;
			}
			
			// Each Didascalie constructor schedules its own steps, so the paquets advance
			// independently of one another.
			foreach (Paquet p in paquets) 
			{
				p.execution = new Didascalie(p);
			}
		}
	}

	/// <summary>
	/// Restores what Play saved (camera, FOV, day, workers, skybox, time scale, Vidangeur), halts
	/// each execution, resets each paquet and disposes of the actors.
	/// </summary>
	public virtual void Stop() {
		if (enCoure == true) 
		{
			enCoure = false;
			// A camera animation left playing by ANIMATION is stopped, and the camera is
			// unparented from its anchor before its pose is restored.
			GameObject cameraCinematique = GameObject.Find("CameraCinematique");
			if (cameraCinematique != null && cameraCinematique.animation.isPlaying)
				cameraCinematique.animation.Stop();
			Camera.main.transform.parent = null;
			Camera.main.GetComponent<CameraScript>().Eloignement = vieilEloignement;
			// Distance first, then pose, in the same order the CAMERA and POSITION commands use.
			Camera.main.GetComponent<CameraScript>().Positionner(vieillePosition, vieilleRotation);
			cinematique = false;
			Camera.main.GetComponent<CameraScript>().cinematique = false;
			// Every camera gets the old FOV, matching the FOV command's setter, which changes all
			// cameras.
			foreach (Camera cam in Camera.allCameras)
				cam.fieldOfView = vieilleFOV;
			Journee.instance.Heure = vieilleHeure;
			Journee.instance.Longueur = vieilleLongueurJournee;
			Journee.instance.Pause = vieillePauseJournee;
			if (Cinematiques.interrompreLOD) 
			{
				if(vieuxTerrainActif)Contremaitre.AjouterContrat(Architecte.paysagiste, 1);
				if(vieuxArbresActif)Contremaitre.AjouterContrat(Architecte.jardinier, 1);
			}
			GameObject.Find("Skybox3d").transform.rotation = Quaternion.Euler(GameObject.Find("Skybox3d").transform.rotation.eulerAngles.x,vieilleSkyboxRotation,GameObject.Find("Skybox3d").transform.rotation.eulerAngles.z);
			Time.timeScale = vieuxTimeScale;
			Time.fixedDeltaTime = vieuxFixedDeltaTime;
			if(Vidangeur.instance)Vidangeur.instance.existe = vieuxVidangeurExiste;

			Donnees.Log("Fin de la sequence");
			// Clearing Active on each execution stops its self-rescheduling; each paquet gets back
			// its lines as read (without the WAIT, CONTROL and SELECT lines that the run inserted).
			foreach (Paquet p in paquets) 
			{
				p.execution.Stop();
				p.execution = null;
				p.Clear();
				p.AddRange(p.lues);
			}
			// EstVrai skips null entries and Unity objects already destroyed. Types are matched
			// exactly: a Brixtron leaves its list and loses its component, a Demenageur is only
			// detached, and anything else has the component on its gameObject removed.
			foreach (DictionaryEntry de in acteurs)
				if (EstVrai(de.Value))
					if (de.Value.GetType() == typeof(Brixtron)) {
						Brixtron b = (Brixtron)de.Value;
						b.EnleverDansListe(b);
						Architecte.RemoveComponent(b.gameObject);
					} else if (de.Value.GetType() == typeof(Demenageur)) {
						((dynamic)de.Value).parent = null;
					} else {
						Donnees.Log("Cinematiques tue " + de.Value.GetType().Name);
						Architecte.RemoveComponent(((dynamic)de.Value).gameObject);
					}
			// New tables let a replay reuse the same scripted names without NouvelActeur's Add
			// throwing on duplicates.
			acteurs = new Hashtable();
			acteurInfo = new Hashtable();
			trans = Vector3.zero;
		}
	}

	/// <summary>
	/// Script-style truth test for values stored in Hashtables: null is false, a bool is itself, a
	/// Unity object is false once destroyed, a number is false at zero, and anything else is true.
	/// A stored delay of exactly 0 therefore reads as no delay.
	/// </summary>
	private static bool EstVrai(object o)
	{
		if (o == null) return false;
		if (o is bool) return (bool)o;
		if (o is UnityEngine.Object) return (UnityEngine.Object)o;
		if (o is float) return (float)o != 0;
		if (o is int) return (int)o != 0;
		return true;
	}

	/// <summary>
	/// One script line of the form "HEADER : a / b / c": the text before the first colon is the
	/// header, and the text after it, split on "/" and trimmed, gives the arguments.
	/// </summary>
	[System.Serializable]
	public class Ligne 
	{
		public string entete;

		public string[] arguments;

		public Paquet paquet;

		public Ligne(string s, Sequence sequence) 
		{
			string[] estr = s.Split(new string[] {":"}, StringSplitOptions.RemoveEmptyEntries);
			entete = estr[0].Trim();
			// Empty pieces are dropped and only the first two are used, so text after a second
			// colon is ignored. "WAIT : 2" gives header WAIT and arguments ["2"]; "LOOK AHEAD"
			// gives no arguments. Empty arguments between slashes are kept, so argument positions
			// stay fixed.
			if (estr.Length > 1)
				arguments = estr[1].Split(new string[] {"/"}, StringSplitOptions.None);
			else arguments = new string[0];
			for (var i = 0; i < arguments.Length; i++) arguments[i] = arguments[i].Trim();
			// BALISE : path / position [/ colour] adds a waypoint. Its id is the number already on
			// that path, so ids run 0, 1, 2 in script order. The position goes through
			// GetVecteurMarchable, so a y of 0 drops it onto the ground, which needs the voxel
			// world loaded.
			if ("BALISE" == entete) 
			{
				int idPath = int.Parse(arguments[0]);
				if (!(sequence.balises.ContainsKey(idPath)))
					sequence.balises.Add(idPath, new List<BaliseCinematique>());
				Vector3 v = Didascalie.GetVecteurMarchable(arguments[1], sequence);
				BaliseCinematique curBalise = new BaliseCinematique(idPath,
					sequence.balises[idPath].Count, v);
				if (2 < arguments.Length)
					curBalise.couleur = Didascalie.GetCouleur(arguments[2]);
				sequence.balises[idPath].Add(curBalise);
			} else if ("BEZIER" == entete) 
			{
				// Argument 0 is skipped because it holds the duration when the line runs; every
				// later argument is a control point.
				Vector3[] pts = new Vector3[arguments.Length-1];
				for (var j = 0; j < pts.Length; j++)
					pts[j] = Didascalie.GetVecteur(arguments[j+1], sequence);
				sequence.courbes.Add(new object[] {"Bezier", pts});
			} else if ("CUBIC" == entete) 
			{
				// Argument 0 is skipped, argument 1 is read as a number, and the remaining
				// arguments are read as points.
				int i = 1;
				float f = float.Parse(arguments[i++]);
				Classeur<Vector3> v1byP1 = new Classeur<Vector3>();
				Classeur<Vector3> v2byP2 = new Classeur<Vector3>();
				// Firsts
				for (; i < arguments.Length; i++)
					v1byP1.Add(Didascalie.GetVecteur(arguments[i], sequence));
			
				sequence.courbes.Add(new object[] {"Cubique", f, v1byP1.ToBuiltin(), v2byP2.ToBuiltin()});
			}

		}

		/// <summary>
		/// Copy bound to another paquet that shares the same arguments array. It wraps inserted
		/// lines and the lines SELECT copies into another actor's paquet.
		/// </summary>
		public Ligne(Ligne autre, Paquet paquet) 
		{
			entete = autre.entete;
			arguments = autre.arguments;
			this.paquet = paquet;
		}
	}

	/// <summary>
	/// Un paquet est une liste de Lignes qui veulent s'attaquer à un même acteur.
	/// </summary>
	[System.Serializable]
	public class Paquet : List<Ligne> 
	{
		public bool frais;
		/// <summary>
		/// Position in Sequence.paquets; Didascalie.Play treats index 0 as the master clock.
		/// </summary>
		public int index;
		/// <summary>
		/// Created by Sequence.Play; stopped and set to null by Sequence.Stop.
		/// </summary>
		public Didascalie execution;
		public Ligne[] lues;

		/// <summary>
		/// Every paquet starts with the line that opened it, and that first header decides how
		/// Didascalie.Play reads the rest.
		/// </summary>
		public Paquet(Ligne l, int index)
		{
			Add(l);
			this.index = index;
		}
	}

	[System.Serializable]
	public partial class Didascalie 
	{
		public Paquet paquet;
		/// <summary>
		/// Index of the line being played. A command advances it only when it is done, so waiting
		/// commands keep it in place across steps.
		/// </summary>
		public int ligne;
		/// <summary>
		/// Per-execution state: Active, the pending Delais deadline, DelaisCinematique, the driven
		/// Personnage and its Acteur record, plus the Duree and Variation used by INCREASE.
		/// </summary>
		public Hashtable info;
		public Sequence sequence;
		/// <summary>
		/// Scratch number reused by many commands; in paquet 0 it holds the end time.
		/// </summary>
		public float f;
		public Brixtron brixtron;

		/// <summary>
		/// Marks the execution active and schedules the first Play with a delay of 0. Play
		/// reschedules itself the same way for as long as Active stays true.
		/// </summary>
		public Didascalie(Paquet paquet) 
		{
			this.paquet = paquet;
			info = new Hashtable();
			sequence = Cinematiques.sequenceEnCoure;
			info["Active"] = true;
			ligne = 0;
			Neo.Relais(Play, 0);
		}

		/// <summary>
		/// Counter for generated actor names. It is static, so it keeps counting across sequences
		/// and replays.
		/// </summary>
		[System.NonSerialized]
		public static int dernierRandomID = 3627;

		/// <summary>
		/// The object this paquet drives, as created by its SPAWN, LIGHT or PREFAB line; it is
		/// dynamic, so member access is resolved at run time.
		/// </summary>
		private dynamic Personnage
		{
			get { return info["Personnage"]; }
		}

		/// <summary>
		/// Paquet 0 acts as the clock, and BALISE and CUBIC lines are skipped because parsing
		/// already handled them. Other lines run only while Active, and, except for the opening
		/// line of a paquet that is not EVENEMENT CUSTOM, only once Cinematiques.delaiCommence is
		/// 0. Rescheduling sits inside the try, so an exception is logged as a warning and this
		/// paquet takes no further steps.
		/// </summary>
		public virtual void Play() {
			try {
			int startingLigne = ligne;
			Vector3 v = Vector3.zero;
			Quaternion q;
			// Paquet 0's first argument is the sequence length in seconds. Example: length 30, and
			// the start delay ends at Time.time 12; tempsDebut becomes 12, Delais becomes 0 + 30 =
			// 30, and Cinematiques.Stop is called on the first step after Time.time passes 42.
			if (0 == paquet.index) {
				// The deadline lives in info; it is copied into f for the comparison below.
				if (EstVrai(info["Delais"]))f = (float)info["Delais"];
				if (ligne == 0) {
					// The start delay counts down by frame time only here, in the clock paquet,
					// and only outside preview mode.
					if (Cinematiques.delaiCommence > 0 && !Cinematiques.modePreview)
						Cinematiques.delaiCommence =
								Mathf.Max(0, Cinematiques.delaiCommence-Time.deltaTime);
					if (Cinematiques.delaiCommence <= 0) {
						sequence.tempsDebut = Time.time;
						info["Delais"] = GetTemps(paquet[0].arguments[0]);
						ligne++;
					}
				} else {
					if (GetTemps() > f) {
						info["Delais"] = null;
						// Time is up: the deadline is cleared and the cinematics are stopped.
						Cinematiques.Stop();
					} else if (Cinematiques.delaiCommence <= 0)
						((CameraScript)Camera.main.GetComponent(typeof(CameraScript))).cinematique = sequence.cinematique;
				}
			} else if (ligne < paquet.Count &&
					("BALISE" == paquet[ligne].entete ||
						"CUBIC" == paquet[ligne].entete))
				ligne++;
			else if (ligne < paquet.Count && EstVrai(info["Active"]) &&
					(0 == ligne && "EVENEMENT CUSTOM" != paquet[ligne].entete ||
						Cinematiques.delaiCommence <= 0)) {
	

			// The paquet's first header picks the command set, and each set then switches on the
			// current line's header.
			switch (paquet[0].entete) 
			{
				  case "CAMERA":
					switch (paquet[ligne].entete) 
					{
						// Opening line. With forcerManuelle it inserts a CONTROL : MANUAL line
						// right after itself; Stop drops that line when it restores lues. It then
						// takes control and, with at least two arguments, places the camera at
						// position / rotation [/ distance].
						case "CAMERA":
							// début séquence
							if (Cinematiques.forcerManuelle)
								paquet.Insert(1, new Ligne(new Ligne("CONTROL : MANUAL", sequence),paquet));
							sequence.cinematique = true;
							// Handed over at once, so that the camera script does not re-place the pose below.
							((CameraScript)Camera.main.GetComponent(typeof(CameraScript))).cinematique = true;
							if (paquet[ligne].arguments.Length > 1) 
							{
								v = GetVecteur(paquet[ligne].arguments[0]);
								q = GetRotation(paquet[ligne].arguments[1]);
								if (paquet[ligne].arguments.Length > 2)
									((CameraScript)Camera.main.GetComponent(typeof(CameraScript))).Eloignement = float.Parse(paquet[ligne].arguments[2]);
								((CameraScript)Camera.main.GetComponent(typeof(CameraScript))).Positionner(v, q);
							}
							ligne++;
							break;
						// MANUAL hands the camera back to the player; CINEMATIC, SCRIPTED and any
						// other value take control.
						case "CONTROL":
							switch (paquet[ligne].arguments[0]) {
								case "MANUAL":
									sequence.cinematique = false;
									break;
								case "CINEMATIC":
								case "SCRIPTED":
									sequence.cinematique = true;
									break;
								default:
									sequence.cinematique = true;
									break;
							}
							((CameraScript)Camera.main.GetComponent(typeof(CameraScript))).cinematique = sequence.cinematique;
							ligne++;
							break;
						// Under manual control the line is not consumed, so it is retried on every
						// step until control is cinematic again.
						case "POSITION":
							if (!(sequence.cinematique))
								break;
							Donnees.Log("POSITION " + GetVecteur(paquet[ligne].arguments[0]));
							v = GetVecteur(paquet[ligne].arguments[0]);
							q = GetRotation(paquet[ligne].arguments[1]);
							if (paquet[ligne].arguments.Length > 2)
								((CameraScript)Camera.main.GetComponent(typeof(CameraScript))).Eloignement = float.Parse(paquet[ligne].arguments[2]);
							((CameraScript)Camera.main.GetComponent(typeof(CameraScript))).Positionner(v, q);
							ligne++;
							break;
						// Two-phase wait: the first step stores the deadline, and later steps
						// advance once sequence time passes it. Example: WAIT : 2 reached at
						// sequence time 5 stores 7, and the line moves on at the first step after
						// 7.
						case "WAIT":
						case "DELAIS":
							if (info["Delais"] == null) 
							{
								info["Delais"] = GetTemps(paquet[ligne].arguments[0]);
								Donnees.Log("Delais " + float.Parse(paquet[ligne].arguments[0]));
							} else {
								f = (float)info["Delais"];
								if (GetTemps() > f) {
									ligne++;
									info["Delais"] = null;
								}
							}
							break;
						// On the fresh step, if the CameraCinematique rig, its PointAttache anchor
						// and the named clip all exist, the rig takes the camera's pose, the
						// camera is parented to the anchor and the clip plays. Later steps wait
						// until the clip stops, or the rig is gone, then unparent the camera and
						// move on. If nothing plays, the line ends at once.
						case "ANIMATION":
							{
								if (!(sequence.cinematique))
								break;
								CameraScript cs;
								cs = (CameraScript)Camera.main.GetComponent(typeof(CameraScript));
							    GameObject go = GameObject.Find("CameraCinematique");
								GameObject ancre = GameObject.Find("PointAttache");
							    if (paquet.frais && ancre && go && go.animation[paquet[ligne].arguments[0]]) {
									cs.cinematique = true;
									go.transform.position = Camera.main.transform.position;
									go.transform.rotation = Camera.main.transform.rotation;
									Vector3 anglesGo = go.transform.localEulerAngles;
									anglesGo.x = -90;
									go.transform.localEulerAngles = anglesGo;
									Camera.main.transform.parent = ancre.transform;
									Camera.main.transform.localPosition = Vector3.zero;
									Camera.main.transform.localRotation = Quaternion.identity;
									Vector3 anglesCamera = Camera.main.transform.localEulerAngles;
									anglesCamera.y = -90;
									Camera.main.transform.localEulerAngles = anglesCamera;
									go.animation.Play(paquet[ligne].arguments[0]);
							    } else if (!(go) || !(go.animation.isPlaying)) {
									Donnees.Log("Camera animation has ended.");
									Camera.main.transform.parent = null;
								    cs.cinematique = sequence.cinematique;
									ligne++;
							    }
							}
							break;
						// HEURE : hour [/ day length]; Stop restores both values.
						case "HEURE":
							Journee.instance.Heure = float.Parse(paquet[ligne].arguments[0]);
							if (paquet[ligne].arguments.Length > 1)
								Journee.instance.Longueur = float.Parse(paquet[ligne].arguments[1]);
							ligne++;
							break;
						// BRUME is accepted and consumed with no effect.
						case "BRUME":
							ligne++;
							break;
						// Motion commands: argument 0 is the duration, turned into an absolute
						// sequence deadline. DelaisCinematique keeps the latest deadline, so
						// control is handed back only after the longest motion ends.
						case "TRANSLATION":
						case "ROTATION":
						case "TURN AROUND":
						case "LOOK TOWARDS":
						case "LOOK AT":
						case "LOOK AHEAD":
						case "MOVE":
						case "MOVE TOWARDS":
						case "SHAKE":
						case "BEZIER":
						case "CUBIC":
							if (!(sequence.cinematique))
								break;
							((CameraScript)Camera.main.GetComponent(typeof(CameraScript))).cinematique = true;
							f = GetTemps(paquet[ligne].arguments[0]);
							info["DelaisCinematique"] = !EstVrai(info["DelaisCinematique"]) ? f : Mathf.Max(f, (float)info["DelaisCinematique"]);
							string func = null;
							UnityScript.Lang.Array args = null;
							// dIndex is the position of an optional trailing argument passed to
							// Demenageur.Nouveau; -1, or an index past the end, passes an empty
							// string.
							int dIndex = -1;
							switch (paquet[ligne].entete) 
							{
								case "TRANSLATION":
									func = "TranslationAbsolue";
									// TRANSLATION, ROTATION and MOVE take their vector relative to
									// the ORIGIN offset.
									args = new Vector3[] {GetVecteur(paquet[ligne].arguments[1]) - sequence.trans};
									dIndex = 2;
									break;
								case "ROTATION":
									func = "RotationLocale";
									args = new Vector3[] {GetVecteur(paquet[ligne].arguments[1]) - sequence.trans};
									dIndex = 2;
									break;
								case "TURN AROUND":
									func = "RotationAutour";
									args = new object[] {GetVecteur(paquet[ligne].arguments[1]), float.Parse(paquet[ligne].arguments[2])};
									dIndex = 3;
									break;
								case "LOOK TOWARDS":
									func = "RegarderVers";
									args = new Vector3[] {GetVecteur(paquet[ligne].arguments[1])};
									dIndex = 2;
									break;
								case "LOOK AT":
									func = "RegarderPoint";
									args = new Vector3[] {GetVecteur(paquet[ligne].arguments[1])};
									dIndex = -1;
									break;
								case "LOOK AHEAD":
									func = "RegarderDevant";
									args = new object[] {};
									dIndex = -1;
									break;
								case "MOVE":
									func = "TranslationLocale";
									args = new Vector3[] {GetVecteur(paquet[ligne].arguments[1]) - sequence.trans};
									dIndex = 2;
									break;
								case "MOVE TOWARDS":
									func = "TranslationVers";
									args = new object[] {GetVecteur(paquet[ligne].arguments[1]), float.Parse(paquet[ligne].arguments[2])};
									dIndex = 3;
									break;
								case "SHAKE":
									func = "Brasser";
									args = new object[] {};
									// SHAKE appends up to two optional numbers as arguments.
									if (paquet[ligne].arguments.Length > 1)
										args.Add(float.Parse(paquet[ligne].arguments[1]));
									if (paquet[ligne].arguments.Length > 2)
										args.Add(float.Parse(paquet[ligne].arguments[2]));
									break;
								case "BEZIER":
									
									Vector3[] pts = new Vector3[paquet[ligne].arguments.Length-1];
									for (var j = 0; j < pts.Length; j++)
										pts[j] = GetVecteur(paquet[ligne].arguments[j + 1]);
									func = "Bezier";
									args = new Vector3[][] {pts};
									break;
								case "CUBIC":
									break;
							}
							// The start is the current world time, and the end converts the
							// deadline back to world time. With tempsDebut 12 and MOVE : 3 at
							// sequence time 10, f is 13 and the mover runs until Time.time 25. The
							// mover is registered under a generated name so that Stop detaches it.
							NouvelActeur(GetNom(string.Empty), Demenageur.Nouveau(Camera.main.gameObject, func, Time.time, f + sequence.tempsDebut, args, dIndex >= 0 && dIndex < paquet[ligne].arguments.Length ? paquet[ligne].arguments[dIndex] : string.Empty));
							ligne++;
							break;
						case "SKYBOX":
							// Sets only the skybox yaw and keeps the x and z angles.
							float angle = float.Parse(paquet[ligne].arguments[0]);
							GameObject.Find("Skybox3d").transform.rotation = Quaternion.Euler(GameObject.Find("Skybox3d").transform.rotation.eulerAngles.x,angle,GameObject.Find("Skybox3d").transform.rotation.eulerAngles.z);
							ligne++;
							break;
						case "FOV":
							// FOV : value [/ duration [/ extra]]. With a duration, SmoothAdd
							// receives the change from the current FOV (for example 40 when going
							// from 60 to 100) together with the getter and setter; without one,
							// every camera is set at once.
							f = float.Parse(paquet[ligne].arguments[0]);
							GetValeur getFM = delegate {
								return Camera.main.fieldOfView;
							};
							SetValeur setFM = delegate(float fo) {
								foreach (Camera cam in Camera.allCameras)
									cam.fieldOfView = fo;
							};
							if (paquet[ligne].arguments.Length > 1)
								NouvelActeur(GetNom(string.Empty),
									Demenageur.SmoothAdd(f -
										getFM(),
										float.Parse(paquet[ligne].arguments[1]),
										paquet[ligne].arguments.Length > 2 ? paquet[ligne].arguments[2] : string.Empty,
										getFM,
										setFM
									));
							else setFM(f);
							ligne++;
							break;
						case "TIMESCALE":
							// The setter keeps the physics step proportional: with saved values 1
							// and 0.02, a time scale of 0.5 gives fixedDeltaTime 0.01.
							f = float.Parse(paquet[ligne].arguments[0]);
							GetValeur getTS = () => Time.timeScale;
							SetValeur setTS = delegate(float t) {
								Time.timeScale = t;
								Time.fixedDeltaTime= sequence.vieuxFixedDeltaTime * Time.timeScale / sequence.vieuxTimeScale;
							};
							if (paquet[ligne].arguments.Length > 1)
								NouvelActeur(GetNom(string.Empty),
									Demenageur.SmoothAdd(f -
										getTS(),
										float.Parse(paquet[ligne].arguments[1]),
										paquet[ligne].arguments.Length > 2 ? paquet[ligne].arguments[2] : string.Empty,
										getTS,
										setTS
									));
							else setTS(f);
							// A fourth argument sets fixedDeltaTime to timeScale divided by it, so
							// time scale 0.5 with 50 gives 0.01. Zero or less uses a very large
							// step instead.
							if (paquet[ligne].arguments.Length > 3) {
								f = float.Parse(paquet[ligne].arguments[3]);
								Time.fixedDeltaTime = f > 0 ? Time.timeScale / f : (Time.timeScale > 0 ? 10000000000 * Time.timeScale : 10000000000);
							}
							ligne++;
							break;
					}
					// Once the longest motion is over, the camera script is placed at the pose the
					// motions left, and control returns to the sequence's setting.
					if (info["DelaisCinematique"] != null && GetTemps() > (float)info["DelaisCinematique"]) {
						((CameraScript)Camera.main.GetComponent(typeof(CameraScript))).Positionner(Camera.main.transform.position, Camera.main.transform.rotation);
						((CameraScript)Camera.main.GetComponent(typeof(CameraScript))).cinematique = sequence.cinematique;
						info["DelaisCinematique"] = null;
					}
					break;
				// SELECT : name / name … appends copies of this paquet's remaining lines to each
				// named actor's paquet, so they run there after that actor's own lines. Only
				// records that hold a Paquet, which SPAWN sets, can be selected; any other name is
				// logged. After that, this paquet steps past its own lines, one per step.
				case "SELECT":
					if (0 == ligne) 
					{
						for (var i = 0; i < paquet[0].arguments.Length; i++) 
						{
							Hashtable infoSelection = (Hashtable)GetActeurInfo(paquet[0].arguments[i]);
							Paquet selection = infoSelection != null ? (Paquet)infoSelection["Paquet"] : null;
							if (selection == null)
								Donnees.Log("Attention: SELECT ne connait pas " + paquet[0].arguments[i]);
							else 
							{
								int ct = 1;
								int cSize = selection.Count;
								for (; ct < paquet.Count; ct++) 
								{
									// The copy shares the source's arguments but belongs to the
									// target paquet; Stop drops it when that paquet is restored
									// from lues.
									Ligne l = new Ligne(paquet[ct], selection);
									selection.Add(l);
								}
								Donnees.Log("Paquet " + selection.index + " avait " + cSize + ", a maintenant " + selection.Count);
							}
						}
					}
					ligne++;
					break;
				case "SPAWN":
					switch (paquet[ligne].entete) 
					{
						// SPAWN : position / facing / name / class / mode [/ wait [/ type]]. The
						// type is 0 by default, or 1 for Corruptron and Biftron, unless argument 6
						// gives it.
						case "SPAWN":
							{
							  int typePerso = 0;
							  if (paquet[ligne].arguments[3] == "Corruptron" || paquet[ligne].arguments[3] == "Biftron")
							  	typePerso = 1;
							  if (paquet[ligne].arguments.Length >= 7)
							  	typePerso = int.Parse(paquet[ligne].arguments[6]);
							  info["Personnage"] = AIGlobal.NouveauBrixtron(paquet[ligne].arguments[3], typePerso);
							  Personnage.index = Voxel.GetScalaire(GetVecteurMarchable(paquet[ligne].arguments[0]));
							  Personnage.mode = paquet[ligne].arguments[4];
							  // The record holds the name and this paquet so that SELECT can find
							  // it; an empty name is replaced by a generated one.
							  info["Acteur"] = new Hashtable();
							  ((Hashtable)info["Acteur"])["Nom"] = GetNom(paquet[ligne].arguments[2]);
							  ((Hashtable)info["Acteur"])["Paquet"] = paquet;
							  NouvelActeur((string)((Hashtable)info["Acteur"])["Nom"], info["Personnage"], (Hashtable)info["Acteur"]);
							  // With a sixth argument, a WAIT line is inserted right after this
							  // one, so the paquet pauses after the spawn.
							  if (paquet[ligne].arguments.Length > 5) {
								try {
									paquet.Insert(ligne + 1, new Ligne("WAIT : " + paquet[ligne].arguments[5], sequence));
								} catch (Exception e) {}
							  }
							  // If the spawn point resolves to a waypoint, the record gets that
							  // path and the index just before it, so the next FOLLOW PATH starts
							  // at that waypoint. Exceptions here are ignored.
							  try {
								  BaliseCinematique nouveauChemin = GetBalise(paquet[ligne].arguments[0]);
								  if (nouveauChemin != null) {
									((Hashtable)info["Acteur"])["Chemin"] = nouveauChemin.cheminId;
									((Hashtable)info["Acteur"])["Balise"] = nouveauChemin.baliseId - 1;
					  				Donnees.Log("Choix d'une balise initiale : " + nouveauChemin.cheminId + ", " + nouveauChemin.baliseId);
								  }
							  } catch (Exception e) {}
							  // The facing target is taken relative to the ORIGIN offset and to
							  // the new character's position. Rotation2 is called up to 180 times
							  // within this step until it reports true.
							  v = GetVecteur(paquet[ligne].arguments[1]) - sequence.trans;
							  v += (Vector3)(Personnage.transform.position);
							  for (int j = 0; j < 180 && !(bool)Personnage.Rotation2(v); j++) { }
							  ligne++;
							}
							break;
						case "MODE":
							// A missing argument sets an empty mode; the queued instructions are
							// cleared in either case.
							Personnage.mode = paquet[ligne].arguments.Length > 0 ? paquet[ligne].arguments[0] : string.Empty;
							Personnage.ClearInstructions();
							ligne++;
							break;
						case "EMOTE":
							{
								string s = paquet[ligne].arguments[0];
								GameObject goP = Personnage.face;
								Visagiste.Face(s, goP,
									((paquet[ligne].arguments.Length > 1) ? float.Parse(paquet[ligne].arguments[1]) : -1)
								);
								ligne++;
								break;
							}
						// Queues a move and advances at once; the paquet does not wait for the
						// walk to finish.
						case "GOTO":
							v = GetVecteur(paquet[ligne].arguments[0]);
							Personnage.instructions.Push(new UnityScript.Lang.Array(new object[] {"Deplacement", Voxel.GetScalaire(v), false, 2}));
							ligne++;
							break;
						case "WAIT":
							{
								string nomDelai = "Delais";
								if (info[nomDelai] == null) {
									info[nomDelai] = GetTemps(paquet[ligne].arguments[0]);
								} else {
									f = (float)info[nomDelai];
									if (GetTemps() > f) {
										ligne++;
										info[nomDelai] = null;
									}
								}
							}
							break;
						// RAMASSER walks to the cell and takes its obstacle, CHARGER arms with the
						// obstacle at the cell, and DEPOSER drops at the cell. Any other keyword
						// queues nothing, but the line still advances.
						case "ORDRE CUSTOM":
							if ("RAMASSER" == paquet[ligne].arguments[0]) {
								v = GetVecteur(paquet[ligne].arguments[1]);
								Personnage.mode = string.Empty;
								Personnage.instructions.Push(new UnityScript.Lang.Array(new object[] { "Deplacement", Voxel.GetScalaire(v), false, 2 }));
								Personnage.instructions.Push(new UnityScript.Lang.Array(new object[] { "Prendre", 32, Architecte.GetVoxel(Voxel.GetScalaire(v)).obstacle, Voxel.GetScalaire(v) }));
							} else if ("CHARGER" == paquet[ligne].arguments[0]) {
								v = GetVecteur(paquet[ligne].arguments[1]);
								Personnage.mode = string.Empty;
								Personnage.instructions.Push(new UnityScript.Lang.Array(new object[] { "Armer", Architecte.GetVoxel(Voxel.GetScalaire(v)).obstacle }));
							} else if ("DEPOSER" == paquet[ligne].arguments[0]) {
								v = GetVecteur(paquet[ligne].arguments[1]);
								Personnage.instructions.Push(new UnityScript.Lang.Array(new object[] { "Deposer", Voxel.GetScalaire(v) }));
							}
							ligne++;
							break;
						case "ANIMATION":
							Donnees.Log("SPAWN.ANIMATION n'est pas implemente encore.");
							ligne++;
							break;
						// The turn step is argument 1 (default 1) times deltaTime × timeScale /
						// fixedDeltaTime; for example 1 × 0.016 × 1 / 0.02 = 0.8. The line holds
						// until Rotation2 reports true. LOOK is relative to the origin and to the
						// character's position.
						case "LOOK": 
							v = GetVecteur(paquet[ligne].arguments[0]) - sequence.trans;
							v += (Vector3)(Personnage.transform.position);
							f = paquet[ligne].arguments.Length > 1 ? float.Parse(paquet[ligne].arguments[1]) : 1;
							if ((bool)Personnage.Rotation2(v, f * Time.deltaTime * Time.timeScale/ Time.fixedDeltaTime))
								ligne++;
							break;
						// Same as LOOK, but the vector is used as given, with no offset and no
						// character position added.
						case "LOOKAT":
							v = GetVecteur(paquet[ligne].arguments[0]);
							f = paquet[ligne].arguments.Length > 1 ? float.Parse(paquet[ligne].arguments[1]) : 1;
							if ((bool)Personnage.Rotation2(v, f * Time.deltaTime * Time.timeScale/ Time.fixedDeltaTime)) ligne++;
							break;
						case "ATTACK":
							object cible = GetActeur(paquet[ligne].arguments[0]);
							// A name that is not an actor is read as a position. The character
							// then hunts toward that spot instead of receiving an attack order. An
							// actor already destroyed is not attacked.
							if (cible == null) {
								v = GetVecteur(paquet[ligne].arguments[0]);
								Personnage.concept["Move&Attaque"] = Voxel.GetScalaire(v);
								Personnage.mode = "Chasser";
							} else if (EstVrai(cible)) Personnage.instructions.Push(new UnityScript.Lang.Array(new object[] { "Attaquer", cible, true }));
							ligne++;
							break;
						case "ROCK":
							Personnage.instructions.Push(new UnityScript.Lang.Array(new object[] { "Arracher roche" }));
							ligne++;
							break;
						// The target is the named actor, or a position if no actor has that name,
						// and a Biftron gets the rock variant. AIM queues a voxel index for a
						// position; SHOOT queues the vector itself.
						case "AIM":
							cible = GetActeur(paquet[ligne].arguments[0]);
							if (cible == null) v = GetVecteur(paquet[ligne].arguments[0]);
							string ordreViser = (Personnage.classe == "Biftron") ? "Viser roche" : "Viser";
							Personnage.instructions.Push(new UnityScript.Lang.Array(new object[] { ordreViser, cible != null ? cible : Voxel.GetScalaire(v) }));
							ligne++;
							break;
						case "SHOOT":
							cible = GetActeur(paquet[ligne].arguments[0]);
							if (cible == null) v = GetVecteur(paquet[ligne].arguments[0]);
							string ordreTirer = (Personnage.classe == "Biftron") ? "Tirer roche" : "Tirer";
							Personnage.instructions.Push(new UnityScript.Lang.Array(new object[] { ordreTirer, cible != null ? cible : v }));
							ligne++;
							break;
						case "CUT TREE":
							v = GetVecteur(paquet[ligne].arguments[0]);
							Personnage.instructions.Push(new UnityScript.Lang.Array(new object[] { "Deplacement", Voxel.GetScalaire(v), false, 2 }));
							Personnage.instructions.Push(new UnityScript.Lang.Array(new object[] { "Couper", Voxel.GetScalaire(v) }));
							ligne++;
							break;
						// Marks the cell in the group's mine list, then queues a walk there and a
						// dig.
						case "MINE":
							v = GetVecteur(paquet[ligne].arguments[0]);
							Personnage.groupe.mines.AjoutCase(Voxel.GetScalaire(v), 255);
							Personnage.instructions.Push(new UnityScript.Lang.Array(new object[] { "Deplacement", Voxel.GetScalaire(v), false, 2 }));
							Personnage.instructions.Push(new UnityScript.Lang.Array(new object[] { "Creuser", null, Voxel.GetScalaire(v) }));
							ligne++;
							break;
						case "TOOL":
							Personnage.SetEquipement(paquet[ligne].arguments[0]);
							ligne++;
							break;
						// BAG/SAC, BRICK/BRIQUE and LOG/BUCHE each add to the bag and set the
						// matching carried code and mesh; other items are ignored.
						case "ITEM":
							string item = paquet[ligne].arguments[0];
							if (item == "BAG" || item == "SAC") //sac brique
							{
								Personnage.sac.Ajout(4, 20);
								Personnage.chargement = 4;
								Personnage.SetMeshChargement(4);
							} else if (item == "BRICK" || item == "BRIQUE") //brique
							{
								Personnage.sac.Ajout(1, 1);
								Personnage.chargement = 1;
								Personnage.SetMeshChargement(1);
							} else if (item == "LOG" || item == "BUCHE") //bois
							{
								Personnage.sac.Ajout(2, 1);
								Personnage.chargement = 2;
								Personnage.SetMeshChargement(2);
							}
							ligne++;
							break;
						// CHOOSE PATH : path [/ n] stores the path, ignoring one that cannot be
						// parsed, and with n stores n - 1 as the last reached index. Example:
						// CHOOSE PATH : 2 / 3 stores path 2 and index 2, so FOLLOW PATH starts at
						// waypoint 3.
						case "CHOOSE PATH":
							if (paquet[ligne].arguments[0] != string.Empty)
							    try {
						  			((Hashtable)info["Acteur"])["Chemin"] = int.Parse(paquet[ligne].arguments[0]);
								} catch (Exception e) { }
							if (1 < paquet[ligne].arguments.Length)
						  	((Hashtable)info["Acteur"])["Balise"] = -1 + int.Parse(paquet[ligne].arguments[1]);
						  	ligne++;
							break;
						// Queues moves from the waypoint after the last reached one up to argument
						// 0, capped at the path's last index. With 5 waypoints and a start of -1,
						// FOLLOW PATH : 2 queues 0–2 and stores 2; a later FOLLOW PATH : 9 queues
						// 3–4 and clears the stored index. SPAWN or CHOOSE PATH must have set the
						// path first.
						case "FOLLOW PATH":
							int chemin = (int)((Hashtable)info["Acteur"])["Chemin"];
							int maxBalise = int.Parse(paquet[ligne].arguments[0]);
							int depart; // Le premier de la liste sera -1.
							((Hashtable)info["Acteur"])["Chemin"] = chemin;
						   	depart = (int)Donnees.Or<object>(((Hashtable)info["Acteur"])["Balise"], -1);
							// Max be at most the last indice
							Donnees.Diminish(ref maxBalise, sequence.balises[chemin].Count - 1);
							for (depart++; depart <= maxBalise; depart++) 
							{
							  v = sequence.balises[chemin][depart].pos;
							  Personnage.instructions.Push(new UnityScript.Lang.Array(new object[] { "Deplacement", Voxel.GetScalaire(v), false, 2 }));
							}
							((Hashtable)info["Acteur"])["Balise"] = maxBalise < sequence.balises[chemin].Count-1 ? (object)maxBalise : null;
							ligne++;
							break;
						// Reads aptitudes, changes its pv and assigns it back to the character.
						case "SET HP":
							int nouvellesVies = int.Parse(paquet[ligne].arguments[0]);
							dynamic aptitudes = Personnage.aptitudes;
							aptitudes.pv = nouvellesVies;
							Personnage.aptitudes = aptitudes;
							ligne++;
							break;
						// DAMAGE : amount [/ origin [/ push]]; the origin defaults to the
						// character's own cell position and the push to 0.
						case "DAMAGE":
							v = paquet[ligne].arguments.Length > 1 ? GetVecteur(paquet[ligne].arguments[1]) : Calcule.GetVecteur((int)Personnage.index);
							f = paquet[ligne].arguments.Length > 2 ? float.Parse(paquet[ligne].arguments[2]) : 0;
							Personnage.Dommage(new Boo.Lang.Hash{{"qte", int.Parse(paquet[ligne].arguments[0])},{"origine", v},{"expediteur", null},{"poussee", f}});
							ligne++;
							break;
						case "WEAK":
							Personnage.RendrePoche();
							ligne++;
							break;
					}
					break;
				case "LIGHT":
					switch (paquet[ligne].entete) 
					{
						// The opening line instantiates the Lumiere prefab at the world origin,
						// registers it under a generated name and sets SPOT, POINT or DIRECTIONAL;
						// any other value keeps the prefab's light type.
						case "LIGHT":
							info["Personnage"] = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Lumieres/Lumiere"), Vector3.zero, Quaternion.identity);
							NouvelActeur(GetNom(string.Empty), info["Personnage"]);
							if (paquet[ligne].arguments[0] == "SPOT") {
								Personnage.transform.light.type = LightType.Spot;
							} else if (paquet[ligne].arguments[0] == "POINT") {
								Personnage.transform.light.type = LightType.Point;
							} else if (paquet[ligne].arguments[0] == "DIRECTIONAL") {
								Personnage.transform.light.type = LightType.Directional;
							}
							ligne++;
							break;
						case "POSITION":
							v = GetVecteur(paquet[ligne].arguments[0]);
							Personnage.transform.position = v;
							ligne++;
							break;
						case "ROTATION":
							q = GetRotation(paquet[ligne].arguments[0]);
							Personnage.transform.rotation = q;
							ligne++;
							break;
						case "WAIT":
							if (info["Delais"] == null) {
								info["Delais"] = GetTemps(paquet[ligne].arguments[0]);
							} else {
								f = (float)info["Delais"];
								if (GetTemps() > f) {
									ligne++;
									info["Delais"] = null;
								}
							}
							break;
						case "INTENSITY":
							var intensite = float.Parse(paquet[ligne].arguments[0]);
							Personnage.transform.light.intensity = intensite;
							ligne++;
							break;
						case "COLOR":
							// The vector, minus the ORIGIN offset, is read as red, green and blue.
							v = GetVecteur(paquet[ligne].arguments[0]) - sequence.trans;
							Color c = new Color(v.x,v.y,v.z);
							Personnage.transform.light.color = c;
							ligne++;
							break;
						case "RANGE":
							float range = float.Parse(paquet[ligne].arguments[0]);
							Personnage.transform.light.range = range;
							ligne++;
							break;
						// INCREASE : duration / change spreads the change over the duration,
						// adding deltaTime × change / duration on each step. INCREASE : 2 / 4 adds
						// 2 per second for 2 seconds, about 4 in all.
						case "INCREASE":
							if (info["Delais"] == null) 
							{
								info["Delais"] = GetTemps(paquet[ligne].arguments[0]);
								info["Duree"] = float.Parse(paquet[ligne].arguments[0]);
								info["Variation"] = float.Parse(paquet[ligne].arguments[1]);
							} else {
								f = (float)info["Delais"];
								if (GetTemps() > f) {
									ligne++;
									info["Delais"] = null;
								} else {
									Personnage.transform.light.intensity = Personnage.transform.light.intensity + (Time.deltaTime * (float)info["Variation"]) / (float)info["Duree"];
								}
							}
							break;
					}
					break;
				case "PREFAB":
					switch (paquet[ligne].entete) 
					{
						// Argument 0 is a Resources path written with dots for slashes, so
						// Prefabs.Lumieres.Lumiere loads Prefabs/Lumieres/Lumiere; argument 1
						// names the actor.
						case "PREFAB":
							Donnees.Log("Prefab " + paquet[ligne].arguments[0].Replace(".", "/"));
							info["Personnage"] = UnityEngine.Object.Instantiate(Resources.Load(paquet[ligne].arguments[0].Replace(".", "/")), Vector3.zero, Quaternion.identity);
							NouvelActeur(GetNom(paquet[ligne].arguments.Length >= 2 ? paquet[ligne].arguments[1] : string.Empty), info["Personnage"]);
							ligne++;
							break;
						case "POSITION":
							v = GetVecteur(paquet[ligne].arguments[0]);
							Personnage.transform.position = v;
							ligne++;
							break;
						case "ROTATION":
							q = GetRotation(paquet[ligne].arguments[0]);
							Personnage.transform.rotation = q;
							ligne++;
							break;
						// The ORIGIN offset is removed from the scale vector as well.
						case "SCALE":
							v = GetVecteur(paquet[ligne].arguments[0]) - sequence.trans;
							Personnage.transform.localScale = v;
							ligne++;
							break;
					}
					break;
				// Every line of this paquet, the first included, is a command chosen by its
				// argument 0 whatever its header, and all of them wait for the start delay. VISER,
				// TIRER, BARILEXPLOSE and EXPLOSION wait argument 1 seconds, then act on the cell
				// in argument 2.
				case "EVENEMENT CUSTOM":
					Catapulte catap = null;
					ObjetDynamique objet = null;
					switch (paquet[ligne].arguments[0]) 
					{
						case "VISER":
							if (info["Delais"] == null) 
							{
								info["Delais"] = GetTemps(paquet[ligne].arguments[1]);
							} else {
								f = (float)info["Delais"];
								if (GetTemps() > f) {
									v = GetVecteur(paquet[ligne].arguments[2]);
									catap = (Catapulte)(Architecte.GetVoxel(Voxel.GetScalaire(v)).obstacle);
									v = GetVecteur(paquet[ligne].arguments[3]);
									catap.Viser(v);
									ligne++;
									info["Delais"] = null;
								}
							}
							break;
						case "TIRER":
							if (info["Delais"] == null) {
								info["Delais"] = GetTemps(paquet[ligne].arguments[1]);
							} else {
								f = (float)info["Delais"];
								if (GetTemps() > f) {
									v = GetVecteur(paquet[ligne].arguments[2]);
									catap = (Catapulte)(Architecte.GetVoxel(Voxel.GetScalaire(v)).obstacle);
									catap.Declancher();
									ligne++;
									info["Delais"] = null;
								}
							}
							break;
						// With a fourth argument, that delay is waited first. The catapult is
						// built at argument 1, aimed at argument 2 and turned toward it by up to
						// 100 Rotation calls within this step.
						case "SPAWNCATAPULTE":
							{
								if (paquet[ligne].arguments.Length > 3) {
									if (info["Delais"] == null) 
									{
										info["Delais"] = GetTemps(paquet[ligne].arguments[3]);
										break;
									}
									f = (float)info["Delais"];
										if (!(GetTemps() > f))
											break;
								}
								v = GetVecteur(paquet[ligne].arguments[1]);
								catap = Catapulte.Nouvelle(Voxel.GetScalaire(v), 0);
								v = GetVecteur(paquet[ligne].arguments[2]);
								catap.Viser(v);
								for (int k = 0; k < 100 && !((bool)((dynamic)catap).Rotation(Voxel.GetScalaire(v))); k++) { }
								NouvelActeur(GetNom(string.Empty), catap);
								ligne++;
								info["Delais"] = null;
							}
							break;
						case "SPAWNPROJECTILE":
							{
								if (paquet[ligne].arguments.Length > 3)
								{
									if (info["Delais"] == null) 
									{
										info["Delais"] = GetTemps(paquet[ligne].arguments[3]);
										break;
									}
									f = (float)info["Delais"];
									if (!(GetTemps() > f))
										break;
								}
								v = GetVecteur(paquet[ligne].arguments[1]);
								string s;
								s = paquet[ligne].arguments[2];
								// BAREL gives a barrel, ROCK a rock and CRYSTAL a rock of variant
								// 1. Any other value is read as a boolean: "true" or "1" gives a
								// barrel, and anything else gives a rock.
								if (s == "BAREL") {
									objet = BarilScript.Nouveau(Voxel.GetScalaire(v));
								} else if (s == "ROCK") {
									objet = Roche.Nouvelle(Voxel.GetScalaire(v), 0);
								} else if (s == "CRYSTAL") {
						        objet = Roche.Nouvelle(Voxel.GetScalaire(v), 1);
						    } else if (GetBooleen(paquet[ligne].arguments[2])) {
								objet = BarilScript.Nouveau(Voxel.GetScalaire(v));
						    } else {
								objet = Roche.Nouvelle(Voxel.GetScalaire(v), 0);
							}
								NouvelActeur(GetNom(string.Empty), objet);
								ligne++;
								info["Delais"] = null;
							}
							break;
						case "SPAWNPORTE":
							{
								v = GetVecteur(paquet[ligne].arguments[1]);
								Porte porte = Porte.Nouvelle(Voxel.GetScalaire(v), int.Parse(paquet[ligne].arguments[2]));
								NouvelActeur(GetNom(string.Empty), porte);
								ligne++;
							}
							break;
						case "SPAWNARBRE":
							v = GetVecteur(paquet[ligne].arguments[1]);
							// Ajout à la génétique, mais pas à l'affichage.
							Architecte.megaVoxels[Voxel.GetGScalaire(Voxel.GetScalaire(v))].Arbre(Voxel.GetScalaire(v));
							// Modifier la variante du tronc ici, selon la position.
							if (paquet[ligne].arguments.Length > 2)
								Architecte.GetVoxel(Voxel.GetScalaire(v)).arbre = (byte) int.Parse(paquet[ligne].arguments[2]);
							Architecte.Changement(Voxel.GetScalaire(v));
							Architecte.megaVoxels[Voxel.GetGScalaire(Voxel.GetScalaire(v))].ArbreAfficher();
							// Sauver state
							Architecte.arbresListe.Add(Voxel.GetScalaire(v));
							ligne++;
							break;
						case "BARILEXPLOSE":
							if (info["Delais"] == null) {
								info["Delais"] = GetTemps(paquet[ligne].arguments[1]);
							} else {
								f = (float)info["Delais"];
								if (GetTemps() > f) {
									v = GetVecteur(paquet[ligne].arguments[2]);
									objet = Architecte.GetVoxel(Voxel.GetScalaire(v)).obstacle;
									((dynamic)objet).gameObject.GetComponent(typeof(Explosifs)).Clique();
									ligne++;
									info["Delais"] = null;
								}
							}
							break;
						// Sets trans to the given vector minus the current offset. Starting from
						// zero, ORIGIN 10,0,5 gives (10,0,5); a second ORIGIN 12,0,5 then gives
						// (2,0,0).
						case "ORIGINE":
						case "ORIGIN":
							v = GetVecteur(paquet[ligne].arguments[1]);
							sequence.trans = v - sequence.trans;
							ligne++;
							break;
						case "CREUSABLE":
							v = GetVecteur(paquet[ligne].arguments[1]);
							Architecte.GetVoxel(Voxel.GetScalaire(v)).aCreuser = 255;
							ligne++;
							break;
						// An occupied cell is cleared first. Argument 2 is passed on unchanged,
						// argument 3 defaults to 0 and argument 4 defaults to -1.
						case "BLOC":
						case "BLOCK":
							v = GetVecteur(paquet[ligne].arguments[1]);
							if (Architecte.GetVoxelInfo(Voxel.GetScalaire(v)) != 0)
								Architecte.DeBloc(Calcule.RoundVecteur(v), false, false);
							CubeFantome.Bloc(Voxel.GetScalaire(v), Voxel.GetScalaire(v),
								int.Parse(paquet[ligne].arguments[2]),
								paquet[ligne].arguments.Length <= 3 ? 0 : int.Parse(paquet[ligne].arguments[3]),
								paquet[ligne].arguments.Length <= 4 ? -1 : int.Parse(paquet[ligne].arguments[4])
							);
							ligne++;
							break;
						// Clears both cells if they are occupied, then calls CubeFantome.Bloc once
						// in each direction with the same options.
						case "BLOCPAIRE":
							v = GetVecteur(paquet[ligne].arguments[1]);
							var v2 = GetVecteur(paquet[ligne].arguments[2]);
							if (Architecte.GetVoxelInfo(Voxel.GetScalaire(v)) != 0)
								Architecte.DeBloc(Calcule.RoundVecteur(v), false, false);
							if (Architecte.GetVoxelInfo(Voxel.GetScalaire(v2)) != 0)
								Architecte.DeBloc(Calcule.RoundVecteur(v2), false, false);
							CubeFantome.Bloc(Voxel.GetScalaire(v), Voxel.GetScalaire(v2),
								int.Parse(paquet[ligne].arguments[3]),
								paquet[ligne].arguments.Length <= 4 ? 0 : int.Parse(paquet[ligne].arguments[4]),
								paquet[ligne].arguments.Length <= 5 ? -1 : int.Parse(paquet[ligne].arguments[5])
							);
							CubeFantome.Bloc(Voxel.GetScalaire(v2), Voxel.GetScalaire(v),
								int.Parse(paquet[ligne].arguments[3]),
								paquet[ligne].arguments.Length <= 4 ? 0 : int.Parse(paquet[ligne].arguments[4]),
								paquet[ligne].arguments.Length <= 5 ? -1 : int.Parse(paquet[ligne].arguments[5])
							);
							ligne++;
							break;
						case "DEBLOC":
						case "DEBLOCK":
							v = GetVecteur(paquet[ligne].arguments[1]);
							Architecte.DeBloc(v, false, false);
							ligne++;
							break;
						// After the delay, calls ExplosionSimple at the cell, passing argument 3,
						// or 4 when that argument is absent.
						case "EXPLOSION":
							if (info["Delais"] == null) {
								info["Delais"] = GetTemps(paquet[ligne].arguments[1]);
							} else {
								f = (float)info["Delais"];
								if (GetTemps() > f) {
									v = GetVecteur(paquet[ligne].arguments[2]);
									f = paquet[ligne].arguments.Length > 3 ? float.Parse(paquet[ligne].arguments[3]) : 4;
									Architecte.ExplosionSimple(Voxel.GetScalaire(v), f);
									ligne++;
									info["Delais"] = null;
								}
							}
							break;
					} break; default: ligne++; break; }
			}
			// frais is true only on the call right after the line index changed, and stays true
			// while that line waits for cinematic control. ANIMATION uses it to run its setup once
			// when the line is first played. It is left alone once the paquet is finished.
			if (ligne < paquet.Count)
				paquet.frais = ligne != startingLigne || paquet.frais && !sequence.cinematique;
			// An execution no longer Active, or marked Duplicata in info, is not scheduled again.
			if (EstVrai(info["Active"]) && !EstVrai(info["Duplicata"]))
				Neo.Relais(Play, 0);
		} catch (Exception e) { Donnees.LogWarning(e); }
		}

		/// <summary>
		/// An empty name becomes Acteur_ followed by the counter, so the first is Acteur_3627.
		/// Scripted names are kept as given, and a repeated name makes NouvelActeur throw.
		/// </summary>
		public virtual string GetNom(string s)
		{
			return s == string.Empty ? "Acteur_" + dernierRandomID++ : s;
		}

		public virtual BaliseCinematique GetBalise(string s) {
			return GetBalise(s, sequence);
		}

		public virtual Vector3 GetVecteur(string s) {
			return GetVecteur(s, sequence);
		}

		public virtual Vector3 GetVecteurMarchable(string s) {
			return GetVecteurMarchable(s, sequence);
		}
		/// <summary>
		/// A y of exactly 0 means "on the ground": the column is scanned down from y 255 to the
		/// first voxel that exists and is Marchable, stopping at 0 if none is found. Any other y is
		/// kept.
		/// </summary>
		public static Vector3 GetVecteurMarchable(string s, Sequence sequence)
		{
			Vector3 v = GetVecteur(s, sequence);
			if (v.y == 0) {
				v.y = 256;
				while (true) 
				{
					v.y--;
					Voxel voxel = Architecte.GetVoxel(Voxel.GetScalaire(v), false);
					if (v.y <= 0 || voxel != null && voxel.Marchable())
						break;
				}
			}
			return v;
		}

		/// <summary>
		/// "x,y,z" gives Euler angles, "x,z" sets the y angle to 0, and any other form gives no
		/// rotation.
		/// </summary>
		public static Quaternion GetRotation(string s) {
			string[] str = s.Split(new string[] {","}, StringSplitOptions.RemoveEmptyEntries);
			return
				str.Length == 3 ?
					Quaternion.Euler(float.Parse(str[0]), float.Parse(str[1]), float.Parse(str[2])) :
					str.Length == 2 ?
						Quaternion.Euler(float.Parse(str[0]), 0, float.Parse(str[1])) :
						Quaternion.identity
				;
		}

		/// <summary>
		/// Named colours match case-insensitively. Otherwise four or three comma-separated floats
		/// give RGBA or RGB, and a single hex string of 3 or 6 digits is expanded. Forms that match
		/// none of these stay white.
		/// </summary>
		public static Color GetCouleur(string s) {
			Color color = new Color(1, 1, 1);
			string cLower = s.ToLower();
			if (cLower == "red")color = Color.red;
			else if (cLower == "green")color = Color.green;
			else if (cLower == "blue")color = Color.blue;
			else if (cLower == "gray" || cLower == "grey")color = Color.gray;
			else if (cLower == "white")color = Color.white;
			else if (cLower == "black")color = Color.black;
			else if (cLower == "cyan")color = Color.cyan;
			else if (cLower == "yellow")color = Color.yellow;
			else if (cLower == "magenta")color = Color.magenta;
			else if (cLower == "orange")color = new Color(1, 0.5f, 0);
			else if (cLower == "pink")color = new Color(1, 0, 0.5f);
			else if (cLower == "turquoise")color = new Color(0, 1, 0.5f);
			else if (cLower == "violet" || cLower == "purple")color = new Color(0.5f, 0, 1);
			else if (cLower == "lime")color = new Color(0.5f, 1, 0);
			else if (cLower == "azur")color = new Color(0, 0.5f, 1);
			else if (cLower == "sauropod")
				color = new Color(0x5C / 255.0f, 0xC1 / 255.0f, 0x51 / 255.0f);
			else {
				string[] str = s.Split(new string[] {","}, StringSplitOptions.RemoveEmptyEntries);
				if (4 == str.Length)
					color = new Color(float.Parse(str[0]), float.Parse(str[1]), float.Parse(str[2]), float.Parse(str[3]));
				else if (3 == str.Length)
					color = new Color(float.Parse(str[0]), float.Parse(str[1]), float.Parse(str[2]));
				else if (1 == str.Length) {
					// Each digit of a 3-digit form is divided by 15, so F80 gives (1, 8/15, 0);
					// each byte of a 6-digit form is divided by 255, so ff8000 gives (1, 128/255,
					// 0).
					int html = int.Parse(s, NumberStyles.HexNumber);
					if (s.Length == 3)
						color = new Color(((html >> 8) & 0xF)/15.0f, ((html >> 4) & 0xF)/15.0f, ((html >> 0) & 0xF)/15.0f);
					else if (s.Length == 6)
						color = new Color(((html >> 16) & 0xFF)/255.0f, ((html >> 8) & 0xFF)/255.0f, ((html >> 0) & 0xFF)/255.0f);
				}
			}
			return color;
		}

		/// <summary>
		/// Only exactly "true" or "1" count as true; case and spaces matter.
		/// </summary>
		public virtual bool GetBooleen(string s) {
			bool b = s == "true";
			if (!b) {
				b = s == "1";
			}
			return b;
		}

		public virtual void NouvelActeur(string s, object o) {
			NouvelActeur(s, o, new Hashtable());
		}

		/// <summary>
		/// Both tables use Hashtable.Add, which throws on a name already present, and acteurs is
		/// added first. The throw reaches Play's catch and ends that paquet's steps.
		/// </summary>
		public virtual void NouvelActeur(string s, object o, Hashtable info) {
			sequence.acteurs.Add(s, o);
			sequence.acteurInfo.Add(s, info);
		}

		/// <summary>
		/// The Hashtable indexer gives null for an unknown name, which ATTACK, AIM and SHOOT take
		/// to mean the argument is a position.
		/// </summary>
		[Boo.Lang.DuckTyped]
		public virtual object GetActeur(string s) {
			try {
				return sequence.acteurs[s];
			} catch (Exception e) {
				return null;
			}
		}

		[Boo.Lang.DuckTyped]
		public virtual object GetActeurInfo(string s) {
			try {
				return sequence.acteurInfo[s];
			} catch (Exception e) {
				return null;
			}
		}

		/// <summary>
		/// Sequence time: seconds elapsed since tempsDebut.
		/// </summary>
		public virtual float GetTemps() {
			return Time.time - sequence.tempsDebut;
		}

		/// <summary>
		/// Turns a duration into a deadline by adding the current sequence time. A string that
		/// cannot be parsed gives 0, so a wait on it ends at the first step with positive sequence
		/// time.
		/// </summary>
		public virtual float GetTemps(string s) {
			try {
				return float.Parse(s) + GetTemps();
			} catch (Exception e) {
				return 0;
			}
		}

		/// <summary>
		/// Once Active is false, Play stops rescheduling, and paquets other than 0 run no further
		/// lines.
		/// </summary>
		public virtual void Stop() 
		{
			info["Active"] = false;
		}
	}
}
