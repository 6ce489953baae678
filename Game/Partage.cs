/*
 * Shares built blocks between players through a common folder and shows the blocks of chosen
 * players as ghost cubes. Log files each placed block under its sector and marks that sector
 * changed. While sharing is on, Update writes each changed sector to a file named by the sharing
 * ID every five seconds, then rewrites an index of sector:count pairs. Update also lists the other
 * index files in the level folder, rereads the files of each player chosen in the menu into
 * autres, and Ordonner turns those blocks into ghost cubes. All of this state is static, so it is
 * shared by every instance of the component.
 */
using UnityEngine;
using System.IO;

[System.Serializable]
public class Partage : MonoBehaviour
{
	/// <summary>
	/// Name of this player's index and sector files, kept in Info/Partage/Sharing ID.txt and
	/// changed by SetName.
	/// </summary>
	[System.NonSerialized]public static string sharingID;
	/// <summary>
	/// Paths are built by plain concatenation, so this must end with a slash.
	/// </summary>
	[System.NonSerialized]public static string sharingPath;
	/// <summary>
	/// Blocks logged by this player, keyed by the sector that Voxel.GetGScalaire gives for the
	/// first coordinate.
	/// </summary>
	[System.NonSerialized]public static System.Collections.Generic.Dictionary<int, Classeur<Trio>> sections;
	/// <summary>
	/// Per sector, how many times this player has written it; saved in the index as sector:count.
	/// </summary>
	[System.NonSerialized]public static System.Collections.Generic.Dictionary<int, int> sectionsUpdates;
	[System.NonSerialized]public static System.Collections.Generic.Dictionary<string, int> sectionsUpdatesAutres;
	[System.NonSerialized]public static Classeur<Trio> blocs;
	[System.NonSerialized]public static Groupe groupe;
	[System.NonSerialized]public static string niveau;
	/// <summary>
	/// Level folder under sharingPath (niveau plus a slash); when empty, Update recomputes it and
	/// clears this player's old files there.
	/// </summary>
	[System.NonSerialized]public static string pathCode = string.Empty;
	[System.NonSerialized]public static string newPath="new sharing path (absolute)";
	[System.NonSerialized]public static string newName=string.Empty;
	[System.NonSerialized]public static bool partage;
	
	/// <summary>
	/// Update does nothing while Time.time is at or below this; it moves five seconds ahead only on
	/// a sharing tick.
	/// </summary>
	public float timer;
	
	public GameObject rendu;
	public GameObject renduSpecial;

	/// <summary>
	/// Sectors changed since the last write; Update reads each one straight from sections, so each
	/// needs an entry there.
	/// </summary>
	[System.NonSerialized]public static IntClasse changements = new IntClasse();
	
	/// <summary>
	/// File names of other players' indexes in the level folder, rebuilt by CheckAutres.
	/// </summary>
	[System.NonSerialized]public static Classeur<string> ombres = new Classeur<string>();
	/// <summary>
	/// Players chosen in the menu, at most four; each has entries in groupesLies and autres, which
	/// are added and removed together.
	/// </summary>
	[System.NonSerialized]public static System.Collections.Generic.HashSet<string> approuves = new System.Collections.Generic.HashSet<string>();
	
	[System.NonSerialized]public static System.Collections.Generic.Dictionary<string, Groupe> groupesLies = new System.Collections.Generic.Dictionary<string, Groupe>();
	
	[System.NonSerialized]public static  System.Collections.Generic.Dictionary<string, Classeur<Trio>> autres = new System.Collections.Generic.Dictionary<string, Classeur<Trio>>();

	public virtual void Start()
	{
		if(!Directory.Exists("Info/Partage"))
			Directory.CreateDirectory("Info/Partage");
		
		if(File.Exists("Info/Partage/Sharing ID.txt"))
		{
			sharingID = File.ReadAllText("Info/Partage/Sharing ID.txt");
			newName = sharingID;
		}
		else
		{
			// Rounding Random.value*1000 gives 0 to 1000, e.g. number 417.
			sharingID = "number "+Mathf.RoundToInt(Random.value*1000);
			File.WriteAllText("Info/Partage/Sharing ID.txt",sharingID);
		}

		if(File.Exists("Info/Partage/Sharing Path.txt"))
			sharingPath = File.ReadAllText("Info/Partage/Sharing Path.txt");
		else
		{
			sharingPath = Directory.GetCurrentDirectory()+"/Info/Partage/";
			File.WriteAllText("Info/Partage/Sharing Path.txt",sharingPath);
		}
		
		// A new level: its own sectors and changes (changements indexes sections), its own folder.
		sections = new System.Collections.Generic.Dictionary<int, Classeur<Trio>>();
		changements.Clear();
		pathCode = string.Empty;
		sectionsUpdates = new System.Collections.Generic.Dictionary<int, int>();
		sectionsUpdatesAutres = new System.Collections.Generic.Dictionary<string, int>();
		blocs = new Classeur<Trio>();
		rendu = new GameObject("CubeFantome", typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider));
		(rendu.GetComponent(typeof(MeshRenderer)) as MeshRenderer).material = (Material)Resources.Load("Materials/Gizmo");
		renduSpecial = new GameObject("CubeFantomeDoodad", typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider));
		(renduSpecial.GetComponent(typeof(MeshRenderer)) as MeshRenderer).material = (Material)Resources.Load("Materials/DoodadFantome");
	}

	public virtual void Update()
	{
		// The level folder is set only once a game has begun and sharing is on; until then
		// pathCode stays empty and nothing is read.
		if(niveau==null || pathCode==string.Empty)
			if(Architecte.commence && partage)
			{
				niveau=Architecte.monde.GetHashCode()+string.Empty;
				pathCode = niveau + "/";
				if(!Directory.Exists(sharingPath+pathCode))
					Directory.CreateDirectory(sharingPath+pathCode);
				
				// Deletes files left under this ID in the level folder before anything new is
				// written.
				EffacerLesTraces();
			}

		// Without sharing the timer never moves, so the reading below runs every frame once a game
		// has begun.
		if(!Architecte.commence || timer >= Time.time) return;

		string text;
		if(partage)
		{
			timer = Time.time+5;
			
			text =null;
			Trio bloc;
			
			foreach(int secteur in changements)
			{
				Donnees.Log("Changement dans le secteur "+secteur);
				
				blocs=sections[secteur];
				
				text = string.Empty;
				foreach(object allia in blocs)
				{
					bloc=(Trio)allia;
					text = text+bloc.a+" "+bloc.b+" "+bloc.c+"\n";
				}
				
				if(!sectionsUpdates.ContainsKey(secteur))
					sectionsUpdates.Add(secteur,0);
				// Also after a new sharing path, where the sector has no folder yet.
				if(!Directory.Exists(sharingPath+pathCode+" - "+secteur))
				{
					Directory.CreateDirectory(sharingPath+pathCode+" - "+secteur);
				}
				
				// Example: path C:/share/, pathCode 1234/, sector 7 and ID number 417 give
				// C:/share/1234/ - 7/number 417.
				File.WriteAllText(sharingPath+pathCode+" - "+secteur+"/"+sharingID,text);
				
				sectionsUpdates[secteur] = sectionsUpdates[secteur]+1;
			}
			
			changements.Clear();
			
			text=string.Empty;
			
			foreach(int secteur in sectionsUpdates.Keys)
				text = text + secteur+":"+sectionsUpdates[secteur]+"/";			

			// Index in the level folder; sectionsUpdates {7:3, 9:1} gives 7:3/9:1/.
			File.WriteAllText(sharingPath+pathCode+sharingID,text);
		}

		// Others are read in the level folder only (not in the sharing folder itself before it is known).
		if(pathCode != string.Empty && Directory.Exists(sharingPath+pathCode))
		{
			CheckAutres();
			string path;
			string type;

			string[] tranches;
			string[] tranche;
			
			string prefixe;
			
			foreach(object bida in approuves)
			{
				path=(string)bida;
				// A chosen player whose index is gone is skipped and keeps the blocks last read.
				if(File.Exists(sharingPath+pathCode+path))
				{
					type = path + string.Empty;
					path=sharingPath+pathCode+path;
					// The player's blocks are read afresh, every sector of the index added to them.
					autres[type].Clear();
					
					text=File.ReadAllText(path);
					// 7:3/9:1/ splits into 7:3 and 9:1; the trailing slash leaves no empty entry.
					tranches = text.Split(new string[]{"/"}, System.StringSplitOptions.RemoveEmptyEntries);
					foreach(string tr in tranches)
					{
						text = tr;
						tranche=text.Split(new string[]{":"}, System.StringSplitOptions.RemoveEmptyEntries);
						
						prefixe = type+" "+tranche[0];
						
						if(tranche.Length==2)// si c'est une ligne normale
						{
							if(!sectionsUpdatesAutres.ContainsKey(prefixe))
								sectionsUpdatesAutres.Add(prefixe,int.Parse(tranche[1]));
							else
								sectionsUpdatesAutres[prefixe]=int.Parse(tranche[1]);
								
							
							// Appends that sector's blocks, so autres ends up holding every sector
							// the index lists; a listed sector without a file throws here.
							Lire(sharingPath+pathCode+" - "+tranche[0]+"/"+type, type);
						}
					}
				}
			}
			
			// MODIFIER LES BLOCS EN FONCTION DU DONNEE DU LECTEUR
			Ordonner();
		}
	}
	
	public virtual void Lire(string path, string idAutre)
	{
		string text = File.ReadAllText(path);
		// Each line must hold three integers separated by spaces, or parsing throws.
		string[] lignes = text.Split(new string[]{"\n"}, System.StringSplitOptions.RemoveEmptyEntries);
		string[] chiffres;

		foreach(string ligne in lignes)
		{
			text = ligne;
			chiffres=text.Split(new string[]{" "}, System.StringSplitOptions.RemoveEmptyEntries);
			autres[idAutre].Add(new Trio(int.Parse(chiffres[0].Trim()),int.Parse(chiffres[1].Trim()),int.Parse(chiffres[2].Trim())));
		}
	}

	
	public virtual void CheckAutres()
	{
		ombres.Clear();
		// Only files directly in the level folder are listed, so sector subfolders are left out,
		// as is this player's own index.
		string[] fichiers = Directory.GetFiles(sharingPath+pathCode);
		string path;
		for(int i=0, t=fichiers.Length;i<t;i++)
			if(fichiers[i] != (sharingPath+pathCode+sharingID))
			{
				// Cutting off sharingPath+pathCode leaves the bare file name, which is the other
				// player's ID.
				path=fichiers[i].Substring(sharingPath.Length+pathCode.Length);
				ombres.Add(path);
			}
	}
	
	public virtual void SetName(string newName)
	{
		// Runs before the ID changes, so the files under the old name are deleted.
		EffacerLesTraces();
		
		sharingID = newName;
		// Makes Update recompute the level folder and clear traces under the new name as well.
		pathCode = string.Empty;
		
		File.WriteAllText("Info/Partage/Sharing ID.txt",sharingID);
		
		// Marks every sector so the next tick rewrites all blocks under the new name.
		foreach(int secteur in sections.Keys)
			changements.Add(secteur);
	}
	
	public virtual void EffacerLesTraces()
	{
		string[] directories = Directory.GetDirectories(sharingPath+pathCode);
		string[] fileEntries;
		
		foreach(string secteurPath in directories)
		{
			fileEntries=Directory.GetFiles(secteurPath);
			foreach(string fileName in fileEntries)
			{
				string other = secteurPath+fileName.Substring(secteurPath.Length+1);
				// The three tests match a file named sharingID whether the returned path has a
				// separator after the folder or not.
				if(fileName == (secteurPath+sharingID)
				|| fileName == (secteurPath+"/"+sharingID)
				|| other == secteurPath+sharingID)
					File.Delete(fileName);
			}
		}
		
		if(File.Exists(sharingPath+pathCode+sharingID))
			File.Delete(sharingPath+pathCode+sharingID);
	}
	
	public virtual void Ordonner()
	{
		string clef=null;
		Groupe groupe=null;
		Classeur<Trio> trios=null;
		Classeur<Trio> triosRetenus=null;
		Trio trio=null;
		Voxel voxel1;
		Voxel voxel2;
		
		
		// For each chosen player, blocks are filtered first, then added as ghosts to that player's
		// group.
		foreach(object allia in approuves)
		{
			clef=(string)allia;
			
			groupe=groupesLies[clef];
			
			trios = autres[clef];
			
			triosRetenus=new Classeur<Trio>();
			
			foreach(object alo in trios)
			{
				trio=(Trio)alo;
				
				voxel1 = Architecte.GetVoxel(trio.a);
				voxel2 = Architecte.GetVoxel(trio.b);
				
				bool vide = Voxel.tableau[trio.c].anti != 0;
				
				// A block is dropped when either voxel is check with GetCroute false and the
				// type's anti value is 0, or when either voxel already has a cubeFantome.
				if ((voxel1.check && !voxel1.GetCroute() && !vide) || (voxel2.check && !voxel2.GetCroute() && !vide) || (voxel1.cubeFantome != null || voxel2.cubeFantome != null) ) continue;
				
				triosRetenus.Add(trio);
			}
			
			if (triosRetenus.Count != 0)
			{
				foreach(object alo in triosRetenus)
				{
					trio=(Trio)alo;
					int a=trio.a;
					int b=trio.b;
					int type=trio.c;
					// Each ghost belongs to AIGlobal.joueur[0] and goes into the group made for
					// this player in the menu.
					CubeFantome.AjoutStandard(new CubeFantome(a, b, type, AIGlobal.joueur[0]), groupe);
				}
			}
		}
	}
	
	/// <summary>
	/// Restores this player's sectors and counts from the index and sector files under the current
	/// ID and level folder.
	/// </summary>
	public virtual void LoadSoi()
	{
		if(File.Exists(sharingPath+pathCode+sharingID))
		{
			string path = sharingPath+pathCode+sharingID;
			string text =File.ReadAllText(path);
			string[] secteurs = text.Split(new string[]{"/"}, System.StringSplitOptions.RemoveEmptyEntries);
			string[] tableau;
			int scalaire;
			int updates;
			
			foreach(string secteur in secteurs)
			{
				text = secteur;
				tableau=text.Split(new string[]{":"}, System.StringSplitOptions.RemoveEmptyEntries);
				scalaire=int.Parse(tableau[0]);
				// Both parts are parsed before the length test, so every entry needs the
				// sector:count form.
				updates=int.Parse(tableau[1]);
				
				if(tableau.Length==2)// si c'est une ligne normale
				{
					if(!sectionsUpdates.ContainsKey(scalaire))
						sectionsUpdates.Add(scalaire , updates);
					else
						sectionsUpdates[scalaire] = updates;
						
					LireSoi(sharingPath+pathCode+" - "+tableau[0]+"/"+sharingID, scalaire);
				}
			}
		}
	}
	
	public virtual void LireSoi(string path,int gScalaire)
	{
		if (!sections.ContainsKey(gScalaire))
		   sections.Add(gScalaire, new Classeur<Trio>());
		
		// Blocks are appended to any the sector already holds.
		Classeur<Trio> blocs = sections[gScalaire];
		
		string text = File.ReadAllText(path);
		string[] lignes = text.Split(new string[]{"\n"}, System.StringSplitOptions.RemoveEmptyEntries);
		string[] chiffres;
		
		foreach(string ligne in lignes)
		{
			
			text = ligne;
			chiffres=text.Split(new string[]{" "}, System.StringSplitOptions.RemoveEmptyEntries);
			blocs.Add(new Trio(int.Parse(chiffres[0].Trim()),int.Parse(chiffres[1].Trim()),int.Parse(chiffres[2].Trim())));
		}
	}
	
	public static void Log(int a, int b, int type)
	{
		// The sector comes from the first coordinate only.
		int gScalaire=Voxel.GetGScalaire(a);
		
		if (!sections.ContainsKey(gScalaire))
		   sections.Add(gScalaire, new Classeur<Trio>());
		
		Classeur<Trio> blocs = sections[gScalaire];
		
		blocs.Add(new Trio(a, b, type));
		
		// The sector is rewritten in full on the next sharing tick in Update.
		changements.Ajout(gScalaire);
	}
	public static void Log(int info,int index)
	{}
	
	
	public virtual void OnGUI()
	{		
		if(MainMenu.afficherDropbrix)
		{
			if(Groupe.construire_Default == null) Groupe.Nouveau("Construire");
			
			// Centers a 1024x768 area, less a 50 margin on each side, giving the 924x668 box.
			float a = Screen.width/2 - 512 + 50;
			float b = Screen.height/2 - 384 + 50;
			GUI.Box(new Rect(a, b, 924, 668), "DropSolmerex");
			
			if(GUI.Button(new Rect(Screen.width/2-100,Screen.height-75,200,50),"Back"))
				MainMenu.afficherDropbrix=false;

			GUI.Label(new Rect(a+25,b+50,800,25),"Sharing path : "+sharingPath);

			newPath = GUI.TextField(new Rect(a+25,b+75,575,25),newPath);
			// The button appears only for an existing folder, so an empty string never reaches
			// Substring.
			if(Directory.Exists(newPath) && GUI.Button(new Rect(a+625,b+75,150,25),"Choose this path"))
			{
				if(newPath.Substring(newPath.Length-1)!="/")
					newPath=newPath+"/";
				sharingPath=newPath;
				File.WriteAllText("Info/Partage/Sharing Path.txt",sharingPath);
				pathCode=string.Empty;
				// Every sector is written again in the new path at the next tick, as after SetName.
				foreach(int secteur in sections.Keys)
					changements.Ajout(secteur);
			}

			GUI.Label(new Rect(a+25,b+110,600,25),"Your sharing name : ");
			newName = GUI.TextField(new Rect(a+200,b+110,400,25),newName);
			// Shown whenever the field differs from the ID, including on first run, when newName
			// starts empty.
			if(newName != sharingID && GUI.Button(new Rect(a+625,b+110,150,25),"Choose this name"))
				SetName(newName);

			GUI.Label(new Rect(a+25,b+145,437,25),partage? "You are currently casting your shadow in the DropSolmerex folder :": "You are currently NOT casting your shadow in the DropSolmerex folder :" );
			if(GUI.Button(new Rect(a+25,b+170,200,30),partage? "Stop casting your shadow.": "Start casting your shadow."))
				partage = !partage;
			
			GUI.Label(new Rect(a+25,b+220,437,100),"Available Shadows : "+ombres.Count);
			
			Vector2 l = new Vector2(a+25,b+245);
			
			foreach(object bidule in ombres)
			{
				string text=(string)bidule;
				GUI.Label(new Rect(l.x,l.y,200,25),"Mr or Mss "+text);
				GUI.Label(new Rect(l.x+250,l.y,200,25),approuves.Contains(text)? "Currently read." : "Not currently read.");
				// Once four players are being read, the others get no button, so a fifth cannot be
				// added.
				if(!approuves.Contains(text) && approuves.Count >= 4) { l.y = l.y + 40; continue; }
				if(GUI.Button(new Rect(l.x+500,l.y,200,25),(approuves.Contains(text) || approuves.Count >= 4) ? "Stop reading" : "Start reading"))
					if(approuves.Contains(text) || approuves.Count > 4)
					{
						approuves.Remove(text);
						Groupe.Delete(groupesLies[text]);
						groupesLies.Remove(text);
						autres.Remove(text);
					}
					else
					{
						approuves.Add(text);
						// Each chosen player gets a building group of its own and an empty block
						// list that Update fills.
						groupesLies.Add(text, Groupe.Nouveau("Construire"));
						autres.Add(text, new Classeur<Trio>());
					}
				
				l.y = l.y + 40;
			}

		}
	}
}
