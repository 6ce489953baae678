// Area J (cutscenes): scripts played in the game scene (Sequence, Cinematiques), the effects that
// remove themselves (Particules) and the performance run (PerformanceTester, ProfilerDeConstruction).
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The tests share static game state (Cinematiques.sequences, sequenceEnCoure, delaiCommence,
/// Time.timeScale), so each one loads a scene before it touches that state, then advances the game
/// with FrameRunner.Run(n), which plays n frames.
/// </summary>
public class CutsceneTests
{
	/// <summary>The game scene with its level, and the script (its clock block first) made the one
	/// to play, as the debug menu does, with no countdown.</summary>
	static Sequence Scene(string script)
	{
		GameScene.Load();
		// Zeroing the countdown makes Play start at once; the debug panel test shows this
		// countdown still between 4 and 5 after ten frames when it is left alone.
		Cinematiques.delaiCommence = 0;
		// The assignment's value is returned, so the caller plays the same Sequence object that
		// Cinematiques holds as the current one.
		return Cinematiques.sequenceEnCoure = new Sequence(script);
	}

	/// <summary>
	/// C turns a world position into the voxel's scalar index, the key used by Architecte.GetVoxel
	/// and held in Brixtron.index.
	/// </summary>
	static int C(Vector3 v) { return Voxel.GetScalaire(v); }
	/// <summary>
	/// Pres rounds each coordinate to one decimal so float drift cannot fail an equality; for
	/// example 19.9996 becomes Round(199.996) = 200, then 200 / 10 = 20.
	/// </summary>
	static Vector3 Pres(Vector3 v) { return new Vector3(Mathf.Round(v.x * 10), Mathf.Round(v.y * 10), Mathf.Round(v.z * 10)) / 10; }

	[Fact]
	public void CinematiquesLoadsEveryScriptOfTheFileIntoBlocksMarkersAndCurves()
	{
		GameScene.Load();
		// The sequences are only checked after this one frame has run.
		FrameRunner.Run(1);
		Assert.Equal(new[] { "Court", "Demo" }, Cinematiques.sequences.Keys.OrderBy(k => k));
		Sequence demo = Cinematiques.sequences["Demo"];
		// Each block is a list of parsed lines, named by its first line's header; the blocks keep
		// script order, and each of the four SPAWN blocks counts separately.
		Assert.Equal(new[] { "Demo", "CAMERA", "BALISE", "SPAWN", "SPAWN", "SPAWN", "SPAWN", "SELECT", "LIGHT", "PREFAB", "EVENEMENT CUSTOM" }, demo.paquets.Select(p => p[0].entete));
		// Arguments are split at " / ", so a SPAWN line yields five strings; "1,0" names path 1,
		// marker 0, which is the cell where the spawn test later finds its character.
		Assert.Equal(new[] { "1,0", "0,0,1", "Bob", "Ouvrier", "Normal" }, demo.paquets[3][0].arguments);
		// Markers stand on the ground (y 0 in the script) and keep their colour.
		var chemin = demo.balises[1];
		// balises is keyed by path number, and path 1 holds markers 0, 1 and 2 in that order.
		Assert.Equal(new[] { 0, 1, 2 }, chemin.Select(b => b.baliseId));
		foreach (var b in chemin) Assert.True(Architecte.GetVoxel(C(b.pos)).Marchable());
		Assert.Equal(Color.red, chemin[0].couleur);
		Assert.Equal(new Color(0.2f, 1, 0), chemin[2].couleur);
		// Each curve entry starts with its kind, then its data: an array of control points for
		// Bezier, a single float for Cubique.
		Assert.Equal(new object[] { "Bezier", "Cubique" }, demo.courbes.Select(c => c[0]));
		Assert.Equal(new Vector3(32, 20, 20), ((Vector3[])demo.courbes[0][1])[1]);
		Assert.Equal(0.5f, demo.courbes[1][1]);
		// A comment line neither starts nor ends a block, first in a script or after a blank line.
		Assert.Equal(new[] { "T1", "CAMERA2", "WAIT1" }, new Sequence("-- a\nT : 1\n\n-- b\nCAMERA : 1,2,3 / 0,0,0\n-- c\nFOV : 30\n\nWAIT : 1").paquets.Select(p => p[0].entete + p.Count));
	}

	[Fact]
	public void PlayingSavesTheGameStateAndTheClockEndRestoresItAndRemovesTheActors()
	{
		// T : 1 gives the clock block one second; the blank lines split the rest into camera,
		// light and spawn blocks.
		var s = Scene("T : 1\n\nCAMERA : 10,20,10 / 45,0,0 / 20\nHEURE : 20\nFOV : 30\n\nLIGHT : POINT\n\nSPAWN : 30,0,30 / 0,0,1 / Bob / Ouvrier / Normal");
		Vector3 camera = Camera.main.transform.position;
		float heure = Journee.instance.Heure, fov = Camera.main.fieldOfView;
		s.Play();
		FrameRunner.Run(3);
		Assert.True(s.enCoure);
		Assert.All(s.paquets, p => Assert.NotNull(p.execution));
		// The Vidangeur is switched off while the scene plays and must exist again after the clock
		// ends.
		Assert.False(Vidangeur.instance.existe);
		Assert.Equal(30, Camera.main.fieldOfView);
		Assert.Equal(20, Journee.instance.Heure, 1);
		var acteurs = s.acteurs.Values.Cast<Object>().ToArray();
		Brixtron bob = (Brixtron)s.acteurs["Bob"];
		Assert.Contains(bob, Brixtron.liste);
		// In all, 3 + 55 = 58 frames run, which carries the sequence past its one-second clock.
		FrameRunner.Run(55);
		Assert.False(s.enCoure);
		Assert.All(s.paquets, p => Assert.Null(p.execution));
		Assert.True(Vidangeur.instance.existe);
		// Pres allows for the float error left in the restored position.
		Assert.Equal(Pres(camera), Pres(Camera.main.transform.position));
		Assert.Equal(fov, Camera.main.fieldOfView);
		Assert.Equal(heure, Journee.instance.Heure, 1);
		// A destroyed Unity Object converts to false, so every actor spawned by the sequence must
		// be gone.
		Assert.All(acteurs, a => Assert.False(a));
		Assert.DoesNotContain(bob, Brixtron.liste);
	}

	// Issue 20: the camera holds the pose that the CAMERA line writes.
	[Fact]
	public void TheCameraHoldsItsOpeningPose()
	{
		var s = Scene("T : 3\n\nCAMERA : 20,18,4 / 40,0,0 / 20\nWAIT : 2");
		s.Play();
		FrameRunner.Run(10);
		Assert.Equal(new Vector3(20, 18, 4), Pres(Camera.main.transform.position));
		Assert.Equal(40, Camera.main.transform.eulerAngles.x, 3);
	}

	// A clip line reached while another camera block holds manual control plays once control is back.
	[Fact]
	public void TheClipWaitsForCinematicControlThenPlays()
	{
		// The first camera block takes MANUAL control for 0.4 s, while the second block reaches
		// its ANIMATION line after only 0.1 s; thirty frames later the clip must be playing, since
		// the camera hangs under PointAttache.
		var s = Scene("T : 3\n\nCAMERA : 20,18,4 / 40,0,0 / 20\nCONTROL : MANUAL\nWAIT : 0.4\nCONTROL : CINEMATIC\n\nCAMERA\nWAIT : 0.1\nANIMATION : Survol");
		s.Play();
		FrameRunner.Run(30);
		Assert.Equal(GameObject.Find("PointAttache").transform, Camera.main.transform.parent);
	}

	[Fact]
	public void TheCameraFollowsACurveThroughMarkersPlaysItsClipAndSetsViewTimeAndSky()
	{
		// The markers run along x at 10, 20 and 30, and the middle one is raised to y 26; BEZIER
		// draws the camera's path through path 1's markers 0, 1 and 2.
		var s = Scene("T : 5\n\nBALISE : 1 / 10,20,10\nBALISE : 1 / 20,26,10\nBALISE : 1 / 30,20,10\n\n" +
			"CAMERA : 10,20,10 / 30,0,0 / 20\nBEZIER : 0.5 / 1,0 / 1,1 / 1,2\nFOV : 30 / 0.5\nWAIT : 0.6\nANIMATION : Survol\nHEURE : 21\nSKYBOX : 90\nTIMESCALE : 0.5");
		s.Play();
		FrameRunner.Run(20);
		// On the way, the camera is on the curve that the middle marker pulls up.
		Vector3 p = Camera.main.transform.position;
		// Along the quadratic Bezier, x = 10 + 20u, so u is read back from x; the range check
		// ensures the camera is caught mid-curve.
		float u = (p.x - 10) / 20;
		Assert.InRange(u, 0.2f, 0.8f);
		// The y coordinate is 20(1-u)² + 2·26·u(1-u) + 20u², which reduces to 20 + 12u(1-u); at u
		// = 0.5 that gives 23.
		Assert.Equal(20 + 12 * u * (1 - u), p.y, 3);
		FrameRunner.Run(20);
		// After 40 frames the camera rests on the last marker, at 30,20,10.
		Assert.Equal(new Vector3(30, 20, 10), Pres(Camera.main.transform.position));
		Assert.Equal(30, Camera.main.fieldOfView, 3);
		Transform ancre = GameObject.Find("PointAttache").transform;
		Assert.Equal(ancre, Camera.main.transform.parent);
		Assert.True(GameObject.Find("CameraCinematique").animation.isPlaying);
		// These 50 frames let the clip finish and the camera leave PointAttache, and let HEURE,
		// SKYBOX and TIMESCALE apply.
		FrameRunner.Run(50);
		Assert.Null(Camera.main.transform.parent);
		Assert.Equal(21, Journee.instance.Heure, 1);
		Assert.Equal(90, GameObject.Find("Skybox3d").transform.eulerAngles.y, 3);
		Assert.Equal(0.5f, Time.timeScale);
		// At TIMESCALE 0.5 the fixed step is 0.01, half of the 0.02 that matches the 50 frames a
		// second seen in the performance report.
		Assert.Equal(0.01f, Time.fixedDeltaTime, 5);
	}

	/// <summary>
	/// Path 1 is an L of three ground markers: 30,0,30, then 34,0,30, then 34,0,34.
	/// </summary>
	static string Chemin = "BALISE : 1 / 30,0,30\nBALISE : 1 / 34,0,30\nBALISE : 1 / 34,0,34\n\n";
	/// <summary>
	/// Ordre copies a unit's i-th queued instruction into an object array; the first element is the
	/// order's kind.
	/// </summary>
	static object[] Ordre(Brixtron b, int i) { return ((IList)b.instructions[i]).Cast<object>().ToArray(); }

	/// <summary>
	/// Visage lists the active children of the face object, which are the expressions on show.
	/// </summary>
	static string[] Visage(Brixtron b) { return b.face.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray(); }

	[Fact]
	public void CharactersSpawnOnAMarkerCarryToolsAndItemsTakeDamageFollowThePathEmotePickUpAndDig()
	{
		var s = Scene("T : 5\n\n" + Chemin + "SPAWN : 1,0 / 0,0,1 / Bob / Ouvrier / Normal\nITEM : BRICK\nTOOL : BOW\nSET HP : 5\nDAMAGE : 2\nFOLLOW PATH : 2\n\n" +
			"EVENEMENT CUSTOM : SPAWNPROJECTILE / 24,8,24 / BAREL\n\nSPAWN : 23,8,24 / 0,0,1 / Max / Ouvrier / Normal\nEMOTE : Fache / 0.5\nORDRE CUSTOM : RAMASSER / 24,8,24\nMINE : 22,7,24");
		s.Play();
		FrameRunner.Run(8);
		Brixtron bob = (Brixtron)s.acteurs["Bob"], max = (Brixtron)s.acteurs["Max"];
		Assert.Equal(new[] { "Fache" }, Visage(max));
		var chemin = s.balises[1];
		Assert.Equal(C(chemin[0].pos), bob.index);
		Assert.Equal(1, bob.sac.Quantite(1));
		Assert.Equal(1, bob.chargement);
		// Only the one given the bow shows it.
		Assert.Equal((true, false), (bob.arc.activeSelf, max.arc.activeSelf));
		// SET HP 5, then DAMAGE 2, leaves 3.
		Assert.Equal(3, bob.aptitudes.pv);
		// FOLLOW PATH queues, as its last instruction, a Deplacement toward the cell of marker 2.
		Assert.Equal(new object[] { "Deplacement", C(chemin[2].pos), false, 2 }, Ordre(bob, bob.instructions.length - 1));
		FrameRunner.Run(60);
		// Bob starts at x 30, so an x above 30.5 shows that he has walked along the path.
		Assert.True(bob.transform.position.x > 30.5f);
		// The expression lasts its time; the barrel is in Max's hand; the cell is dug (a worker waits in group 0).
		Assert.Equal(new[] { "Normal" }, Visage(max));
		Assert.Equal(max.socket[5].transform, s.acteurs.Values.OfType<BarilScript>().Single().transform.parent);
		Assert.Equal(0, Architecte.GetVoxelInfo(Voxel.GetScalaire(22, 7, 24)));
		Assert.Same(Groupe.FindID(0), max.groupe);
	}

	[Fact]
	public void AnAttackOnADestroyedActorIsDroppedAndOneOnAPositionSendsTheCharacterHunting()
	{
		// WEAK followed by DAMAGE 1 destroys Bob before Zed, spawned after its 0.2 wait, reaches
		// ATTACK : Bob.
		var s = Scene("T : 5\n\nSPAWN : 30,0,30 / 0,0,1 / Bob / Ouvrier / Normal\nWEAK\nDAMAGE : 1\n\n" +
			"SPAWN : 26,0,26 / 0,0,1 / Zed / Corruptron / Normal / 0.2\nGOTO : 20,8,20\nATTACK : Bob\nATTACK : 28,9,28\nSET HP : 7");
		s.Play();
		FrameRunner.Run(20);
		Assert.False((Brixtron)s.acteurs["Bob"]);
		Brixtron zed = (Brixtron)s.acteurs["Zed"];
		// The attack on the destroyed actor leaves no "Attaquer" order anywhere in Zed's queue.
		Assert.DoesNotContain(Enumerable.Range(0, zed.instructions.length), i => Equals(Ordre(zed, i)[0], "Attaquer"));
		Assert.Equal(Voxel.GetScalaire(28, 9, 28), zed.concept["Move&Attaque"]);
		Assert.Equal("Chasser", zed.mode);
		Assert.Equal(7, zed.aptitudes.pv);
	}

	[Fact]
	public void LightsAndPropsAreSpawnedPlacedAndAnimated()
	{
		// INCREASE takes the intensity from 1 up by 2, so after 45 frames the test expects 3.
		var s = Scene("T : 5\n\nLIGHT : SPOT\nPOSITION : 5,12,5\nROTATION : 90,0,0\nCOLOR : 1,0.5,0\nRANGE : 10\nINTENSITY : 1\nINCREASE : 0.5 / 2\n\n" +
			"PREFAB : Prefabs.Lumieres.Lumiere / Lampe\nPOSITION : 30,9,30\nROTATION : 0,45,0\nSCALE : 2,2,2");
		s.Play();
		FrameRunner.Run(45);
		// The light is found as the only actor that is not the named prop "Lampe".
		Light lumiere = ((GameObject)s.acteurs.Values.Cast<object>().Single(a => a != s.acteurs["Lampe"])).light;
		Assert.Equal(LightType.Spot, lumiere.type);
		Assert.Equal(new Vector3(5, 12, 5), lumiere.transform.position);
		// A rotation of 90 degrees about x turns forward (0,0,1) into down.
		Assert.Equal(Vector3.down, Pres(lumiere.transform.forward));
		Assert.Equal(new Color(1, 0.5f, 0), lumiere.color);
		Assert.Equal(10, lumiere.range);
		Assert.Equal(3, lumiere.intensity, 1);
		Transform lampe = ((GameObject)s.acteurs["Lampe"]).transform;
		Assert.Equal(new Vector3(30, 9, 30), lampe.position);
		Assert.Equal(45, lampe.eulerAngles.y, 3);
		Assert.Equal(new Vector3(2, 2, 2), lampe.localScale);
	}

	[Fact]
	public void WorldEventsPlaceObjectsAndEditTheWorldFromTheOrigin()
	{
		// Positions after ORIGIN 10,0,10 are offset by it: the catapult at 0,8,0 lands on 10,8,10,
		// its aim 0,8,5 on 10,8,15, the door 0,8,4 on 10,8,14, and the explosion 0,7,8 on 10,7,18.
		var s = Scene("T : 5\n\nEVENEMENT CUSTOM : ORIGIN / 10,0,10\nEVENEMENT CUSTOM : SPAWNCATAPULTE / 0,8,0 / 5,8,0\nEVENEMENT CUSTOM : VISER / 0 / 0,8,0 / 0,8,5\nEVENEMENT CUSTOM : TIRER / 0 / 0,8,0\n" +
			"EVENEMENT CUSTOM : SPAWNPROJECTILE / 2,8,0 / ROCK\nEVENEMENT CUSTOM : SPAWNPROJECTILE / 4,8,0 / CRYSTAL\nEVENEMENT CUSTOM : SPAWNPROJECTILE / 6,20,0 / BAREL\nEVENEMENT CUSTOM : BARILEXPLOSE / 0 / 6,20,0\n" +
			"EVENEMENT CUSTOM : SPAWNPORTE / 0,8,4 / 0\nEVENEMENT CUSTOM : SPAWNARBRE / 3,8,4\nEVENEMENT CUSTOM : CREUSABLE / 5,7,4\nEVENEMENT CUSTOM : BLOC / 7,8,4 / 3\nEVENEMENT CUSTOM : DEBLOC / 9,7,4\nEVENEMENT CUSTOM : EXPLOSION / 0 / 0,7,8 / 0.5");
		s.Play();
		FrameRunner.Run(30);
		Assert.Equal(new Vector3(10, 0, 10), s.trans);
		var acteurs = s.acteurs.Values.Cast<Object>().ToArray();
		Catapulte catapulte = acteurs.OfType<Catapulte>().Single();
		Assert.Equal(catapulte, Architecte.GetVoxel(Voxel.GetScalaire(10, 8, 10)).obstacle);
		Assert.Equal(new Vector3(10, 8, 15), catapulte.visee);
		Assert.Equal(Vector3.right, Pres(catapulte.transform.forward)); // still toward the aim it was spawned with, after its Start
		// ROCK and CRYSTAL give Roche types 0 and 1; BARILEXPLOSE then destroys the barrel.
		Assert.Equal(new[] { 0, 1 }, acteurs.OfType<Roche>().Select(r => r.type).OrderBy(t => t));
		Assert.False(acteurs.OfType<BarilScript>().Single());
		Assert.Equal(acteurs.OfType<Porte>().Single(), Architecte.GetVoxel(Voxel.GetScalaire(10, 8, 14)).obstacle);
		Assert.Contains(Voxel.GetScalaire(13, 8, 14), Architecte.arbresListe);
		Assert.Equal(255, Architecte.GetVoxel(Voxel.GetScalaire(15, 7, 14)).aCreuser);
		Assert.Equal(3, Voxel.GetTypeBloc(Architecte.GetVoxelInfo(Voxel.GetScalaire(17, 8, 14))));
		Assert.Equal(0, Architecte.GetVoxelInfo(Voxel.GetScalaire(19, 7, 14)));
		Assert.Equal(0, Architecte.GetVoxelInfo(Voxel.GetScalaire(10, 7, 18)));
	}

	// Played again, a sequence starts from its script as read: its actors' names, the lines that the
	// last run inserted (SPAWN's wait, SELECT's copies) and its origin are gone.
	[Fact]
	public void ASequencePlaysAgainAsItWasRead()
	{
		var s = Scene("T : 1\n\nSPAWN : 30,0,30 / 0,0,1 / Bob / Ouvrier / Normal / 0.1\n\nSELECT : Bob\nEMOTE : Content\n\nEVENEMENT CUSTOM : ORIGIN / 2,0,0");
		// Each pass runs 60 frames, past the one-second clock; if the origin 2,0,0 carried over,
		// the second pass would find Bob at x 32.
		for (int fois = 0; fois < 2; fois++)
		{
			s.Play();
			FrameRunner.Run(10);
			Assert.Equal((30, 3), (Voxel.GetX(((Brixtron)s.acteurs["Bob"]).index), s.paquets[1].Count));
			FrameRunner.Run(50);
		}
	}

	[Fact]
	public void EachDelayedEventWaitsItsOwnDelay()
	{
		// The two cells are cleared by explosions delayed 0.2 and 0.4; after 20 frames only the
		// first is empty, and 20 more frames clear the second.
		int a = Voxel.GetScalaire(2, 7, 2), b = Voxel.GetScalaire(4, 7, 2);
		var s = Scene("T : 5\n\nEVENEMENT CUSTOM : EXPLOSION / 0.2 / 2,7,2 / 0.5\nEVENEMENT CUSTOM : EXPLOSION / 0.4 / 4,7,2 / 0.5");
		s.Play();
		FrameRunner.Run(20);
		Assert.Equal(0, Architecte.GetVoxelInfo(a));
		Assert.NotEqual(0, Architecte.GetVoxelInfo(b));
		FrameRunner.Run(20);
		Assert.Equal(0, Architecte.GetVoxelInfo(b));
	}

	[Fact]
	public void TheDebugPanelShowsMarkersAndPlaysAfterItsCountdownWhichF4SkipsAndF5Stops()
	{
		GameScene.Load();
		Input.KeyTap(KeyCode.F2);
		FrameRunner.Run(2);
		// The button labelled Demo plays the script; the one just before it shows its markers.
		int demo = GUI.transcript.FindIndex(t => t.StartsWith("Button") && t.EndsWith(" Demo"));
		GameScene.Cliquer(demo - 1, 3);
		Assert.Equal("Demo", Cinematiques.sequenceBalises);
		var balises = Cinematiques.sequences["Demo"].balises[1];
		Assert.Equal(balises.Select(b => b.pos), Cinematiques.balisesCubes.Select(c => c.transform.position));
		Assert.All(Cinematiques.balisesCubes.Concat(Cinematiques.balisesLignes).Concat(Cinematiques.courbesLignes), c => Assert.True(c.renderer.enabled));
		Assert.Equal(2, Cinematiques.courbesLignes.Count);
		GameScene.Cliquer(demo, 3);
		Sequence s = Cinematiques.sequenceEnCoure;
		Assert.True(s.enCoure);
		FrameRunner.Run(10);
		Assert.InRange(Cinematiques.delaiCommence, 4, 5);
		// While the countdown runs, block 1 stays on its first line.
		Assert.Equal(1, s.paquets[1].execution.ligne);
		Input.KeyTap(KeyCode.F4);
		FrameRunner.Run(10);
		Assert.Equal(0, Cinematiques.delaiCommence);
		Assert.True(s.paquets[1].execution.ligne > 1);
		Input.KeyTap(KeyCode.F5);
		FrameRunner.Run(1);
		Assert.False(s.enCoure);
		Assert.Null(Cinematiques.sequenceEnCoure);
		// F5 ends the play, and the sequences table now holds a different Demo object from the one
		// that played.
		Assert.NotSame(s, Cinematiques.sequences["Demo"]);
		Input.KeyTap(KeyCode.F2);
		FrameRunner.Run(1);
		Assert.All(Cinematiques.balisesCubes, c => Assert.False(c.renderer.enabled));
	}

	[Fact]
	public void ARockPulledInACutsceneBurstsIntoAnEffectThatGoesAfterItsTime()
	{
		var s = Scene("T : 9\n\nSPAWN : 10,0,10 / 1,0,0 / Rok / Biftron / Normal / 0.1\nROCK");
		s.Play();
		int n = 0;
		while (!GameObject.Find("PeteBlocRoche(Clone)") && n++ < 100) FrameRunner.Run(1);
		GameObject eclat = GameObject.Find("PeteBlocRoche(Clone)");
		Assert.InRange(Vector3.Distance(eclat.transform.position, ((Brixtron)s.acteurs["Rok"]).transform.position), 0, 1.5f);
		// The effect still exists after 145 frames and is gone 10 frames later, so its lifetime
		// falls between those counts.
		FrameRunner.Run(145);
		Assert.True(eclat);
		FrameRunner.Run(10);
		Assert.False(eclat);
	}

	[Fact]
	public void ThePerformanceRunLoadsTheLevelPlaysItsCutsceneReportsAndQuits()
	{
		FrameRunner.Reset();
		GameScene.Scene("ScenePerformance");
		var testeur = (PerformanceTester)Object.FindObjectOfType(typeof(PerformanceTester));
		testeur.cinematique = "Court";
		testeur.delai = 1;
		// The test runs at most 200 frames, stopping early once the tester asks to quit.
		for (int i = 0; i < 200 && !FrameRunner.QuitRequested; i++) FrameRunner.Run(1);
		Assert.True(FrameRunner.QuitRequested);
		Assert.False(Cinematiques.sequences["Court"].enCoure);
		FrameRunner.Reset();
		string rapport = File.ReadAllText("Info/Performance.txt"), temps = File.ReadAllText("Info/Times.txt");
		// The report files are deleted after reading so that a later run starts without them.
		foreach (string f in new[] { "Info/Performance.txt", "Info/Times.txt", "Info/TimesReal.txt" }) File.Delete(f);
		Assert.Equal(2, rapport.Split("FPS: ").Length - 1);
		// The in-game rate is 50, while the real rate varies and is matched as any number.
		Assert.Matches(@"FPS: 50 \(real=[\d.,]+; ", rapport);
		Assert.DoesNotContain("(real=50;", rapport); // real frames take their real time
		Assert.Contains("Contremaitre.Progresser:", rapport);
		Assert.EndsWith("--- End of Log ---\n", rapport);
		Assert.Equal(2, temps.Split('\n', System.StringSplitOptions.RemoveEmptyEntries).Length);
	}

	/// <summary>A unit's route search fills the build profiler's bucket of the real second: its time, the cells it explored, its kind.</summary>
	[Fact]
	public void TheBuildProfilerCountsEachSecondTheRouteSearchesAndTheFrameRate()
	{
		GameScene.Load("Info/Niveaux/Unites");
		ProfilerDeConstruction.ensemble = null;
		GameScene.Unite("Ouvrier", 0, C(new Vector3(16, 4, 2)), C(new Vector3(18, 4, 3)));
		// Stepping stops when a second bucket appears, which means the first one is complete, or
		// after three real seconds.
		for (float fin = Time.realtimeSinceStartup + 3; Time.realtimeSinceStartup < fin && (ProfilerDeConstruction.ensemble?.Count ?? 0) < 2; ) FrameRunner.Step();
		var seconde = ProfilerDeConstruction.ensemble[0];
		Assert.True(seconde.tempsPathFinding > 0 && seconde.tempsAutre > 0);
		Assert.True(seconde.ensemble["Dessus"] > 0);
		Assert.Equal(50, seconde.frameRateInGame, 1);
	}
}
