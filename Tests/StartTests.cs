using System;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// Issue 4, jobs 1-8: the Player, the boot, multiplayer, leaving, game modes, permissions, the end
// scene, Neo's delayed calls; issue 19, job 4: the end of a run.
public class StartTests : DossierTemporaire
{
	const string Carte = "Info/Niveaux/Tit map nombre";

	/// <summary>Each test runs in a copy of Info/: the scenes (the menu's settings) write there as they close.</summary>
	public StartTests() : base(true) { }

	public override void Dispose() { Sortie(base.Dispose); }

	static string Sortie(Action a)
	{
		var w = new StringWriter();
		TextWriter o = Console.Out;
		Console.SetOut(w);
		try { a(); } finally { Console.SetOut(o); }
		return w.ToString();
	}

	/// <summary>The game scene loaded as after the menu (launch settings when mode is given), run
	/// for some frames; returns the log.</summary>
	static string Jeu(int frames, string mode = null, bool multiplayer = false, string map = Carte, string partie = "")
	{
		Sortie(FrameRunner.Reset);
		FrameRunner.SceneLoader = Scenes.Build;
		if (mode != null) GameScene.Parametres(map, partie, mode, multiplayer);
		return Sortie(() => { FrameRunner.LoadLevel("SceneJeu"); FrameRunner.Run(frames); });
	}

	/// <summary>A click at screen x, y (from the bottom left), then frames.</summary>
	static void Clic(float x, float y, int frames)
	{
		Input.MoveMouse(x, y);
		Input.Click(0);
		Sortie(() => FrameRunner.Run(frames));
	}

	/// <summary>The game's server (its stand-in) on BootEngine's port 3000 at 127.0.0.2, this
	/// machine's second loopback address, where the stored options point the boot; it throws when
	/// the port is taken.</summary>
	static MultiplayerServer Serveur()
	{
		File.WriteAllText("Info/Settings.txt", "{\"multiplayerIP\":\"127.0.0.2\"}");
		return new MultiplayerServer(IPAddress.Parse("127.0.0.2"), 3000);
	}

	// Job 1
	[Fact]
	public void Player_RunsEachSceneForTheFramesAsked_UsageForAnUnknownOne()
	{
		foreach (string scene in Scenes.Names)
		{
			int code = -1;
			Sortie(() => code = Program.Main(new[] { scene, "--frames", "3" }));
			Assert.Equal((scene, 0, 3), (scene, code, Time.frameCount));
		}
		int rc = 0;
		string sortie = Sortie(() => rc = Program.Main(new[] { "SceneNulle" }));
		Assert.Equal(2, rc);
		Assert.StartsWith("usage: dotnet run --project Player -- <scene>", sortie);
	}

	// Issue 19, job 4: a performance run cut short by its frame count closes its scene, which writes the reports.
	[Fact]
	public void PerformanceRunCutShort_WritesItsReports()
	{
		File.Delete("Info/Performance.txt"); // one a run from the repository may have left
		Sortie(() => Program.Main(new[] { "ScenePerformance", "--frames", "150" }));
		string rapport = File.ReadAllText("Info/Performance.txt");
		Assert.Contains("FPS: ", rapport);
		Assert.DoesNotContain("--- End of Log ---", rapport);
	}

	// Job 2: without launch settings the default map in Neo's mode; with them their map, saved game and mode.
	[Fact]
	public void Boot_WithAndWithoutLaunchSettings()
	{
		string log = Jeu(1);
		Assert.Contains("Architecte.Jouer(" + Carte + ", )", log);
		Assert.Equal(typeof(GameMode), Neo.gameMode.GetType());
		string map = Path.GetFullPath(Carte), partie = "Info/Sauvegarde/StartTests/";
		log = Jeu(1, "Survival", map: map, partie: partie);
		Assert.Contains("Architecte.Jouer(" + map + ", " + partie + ")", log);
		Assert.Equal("Survival", Neo.instance.modeDeJeu);
		Assert.IsType<SurvivalMode>(Neo.gameMode);
	}

	// Job 3 (and issue 17's jobs 3 and 4, issue 23's job 1): the boot connects to the address stored
	// in the options (this machine when none or an empty one is); refused, the dialog's button (512,300) leads to the menu.
	[Fact]
	public void MultiplayerBoot_ConnectsToTheStoredAddress_RefusedShowsTheDialog()
	{
		using (Serveur())
		{
			string log = Jeu(1, "Sandbox", true);
			Assert.True(Neo.modeMP && Network.connected);
			Assert.Contains("booting multiplayer game IP: 127.0.0.2", log);
			Assert.Contains("Architecte.Jouer(", log);
		}
		Assert.DoesNotContain("Architecte.Jouer(", Jeu(2, "Sandbox", true));
		var dialog = (UIOkDialog1)UnityEngine.Object.FindObjectOfType(typeof(UIOkDialog1));
		Assert.Equal((true, "Connection Error", "We could not connect to the server.\nPlease verify your server is running and try again.", "Return to Main Menu"),
			(dialog.gameObject.activeSelf, dialog.uiTitle.text, dialog.uiDescription.text, dialog.command1.label.text));
		Clic(512, 300, 2);
		Assert.Equal("SceneMenu", FrameRunner.LoadedLevel);
		foreach (string reglages in new[] { "{}", "{\"multiplayerIP\":\"\"}" }) // none stored, or the options' field left empty
		{
			Sortie(FrameRunner.Reset); // the scene's settings save at their end
			File.WriteAllText("Info/Settings.txt", reglages);
			Assert.Contains("booting multiplayer game IP: 127.0.0.1", Jeu(1, "Sandbox", true));
		}
		File.Delete("Info/Settings.txt");
	}

	// Job 4: the leave button (top right); the next game, solo, is not networked.
	[Fact]
	public void LeavingTheGame_DisconnectsWhenNetworked_BackToMenu()
	{
		using (Serveur())
		{
			Jeu(6, "Sandbox", true);
			Assert.True(Network.connected && Architecte.commence);
			Clic(984, 748, 4);
		}
		Assert.Equal((false, false, "SceneMenu"), (Network.connected, Architecte.commence, FrameRunner.LoadedLevel));
		PersistentGameParameters.Find().multiplayer = false;
		Sortie(() => { FrameRunner.LoadLevel("SceneJeu"); FrameRunner.Step(); });
		Assert.False(Neo.modeMP);
	}

	static int C(int x, int y, int z) { return Voxel.GetScalaire(x, y, z); }

	// Issue 16, job 3: saved from the game's hot corner, left, loaded from the menu's "Charger": the
	// dug and placed cells, the debris, the door, the task group with its planned block (without its
	// worker) and the mode's settings come back, once each.
	[Fact]
	public void SaveFromTheGameMenu_LoadFromCharger_AllComesBack()
	{
		Jeu(10, "Sandbox", map: GameScene.FlatLevel("Info/Niveaux/Petit"));
		Architecte.DeBloc(Voxel.GetVecteur(C(5, 3, 5)), true);
		CubeFantome.Bloc(C(8, 4, 8), -1, 10, 0, -1);
		ObjetDynamiques.Nouveau(32, 2, C(12, 4, 12));
		Groupe groupe = Groupe.Nouveau("Construire");
		CubeFantome.AjoutStandard(new CubeFantome(C(16, 4, 16), -1, 10, AIGlobal.joueur[0]), groupe);
		string ligne = Groupe.GetData(groupe);
		groupe.Ajout(GameScene.Unite("Ouvrier", 0, C(13, 4, 16))); // a worker, whom the save leaves out (units are not saved)
		Neo.gameMode.roundLength = 100;
		MenuTests.Move(GameObject.Find("Coin"), 20);
		MenuTests.Click(GameObject.Find("Outils").transform.GetChild(2).gameObject, 0, 5);
		Clic(984, 748, 4);
		Sortie(() =>
		{
			MenuTests.Click("Principal/Charger");
			MenuTests.Click("Grille/Item 0");
			MenuTests.Click("Cadre/Charger", 0, 40);
		});
		Assert.Equal(("", "Info/Sauvegarde/Petit/", true), (PersistentGameParameters.Find().architecteMap, PersistentGameParameters.Find().architectePartie, Architecte.commence));
		Assert.Equal((0, 10, 5), (Architecte.GetVoxelInfo(C(5, 3, 5)), Architecte.GetVoxel(C(8, 4, 8)).GetTypeBloc(), Garnotte.GetDataList().length));
		Assert.IsType<Porte>(Architecte.GetVoxel(C(12, 4, 12)).obstacle);
		Assert.Equal((1, ligne, 100f), (Groupe.liste.Count, Groupe.GetData(Groupe.liste[0]), Neo.gameMode.roundLength));
	}

	static readonly Type[] Categories = { typeof(SpawnStrategy), typeof(BuildStrategy), typeof(RoundStrategy), typeof(EnemyStrategy), typeof(GameplayStrategy), typeof(EndStrategy) };

	static Type[] Registered() { return Categories.Select(c => Neo.strategies[c].GetType()).ToArray(); }

	// Job 5: defaults registered by category, the mode cue, the settings saved as JSON.
	[Fact]
	public void GameModes_RegisterDefaults_SendTheirCue_SaveTheirSettings()
	{
		AkSoundEngine.events.Clear();
		Jeu(2);
		Assert.Equal(11, Neo.strategies.Count);
		Assert.Equal(Categories, Registered());
		Assert.Contains(AkSoundEngine.events, e => e.Key == "Sandbox" && e.Value == Camera.main.gameObject);
		Neo.gameMode.OnSave();
		Neo.gameMode.OnSave();
		JObject json = JObject.Parse(JsonConvert.SerializeObject(Neo.gameMode));
		Assert.Equal(14, json.Count);
		Assert.Equal((1200, 11), ((int)json["firstRoundLength"], ((JArray)json["strategies"]).Count));

		AkSoundEngine.events.Clear();
		Jeu(2, "Survival");
		Assert.Equal(11, Neo.strategies.Count);
		Assert.Equal(new[] { typeof(SpawnSurvival), typeof(BuildCreusePas), typeof(SurvivalRound), typeof(EnemySiege), typeof(SurvivalGameplay), typeof(LoseStrategy) }, Registered());
		Assert.Contains(AkSoundEngine.events, e => e.Key == "Survival");
		json = JObject.Parse(JsonConvert.SerializeObject(Neo.gameMode));
		Assert.Equal((900, 2, 0f), ((int)json["firstRoundLength"], (int)json["wallResistence"], (float)json["rockGenerationFactor"]));
	}

	// Job 6: survival digs only the crust; the sandbox digs and cuts all; the catapult is free.
	[Fact]
	public void BuildAndCatapultPermissions()
	{
		Sortie(() => GameScene.Load(mode: "Survival"));
		int y = Architecte.hauteurMonde - 1;
		while (Architecte.GetVoxel(Voxel.GetScalaire(32, y, 32)).GetTypeBloc() == 0) y--;
		int croute = Voxel.GetScalaire(32, y, 32), terre = Voxel.GetScalaire(32, y - 1, 32);
		Assert.True(Voxel.tableau[Architecte.GetVoxel(croute).GetTypeBloc()].croute != 0 && Voxel.tableau[Architecte.GetVoxel(terre).GetTypeBloc()].croute == 0);
		var build = (BuildStrategy)Neo.strategies[typeof(BuildStrategy)];
		Assert.Equal((false, true), (build.PeutCreuser(), build.PeutCouper()));
		Assert.Equal((true, false, true), (build.GetPermission(croute, 0), build.GetPermission(terre, 0), build.GetPermission(terre, 10)));
		BuildStrategy sansCoupe = BuildCreusePasCoupePas.Instantiate();
		Assert.Equal((false, false, false), (sansCoupe.PeutCreuser(), sansCoupe.PeutCouper(), sansCoupe.GetPermission(terre, 0)));
		BuildStrategy bac = BuildStrategy.Instantiate();
		Assert.Same(bac, Neo.strategies[typeof(BuildStrategy)]);
		Assert.True(bac.PeutCreuser() && bac.PeutCouper() && bac.GetPermission(terre, 0));
		var combat = (CombatStrategy)Neo.strategies[typeof(CombatStrategy)];
		Assert.True(combat.CanOperateCatapult() && combat.CanLoadCatapult() && combat.CanAimCatapult() && combat.CanFireCatapult());
	}

	// Job 7
	[Fact]
	public void FinDuJeu_ButtonLeadsToTheSplashScreen()
	{
		Sortie(FrameRunner.Reset);
		FrameRunner.SceneLoader = Scenes.Build;
		FrameRunner.LoadLevel("SceneFinDuJeu");
		FrameRunner.Step();
		Clic(250, 768 - 150, 2);
		Assert.Equal("SceneSplashScreen", FrameRunner.LoadedLevel);
	}

	// Job 8: due 0.1 s (5 frames) on, and a call relayed by a relayed call waits for the next frame.
	[Fact]
	public void Neo_RelaisAndEfface_OnTheFrameDue()
	{
		Jeu(3);
		int debut = Time.frameCount, quand = 0, ensuite = 0;
		Neo.Relais(() => { quand = Time.frameCount; Neo.Relais(() => ensuite = Time.frameCount, 0); }, 0.1f);
		var objet = new GameObject("Efface");
		Neo.Efface(objet, 0.1f);
		FrameRunner.Run(4);
		Assert.True(quand == 0 && objet);
		FrameRunner.Run(2);
		Assert.Equal((debut + 5, debut + 6, false), (quand, ensuite, (bool)objet));
	}
}
