// Area K (tools): the RTS camera and the picking, the script console, the click confirmation ring,
// the debug overlays, the panel builder and the box selection, in the game scene on a flat level.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Solmerex.Trigger;
using UnityEngine;
using Xunit;

public class ToolTests
{
	/// <summary>
	/// Built once for the class and shared by every test, so each test reloads this same level file
	/// through Charger.
	/// </summary>
	static readonly string niveau = GameScene.FlatLevel(Path.Combine(Path.GetTempPath(), "outils-niveau"));


	/// <summary>The level (32 wide, ground cells y 0 to 3) and the camera looking at (16, 4, 16).</summary>
	static CameraScript Charger()
	{
		GameScene.Load(niveau);
		// Set after the load, so the camera starts each test looking at the middle of the 32-wide
		// level, one cell above the ground's top row.
		CameraScript.Target = new Vector3(16, 4, 16);
		return Camera.main.GetComponent<CameraScript>();
	}

	/// <summary>
	/// Shift goes down before the key and comes up after it, so the whole hold is a shifted one;
	/// the 40 frames after the release mean every assertion reads the state after those frames too.
	/// </summary>
	static void Tenir(KeyCode touche, int frames, bool shift = false)
	{
		if (shift) Input.KeyDown(KeyCode.LeftShift);
		Input.KeyDown(touche);
		FrameRunner.Run(frames);
		Input.KeyUp(touche);
		if (shift) Input.KeyUp(KeyCode.LeftShift);
		FrameRunner.Run(40);
	}

	[Fact]
	public void CameraPansTurnsZoomsFollowsTheGroundAndPicksTheCellUnderTheMouse()
	{
		CameraScript cam = Charger();
		// 25 frames of W move the target along z only, from 16 to about 19, while x stays at 16.
		Tenir(KeyCode.W, 25);
		Assert.Equal(16, CameraScript.Target.x, 3);
		Assert.InRange(CameraScript.Target.z, 18.5f, 19.5f);
		Tenir(KeyCode.E, 10);
		Assert.InRange(cam.CamOrientation, -10, -8);
		// With Shift, X changes the distance (to between 27 and 30) but leaves the pitch at 45.
		Tenir(KeyCode.X, 10, shift: true);
		Assert.InRange(cam.Eloignement, 27, 30);
		Assert.Equal(45, cam.AngleDeVue);
		// X climbs and turns ground following off; Left Alt turns it on: the target sinks to the ground (top at 3.5).
		Tenir(KeyCode.X, 10);
		Assert.InRange(CameraScript.Target.y, 6, 7);
		// A single tap is enough; the 120 frames give the target time to sink from about 6.5 to
		// just above the ground's top at 3.5.
		Input.KeyTap(KeyCode.LeftAlt);
		FrameRunner.Run(120);
		Assert.True(cam.Ajustement);
		Assert.InRange(CameraScript.Target.y, 3.6f, 3.65f);
		// The camera sits at the target minus its forward vector times the distance, within 0.01.
		Assert.InRange((cam.transform.position - (CameraScript.Target - cam.transform.forward * cam.Eloignement)).magnitude, 0, 0.01f);
		int cellule = Voxel.GetScalaire(20, 3, 22);
		// Half a cell above the centre of the top ground cell, projected to the screen, so the
		// mouse lands on that cell's upper face.
		Vector3 p = Camera.main.WorldToScreenPoint(Voxel.GetVecteur(cellule) + Vector3.up / 2);
		Input.MoveMouse(p.x, p.y);
		FrameRunner.Run(1);
		Assert.Equal(cellule, Picking.cible);
		// The cell in front is the one above the picked cell, one Voxel.up further on.
		Assert.Equal(cellule + Voxel.up, Picking.devant);
	}

	[Fact]
	public void FreeCameraPitchesAsFastAsItTurnsTheSliceViewHoldsItAndInputWaitsForPicking()
	{
		CameraScript cam = Charger();
		cam.FreeCam = true;
		Tenir(KeyCode.E, 10);
		Tenir(KeyCode.E, 10, shift: true);
		// After equal holds of E and Shift+E the pitch has left 45 by as much as the orientation
		// moved, with the opposite sign.
		Assert.Equal(45 - cam.CamOrientation, cam.AngleDeVue, 3);
		// The slice view: pitch held at 45, distance at most 35.
		Input.MoveMouse(829, 748); // its switch
		Input.Click(0);
		FrameRunner.Run(2);
		Assert.True(Neo.slice.actif);
		// A scroll with Shift held, then Shift+E, both try to move the camera past the slice
		// view's hold.
		Input.SetAxis("Mouse ScrollWheel", -5);
		Input.KeyDown(KeyCode.LeftShift);
		FrameRunner.Run(1);
		Input.KeyUp(KeyCode.LeftShift);
		Tenir(KeyCode.E, 10, shift: true);
		Assert.Equal(45, cam.AngleDeVue);
		Assert.Equal(35, cam.Eloignement);
		// Picking.actif is static and tests run one at a time, so the finally puts it back before
		// the next test.
		Picking.actif = false;
		try { Tenir(KeyCode.W, 20); }
		finally { Picking.actif = true; }
		// With picking off, 20 frames of W leave the target where Charger put it.
		Assert.Equal(new Vector3(16, 4, 16), CameraScript.Target);
	}

	[Fact]
	public void ConsoleOnItsSwitchOpensWithShiftF10EvaluatesLinesAndRecallsThem()
	{
		Charger();
		MiniConsole console = GameObject.Find("Jeu").GetComponent<MiniConsole>();
		// Shift+F10 has no effect here because the console is already off.
		GameScene.Shift(KeyCode.F10); // unheard: the console turned itself off at Start
		Assert.Equal((false, false), (console.enabled, console.actif));
		// GameScene.Console echoes the line after "> " and shows the result in green below it,
		// then a blank line.
		Assert.Equal("> Neo.slice.actif = true\n<color=#c0ff80ff>True</color>\n\n", GameScene.Console("Neo.slice.actif = true"));
		Assert.True(Neo.slice.actif);
		string ligne = "Camera.main.GetComponent(CameraScript).Eloignement + Camera.main.GetComponent(Camera).fieldOfView";
		Assert.Equal("> " + ligne + "\n<color=#c0ff80ff>80</color>\n\n", GameScene.Console(ligne));
		// Two Up presses step back past the last line to the first one; Down steps forward again.
		GameScene.Shift(KeyCode.UpArrow);
		GameScene.Shift(KeyCode.UpArrow);
		Assert.Equal("Neo.slice.actif = true", console.text);
		GameScene.Shift(KeyCode.DownArrow);
		Assert.Equal(ligne, console.text);
	}

	// Issue 20: an array literal typed in the console is an order that a unit takes, added or set.
	[Fact]
	public void ConsoleArrayLiteralsAreOrdersThatAUnitTakes()
	{
		Charger();
		Brixtron b = GameScene.Unite("Ouvrier", 0, GameScene.C(10, 4, 10));
		// The array literal ['Teleport', cell] is the order; AddInstruction queues it, and 10
		// frames are enough for the worker to arrive.
		GameScene.Console("Brixtron.Get(" + b.prenom + ").AddInstruction(['Teleport', Voxel.GetScalaire(20, 4, 20)])");
		FrameRunner.Run(10);
		Assert.Equal(GameScene.C(20, 4, 20), b.index);
		// SetInstruction gives the same kind of order and moves the worker again, to (12, 4, 12).
		GameScene.Console("Brixtron.Get(" + b.prenom + ").SetInstruction(['Teleport', Voxel.GetScalaire(12, 4, 12)])");
		FrameRunner.Run(10);
		Assert.Equal(GameScene.C(12, 4, 12), b.index);
	}

	[Fact]
	public void ConsoleShowsErrorsKeepsShiftReturnAndClampsTheHistory()
	{
		Charger();
		MiniConsole console = GameObject.Find("Jeu").GetComponent<MiniConsole>();
		// A line that fails to parse shows "Error." in orange instead of a result.
		Assert.Equal("> nimporte.quoi(\n<color=#ffc080ff>Error.</color>\n\n", GameScene.Console("nimporte.quoi("));
		Assert.Equal("> 6 * 7\n<color=#c0ff80ff>42</color>\n\n", GameScene.Console("6 * 7"));
		Input.Type("1 + 1");
		FrameRunner.Run(1);
		// Shift+Return adds a newline to the text instead of running it.
		GameScene.Shift(KeyCode.Return);
		Assert.Equal("1 + 1\n", console.text);
		// Four Up presses go past the start of the history: the text ends up empty and the focus
		// stays at 0, not below it.
		for (int i = 0; i < 4; i++) GameScene.Shift(KeyCode.UpArrow);
		Assert.Equal("", console.text);
		Assert.Equal(0, console.prevFocus);
		GameScene.Shift(KeyCode.F10);
		Input.Type("2");
		FrameRunner.Run(1);
		Input.KeyTap(KeyCode.Return);
		FrameRunner.Run(1);
		// After Shift+F10 the typed 2 and its Return leave no echo in the output.
		Assert.DoesNotContain("> 2", console.@out);
	}

	/// <summary>Records the triggers its object receives, with the ring's radius then.</summary>
	public class Sonde : MonoBehaviour
	{
		public List<(Trigger, float rayon, float temps)> recus = new List<(Trigger, float, float)>();
		/// <summary>
		/// Each entry keeps the ring's radius and the trigger's timestamp at the moment the trigger
		/// arrives.
		/// </summary>
		public void OnAny(TriggerInfo t) { recus.Add((t.trigger, GetComponent<CercleRenderer>().rayon, t.timestamp)); }
	}

	[Fact]
	public void ClickConfirmGrowsItsRingAlongNamedCurvesSendsItsTriggersAndGoes()
	{
		Charger();
		// As its prefab holds it: the ring, ClickConfirm, its animators (off) for the radius and thickness.
		var o = new GameObject("ClickConfirm");
		CercleRenderer cercle = o.AddComponent<CercleRenderer>();
		ClickConfirm clic = o.AddComponent<ClickConfirm>();
		AnimateurDeVariable rayon = o.AddComponent<AnimateurDeVariable>(), epaisseur = o.AddComponent<AnimateurDeVariable>();
		// Both animators start disabled; the assertion after the first frame shows that
		// ClickConfirm turns them on.
		rayon.enabled = epaisseur.enabled = false;
		rayon.target = epaisseur.target = cercle;
		rayon.variable = "rayon";
		rayon.animCourbe = "EaseOut";
		epaisseur.variable = "epaisseur";
		epaisseur.animCourbe = "inconnue";
		Sonde sonde = o.AddComponent<Sonde>();
		clic.cercle = cercle;
		clic.rayonStart = 0.2f;
		clic.rayonEnd = 2;
		clic.epaisseurStart = 0.2f;
		clic.epaisseurEnd = 0.1f;
		clic.lifeSpan = 0.5f;
		// On its first frame the ring takes the start radius 0.2, and the mesh is 0.4 wide, twice
		// that radius.
		FrameRunner.Run(1);
		float debut = Time.time;
		Assert.True(rayon.enabled && epaisseur.enabled);
		Assert.Equal(0.2f, cercle.rayon);
		Assert.Equal(0.4f, cercle.GetComponent<MeshFilter>().mesh.bounds.size.x, 3);
		FrameRunner.Run(1);
		// Apply arrives one frame (0.02 s) later, while the radius is still 0.2.
		Assert.Equal(new[] { (Trigger.Apply, 0.2f, debut + 0.02f) }, sonde.recus);
		// Twelve more frames reach about half of the 0.5 s life: the eased radius is between 1.3
		// and 1.9, past the linear midpoint of 1.1, while the thickness is at the plain midpoint
		// of 0.2 and 0.1, which is 0.15.
		FrameRunner.Run(12);
		// Half way: the eased radius is past the middle, the thickness (unknown curve: linear) at it.
		Assert.InRange(cercle.rayon, 1.3f, 1.9f);
		Assert.Equal(0.15f, cercle.epaisseur, 2);
		// Waits up to 20 frames for Comment1, which comes 0.5 to 0.53 s after Apply, with the
		// radius near its end value of 2.
		for (int i = 0; i < 20 && sonde.recus.Count < 2; i++) FrameRunner.Run(1);
		Assert.Equal(Trigger.Comment1, sonde.recus[1].Item1);
		Assert.InRange(sonde.recus[1].rayon, 1.9f, 2);
		Assert.InRange(sonde.recus[1].temps - sonde.recus[0].temps, 0.5f, 0.53f);
		Assert.Equal(2, cercle.rayon);
		Assert.Equal(0.1f, cercle.epaisseur);
		Assert.True(o);
		FrameRunner.Run(1);
		// The object is still alive on the frame of the last trigger and is gone one frame later.
		Assert.False(o);
	}

	static Transform[] Enfants(Transform t) { return Enumerable.Range(0, t.childCount).Select(t.GetChild).ToArray(); }

	/// <summary>
	/// Single throws unless exactly one child has the name that id2tache holds for the id.
	/// </summary>
	static Transform Objet(Transform top, string id) { return Enfants(top).Single(t => t.name == AfficheurAutomatique.id2tache[id].nom); }

	[Fact]
	public void OverlaysShowCellsPathsAndLabelsAndLapseHalfASecondAfterTheLastRequest()
	{
		Charger();
		FrameRunner.Run(25); // a first request waits for half a second of game
		int a = Voxel.GetScalaire(4, 4, 4), b = Voxel.GetScalaire(5, 4, 4);
		AfficheurAutomatique.Voxels("k-cellules", new[] { a, b });
		AfficheurAutomatique.Parcours("k-chemin", new object[] { a, new Vector3(8, 4, 4) });
		AfficheurAutomatique.Etiquettes("k-noms", new[] { a, b }, new[] { "un", "deux" });
		FrameRunner.Run(1);
		Transform top = GameObject.Find("Afficheur").transform;
		// Two cells side by side give 40 vertices, fewer than twice the 24 of the single cell in
		// the next test.
		Assert.Equal(40, Objet(top, "k-cellules").GetComponent<MeshFilter>().mesh.vertexCount);
		// The path's cell index comes out as that cell's position; the Vector3 point is kept as
		// given.
		Assert.Equal(new[] { new Vector3(4, 4, 4), new Vector3(8, 4, 4) }, Objet(top, "k-chemin").GetComponent<LineRenderer>().positions);
		Transform[] noms = Enfants(Objet(top, "k-noms"));
		Assert.Equal(new[] { "un", "deux" }, noms.Select(n => n.GetChild(0).GetComponent<TextMesh>().text));
		Assert.Equal(Voxel.GetVecteur(b), noms[1].position);
		// One frame later each label has turned to face the camera.
		FrameRunner.Run(1);
		Vector3 versCamera = (Camera.main.transform.position - noms[1].position).normalized;
		Assert.InRange((versCamera - noms[1].forward).magnitude, 0, 1e-4f);
		// Kept alive by Conserver; the others lapse.
		for (int i = 0; i < 4; i++)
		{
			// Renewed every 15 frames, under the half second (25 frames) after which a request
			// lapses; the path and the labels, not renewed, are removed within these 60 frames.
			AfficheurAutomatique.Conserver("k-cellules");
			FrameRunner.Run(15);
		}
		Assert.Equal(new[] { AfficheurAutomatique.id2tache["k-cellules"].nom }, Enfants(top).Select(t => t.name));
		Assert.False(AfficheurAutomatique.id2tache.ContainsKey("k-chemin"));
		// Vide removes the overlay, and 30 frames later the root has no children left.
		AfficheurAutomatique.Vide("k-cellules");
		FrameRunner.Run(30);
		Assert.Empty(Enfants(top));
	}

	[Fact]
	public void OverlayIdsOfAnEarlierSceneShowInTheNextOne()
	{
		Charger();
		FrameRunner.Run(25);
		AfficheurAutomatique.Voxels("k-scene", new[] { 1 });
		FrameRunner.Run(1);
		// Loading again replaces the scene, but id2tache keeps the id; asking for it in the new
		// scene still shows one cell's 24 vertices.
		Charger();
		AfficheurAutomatique.Voxels("k-scene", new[] { 1 });
		FrameRunner.Run(60);
		Assert.Equal(24, GameObject.Find(AfficheurAutomatique.id2tache["k-scene"].nom).GetComponent<MeshFilter>().mesh.vertexCount);
	}

	[Fact]
	public void TraceurLaysOutNestedBlocksUnderEachOtherOnEveryFrame()
	{
		// Panel at (20, 20), 200 wide; the layout is rebuilt by each Tracer call.
		var p = new MenuOutils.Traceur(new Vector2(20, 20), 200);
		MenuOutils.Traceur.Contenu_dlg panneau = () =>
		{
			p.Titre("Outils");
			p.Div(() => { p.Bouton("Creuser"); p.Div(() => p.Titre("Sous-bloc")); });
			p.LineBreak();
		};
		// Two frames give the same transcript, so nothing from the first frame is carried into the
		// second.
		for (int frame = 0; frame < 2; frame++)
		{
			GUI.transcript.Clear();
			p.Tracer(panneau);
			Assert.Equal(new[]
			{
				"Box (20,20,200,92) ", "Label (20,20,200,16) OUTILS", "Box (36,40,168,40) ", "Label (36,34,168,40) CREUSER",
				"Label (20,84,200,16) SOUS-BLOC", "Box (20,104,200,4) ",
			}, GUI.transcript);
		}
	}

	// Issue 20: a horizontal Div lays its buttons side by side inside the panel; a row drawn at the
	// root leaves the next frame's panel vertical.
	[Fact]
	public void TraceurLaysAHorizontalDivSideBySideAndForgetsItNextFrame()
	{
		var p = new MenuOutils.Traceur(new Vector2(20, 20), 200);
		// Horizontal applies to the Div it is called in: A and B sit at x 36 and 84 on the same
		// row.
		MenuOutils.Traceur.Contenu_dlg rangee = () => { p.Horizontal(); p.Bouton("A"); p.Bouton("B"); };
		GUI.transcript.Clear();
		p.Tracer(() => { p.Titre("Outils"); p.Div(rangee); p.LineBreak(); });
		Assert.Equal(new[]
		{
			"Box (20,20,200,76) ", "Label (20,20,200,16) OUTILS", "Box (36,40,16,40) ", "Label (36,34,16,40) A",
			"Box (84,40,16,40) ", "Label (84,34,16,40) B", "Box (20,88,200,4) ",
		}, GUI.transcript);
		// Drawing the row at the root turns the root horizontal for that frame only; the next
		// frame's title is laid out alone, 16 high.
		p.Tracer(rangee);
		GUI.transcript.Clear();
		p.Tracer(() => p.Titre("Outils"));
		Assert.Equal(new[] { "Box (20,20,200,16) ", "Label (20,20,200,16) OUTILS" }, GUI.transcript);
	}

	// A button held down is changed on its press only, whatever other buttons the panel draws.
	[Fact]
	public void TraceurMarksAHeldButtonChangedOnItsPressOnly()
	{
		var p = new MenuOutils.Traceur(new Vector2(20, 20), 200);
		var changed = new List<bool>();
		bool a = false;
		// The mouse is 40 pixels from the top of a 768-high screen, over where button A is drawn.
		Input.MoveMouse(100, 768 - 40);
		Input.MouseDown(0);
		for (int frame = 0; frame < 2; frame++)
		{
			// The flag is read right after A and before B draws, so the value recorded is A's.
			p.Tracer(() => { p.Bouton("A"); a = p.t.changed; p.Bouton("B"); });
			changed.Add(a);
		}
		Input.MouseUp(0);
		Assert.Equal(new[] { true, false }, changed);
	}

	[Fact]
	public void SelectionVolumeFacesFollowClicksWithinItsLimits()
	{
		Charger();
		// Raising the target to y 15 brings the volume, at y 12 to 18, into view.
		CameraScript.Target = new Vector3(16, 15, 16);
		var faces = new GameObject[6];
		for (int i = 0; i < 6; i++) (faces[i] = new GameObject("Poignee" + i)).AddComponent<SphereCollider>();
		SelectionVolume volume = new GameObject("Volume").AddComponent<SelectionVolume>();
		volume.Faces = faces;
		volume.CoinInferieur = new Vector3(13, 12, 13);
		volume.CoinSuperieur = new Vector3(19, 18, 19);
		volume.Limites = new Vector2(0, 19);
		FrameRunner.Run(1);
		// Clicks a handle where it shows on screen with the given button, then runs two frames.
		void Clic(int face, int bouton)
		{
			Vector3 e = Camera.main.WorldToScreenPoint(faces[face].transform.position);
			Input.MoveMouse(e.x, e.y);
			Input.Click(bouton);
			FrameRunner.Run(2);
		}
		// Two left clicks on face 0, the top face (it sits at y 19 over the middle of x and z),
		// push the upper y from 18 to 19, where the Limites' top stops it.
		Clic(0, 0);
		Clic(0, 0);
		// A right click on face 3 pulls the upper x in from 19 to 18; a left click on face 4
		// pushes the lower x out from 13 to 12.
		Clic(3, 1);
		Clic(4, 0);
		Assert.Equal(new Vector3(12, 12, 13), volume.CoinInferieur);
		Assert.Equal(new Vector3(18, 19, 19), volume.CoinSuperieur);
		Assert.Equal(new Vector3(15, 19, 16), faces[0].transform.position);
		Assert.Equal(2, faces[0].GetComponent<SphereCollider>().radius);
		// Pulled in until one long: the edge stops at 1, the handles shrink to half of it.
		for (int i = 0; i < 6; i++) Clic(3, 1);
		Assert.Equal(13, volume.CoinSuperieur.x);
		Assert.Equal(0.5f, faces[0].GetComponent<SphereCollider>().radius);
	}
}
