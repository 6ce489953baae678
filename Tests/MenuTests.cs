using System;
using System.Collections;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

// Issue 6: the menus, through the Player's SceneMenu and SceneSplashScreen; the mouse goes through
// the NGUI stand-in's UI camera as the Player's input does. Each test runs in a folder of its own
// (Info/Settings.txt, Info/Niveaux, Info/Sauvegarde), so the repository's files are left alone.
public class MenuTests : DossierTemporaire
{
	public MenuTests() : base(false)
	{
		Directory.CreateDirectory(Path.Combine(dossier, "Info/Niveaux/Plaine"));
		Directory.CreateDirectory(Path.Combine(dossier, "Info/Sauvegarde"));
		File.WriteAllText(Path.Combine(dossier, "Info/Settings.txt"), "{\"volumeUI\":0.5,\"volumeMute\":false,\"modeDeJeu\":\"Sandbox\"}");
		FrameRunner.SceneLoader = Scenes.Build;
		MainMenu.afficherDropbrix = false;
	}

	public override void Dispose()
	{
		base.Dispose();
		MainMenu.afficherDropbrix = false;
	}

	/// <summary>SceneMenu, its first frames run, and the welcome disclaimer closed.</summary>
	internal static UISettings1 Menu(bool fermer = true)
	{
		Scenes.Build("SceneMenu");
		FrameRunner.Run(5);
		if (fermer) Click("Avertissement/OK");
		return GameObject.Find("Settings").GetComponent<UISettings1>();
	}

	internal static Vector3 At(GameObject g) { return GameObject.Find("UI Root").transform.InverseTransformPoint(g.transform.position); }

	internal static void Move(GameObject g, int frames = 1)
	{
		Vector3 p = At(g);
		Input.MoveMouse(p.x, p.y);
		FrameRunner.Run(frames);
	}

	/// <summary>A click dx pixels right of the object's centre, then frames for the menus to move.</summary>
	internal static void Click(GameObject g, float dx = 0, int frames = 30)
	{
		Vector3 p = At(g);
		Input.MoveMouse(p.x + dx, p.y);
		Input.Click(0);
		FrameRunner.Run(frames);
	}

	internal static void Click(string path, float dx = 0, int frames = 30) { Click(GameObject.Find(path), dx, frames); }

	static void Type(string text)
	{
		Input.Type(text);
		FrameRunner.Step();
	}

	static string[] Parties() { return Directory.GetDirectories("Info/Sauvegarde").Select(Path.GetFileName).OrderBy(d => d).ToArray(); }

	// Job 1: loaded at start, saved when the game quits (the Player then closes the scene).
	[Fact]
	public void Settings_LoadedAtStart_SavedOnQuit()
	{
		UISettings1 settings = Menu();
		Assert.Equal(0.5, settings.p["volumeUI"]);
		settings.p["debugMode"] = true;
		Click("Principal/Quitter");
		Assert.True(FrameRunner.QuitRequested);
		FrameRunner.Reset();
		Hashtable saved = JsonConvert.DeserializeObject<Hashtable>(File.ReadAllText("Info/Settings.txt"));
		Assert.Equal((true, 0.5, "Sandbox"), (saved["debugMode"], saved["volumeUI"], saved["modeDeJeu"]));
	}

	// Job 1's rule: a file that exists but does not load is never overwritten.
	[Fact]
	public void Settings_UnreadableFileIsKept()
	{
		File.WriteAllText("Info/Settings.txt", "{volumeUI");
		Menu().p["volumeUI"] = 1;
		FrameRunner.Reset();
		Assert.Equal("{volumeUI", File.ReadAllText("Info/Settings.txt"));
	}

	// Job 2: slider, checkbox, typed text and the drop-down list edit the settings; Apply stores them.
	[Fact]
	public void Widgets_EditTheSettings_ApplyStoresThem()
	{
		UISettings1 settings = Menu();
		Click("Principal/Options");
		Assert.Equal("Sandbox", GameObject.Find("Mode/Choix/Valeur").GetComponent<UILabel>().text);
		Click("volumeSon/Champ", -25);
		Click("volumeMute/Champ");
		Click("multiplayerIP/Champ");
		Type("10.0.0.2");
		Click("Mode");
		Click("ListeModes/Contenu/Grille/Item 1");
		Assert.Equal("Survival", GameObject.Find("Mode/Choix/Valeur").GetComponent<UILabel>().text);
		Assert.False(settings.p.ContainsKey("multiplayerIP"));
		Click("Appliquer");
		Assert.Equal((0.25f, true, "10.0.0.2", "Survival"), ((float)settings.p["volumeSon"], settings.p["volumeMute"], settings.p["multiplayerIP"], settings.p["modeDeJeu"]));
		Assert.Contains("\"Survival\"", File.ReadAllText("Info/Settings.txt"));
	}

	// Job 3: volumes reach the sound through the relay at start and on Apply (mute: 0); Back hides the
	// options, and a call set on their hiding is made.
	[Fact]
	public void MainMenu_VolumesAndMuteReachTheSound_BackHidesTheOptions()
	{
		Menu();
		GameObject camera = Camera.main.gameObject;
		Assert.Equal(50f, AkSoundEngine.rtpc[("UI_Volume", camera)]);
		Click("Principal/Options");
		Click("volumeMute/Champ");
		Click("Appliquer");
		Assert.Equal((0f, 0f, 0f), (AkSoundEngine.rtpc[("UI_Volume", camera)], AkSoundEngine.rtpc[("SFX_Volume", null)], AkSoundEngine.rtpc[("Music_Volume", camera)]));
		var call = GameObject.Find("Options/Contenu").AddComponent<UICallMethod2>();
		(call.onClick, call.onDisable, call.target, call.message) = (false, true, GameObject.Find("Menu").GetComponent<UIMainMenu1>(), "Exit");
		Click("Retour");
		Assert.Null(GameObject.Find("Options/Contenu"));
		Assert.True(FrameRunner.QuitRequested);
	}

	// Job 4: the bank, a UI sound on hover, and an event played at a position on a temporary emitter.
	[Fact]
	public void Sound_BankUiSoundsAndTemporaryEmitter()
	{
		Menu();
		Assert.Contains("CS_Prototype_1.bnk", AkSoundEngine.banks);
		int n = AkSoundEngine.events.Count;
		Move(GameObject.Find("Principal/Jouer"));
		Assert.Equal("Menu_Rollover", AkSoundEngine.events[n].Key);
		RelaisData.AddMessage(Architecte.garsQuiFaitLeSon, "MessageGenerique", new Hashtable { { "Msg_Nom", "Tree_Hit" }, { "Msg_Position", new Vector3(1, 2, 3) } });
		FrameRunner.Step();
		GameObject son = GameObject.Find("SonTemp");
		Assert.Equal(("Tree_Hit", son), (AkSoundEngine.events.Last().Key, AkSoundEngine.events.Last().Value));
		Assert.Equal(new Vector3(1, 2, 3), son.transform.position);
		FrameRunner.Run(255);
		Assert.False(son);
	}

	// Job 5: hovering the corner slides in the row built from MainMenu (laid out; the save entry shows
	// only in the game); click and toggle entries call MainMenu; the row slides out a while after the mouse leaves.
	[Fact]
	public void ToolMenu_BuiltFromData_OpensOnHover()
	{
		Menu();
		Transform outils = GameObject.Find("Outils").transform;
		Move(GameObject.Find("Coin"), 20);
		Assert.Equal((3, false, 60f, 40f), (outils.childCount, outils.GetChild(2).gameObject.activeSelf, outils.localPosition.x, outils.GetChild(1).localPosition.x));
		Assert.Equal(80f, outils.GetComponent<BoxCollider>().size.x);
		Click(outils.GetChild(1).gameObject);
		Assert.True(MainMenu.afficherDropbrix);
		Click(outils.GetChild(0).gameObject);
		Assert.True(GameObject.Find("Options/Contenu"));
		Input.MoveMouse(500, 100);
		FrameRunner.Run(20);
		Assert.Equal(60f, outils.localPosition.x);
		FrameRunner.Run(20);
		Assert.Equal(-400f, outils.localPosition.x);
	}

	// The slide's tween begun again moves on from where the first one left the object.
	[Fact]
	public void RelativeTween_BegunAgain_MovesOnFromWhereItIs()
	{
		var g = new GameObject("Glisse");
		TweenRelativePosition.Begin(g, 0, new Vector3(10, 0, 0));
		TweenRelativePosition.Begin(g, 0, new Vector3(10, 0, 0));
		Assert.Equal(20f, g.transform.localPosition.x);
	}

	// Job 6: the hint shows after the hover delay, at the entry, and goes when the mouse leaves.
	[Fact]
	public void Tooltip_ShowsAfterDelay_HidesOnLeave()
	{
		Menu();
		Move(GameObject.Find("Coin"), 20);
		GameObject entree = GameObject.Find("Outils").transform.GetChild(1).gameObject;
		Move(entree, 20);
		Assert.Null(GameObject.Find("Tooltip/Box"));
		FrameRunner.Run(10);
		var box = GameObject.Find("Tooltip/Box").GetComponent<UITooltip1>();
		Assert.Equal(("DropSolmerex", 240f, true), (box.title.text, box.background.transform.localScale.x, box.arrows[0].activeSelf));
		Assert.Equal(At(entree) + new Vector3(0, -30, 0), box.transform.localPosition);
		Input.MoveMouse(500, 100);
		FrameRunner.Step();
		Assert.Null(GameObject.Find("Tooltip/Box"));
	}

	// Job 7: a submenu opens beside its button (the menus move to keep it on screen); another button
	// closes it before opening its own; the load entry shows only when there is a saved game.
	[Fact]
	public void Submenus_OpenCloseInTurn_FitTheScreen()
	{
		Directory.CreateDirectory("Info/Sauvegarde/Partie");
		Menu();
		var navigateur = GameObject.Find("Navigateur").GetComponent<UISubmenu1>();
		var options = GameObject.Find("Options").GetComponent<UISubmenu1>();
		Click("Principal/Jouer");
		Assert.True(navigateur.opened);
		FrameRunner.Run(60);
		Assert.Equal(-66f, GameObject.Find("Menus").transform.localPosition.x, 0);
		Click("Principal/Options");
		Assert.Equal((false, true), (navigateur.opened, options.opened));
		Assert.Null(GameObject.Find("Navigateur/Contenu"));
		Assert.True(GameObject.Find("Principal/Charger"));
		Directory.Delete("Info/Sauvegarde/Partie");
		FrameRunner.Run(3);
		Assert.Null(GameObject.Find("Principal/Charger"));
		Assert.Equal(-50f, GameObject.Find("Principal/Options").transform.localPosition.y);
	}

	// Issue 17, job 1: Retour closes the options through their submenu, so that Jouer then opens the
	// browser and Options shows the options on the first click; the hot corner's Options the same.
	[Fact]
	public void Retour_LeavesTheSubmenusWorking()
	{
		Menu();
		var navigateur = GameObject.Find("Navigateur").GetComponent<UISubmenu1>();
		Click("Principal/Options");
		Click("Retour");
		Click("Principal/Jouer");
		Assert.True(navigateur.opened);
		Click("Principal/Options");
		Click("Retour");
		Click("Principal/Options");
		Assert.True(GameObject.Find("Options/Contenu"));
		Click("Retour");
		Move(GameObject.Find("Coin"), 20);
		Click(GameObject.Find("Outils").transform.GetChild(0).gameObject);
		Click("Retour");
		Assert.Null(GameObject.Find("Options/Contenu"));
		Click("Principal/Jouer");
		Assert.True(navigateur.opened);
	}

	// Job 8: the saved games listed, one renamed to the typed name, one deleted; a level loaded.
	[Fact]
	public void Browser_RenamesDeletesAndLoads()
	{
		Directory.CreateDirectory("Info/Sauvegarde/A");
		Directory.CreateDirectory("Info/Sauvegarde/B");
		Menu();
		Click("Principal/Charger");
		Transform grille = GameObject.Find("Navigateur/Contenu/Grille").transform;
		Assert.Equal(3, grille.childCount);
		Click("Grille/Item 1");
		Assert.Equal("B", GameObject.Find("Infos/Cadre/Titre").GetComponent<UILabel>().text);
		Click("Cadre/Nom");
		Type("C");
		Click("Cadre/Renommer");
		Assert.Equal(new[] { "A", "C" }, Parties());
		Assert.Equal(Vector3.zero, GameObject.Find("Grille/Item 0").transform.localPosition);
		Click("Grille/Item 0");
		Click("Cadre/Supprimer");
		Assert.Equal(new[] { "C" }, Parties());
		Click("Principal/Jouer");
		Click("Grille/Item 0");
		Click("Cadre/Charger", 0, 2);
		Assert.Equal(("SceneJeu", "Info/Niveaux/Plaine", "Sandbox"), (FrameRunner.LoadedLevel, PersistentGameParameters.Find().architecteMap, PersistentGameParameters.Find().modeDeJeu));
	}

	// Job 8's faults: fillers complete only a partial last row; an action runs once, on a click (a
	// press released elsewhere does nothing); a list refreshed twice in a frame is built once.
	[Fact]
	public void Browser_FillsOnlyThePartialRow_ActsOnClickOnly()
	{
		foreach (string p in new[] { "A", "B", "C" }) Directory.CreateDirectory("Info/Sauvegarde/" + p);
		Menu();
		Click("Principal/Charger");
		Assert.Equal(3, GameObject.Find("Navigateur/Contenu/Grille").transform.childCount);
		Click("Grille/Item 0");
		Vector3 p1 = At(GameObject.Find("Cadre/Supprimer"));
		Input.MoveMouse(p1.x, p1.y);
		Input.MouseDown(0);
		FrameRunner.Step();
		Input.MoveMouse(500, 100);
		Input.MouseUp(0);
		FrameRunner.Run(30);
		Assert.Equal(3, Parties().Length);
		Click("Cadre/Supprimer");
		Assert.Equal(new[] { "B", "C" }, Parties());
		var liste = GameObject.Find("Navigateur/Contenu").GetComponent<UIMenuPopulator1>();
		liste.Refresh();
		liste.Refresh();
		FrameRunner.Run(2);
		Assert.Equal(3, GameObject.Find("Navigateur/Contenu/Grille").transform.childCount);
	}

	// Job 9: the disclaimer's second button stores that it is not to be shown again and closes it;
	// (issue 17, job 2) after quitting, the next start shows none.
	[Fact]
	public void Disclaimer_ButtonRunsItsAction()
	{
		UISettings1 settings = Menu(false);
		Assert.Equal("Ne plus afficher", GameObject.Find("Avertissement/Masquer/Label").GetComponent<UILabel>().text);
		Click("Avertissement/Masquer");
		Assert.Equal((false, "Menu_Select"), (settings.p["welcomeDisclaimers"], AkSoundEngine.events.Last().Key));
		Assert.Null(GameObject.Find("Avertissement"));
		Click("Principal/Quitter");
		FrameRunner.Reset();
		Menu(false);
		Assert.Null(GameObject.Find("Avertissement"));
	}

	// Job 11: a click on the splash screen goes on to the menu.
	[Fact]
	public void SplashScreen_ClickGoesToTheMenu()
	{
		Scenes.Build("SceneSplashScreen");
		Click("Ecran", 0, 5);
		Assert.Equal("SceneMenu", FrameRunner.LoadedLevel);
	}

	// Job 12
	[Fact]
	public void ComponentLister_ListsItsTargetsScripts()
	{
		Menu(false);
		Assert.Contains(GameObject.Find("Composants").GetComponent<UIComponentLister1>().components, c => c is UIMainMenu1);
	}
}

// Issue 6, jobs 10 and 11: the game's menus, in the game scene as the Player builds it.
public class InGameMenuTests
{
	// Job 10: the scoreboard makes a row per player and shows the round's time, red when short.
	[Fact]
	public void Scoreboard_RowsAndRoundTimer()
	{
		GameScene.Load();
		var scores = GameObject.Find("Scores").GetComponent<UIScoreMenu1>();
		scores.SetPlayerCount(2);
		scores.SetPlayerInfo(1, "Bob", "3", "5", Color.blue);
		scores.SetTimerInfo("Round 2", 125);
		FrameRunner.Run(2);
		Transform bob = scores.grid.transform.GetChild(1), timer = scores.timer.transform;
		Assert.Equal((2, -24f), (scores.grid.transform.childCount, bob.localPosition.y));
		Assert.Equal(("Bob", "5", Color.blue), (bob.Find("PlayerName").GetComponent<UILabel>().text, bob.Find("Data2_Text").GetComponent<UILabel>().text, bob.Find("TabColor").GetComponent<UISprite>().color));
		Assert.Equal(("Round 2", "02:05", Color.white), (timer.Find("Title").GetComponent<UILabel>().text, timer.Find("Time").GetComponent<UILabel>().text, timer.Find("Time").GetComponent<UILabel>().color));
		scores.SetTimerInfo("Round 2", 9);
		FrameRunner.Step();
		Assert.Equal(("00:09", Color.red), (timer.Find("Time").GetComponent<UILabel>().text, timer.Find("Time").GetComponent<UILabel>().color));
	}

	// Issue 16, job 1: the game's hot corner opens the sharing screen, whose Back closes it, and the
	// options, which stay where they are, inside the screen's margins.
	[Fact]
	public void HotCorner_OpensSharingAndOptions()
	{
		GameScene.Load();
		Transform outils = GameObject.Find("Outils").transform;
		MenuTests.Move(GameObject.Find("Coin"), 20);
		MenuTests.Click(outils.GetChild(1).gameObject, 0, 2);
		Assert.Contains(GUI.transcript, l => l == "Box (50,50,924,668) DropSolmerex");
		GameScene.Cliquer(GUI.transcript.FindIndex(l => l.EndsWith(") Back")), 3);
		Assert.DoesNotContain(GUI.transcript, l => l.EndsWith(" DropSolmerex"));
		MenuTests.Click(outils.GetChild(0).gameObject);
		Assert.True(GameObject.Find("Options/Contenu"));
		Assert.Equal(0f, GameObject.Find("Menus").transform.localPosition.x);
	}

	// Issue 16, job 2: the stored volumes apply in the game at its start, and mute ticked there applies.
	[Fact]
	public void Volumes_ApplyInTheGame_AtStartAndOnChange()
	{
		FrameRunner.Reset(); // an earlier game scene writes its settings as it closes
		File.WriteAllText(GameScene.Reglages, "{\"volumeUI\":0.5,\"volumeMute\":false}");
		GameScene.Load();
		FrameRunner.Run(2);
		GameObject camera = Camera.main.gameObject;
		Assert.Equal(50f, AkSoundEngine.rtpc[("UI_Volume", camera)]);
		MenuTests.Move(GameObject.Find("Coin"), 20);
		MenuTests.Click(GameObject.Find("Outils").transform.GetChild(0).gameObject);
		MenuTests.Click("volumeMute/Champ");
		MenuTests.Click("Appliquer");
		Assert.Equal(0f, AkSoundEngine.rtpc[("UI_Volume", camera)]);
	}

	// Job 11: the loading screen is up until Architecte.Jouer has the terrain ready, then fades out.
	[Fact]
	public void LoadingScreen_FadesOnceTheTerrainIsReady()
	{
		GameScene.Load();
		GameObject panneau = GameObject.Find("Anchor/Chargement");
		Assert.True(panneau.activeSelf);
		FrameRunner.Run(30);
		Assert.False(panneau.activeSelf);
	}
}
