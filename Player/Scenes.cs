// The scenes the Player knows: each function creates the objects that scene's scripts look up and
// adds the project's components to them, as the scene asset would.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	static readonly Dictionary<string, Action> table = new Dictionary<string, Action>
	{
		{ "SceneJeu", Jeu },
		{ "SceneFinDuJeu", FinDuJeu },
		{ "SceneMenu", Menu },
		{ "SceneSplashScreen", SplashScreen },
		{ "ScenePerformance", Performance },
		{ "testCristaux", Cristaux },
		{ "testCurseur", Curseur },
		{ "testDeferred2", Deferred2 },
		{ "testDeferredLighting", DeferredLighting },
	};

	public static IEnumerable<string> Names { get { return table.Keys; } }

	/// <summary>Builds the named scene; false when there is none of that name.</summary>
	public static bool Build(string name)
	{
		Action build;
		if (!table.TryGetValue(name, out build)) return false;
		build();
		return true;
	}

	/// <summary>The game: "Jeu" with its logger, the boot, the world and Neo (after BootEngine, so
	/// Neo.Start sees the launch mode; ProceduralCube before Neo, whose Awake takes it), the day clock
	/// (6 h, 250 s a day), the zone grid, the main camera, the connection-error dialog (button at
	/// 512,300), the settings and the options with their owner, the hot corner (top left) built from
	/// MainMenu (options, sharing, save), the leave button (984,748) and beside it the debug switches
	/// of the script console (904,748; then Shift+F10 opens it) and of the slice view (829,748). The
	/// boot starts once every Start has run.</summary>
	static void Jeu()
	{
		MainCamera();
		var jeu = new GameObject("Jeu");
		jeu.AddComponent<Log>();
		BootEngine boot = jeu.AddComponent<BootEngine>();
		jeu.AddComponent<Architecte>();
		jeu.AddComponent<ProceduralCube>();
		jeu.AddComponent<Neo>();
		// The tools: the mouse and keys in the world, the taskbar, the sharing of planned blocks,
		// the script console (it turns itself off at Start) and the slice view (off).
		jeu.AddComponent<Picking>();
		jeu.AddComponent<TaskbarMenu>();
		jeu.AddComponent<Partage>();
		jeu.AddComponent<MiniConsole>();
		jeu.AddComponent<Slice>();
		var journee = new GameObject("Journee").AddComponent<Journee>();
		journee.Heure = 6;
		journee.Longueur = 250;
		new GameObject("LimitesDuMonde").AddComponent<LimitesDuMonde>();
		Transform ui = Ui.Root();
		var dialog = Ui.Obj("OkDialog", ui, 0, 0).AddComponent<UIOkDialog1>();
		dialog.uiTitle = Ui.Label("Titre", dialog.transform, 512, 450, "");
		dialog.uiDescription = Ui.Label("Message", dialog.transform, 512, 380, "");
		dialog.command1 = Ui.Button("Bouton", dialog.transform, 512, 300, 300, 60, "").AddComponent<UICommandButton1>();
		dialog.command1.label = dialog.command1.GetComponentInChildren<UILabel>();
		OkDialog.Hide();
		Ui.InGame(jeu, ui);
		Ui.Reglages(ui, false);
		// The in-game menu's leave button, top right, and the debug switches left of it.
		Ui.Call(Ui.Button("Quitter", ui, 984, 748, 80, 40, "Quitter"), boot, "OnLeaveGame");
		Ui.Toggle("Console", ui, 904, 748, jeu.GetComponent<MiniConsole>(), "enabled");
		Ui.Toggle("Coupe", ui, 829, 748, jeu.GetComponent<Slice>(), "actif");
		Cinema(jeu);
		boot.Invoke("OnBootGame", 0);
	}

	/// <summary>What the cutscenes find in the game scene: the RTS camera, the registry (F4/F5
	/// keys) with the debug panel host (F2), the debris drainer, the skybox and the animated camera
	/// rig with its anchor.</summary>
	static void Cinema(GameObject jeu)
	{
		var camera = Camera.main.gameObject.AddComponent<CameraScript>();
		// Its inspector values: a 45° view, the speeds of the keys and the mouse, ground following's pull.
		camera.FixCam = 45;
		camera.VitesseDeplacement = camera.Attenuation = 0.1f;
		camera.VitesseAjustement = 2;
		camera.GizmoTarget = new GameObject("GizmoTarget", typeof(MeshRenderer), typeof(LineRenderer));
		camera.GizmoTarget.GetComponent<LineRenderer>().SetVertexCount(2);
		camera.GizmoGrid = new GameObject("GizmoGrid");
		camera.CursorNormal = new GameObject("CursorNormal");
		camera.CursorMove = new GameObject("CursorMove");
		camera.CursorRotate = new GameObject("CursorRotate");
		jeu.AddComponent<Vidangeur>();
		new GameObject("Cinematiques", typeof(Cinematiques), typeof(DebugMenu));
		new GameObject("Skybox3d");
		var rig = new GameObject("CameraCinematique", typeof(Animation));
		new GameObject("PointAttache").transform.parent = rig.transform;
	}

	/// <summary>The performance run: the game scene without the boot; PerformanceTester loads the
	/// default level itself, plays the Demo cutscene, reports every 2 s and quits at its end.</summary>
	static void Performance()
	{
		Jeu();
		var jeu = GameObject.Find("Jeu");
		UnityEngine.Object.DestroyImmediate(jeu.GetComponent<BootEngine>());
		jeu.AddComponent<Authentication>();
		var testeur = new GameObject("PerformanceTester").AddComponent<PerformanceTester>();
		testeur.map = "Tit map nombre";
		testeur.cinematique = "Demo";
		testeur.autoQuit = testeur.logPerformance = testeur.logTimes = testeur.logTimesReal = true;
		testeur.delai = 2;
	}

	/// <summary>The title menu (Player/Ui.cs): the sound bank and relay, the settings with the
	/// options' owner (UIMainMenu1), the UI sounds, the tooltip, the menus (play, load, options,
	/// quit), the hot corner built from MainMenu, the welcome disclaimer and a component lister.</summary>
	static void Menu()
	{
		MainCamera();
		Transform ui = Ui.Root();
		new GameObject("Son").AddComponent<SonEmbiants>();
		UIMainMenu1 menu = Ui.Reglages(ui, true);
		new GameObject("Composants").AddComponent<UIComponentLister1>().target = menu.gameObject;
	}

	/// <summary>The splash screen: a click anywhere goes on to the menu.</summary>
	static void SplashScreen()
	{
		MainCamera();
		var splash = new GameObject("SplashScreen").AddComponent<UISplashScreen1>();
		splash.nextScene = "SceneMenu";
		Ui.Call(Ui.Button("Ecran", Ui.Root(), 512, 384, 1024, 768), splash, "LoadNextScene");
	}

	static void FinDuJeu()
	{
		MainCamera();
		new GameObject("SceneFinDuJeu").AddComponent<SceneFinDuJeu>();
	}

	static GameObject MainCamera() { return new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }; }

	/// <summary>A camera looking at the origin from 10 units back, with the script console and its
	/// switch (904,748).</summary>
	static GameObject Banc()
	{
		GameObject camera = MainCamera();
		camera.transform.position = new Vector3(0, 1, -10);
		Ui.Toggle("Console", Ui.Root(), 904, 748, camera.AddComponent<MiniConsole>(), "enabled");
		return camera;
	}

	/// <summary>main.cs's crystal generator on a unit object at the origin, its slider panel top left.</summary>
	static void Cristaux()
	{
		Banc();
		new GameObject("Cristal").AddComponent<testCristaux>();
	}

	/// <summary>main.cs's ring cursor, which spins one degree per physics step.</summary>
	static void Curseur()
	{
		Banc();
		new GameObject("Curseur").AddComponent<testCurseur>();
	}

	/// <summary>main.cs's wandering lights: 8 coloured copies of a point light over 9 tiles 4 units
	/// wide; the camera orbits (0,1,0) and the mouse wheel moves it in and out.</summary>
	static void Deferred2()
	{
		GameObject camera = Banc();
		camera.AddComponent<MouseOrbit>().target = new GameObject("Centre").transform;
		camera.GetComponent<MouseOrbit>().target.position = Vector3.up;
		var test = camera.AddComponent<testDeferred2>();
		test.lumiere = new GameObject("Lumiere", typeof(Light));
		test.plan = new GameObject("Plan", typeof(MeshFilter), typeof(MeshRenderer));
		test.plan.transform.localScale = new Vector3(4, 1, 4);
		test.n = 8;
		test.nPlanes = 9;
		test.speed = 2;
		test.accel = 4;
		test.versCentre = 1;
	}

	/// <summary>main.cs's deferred-lighting test on the main camera: a second camera (off; rendered
	/// by hand) draws the depth of layer 8 into a texture that the blit hands to the projection
	/// material; 8 copies of a two-sided quad; the mouse wheel moves the orbiting camera.</summary>
	static void DeferredLighting()
	{
		GameObject camera = Banc();
		var test = camera.AddComponent<testDeferredLighting>();
		test.camControl = camera.AddComponent<MouseOrbit>();
		test.cam2 = new GameObject("Camera2").AddComponent<Camera>();
		test.cam2.enabled = false;
		test.depthMaterial = new Material(Shader.Find("Profondeur"));
		test.projMaterial = new Material(Shader.Find("Projection"));
		test.material = (Material)Resources.Load("Materials/Briques");
		test.layer = 8;
		test.n = 8;
	}
}
