/*
 * Loads cutscene sequences from a text file into a static table keyed by each sequence's first
 * header. It also draws a debug menu to preview or play them, and builds their markers and curves
 * as scene objects. Start waits for Architecte.commence before the first Load, and BoutonStop
 * stops the running sequence and reloads the file. The flag balisesAJour links the parts: Load and
 * the menu's marker checkbox clear it, and Update then rebuilds cubes, labels and lines for
 * sequenceBalises and sets it again. Menu shows or hides those objects on each call from
 * balisesVisibles, and MenuClose hides them all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using UnityEngine;


[Serializable]
public class Cinematiques : MonoBehaviour
{

	/// <summary>
	/// Stays null until a Load finds the file; Update checks for null before using it.
	/// </summary>
	[NonSerialized]
	public static Dictionary<string, Sequence> sequences;
	[NonSerialized]
	public static Sequence sequenceEnCoure;
	[NonSerialized]
	public static Cinematiques Moi;

	/// <summary>
	/// Header of the one sequence whose markers the menu has selected; unticking it in Menu resets
	/// this to String.Empty.
	/// </summary>
	[NonSerialized] public static string sequenceBalises = String.Empty;
	[NonSerialized] public static GameObject[] balisesCubes = new GameObject[0];
	[NonSerialized] public static GameObject[] balisesLignes = new GameObject[0];
	[NonSerialized] public static GameObject[] balisesText = new GameObject[0];
	[NonSerialized] public static Classeur<GameObject> courbesLignes = new Classeur<GameObject>();

	/// <summary>
	/// Countdown in seconds shown by Menu while above zero; playing a sequence sets it to 5, and
	/// F4, Go and BoutonStop set it to 0.
	/// </summary>
	[NonSerialized]
	public static float delaiCommence = 0;
	[NonSerialized]
	public static bool balisesAJour = false;
	[NonSerialized]
	public static bool balisesVisibles = false;
	[NonSerialized]
	public static bool forcerManuelle = false;
	[NonSerialized]
	public static bool modePreview = false;

	[NonSerialized]
	public static bool interrompreLOD = false;

	[NonSerialized]
	public static bool loaded = false;

	public IEnumerator Start()
	{
		Moi = this;
		// WaitForSeconds(0) resumes on a later frame, so this polls until Architecte.commence is
		// set; Moi is assigned before the wait.
		while (!Architecte.commence)
			yield return new WaitForSeconds(0);
		Load();
	}

	public static void Load()
	{
		if (!File.Exists("Info/Cinematiques.txt"))
			return;
		string data = File.ReadAllText("Info/Cinematiques.txt");
		// With no line starting with "SEQUENCE ", IndexOf gives -1 and the whole file is kept;
		// otherwise text before that line is dropped (a file that starts with it keeps it).
		data = ("\n" + data).Substring(("\n" + data).IndexOf("\nSEQUENCE ")+1);
		// RemoveEmptyEntries drops the empty piece before the first marker, so "SEQUENCE
		// A...SEQUENCE B..." yields two entries.
		string[] infos = data.Split(new string[] { "SEQUENCE " }, StringSplitOptions.RemoveEmptyEntries);
		
		Donnees.Log("Il y a " + infos.Length + " sequences de prevues");
		
		sequences = new Dictionary<string, Sequence>();
		Sequence sequence;
		foreach (string info in infos)
		{
			sequence = new Sequence(info);
			// A second sequence with the same header makes Add throw, which ends the load before
			// loaded is set.
			sequences.Add(sequence.paquets[0][0].entete, sequence);
		}
		
		// Cleared so the next Update rebuilds the markers from the new Sequence objects.
		balisesAJour = false;
		loaded = true;
	}


	public static void Stop()
	{
		// Does nothing without a running sequence and leaves sequenceEnCoure set; BoutonStop is
		// what clears it.
		if (sequenceEnCoure != null)
		{
			sequenceEnCoure.Stop();
			Donnees.Log("Cinematiques.Stop()");
		}
	}

	public void Update()
	{

		if (Input.GetKeyDown(KeyCode.F5))
			BoutonStop();
		if (Input.GetKeyDown(KeyCode.F4))
			delaiCommence = 0;

		//affichage des balises et courbes du Editmode
		if (!balisesAJour && sequences != null && sequences.ContainsKey(sequenceBalises))
			try
			{
				// An exception anywhere below skips setting balisesAJour, so the rebuild is tried
				// again on the next frame.
				Sequence sequence = sequences[sequenceBalises];
				
				MeshInfoClasse meshinfo = new MeshInfoClasse();
				foreach (GameObject objet in balisesCubes)
					Architecte.RemoveComponent(objet);
				foreach (GameObject objet in balisesLignes)
					Architecte.RemoveComponent(objet);
				foreach (GameObject objet in balisesText)
					Architecte.RemoveComponent(objet);
				
				// One cube and one label per marker across all keys, and one line per key: two
				// keys holding 3 and 4 markers give 7 cubes, 7 labels and 2 lines.
				int compteur = 0;
				foreach (int cle in sequence.balises.Keys)
					compteur = compteur + sequence.balises[cle].Count;
				balisesCubes = new GameObject[compteur];
				balisesText = new GameObject[compteur];
				
				compteur = 0;
				balisesLignes = new GameObject[sequence.balises.Count];
				int i = 0;
				foreach (int cle in sequence.balises.Keys)
				{
					List<BaliseCinematique> cliste = sequence.balises[cle];
					
					//le cube
					UnityEngine.Object cube = Resources.Load("Prefabs/GUI/Marqueur/Marqueur");
					UnityEngine.Object text = Resources.Load("Prefabs/GUI/Text/Text");
					for (int j = 0; j < cliste.Count; j++)
					{
						balisesCubes[compteur] = Instantiate(cube, cliste[j].pos, Quaternion.Euler(-90,0,0)) as GameObject;
						balisesCubes[compteur].renderer.material.SetColor("_Emission", cliste[j].couleur);
						
						balisesText[compteur] = Instantiate(text, cliste[j].pos + new Vector3(-0.4f, 3, 0), Quaternion.Euler(0,0,0)) as GameObject;
						TextMesh texte = balisesText[compteur].GetComponent<TextMesh>();
						// The label shows the key the marker list is stored under, not the
						// marker's index.
						texte.text = "" + cle;
						
						compteur++;
					}
					
					//la ligne
					balisesLignes[i] = new GameObject("Cinematiques Ligne "+i, typeof(LineRenderer));
					LineRenderer lr = balisesLignes[i].GetComponent<LineRenderer>();
					lr.material = (Material)Resources.Load("Materials/Rayon");
					lr.SetVertexCount(cliste.Count);
					lr.SetWidth(0.1f,0.1f);
					lr.SetColors(new Color(1,0,0,1), new Color(1,0,0,1));
					for (int j = 0; j < cliste.Count; j++)
						lr.SetPosition(j, cliste[j].pos);
					i++;
				}
				
				foreach (GameObject objet in courbesLignes)
				{
					Architecte.RemoveComponent(objet);
				}
				courbesLignes = new Classeur<GameObject>();
				for (i = 0; i < sequence.courbes.Count; i++)
				{
					// Each entry is an object array whose first item names the curve kind; kinds
					// other than Bezier and Cubique are skipped.
					string courbe = (string)sequence.courbes[i][0];
					
					//evaluation de la courbe de bézier pour l'affichage
					Func<float, Vector3> evaluateur = null;
					if (courbe == "Bezier")
					{
						Vector3[] points = (Vector3[])sequence.courbes[i][1];
						// Bezier and CourbeCubique keep their points statically, so each curve is
						// sampled right after its own Init, before the next curve's Init replaces
						// them.
						Bezier.Init(points);
						evaluateur = Bezier.Eval;
					}
					
					else if (courbe == "Cubique")
					{
						float delta = Convert.ToSingle(sequence.courbes[i][1]);
						Vector3[] points = (Vector3[])sequence.courbes[i][2];
						Vector3[] tangentes = new Vector3[points.Length];
						int k;
						// The tangent at each point is the step to the next point scaled by delta,
						// and the last one is zero: points (0,0,0),(2,0,0) with delta 0.5 give
						// tangents (1,0,0) and zero.
						for (k = 1; k < points.Length; k++)
							tangentes[k-1] = (points[k]-points[k-1])*delta;
						tangentes[k-1] = Vector3.zero;
						CourbeCubique.Init(points, tangentes);
						evaluateur = CourbeCubique.Eval;
					}
					else
						continue;
					
					//la ligne
					GameObject obj = new GameObject("Cinematiques Courbe "+courbesLignes.Count, typeof(LineRenderer));
					LineRenderer lr = obj.GetComponent<LineRenderer>();
					lr.material = (Material)Resources.Load("Materials/Rayon");
					lr.SetVertexCount(100);
					lr.SetWidth(0.1f,0.1f);
					lr.SetColors(new Color(1,0,0,1), new Color(1,0,0,1));
					// j/99 runs t from 0 to 1 inclusive, so both ends of the curve are among the
					// 100 vertices.
					for (int j = 0; j < 100; j++)
						lr.SetPosition(j, evaluateur(j / 99f));
					
					courbesLignes.Add(obj);
				}
				
				balisesAJour = true;
				
			} catch (Exception a) {
				Donnees.LogWarning(a);
			}
	}


	public void BoutonStop()
	{
		// Load clears balisesAJour, so the markers are rebuilt from the reloaded data.
		Stop();
		sequenceEnCoure = null;
		Load();
		
		delaiCommence = 0;
	}


	public void Menu()
	{
		//calcul de l'aire du menu
		int y = 0;
		int x = 0;
		{
			
			int npaquets = sequences.Count + 1;
			
			// One row for the title, plus two more while the countdown block is drawn below.
			int option = 1 + (delaiCommence <= 0? 0 : 2);
			
			var taille = DebugMenu.CalculerTailleBoite(1, option);
			int hauteur_disponible = (int)(Screen.height - taille.height);
			int hauteur_case = (int)(DebugMenu.tailleBouton.y + DebugMenu.marge);
			int cases_dispo = hauteur_disponible / hauteur_case;
			// If the entries don't fit, the list becomes one scrolling column of cases_dispo - 1
			// rows; otherwise 4 entries with 10 free rows give reqcol 1, lignes 4 and width 2.
			bool col = npaquets > cases_dispo; //nécéssité de mettre en colones
			int reqcol = !col? (npaquets + cases_dispo - 1) / cases_dispo : 1; //nombre de colonnes
			int lignes = !col? (npaquets + reqcol - 1) / reqcol : cases_dispo - 1; //nombre de lignes
			int width = Mathf.Max(2, 2 * reqcol);
			int height = lignes + option;
			
			
			//boite
			DebugMenu.Boite(-20, 20, width, height);
			
			DebugMenu.Texte(0,y,"Cinematiques");
			y= y+1;
			
			int initial_y = y;
			
			if (col)
			{
				DebugMenu.DebutScroll(0, y, width, lignes-1, width - 0.21f, npaquets-1);
				y = 0;
			}
			foreach (string cle in sequences.Keys)
			{
				Sequence sequence = sequences[cle];
				
				// Ticking selects this sequence for markers, and unticking the selected one clears
				// it; either way balisesAJour is cleared so Update rebuilds.
				if (DebugMenu.Checkbox(x + (!col ? 2 : 1.79f) - DebugMenu.largeurCheckbox, y, sequenceBalises == sequence.paquets[0][0].entete))
				{
					if (sequenceBalises != sequence.paquets[0][0].entete)
					{
						sequenceBalises = sequence.paquets[0][0].entete;
						balisesVisibles = true;
						balisesAJour = false;
					}
				}
				else if (sequenceBalises == sequence.paquets[0][0].entete)
				{
					sequenceBalises = String.Empty;
					balisesVisibles = false;
					balisesAJour = false;
				}
				if (DebugMenu.GuiBouton(x, y, sequence.paquets[0][0].entete, (!col ? 2 : 1.79f) - DebugMenu.largeurCheckbox))
				{
					// BoutonStop reloads and replaces the dictionary with new Sequence objects, so
					// the entry is fetched again by key; the loop carries on over the previous
					// dictionary's keys.
					BoutonStop();
					if (sequences.ContainsKey(cle))
						sequence = sequences[cle];
					delaiCommence = 5;
					sequenceEnCoure = sequence;
					sequence.Play();
					Architecte.editorMode = false;
				}
				y = y+1;
				
				// Without scrolling, after lignes entries the list wraps to a new column two units
				// to the right.
				if (!col && y - initial_y >= lignes)
				{
					x = x + 2;
					y -= lignes;
				}
			}
			if (col)
			{
				DebugMenu.FinScroll();
				// Places Stop / Refresh on the last row under the scroll area.
				y = initial_y + lignes-1;
			}
			
			if (DebugMenu.GuiBouton(x, y, "Stop / Refresh"))
				BoutonStop();
			forcerManuelle = DebugMenu.CheckBouton(x+1, y, forcerManuelle, "Manual Cam");
			y = initial_y + lignes;
		}
		
		if (delaiCommence > 0)
		{
			// CeilToInt shows 4.2 seconds left as 5.
			DebugMenu.Texte(0, y, "Starting in... " + Mathf.CeilToInt(delaiCommence) + " s");
			y++;
			if (DebugMenu.GuiBouton(0, y, "Go", 0.4f))
				delaiCommence = 0;
			if (DebugMenu.GuiBouton(0.4f, y, "Cancel", 0.55f))
				BoutonStop();
			if (DebugMenu.GuiBouton(0.95f, y, "+5 sec", 0.45f))
				delaiCommence += 5;
			modePreview = DebugMenu.CheckBouton(1.4f, y, modePreview, "Lock", 0.6f);
			
			y++;
		}
		
		//balises visible
		foreach (GameObject objet in balisesCubes)
			objet.renderer.enabled = balisesVisibles;
		// Visibility is reapplied on every Menu call, so a change to balisesVisibles shows on the
		// next draw.
		foreach (GameObject objet in balisesLignes)
			objet.renderer.enabled = balisesVisibles;
		foreach (GameObject objet in balisesText)
			objet.renderer.enabled = balisesVisibles;
		foreach (GameObject objet in courbesLignes)
		{
			objet.renderer.enabled = balisesVisibles;
		}
	}


	public void MenuClose()
	{
		// Hides every marker object without touching balisesVisibles, so the next Menu call
		// restores the earlier state.
		foreach (GameObject objet in balisesCubes)
			objet.renderer.enabled = false;
		foreach (GameObject objet in balisesLignes)
			objet.renderer.enabled = false;
		foreach (GameObject objet in balisesText)
			objet.renderer.enabled = false;
		foreach (GameObject objet in courbesLignes)
		{
			objet.renderer.enabled = false;
		}
	}
}
