/*
 * Builds the game's static setup at start: Batire calls each subsystem's own Batire in a fixed
 * order, then registers the radial menus and checks for a statistics file. BatireLivre reads and
 * then compiles each of six named books. BatireMenu registers a hardcoded global menu, adds one
 * menu per '@'-separated block of Info/Menus.txt, and finally selects "Menu Bloc" as the current
 * menu.
 */
using UnityEngine;


public class Conventions  {
	public static void Batire(){
		BatireLivre();
		TypeDeBloc.Batire();
		Contenant.Batire();
		// Garnotte.Batire iterates Contenant.poids keys, so it stays after Contenant.Batire.
		Garnotte.Batire();
		ObjetDynamiques.Batire();
		Instructions.Batire();
		BatireMenu();
		BatireStats();
	}
	public static void BatireMenu(){
		RadialMenu.AddMenu("MenuGlobal",new UnityScript.Lang.Array(new object[] {
			new UnityScript.Lang.Array(new object[] { "Blocs", "", "0 Gwrd !" }),
			new UnityScript.Lang.Array(new object[] { "Objets spéciaux", "", "1 Gwrd !" }),
			new UnityScript.Lang.Array(new object[] { "Autre menu fancy", "", "2 Gwrd !" }),
			new UnityScript.Lang.Array(new object[] { "All your base", "", "3 Gwrd !" }),
		}));

		string textContents = System.IO.File.ReadAllText("Info/Menus.txt");
		string[] blocMenuHolder = textContents.Split('@');
		foreach (string bloc in blocMenuHolder){
			if (bloc != ""){
				string[] lignes = bloc.Split('\n');
				string nom = lignes[0];
				// The first line of a block is its menu name with the last character dropped;
				// lines equal to it are skipped below.
				nom = nom.Substring(0, nom.Length - 1);
				var array = new UnityScript.Lang.Array();
				foreach (string ligneBrute in lignes){
					string ligne = ligneBrute;
					if (ligne.Length != 0) {ligne = ligne.Substring(0, ligne.Length - 1);}
					if (ligne != nom && ligne.Length != 0) {
						// Each line loses its last and first characters and is split on commas;
						// only exactly four fields make an entry, e.g. "#a,b,c,d" plus one
						// trailing character gives [a,b,c,d].
						var instruction = ligne.Substring(1).Split(',');
						if( instruction.Length == 4) {
							array.Push(new UnityScript.Lang.Array(new object[] {instruction[0],instruction[1],instruction[2],instruction[3]}));
						}
					}
				}
				RadialMenu.AddMenu(nom,array);
			}
		}

		RadialMenu.SetMenuActuel("Menu Bloc");

	}

	public static void BatireStats(){
		if (System.IO.File.Exists("Info/Statistiques.txt")) {
			string StatsTextContents = System.IO.File.ReadAllText("Info/Statistiques.txt");
		} else return;
	
	}

	public static void BatireLivre(){
		Livre.Lire("Faces");
		Livre.Compile("Faces");
		Livre.Lire("Prenom");
		Livre.Compile("Prenom");
		Livre.Lire("MenusGroupe");
		Livre.Compile("MenusGroupe");
		Livre.Lire("PieMenu");
		Livre.Compile("PieMenu");
		Livre.Lire("PieMenu_Buttons");
		Livre.Compile("PieMenu_Buttons");
		Livre.Lire("PieMenu_Menus");
		Livre.Compile("PieMenu_Menus");
		
	}
}
