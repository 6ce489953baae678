/*
 * Drives the game scene on one flat level the way a player would: Charger reloads it with a fixed
 * camera, Viser and Clic turn a cell into a mouse position and a click, Touche presses keys, and
 * Bouton clicks a button found in the GUI transcript. Groups, ghosts, sharing state and the
 * drop-down flag are static and outlive a test, so Charger clears the group and ghost lists before
 * each boot and the sharing test puts its state back in a finally block. A tool is picked with
 * Bouton before Clic plans with it, and the asserts then read the game's static tables directly.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameScene;

/// <summary>Planned blocks, task groups, sharing and the game data: the game scene on a flat level
/// (32 wide, ground cells y 0 to 3), played through the taskbar, the mouse and the keys.</summary>
public class PlanTests
{
	/// <summary>
	/// Static readonly, so the level path is made once, when the class is first used, and every
	/// test loads that same level.
	/// </summary>
	static readonly string niveau = GameScene.FlatLevel(Path.Combine(Path.GetTempPath(), "plan-niveau"));

	/// <summary>The groups and ghosts of an earlier test go, the level loads (in that game mode), the camera looks down on its middle.</summary>
	static void Charger(string mode = "Sandbox")
	{
		GameScene.Load(niveau, mode: mode, avantBoot: () =>
		{
			// The list is cloned first so that deleting each group does not change the collection
			// being walked.
			foreach (Groupe g in Groupe.liste.Clone()) Groupe.Delete(g);
			// These tables are static; without clearing them in avantBoot, before the scene
			// starts, ghosts from an earlier test would carry into the new level.
			CubeFantome.liste.Clear();
			CubeFantome.toggleDid.Clear();
			CubeFantome.toggleToDo.Clear();
		});
		// A fixed view and target keep each cell's screen position the same from test to test, so
		// Viser's clicks land on the intended cell.
		Camera.main.GetComponent<CameraScript>().FixCam = 60;
		CameraScript.Target = new Vector3(16, 4, 16);
		// One frame lets the camera take its new view before any WorldToScreenPoint is taken from
		// it.
		FrameRunner.Step();
	}

	/// <summary>The mouse on the top face of a cell.</summary>
	static void Viser(int cellule)
	{
		// Half a unit above the voxel's position, the point the summary calls the top face; for
		// the cell at y 3 the ray meets the top of that cell.
		Vector3 p = Camera.main.WorldToScreenPoint(Voxel.GetVecteur(cellule) + Vector3.up / 2);
		Input.MoveMouse(p.x, p.y);
	}

	static void Clic(int cellule, int bouton = 0)
	{
		Viser(cellule);
		Input.Click(bouton);
		FrameRunner.Run(2);
	}

	static void Touche(KeyCode touche, bool ctrl = false)
	{
		// Control is held through the tap and its frame and released only afterwards, so the game
		// sees Ctrl+Z or Ctrl+Y as a combination.
		if (ctrl) Input.KeyDown(KeyCode.LeftControl);
		Input.KeyTap(touche);
		FrameRunner.Run(1);
		if (ctrl) Input.KeyUp(KeyCode.LeftControl);
	}

	/// <summary>Clicks the button of that text drawn in the last frame (the taskbar's, the sharing panel's).</summary>
	static void Bouton(string texte)
	{
		// A fresh frame first, so the transcript searched is one drawn with the current tool and
		// group.
		FrameRunner.Step();
		// A trailing asterisk after the text also matches; the index of the first matching Button
		// line goes to Cliquer, with two frames to follow.
		Cliquer(GUI.transcript.FindIndex(l => l.StartsWith("Button") && (l.EndsWith(") " + texte) || l.EndsWith(") " + texte + "*"))), 2);
	}

	[Fact]
	public void Batire_BuildsTheGameData()
	{
		Charger();
		Assert.Equal(new[] { "Faces", "MenusGroupe", "PieMenu", "PieMenu_Buttons", "PieMenu_Menus", "Prenom" }, Livre.livres.Keys.OrderBy(k => k));
		Assert.Equal("StopAllJobs", Groupe.listeMenu["Construire"][0].effet);
		Assert.Equal(1, Voxel.tableau[14].paire);
		Assert.Equal("Brick", Contenant.noms[1]);
		Assert.NotNull(((GameObject[])Garnotte.objets[4])[0]);
		// The arguments are used as they stand; the test only checks that two entries come back.
		Assert.Equal(2, ObjetDynamiques.GetOccupees(32, 0, C(16, 4, 16)).Length);
		Assert.Equal("Menu Bloc", RadialMenu.menuActuel);
		Assert.Contains(GUI.transcript, l => l.EndsWith(") Creuser"));
	}

	[Fact]
	public void Planning_PlaceValidateSelectToggleUndoRedo()
	{
		Charger();
		Bouton("Brique");
		// Clicking the top of the ground cell at y 3 plans the ghost in the cell above it, at y 4.
		Clic(C(16, 3, 16));
		CubeFantome fantome = Architecte.GetVoxel(C(16, 4, 16)).cubeFantome;
		Assert.Equal(10, fantome.type);
		Assert.Same(Groupe.actif, fantome.groupe);
		Assert.Equal(C(16, 4, 16), fantome.groupe.balise.index);
		FrameRunner.Run(10);
		Assert.True(fantome.valide);
		Assert.NotEmpty(fantome.groupe.cubeFantomeAfficheur.GetComponentsInChildren<MeshFilter>()[0].mesh.vertices);

		Bouton("Main");
		Clic(C(16, 4, 16));
		Assert.True(fantome.CheckSelection());
		FrameRunner.Run(8);
		Assert.Empty(CubeFantome.listeSelection);

		Viser(C(16, 4, 16));
		// T over the ghost turns it into a real block of type 10 and removes the ghost; Ctrl+Z
		// brings the ghost back and empties the voxel, and Ctrl+Y fills it again.
		Touche(KeyCode.T);
		Assert.Equal(10, Architecte.GetVoxel(C(16, 4, 16)).GetTypeBloc());
		Assert.False(CubeFantome.liste.ContainsKey(fantome.id));
		Touche(KeyCode.Z, true);
		Assert.NotNull(Architecte.GetVoxel(C(16, 4, 16)).cubeFantome.groupe);
		Assert.False(Architecte.GetVoxel(C(16, 4, 16)).check);
		Touche(KeyCode.Y, true);
		Assert.True(Architecte.GetVoxel(C(16, 4, 16)).check);

		Bouton("Brique double");
		Clic(C(14, 3, 16));
		CubeFantome paire = Architecte.GetVoxel(C(14, 4, 16)).cubeFantome;
		// The double brick is type 14, whose paire entry is 1 above; its second cell, b, lies one
		// step along x, so clicking x 14 gives b at x 15.
		Assert.Equal(new[] { 14, C(15, 4, 16) }, new[] { paire.type, paire.b });
		Assert.Equal(0, paire.groupe.dernierOutil);
	}

	/// <summary>A click on a menu widget over the world (the hot corner, top left, over cell 1,3,19
	/// when looking straight down) is the menu's: no block is planned under it.</summary>
	[Fact]
	public void Planning_AClickOnAMenuWidgetPlansNothing()
	{
		Charger();
		Camera.main.GetComponent<CameraScript>().FixCam = 89;
		CameraScript.Target = new Vector3(16, 4, 8);
		Bouton("Brique");
		Input.MoveMouse(20, 748);
		Input.Click(0);
		FrameRunner.Run(2);
		Assert.Empty(CubeFantome.liste);
		// Picking still aims at the cell under the widget; only the planning is withheld.
		Assert.Equal(C(1, 3, 19), Picking.cible);
	}

	/// <summary>
	/// Stops early once fin holds; after max steps it returns anyway, so the assert that follows is
	/// what decides the test.
	/// </summary>
	static void Jusqua(System.Func<bool> fin, int max) { for (int i = 0; i < max && !fin(); i++) FrameRunner.Step(); }

	/// <summary>Workers take their groups' jobs: a woodcutter fells the tree of its area, a builder
	/// fetches the wood twice from the felled tree and builds the door planned with the mouse.</summary>
	[Fact]
	public void Workers_CutTheirAreaFetchWoodAndBuildTheDoor()
	{
		Charger();
		int arbre = C(10, 4, 16);
		Architecte.megaVoxels[Voxel.GetGScalaire(arbre)].Arbre(arbre);
		// The tree is set in its chunk and added to the level's tree list by hand, since the flat
		// level has none.
		Architecte.arbresListe.Add(arbre);
		Brixtron bucheron = AIGlobal.NouveauBrixtron("Ouvrier", 0, C(6, 4, 16)), macon = AIGlobal.NouveauBrixtron("Ouvrier", 0, C(13, 4, 18));
		FrameRunner.Run(2);
		Groupe bucher = Groupe.Nouveau("Bucher");
		ZoneDeCoupe.Nouvelle(arbre, 3, bucher);
		bucher.Ajout(bucheron);
		Bouton("Porte");
		Clic(C(16, 3, 16));
		Bouton("Main");
		// A click with the Main tool on the builder's cell puts it in the active group, the one
		// holding the planned door.
		Clic(C(13, 3, 18));
		Assert.Same(Architecte.GetVoxel(C(16, 4, 16)).cubeFantome.groupe, macon.groupe);
		Jusqua(() => Architecte.GetVoxel(C(16, 4, 16)).obstacle is Porte, 2000);
		Assert.IsType<Porte>(Architecte.GetVoxel(C(16, 4, 16)).obstacle);
		// After two loads of wood the felled tree is left holding 1 of item 2.
		Assert.Equal(1, ArbreCoupe.liste[arbre].GetComponent<ArbreCoupe>().stoque.Quantite(2));
	}

	/// <summary>Survival digs the crust but not the earth under it and builds; the sandbox digs all;
	/// where trees may not be cut, a woodcutter leaves its area's tree.</summary>
	[Fact]
	public void BuildStrategy_PermitsTheDigsTheBlocksAndTheCuts()
	{
		Charger("Survival");
		// In Survival the planned dig at this cell, now of type 1, is refused while the one at x
		// 18 and the brick are accepted.
		Architecte.GetVoxel(C(16, 3, 16)).SetTypeBloc(1);
		Bouton("Creuser");
		Clic(C(16, 3, 16));
		Clic(C(18, 3, 16));
		Bouton("Brique");
		Clic(C(14, 3, 16));
		Assert.Equal(new[] { false, true, true }, new[] { C(16, 3, 16), C(18, 3, 16), C(14, 4, 16) }.Select(c => Architecte.GetVoxel(c).cubeFantome != null));
		// From here digging goes through under the sandbox's rule, then BuildCreusePasCoupePas
		// stops the cutting.
		BuildStrategy.Instantiate();
		Bouton("Creuser");
		Clic(C(16, 3, 16));
		Assert.NotNull(Architecte.GetVoxel(C(16, 3, 16)).cubeFantome);

		BuildCreusePasCoupePas.Instantiate();
		int arbre = C(10, 4, 20);
		Architecte.megaVoxels[Voxel.GetGScalaire(arbre)].Arbre(arbre);
		Architecte.arbresListe.Add(arbre);
		Brixtron bucheron = GameScene.Unite("Ouvrier", 0, C(6, 4, 20));
		ZoneDeCoupe.Nouvelle(arbre, 3, Groupe.Nouveau("Bucher")).groupe.Ajout(bucheron);
		FrameRunner.Run(60);
		Assert.Equal(0, bucheron.instructions.length);
	}

	/// <summary>The worker walking to a ghost loses it to a nearer one and drops its orders; a ghost
	/// no route reaches goes into quarantine, twice as long after each failure.</summary>
	[Fact]
	public void Arbitration_NearerWorkerTakesTheGhost_UnreachableOneBacksOff()
	{
		Charger();
		Brixtron loin = AIGlobal.NouveauBrixtron("Ouvrier", 0, C(4, 4, 16)), pres = AIGlobal.NouveauBrixtron("Ouvrier", 0, C(14, 4, 16));
		FrameRunner.Run(2);
		Bouton("Creuser");
		Clic(C(16, 3, 16));
		CubeFantome fantome = Architecte.GetVoxel(C(16, 3, 16)).cubeFantome;
		fantome.groupe.Ajout(loin);
		FrameRunner.Run(30);
		Assert.Same(loin, fantome.brixtron);
		fantome.groupe.Ajout(pres);
		FrameRunner.Run(30);
		// When the nearer worker takes the ghost, the farther one's instruction list is emptied.
		Assert.Same(pres, fantome.brixtron);
		Assert.Equal(0, loin.instructions.length);
		Jusqua(() => !Architecte.GetVoxel(C(16, 3, 16)).check, 200);
		Assert.False(Architecte.GetVoxel(C(16, 3, 16)).check);
		// Blocks at y 4, 5 and 6 make a column whose top no route reaches.
		for (int y = 4; y < 7; y++) CubeFantome.Bloc(C(20, y, 16), -1, 10, 0, -1);
		CubeFantome haut = new CubeFantome(C(20, 6, 16), -1, 42, AIGlobal.joueur[0]);
		CubeFantome.AjoutStandard(haut, fantome.groupe);
		Jusqua(() => haut.derniereQuarantaine == 2, 50);
		// The timer runs out half the quarantine count from now: 2 gives Time.time + 1 and, after
		// the next failure, 4 gives Time.time + 2.
		Assert.Equal(Time.time + 1, haut.timerProbleme, 3);
		Jusqua(() => haut.derniereQuarantaine == 4, 200);
		Assert.Equal(Time.time + 2, haut.timerProbleme, 3);
	}

	[Fact]
	public void Groups_CreateSelectFillAssignMenuSaveRecallDelete()
	{
		Charger();
		Bouton("+Miner");
		Groupe miner = Groupe.actif;
		Assert.Equal("Miner", miner.description);
		Bouton("+Construire");
		// Making the second group leaves the first, which had no members or jobs, no longer
		// listed.
		Assert.False(Groupe.Exists(miner));
		Groupe groupe = Groupe.actif;
		Bouton("Brique");
		Assert.Contains(GUI.transcript, l => l.EndsWith(" ico_TaskConstruction_Large"));
		Clic(C(16, 3, 16));
		Assert.Same(groupe, Architecte.GetVoxel(C(16, 4, 16)).cubeFantome.groupe);
		Brixtron b = AIGlobal.NouveauBrixtron("Ouvrier", 0, C(13, 4, 16));
		FrameRunner.Run(2);
		Bouton("Main");
		Clic(C(13, 3, 16));
		Assert.Same(groupe, b.groupe);
		FrameRunner.Run(1);
		Assert.Contains(AkSoundEngine.events, e => e.Key == "Bricktron_Action_Build" && e.Value == b.brixtron);
		Bouton("Arreter");
		Assert.True(groupe.stop);
		string ligne = Groupe.GetData(groupe);
		// The saved line names the group kind and id, then its beacon, each worker by name and
		// each ghost by cell, -1 and type; Groupe.Load reads the same words back once split on
		// spaces.
		Assert.Equal("@Groupe Construire " + groupe.id + " BaliseAI " + C(16, 4, 16) + " 0 Bricktron " + b.prenom + " CubeFantome " + C(16, 4, 16) + " -1 10", ligne);
		Clic(C(16, 3, 16), 1);
		// After the right click on the ghost's cell, the worker is back in the group with id 0.
		Assert.Equal(0, b.groupe.id);
		Bouton("Supprimer");
		Assert.Null(Architecte.GetVoxel(C(16, 4, 16)).cubeFantome);
		Groupe.Load(ligne.Split(' '));
		// Loading the line brings back the ghost and the worker under the group's old id.
		Assert.Same(Groupe.FindID(groupe.id), Architecte.GetVoxel(C(16, 4, 16)).cubeFantome.groupe);
		Assert.Equal(groupe.id, b.groupe.id);
	}

	// A saved group whose id a live group of another kind holds loads as a listed group of its own kind.
	[Fact]
	public void GroupLoad_IdHeldByAnotherKind_MakesItsOwnGroup()
	{
		Charger();
		Groupe bucher = Groupe.Nouveau("Bucher");
		// The id used here is already held by the Bucher group, a different kind.
		Groupe.Load(("@Groupe Construire " + bucher.id + " CubeFantome " + C(16, 4, 16) + " -1 10").Split(' '));
		Groupe groupe = Architecte.GetVoxel(C(16, 4, 16)).cubeFantome.groupe;
		Assert.Equal("Construire", groupe.description);
		Assert.Same(groupe, Groupe.FindID(groupe.id));
	}

	[Fact]
	public void FurtifGroup_GivesBackItsBlock_EveryTime()
	{
		Charger();
		Bouton("Brique");
		Clic(C(16, 3, 16));
		CubeFantome fantome = Architecte.GetVoxel(C(16, 4, 16)).cubeFantome;
		Groupe groupe = fantome.groupe;
		// Sixty rounds of lending the ghost to a stealth group and deleting that group; each time
		// the ghost must return to its first group.
		for (int i = 0; i < 60; i++)
		{
			Groupe furtif = Groupe.NouveauFurtif("Construire");
			Groupe.Add(fantome, furtif);
			Groupe.Delete(furtif);
		}
		Assert.Same(groupe, fantome.groupe);
	}

	[Fact]
	public void Bloc_OnAChunksUpperBorder_QueuesTheNextChunk()
	{
		Charger();
		CubeFantome.Bloc(C(15, 4, 20), -1, 10, 0, -1);
		Assert.Contains(Voxel.GetGScalaire(C(15, 4, 20)) + 1, Architecte.changeMegaVoxel_1);
	}

	[Fact]
	public void Sharing_CastsOwnSectorsAndReadsAnotherPlayers()
	{
		string dossier = Path.Combine(Path.GetTempPath(), "plan-partage") + "/";
		if (Directory.Exists(dossier)) Directory.Delete(dossier, true);
		Directory.CreateDirectory(dossier);
		Charger();
		int premier = Architecte.monde.GetHashCode();
		Charger();
		// Reloading the level gives the same world hash, so the folders named after it stay the
		// same between loads.
		Assert.Equal(premier, Architecte.monde.GetHashCode());
		Partage.sharingPath = dossier;
		File.WriteAllText(dossier + "Sharing ID.txt", "");
		MainMenu.afficherDropbrix = true;
		// The stored sharing path is read now and written back in finally.
		string chemin = File.ReadAllText("Info/Partage/Sharing Path.txt"); // the stored path, kept
		try
		{
			FrameRunner.Run(2);
			Assert.DoesNotContain(GUI.transcript, l => l.Contains("Mr or Mss"));
			Bouton("Start casting your shadow.");
			FrameRunner.Run(2);
			// Each level's sharing folder is named by its world hash; each sector has a subfolder
			// " - " plus the chunk number.
			string niveau = dossier + Architecte.monde.GetHashCode() + "/";
			Assert.True(File.Exists(niveau + Partage.sharingID));
			Bouton("Back");
			Bouton("Brique");
			Clic(C(16, 3, 16));
			Viser(C(16, 4, 16));
			Touche(KeyCode.T);
			FrameRunner.Run(260);
			int g = Voxel.GetGScalaire(C(16, 4, 16));
			// The player's file in the block's sector holds one line per block: its cell, -1 and
			// its type.
			Assert.Equal(C(16, 4, 16) + " -1 10\n", File.ReadAllText(niveau + " - " + g + "/" + Partage.sharingID));
			Directory.CreateDirectory(niveau + " - 0");
			File.WriteAllText(niveau + " - 0/autre", C(4, 4, 4) + " -1 10\n");
			File.WriteAllText(niveau + " - " + g + "/autre", C(20, 4, 20) + " -1 10\n"); // its second sector
			// The other player's file at the level folder lists sectors 0 and g as its own.
			File.WriteAllText(niveau + "autre", "0:1/" + g + ":1/");
			MainMenu.afficherDropbrix = true;
			FrameRunner.Run(260);
			Bouton("Start reading");
			FrameRunner.Run(260);
			// Blocks read from both of the other player's sectors land in the one group linked to
			// that player.
			foreach (int c in new[] { C(4, 4, 4), C(20, 4, 20) }) Assert.Same(Partage.groupesLies["autre"], Architecte.GetVoxel(c).cubeFantome.groupe);
			// A new sharing path: the sectors already written are written there too.
			Partage.newPath = Directory.CreateDirectory(dossier + "neuf").FullName + "/";
			Bouton("Choose this path");
			FrameRunner.Run(260);
			Assert.True(File.Exists(Partage.newPath + Architecte.monde.GetHashCode() + "/ - " + g + "/" + Partage.sharingID));
		}
		finally
		{
			File.WriteAllText("Info/Partage/Sharing Path.txt", chemin);
			// Sharing state is static, so it is reset here even when an assert fails.
			MainMenu.afficherDropbrix = Partage.partage = false;
			Partage.approuves.Clear();
			Partage.groupesLies.Clear();
			Partage.autres.Clear();
		}
	}

	[Fact]
	public void Mounds_KeptByPath_MeltIntoTheGround()
	{
		Charger();
		// Ten mounds at the same spot, half a unit below the voxel's position.
		ObjetPermanent[] tas = Enumerable.Range(0, 10).Select(i => ObjetPermanent.Renouveau("Prefabs/Doodads/Monticule", Voxel.GetVecteur(C(10, 4, 10)) - Vector3.up / 2, Quaternion.identity)).ToArray();
		FrameRunner.Run(1);
		Assert.Equal("Prefabs/Doodads/Monticule", tas[0].ressourcePath);
		Assert.Contains(tas[0], ObjetPermanent.liste.Cast<object>());
		FrameRunner.Run(45);
		// After 46 frames the voxel is still empty; ten frames later it is solid and the first
		// mound is gone from the list.
		Assert.False(Architecte.GetVoxel(C(10, 4, 10)).check);
		FrameRunner.Run(10);
		Assert.True(Architecte.GetVoxel(C(10, 4, 10)).check);
		Assert.DoesNotContain(tas[0], ObjetPermanent.liste.Cast<object>());
	}

	[Fact]
	public void MinePlan_WorkerDigsItsCells_DeletingTheGroupClearsTheRest()
	{
		Charger();
		Bouton("+Miner");
		Groupe miner = Groupe.actif;
		Brixtron b = AIGlobal.NouveauBrixtron("Ouvrier", 0, C(15, 4, 16));
		FrameRunner.Run(2);
		miner.Ajout(b);
		((Groupe.ChefDico)miner.mines).AjoutCase(C(16, 3, 16), 255);
		((Groupe.ChefDico)miner.mines).AjoutCase(C(17, 3, 16), 255);
		FrameRunner.Run(100);
		Assert.False(Architecte.GetVoxel(C(16, 3, 16)).check);
		// After 100 frames the first cell has been dug and only the second remains in the plan.
		Assert.Equal(new[] { C(17, 3, 16) }, miner.mines.GetCases());
		Groupe.Delete(miner);
		// Deleting the group also clears the dig mark of the cell still left in its plan.
		Assert.Equal(0, Architecte.GetVoxel(C(17, 3, 16)).aCreuser);
	}
}
