// Area L (ambience): day and night, lanterns, fireflies, distant islands, overlays, the test
// scenes of main.cs and small pieces.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AmbienceTests
{
	static readonly string Plat = Path.Combine(Path.GetTempPath(), "plat_ambiance");

	/// <summary>A night run: the level Plans with the clock at 16:30 and 24 s days (an hour a second),
	/// and what the run's console lines make: a lantern that lights up from 17 h to 19 h and goes out
	/// from 5 h to 7 h, and a firefly emitter over the middle whose lights come out as night falls
	/// (18 h to 19 h) and go at dawn (4:30 to 5:30).</summary>
	static EmetteurDeLucioles Nuit()
	{
		EmetteurDeLucioles emetteur = null;
		GameScene.Load("Info/Niveaux/Plans", avantBoot: () =>
		{
			Journee journee = GameObject.Find("Journee").GetComponent<Journee>();
			journee.Heure = 16.5f;
			journee.Longueur = 24;
			var lanterne = new GameObject("Lanterne", typeof(MeshRenderer)).AddComponent<LanterneScript>();
			lanterne.transform.position = new Vector3(4, 5, 4);
			lanterne.pointLight = new GameObject("LumiereLanterne", typeof(Light));
			lanterne.intensity = 2;
			lanterne.range = 8;
			lanterne.LanterneGradient = new Gradient
			{
				colorKeys = new[] { new GradientColorKey(new Color(1, 0.7f, 0.3f), 0), new GradientColorKey(new Color(1, 0.7f, 0.3f), 1) },
				alphaKeys = new[] { new GradientAlphaKey(1, 5 / 24f), new GradientAlphaKey(0, 7 / 24f), new GradientAlphaKey(0, 17 / 24f), new GradientAlphaKey(1, 19 / 24f) },
			};
			emetteur = new GameObject("Lucioles").AddComponent<EmetteurDeLucioles>();
			emetteur.transform.position = new Vector3(8, 6, 8);
			emetteur.nombre = 5;
			emetteur.dureeFondu = 1;
		});
		return emetteur;
	}

	static void Jusqua(float heure)
	{
		for (int i = 0; i < 500 && Mathf.Abs(Journee.instance.Heure - heure) > 0.01f; i++) FrameRunner.Step();
	}

	// Job 1: at dusk the lantern lights up with the hour and the fireflies' dimmer follows Pulseur's
	// night fade (a one-hour fade from 18 h); at night the pulse swings between its bounds.
	[Fact]
	public void Night_LanternAndDimmerFollowTheHour()
	{
		EmetteurDeLucioles emetteur = Nuit();
		Light lumiere = GameObject.Find("LumiereLanterne").GetComponent<Light>();
		Assert.False(lumiere.enabled);
		Assert.Equal(0, emetteur.gradateur.position);
		Jusqua(18.5f);
		Assert.True(lumiere.enabled);
		Assert.Equal(1.5f, lumiere.intensity, 1); // 2 × the gradient's 0.75 at 18:30
		Assert.Equal(0.5f, emetteur.gradateur.position, 1);
		Jusqua(19.5f);
		Assert.Equal((2f, 1f), (lumiere.intensity, emetteur.gradateur.position));
		var pulseur = new Pulseur(1, 1, 0.2f, 0.8f);
		// One pulse a second; ShortPulse reads the fade that LongFade keeps for the frame.
		var pouls = Enumerable.Range(0, 50).Select(i => { FrameRunner.Step(); float fondu = pulseur.LongFade; return pulseur.ShortPulse; }).ToArray();
		Assert.InRange(pouls.Min(), 0.2f, 0.21f);
		Assert.InRange(pouls.Max(), 0.79f, 0.8f);
	}

	// Job 2: the emitter's fireflies wander without entering the ground and go at dawn.
	[Fact]
	public void Fireflies_WanderOutOfTheGroundAndGoAtDawn()
	{
		EmetteurDeLucioles emetteur = Nuit();
		Journee.instance.Heure = 20;
		for (int i = 0; i < 300; i++)
		{
			FrameRunner.Step();
			foreach (Luciole l in Object.FindObjectsOfType(typeof(Luciole)))
				Assert.False(Voxel.NonVide(Voxel.GetScalaire(l.transform.position)), l.transform.position.ToString());
		}
		Assert.Equal(5, emetteur.lucioles.length);
		Journee.instance.Heure = 5.3f;
		FrameRunner.Run(200);
		Assert.Equal(0, emetteur.lucioles.length);
		Assert.Empty(Object.FindObjectsOfType(typeof(Luciole)));
	}

	// Job 3: the distant summary of the level's top at levels 0 and 1 (each cell on its level's
	// grid), written to an island file; an island loads it far away and a clone shares its mesh.
	[Fact]
	public void DistantIsland_FromTheSummaryOfTheLevel()
	{
		GameScene.Load(GameScene.FlatLevel(Plat, 16, 8, 4));
		var resume = new MeshInfoClasse();
		for (int x = 8; x < 10; x++)
			for (int z = 8; z < 10; z++)
				IleDistante.RendreVoxelDistant(IleDistante.GetVoxelDistant(Voxel.GetScalaire(x, 3, z), 0), false, false, resume, false);
		Assert.Equal(8, resume.GetTriangleCount());
		Assert.All(resume.GetVertices(), p => Assert.Equal(3.5f, p.y));
		IleDistante.RendreVoxelDistant(IleDistante.GetVoxelDistant(new Vector3(8.5f, 2.5f, 8.5f), 1), true, true, new MeshInfoClasse(), false);
		for (int r = 0; r < 2; r++)
			Assert.All(IleDistante.dicoDistant[r].Values, v => Assert.Equal(IleDistante.GetCentre(IleDistante.RoundVecteur(v.centre, 1 << r), 1 << r), v.centre));

		string chemin = Path.Combine(Path.GetTempPath(), "Rocher.donnees.txt");
		File.WriteAllText(chemin, IleDistante.Encoder(resume));
		IleDistante ile = IleDistante.Nouvelle(chemin), copie = IleDistante.Nouvelle(ile);
		FrameRunner.Run(3);
		Mesh mesh = ile.GetComponent<MeshFilter>().mesh;
		Assert.Equal(resume.GetVertices(), mesh.vertices);
		Assert.Equal(resume.GetTriangles(), mesh.triangles);
		Assert.Same(mesh, copie.GetComponent<MeshFilter>().mesh);
		Assert.Equal(("IleDistante " + Path.Combine(Path.GetTempPath(), "Rocher"), 18), (ile.name, ile.gameObject.layer));
		foreach (IleDistante i in new[] { ile, copie })
			Assert.InRange(new Vector2(i.transform.position.x, i.transform.position.z).magnitude, 2500, 10000);
	}

	// Issue 20: a summary cell of the default level whose corner 3 is missing draws the faces at
	// that corner as triangles on the corners it has, not through its centre.
	[Fact]
	public void DistantCell_WithAMissingCornerIsNotDrawnThroughItsCentre()
	{
		GameScene.Load();
		VoxelDistant cellule = IleDistante.GetVoxelDistant(new Vector3(54.5f, 8.5f, 18.5f), 1);
		var mesh = new MeshInfoClasse();
		IleDistante.RendreVoxelDistant(cellule, false, false, mesh, false);
		Assert.Equal(Vector3.zero, cellule.sommets[3]);
		Assert.DoesNotContain(cellule.centre, mesh.GetVertices());
		Assert.Equal(3, mesh.GetTriangleCount());
	}

	// Issue 23, job 4: the default level's distant terrain is prepared at levels 1 and 2 and its
	// surface cells drawn; a buried block, which shows no face, is solid, not a surface.
	[Fact]
	public void DistantTerrain_OfTheDefaultLevel_BuriedCellsAreSolid()
	{
		GameScene.Load();
		var mesh = new MeshInfoClasse();
		for (int r = 1; r <= 2; r++)
			for (float x = r - 0.5f; x < 64; x += 1 << r)
				for (float y = r - 0.5f; y < 32; y += 1 << r)
					for (float z = r - 0.5f; z < 64; z += 1 << r)
					{
						VoxelDistant cellule = IleDistante.GetVoxelDistant(new Vector3(x, y, z), r);
						cellule.Preparer(VoxelDistant.EtapeRendre);
						if (cellule.etat == 3) IleDistante.RendreVoxelDistant(cellule, false, false, mesh, false);
					}
		Assert.True(mesh.GetTriangleCount() > 0);
		VoxelDistant enterree = IleDistante.GetVoxelDistant(Voxel.GetScalaire(30, 5, 18), 0);
		enterree.Preparer(VoxelDistant.EtapeRendre);
		Assert.Equal((true, 2), (Architecte.GetVoxel(enterree.scalaire).check, enterree.etat));
	}

	// Job 4: a carpet over the top faces of a 3×3 patch (the middle one continues on its four
	// sides: the last of 16 patterns) and a number tile over a cell (37: column 7, row 6).
	[Fact]
	public void Overlays_CarpetOnFacesAndNumbersOverCells()
	{
		GameScene.Load(GameScene.FlatLevel(Plat, 16, 8, 4));
		Layer layer = new GameObject("Tapis").AddComponent<Layer>();
		FrameRunner.Step();
		int[] liste = (from z in Enumerable.Range(7, 3) from x in Enumerable.Range(7, 3) select Voxel.GetScalaire(x, 3, z)).ToArray();
		var tapis = new Mesh();
		layer.CreateLayer(liste, Enumerable.Repeat((byte)1, 9).ToArray(), 5, tapis);
		Assert.Equal(36, tapis.vertices.Length);
		Assert.Equal(new[] { 15 / 16f, 1 }, tapis.uv.Skip(16).Take(4).Select(uv => uv.x).Distinct().OrderBy(u => u));
		Assert.All(tapis.uv2, uv => Assert.Equal(5, uv.x));

		var nombres = new Nombreur("Materials/Nombres");
		nombres.Go(new IntClasse(new[] { liste[4] }), new IntClasse(new[] { 37 }));
		Assert.Equal(new Vector2(0.8f, 0.6f), nombres.mesh.uv[0]);
		Assert.Equal(new Vector2(0.7f, 0.7f), nombres.mesh.uv[3]);
	}

	// Job 5: main.cs's test scenes as the Player builds them.
	[Fact]
	public void TestScenes_CrystalsRingLightsAndDeferredBlit()
	{
		FrameRunner.Reset();
		Scenes.Build("testCristaux");
		FrameRunner.Step();
		var cristal = GameObject.Find("Cristal");
		Vector3[] avant = cristal.GetComponent<MeshFilter>().mesh.vertices;
		Assert.NotEmpty(avant);
		Input.MoveMouse(235, Screen.height - 30); // the middle of the Seed slider
		Input.MouseDown(0);
		FrameRunner.Run(2);
		Assert.Equal(10, cristal.GetComponent<testCristaux>().seed);
		Assert.NotEqual(avant, cristal.GetComponent<MeshFilter>().mesh.vertices);

		FrameRunner.Reset();
		Scenes.Build("testCurseur");
		FrameRunner.Run(2);
		Transform anneau = GameObject.Find("Obj").transform;
		Assert.Equal(402, anneau.GetComponent<MeshFilter>().mesh.vertexCount);
		Assert.Equal(358, anneau.eulerAngles.z, 3);

		FrameRunner.Reset();
		Scenes.Build("testDeferred2");
		FrameRunner.Step();
		Transform[] lumieres = Object.FindObjectsOfType(typeof(Light)).Select(l => ((Light)l).transform).ToArray();
		Vector3[] positions = lumieres.Select(t => t.position).ToArray();
		FrameRunner.Step();
		Assert.Equal(8, lumieres.Length);
		Assert.All(lumieres.Select((t, i) => Vector3.Distance(t.position, positions[i])), d => Assert.Equal(0.04f, d, 3));
		Assert.Equal(9, GameObject.FindObjectsOfType(typeof(MeshFilter)).Length);

		FrameRunner.Reset();
		Scenes.Build("testDeferredLighting");
		Input.SetAxis("Mouse ScrollWheel", 2);
		FrameRunner.Step();
		var test = Camera.main.GetComponent<testDeferredLighting>();
		Assert.Same(test.rTex, test.cam2.targetTexture);
		Assert.Equal(Camera.main.transform.position, test.cam2.transform.position); // copied at the blit
		Assert.Equal((12f, 0, 1 << 8), (test.camControl.distance, Camera.main.cullingMask & 1 << 8, test.cam2.cullingMask));
		Assert.Equal(9, GameObject.FindObjectsOfType(typeof(MeshFilter)).Length);
	}

	// Job 6: rooms get ids from 1, addressed mail keeps the last messages of an address, and a set
	// reports its values in order.
	[Fact]
	public void SmallPieces_RoomsMailAndSets()
	{
		short a = Salle.Nouvelle("atelier"), b = Salle.Nouvelle("dortoir");
		Salle.liste[a].valide = false;
		Assert.Equal((b, false, true), ((short)(a + 1), Salle.Check(a), Salle.Check(b)));

		var lecteur = new Commis("Brique");
		for (int i = 0; i < 1200; i++) Courrier.Add(new UnityScript.Lang.Array("Brique", i));
		Assert.True(lecteur.Disponible());
		Assert.Equal(0, lecteur.Next().length); // the first 500 are gone
		Assert.Equal(1199, Courrier.Get("Brique", 1199)[1]);

		var ensemble = new EnsembleInt();
		foreach (int i in new[] { 9, 2, 5, 2 }) ensemble.Ajout(i);
		Assert.Equal("2, 5, 9", ensemble.AuRapport());
	}

	// Faults: the clock with no day length set; a soul's trip home takes a second instead of a jump.
	[Fact]
	public void Faults_DayClockAndSoulTripHome()
	{
		GameScene.Load(GameScene.FlatLevel(Plat, 16, 8, 4));
		Journee.instance.Longueur = 0;
		FrameRunner.Step();
		Assert.InRange(Journee.instance.Heure, 6.4f, 6.6f); // a day of a second at the least

		Neo.gameMode.minimumTimeForCrystalSoulAbsorption = -60; // the trip home may start at once
		var cristal = new GameObject("Cristal").AddComponent<CrystalSpawner>();
		cristal.transform.position = new Vector3(8, 6, 8);
		var luciole = new GameObject("Luciole").AddComponent<Luciole>();
		luciole.transform.position = new Vector3(8, 6, 3);
		luciole.forward = Vector3.up;
		var ame = new GameObject("Ame").AddComponent<Ame>();
		ame.nom = "Tit";
		luciole.SetRetour(ame);
		float saut = 0;
		for (int i = 0; i < 250 && luciole; i++)
		{
			Vector3 p = luciole.transform.position;
			FrameRunner.Step();
			if (luciole) saut = Mathf.Max(saut, Vector3.Distance(p, luciole.transform.position));
		}
		Assert.False(luciole);
		Assert.Contains("Tit", cristal.ames);
		Assert.InRange(saut, 0.05f, 0.5f);
	}
}
