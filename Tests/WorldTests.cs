// Area D (the world): loading levels and saved games, block types, world edits, arena maps,
// the zone grid and the day clock, through the game scene.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
	/// <summary>
	/// The parameterless GameScene.Load() is checked against this folder's zone file, so both must
	/// name the same level.
	/// </summary>
	const string Defaut = "Info/Niveaux/Tit map nombre/";

	[Fact]
	public void DefaultLevelLoadsAsItsZoneFileSays()
	{
		GameScene.Load();
		byte[] zone = File.ReadAllBytes(Defaut + "Monde_0");
		Assert.Equal(64, Architecte.largeurMonde);
		for (int z = 0; z < 64; z++)
			for (int x = 0; x < 64; x++)
			{
				// Columns are read as a two-byte header, then four bytes per column in rows of
				// 256: the height h, the block type at h-2, the type at h-1; cell h must be empty.
				// For x 3, z 1: i = 2 + 4 * (3 + 256) = 1038.
				int i = 2 + 4 * (x + 256 * z), h = zone[i];
				Assert.Equal(zone[i + 1], Voxel.GetTypeBloc(Architecte.GetVoxelInfo(Voxel.GetScalaire(x, h - 2, z))));
				Assert.Equal(zone[i + 2], Architecte.GetVoxel(Voxel.GetScalaire(x, h - 1, z)).GetTypeBloc());
				Assert.False(Voxel.NonVide(Voxel.GetScalaire(x, h, z)));
			}
		// A chunk marked utile must have a mesh with vertices, and one not marked must have none.
		foreach (MegaVoxel m in Architecte.megaVoxels)
			if (m != null)
				Assert.Equal(m.utile, m.terrainRenderer != null && m.terrainRenderer.GetComponent<MeshFilter>().mesh.vertexCount > 0);
	}

	/// <summary>An arena corner: zones 0 and 1 with a few columns (their files stop there), a tree and three doodads, for four players.</summary>
	static string Arene()
	{
		// FlatLevel lays out the base level in the temp folder; the files written after it replace
		// what they name.
		string d = Path.Combine(Path.GetTempPath(), "arene_test") + "/";
		GameScene.FlatLevel(d, 0);
		File.WriteAllText(d + "Monde_Info", "largeur 1024\nhauteur 16\nmax 4\n");
		foreach (int zone in new[] { 0, 1 })
		{
			// Each zone file is cut right after column (10, 20): 2 + 4 * (11 + 256 * 20) = 20526
			// bytes, so all later columns are absent.
			byte[] z = new byte[2 + 4 * (11 + 256 * 20)];
			z[2 + 4 * (10 + 256 * 20)] = (byte)(3 + zone); // column (10 + 256 zone, 20): 3 or 4 high
			z[3 + 4 * (10 + 256 * 20)] = 3;
			File.WriteAllBytes(d + "Monde_" + zone, z);
		}
		// A single int, the scalar index of the cell above zone 1's column, which is 4 high.
		File.WriteAllBytes(d + "Monde_Arbre", System.BitConverter.GetBytes(Voxel.GetScalaire(266, 4, 20)));
		// One text line per rock, on top of the cells at x 10, 11 and 12 of row 20.
		File.WriteAllText(d + "Monde_Doodads", string.Concat(new[] { 10, 11, 12 }.Select(x => "Rocher " + Voxel.GetScalaire(x, 3, 20) + "\n")));
		File.WriteAllBytes(d + "Monde_Voxels.json", new byte[] { 1, 0, 0, 0x50, 12, 0, 2, 0, 10 }); // a brick on (12, 0, 20)
		File.WriteAllText(d + "Monde_Objets.json", "[{\"type\": 34, \"index\": " + Voxel.GetScalaire(10, 0, 10) + ", \"dir\": 0}, {\"type\": 32, \"index\": " + Voxel.GetScalaire(14, 0, 10) + ", \"dir\": 2}]"); // a catapult and a door
		return d;
	}

	[Fact]
	public void ArenaBuildsFourTurnedCornersAndFightsInCombatRoundsOnly()
	{
		GameScene.Load(Arene(), mode: "Arena");
		foreach (int x0 in new[] { 10, 266 })
		{
			int h = x0 == 10 ? 3 : 4;
			// Each column must appear at its four quarter turns in the 1024-wide world; for x0 10:
			// (10, 20), (1013, 1003), (20, 1013), (1003, 10).
			foreach (Vector2 p in new[] { new Vector2(x0, 20), new Vector2(1023 - x0, 1003), new Vector2(20, 1023 - x0), new Vector2(1003, x0) })
			{
				Assert.True(Voxel.Plein(Voxel.GetScalaire((int)p.x, h - 1, (int)p.y)), "column " + p);
				Assert.False(Voxel.NonVide(Voxel.GetScalaire((int)p.x, h, (int)p.y)), "column " + p);
			}
		}
		foreach (int arbre in Architecte.arbresListe) Assert.True(Voxel.Plein(arbre - Voxel.up), "tree " + Voxel.GetVecteur(arbre));
		// The single tree in the file gives four trees, one per corner, each on a full cell.
		Assert.Equal(4, Architecte.arbresListe.Count);
		// Doodads are not copied to the other corners: only the three from the file.
		Assert.Equal(3, GameObject.Find("Jeu").transform.Find("Doodads").childCount);
		Assert.Equal(10, Voxel.GetTypeBloc(Architecte.GetVoxelInfo(Voxel.GetScalaire(12, 0, 20)))); // the edits, for slot 0 as they are
		// In arena mode the crystal does not feed.
		Assert.False(Neo.GetGameplayStrategy().DoesCrystalFeeds());
		FrameRunner.Step(); // the door starts where the level put it
		Porte porte = Porte.liste.Cast<Porte>().Single();
		// A door holds its own cell and the next one in face direction dir + 1.
		Assert.Equal((Voxel.GetScalaire(14, 0, 10), porte, porte), (porte.index, Architecte.GetVoxel(porte.index).obstacle, Architecte.GetVoxel(porte.index + Calcule.FaceIndexToScalaire(porte.dir + 1)).obstacle));
		var catapulte = new GameObject("Catapulte").AddComponent<Catapulte>();
		var boulet = new GameObject("Boulet");
		catapulte.Armer(boulet);
		catapulte.Viser(new Vector3(0, 0, 20));
		catapulte.Declancher();
		// While the build phase lasts, firing keeps the loaded boulet.
		Assert.Same(boulet, catapulte.boulet); // build phase: held
		// A zero-length first round lets the next step start combat.
		Neo.gameMode.firstRoundLength = 0;
		FrameRunner.Step(); // the first round: combat
		catapulte.Declancher();
		Assert.Null(catapulte.boulet);
		// The player index is set before boot, so the map is built for slot 1.
		GameScene.Load(Arene(), mode: "Arena", avantBoot: () => Reseau.player.index = 1); // the second player's map
		// Slot 1 sees the map turned by a half turn: the brick at (12, 0, 20) lands on (1023 - 12,
		// 0, 1023 - 20) = (1011, 0, 1003).
		Assert.Equal(10, Voxel.GetTypeBloc(Architecte.GetVoxelInfo(Voxel.GetScalaire(1011, 0, 1003))));
		// The first rock, at x 10, y 3, z 20, turns to x 1013, z 1003; its height is 2.5, half a
		// cell below y 3.
		Assert.Equal(new Vector3(1013, 2.5f, 1003), GameObject.Find("Jeu").transform.Find("Doodads").GetChild(0).position);
		FrameRunner.Step(); // the catapult starts on its turned cell, facing the turned way
		var tournee = (Catapulte)Architecte.GetVoxel(Voxel.GetScalaire(1013, 0, 1013)).obstacle;
		// The catapult's cell (10, 0, 10) turns to (1013, 0, 1013), its dir 0 to face 2, and the
		// unturned cell is left without an obstacle.
		Assert.Equal((new Vector3(1013, 0, 1013), Calcule.ConfigToRotation(Calcule.FaceIndexToConfig(2)), null), (tournee.transform.position, tournee.transform.rotation, Architecte.GetVoxel(Voxel.GetScalaire(10, 0, 10)).obstacle));
		porte = Porte.liste.Cast<Porte>().Single(); // the door too, on its turned cells; its old ones are free
		int seconde = porte.index + Calcule.FaceIndexToScalaire(porte.dir + 1);
		// The door's cell (14, 0, 10) turns to (1009, 0, 1013); neither the unturned cell nor the
		// mirror of its second cell may keep it.
		Assert.Equal((Voxel.GetScalaire(1009, 0, 1013), porte, porte, null, null), (porte.index, Architecte.GetVoxel(porte.index).obstacle, Architecte.GetVoxel(seconde).obstacle, Architecte.GetVoxel(Voxel.GetScalaire(14, 0, 10)).obstacle, Architecte.GetVoxel(Voxel.GetScalaire(1023 - Voxel.GetX(seconde), 0, 1023 - Voxel.GetZ(seconde))).obstacle));
		// A door stands half a cell below its cell's centre, halfway toward its second cell.
		Assert.Equal(Voxel.GetVecteur(porte.index) - Vector3.up / 2 + Calcule.FaceIndexToVecteur(porte.dir + 1) / 2, porte.transform.position);
	}

	/// <summary>
	/// Builds a flat level in the temp folder and returns its path with a trailing slash.
	/// </summary>
	static string Plat(string nom) { return GameScene.FlatLevel(Path.Combine(Path.GetTempPath(), nom)) + "/"; }

	/// <summary>
	/// Vertex count of chunk gx's terrain mesh.
	/// </summary>
	static int Sommets(int gx) { return Architecte.megaVoxels[gx].terrainRenderer.GetComponent<MeshFilter>().mesh.vertexCount; }

	[Fact]
	public void SavedGameLoadsAloneOrOverItsMap()
	{
		string niveau = Plat("sauvegarde_test"), partie = "Info/Sauvegarde/sauvegarde_test/";
		GameScene.Load(niveau);
		int trou = Voxel.GetScalaire(5, 3, 5), brique = Voxel.GetScalaire(8, 4, 8);
		Architecte.DeBloc(Voxel.GetVecteur(trou), false);
		CubeFantome.Bloc(brique, brique, 10, 0, -1);
		// The save is written to the partie folder, which the finally block deletes.
		Neo.Signal("OnSave");
		try
		{
			// An empty map loads the save by itself; niveau loads it over its map. Both ways must
			// show the hole, the brick and the untouched neighbour (6, 3, 5).
			foreach (string map in new[] { "", niveau })
			{
				GameScene.Load(map, partie);
				Assert.False(Voxel.NonVide(trou));
				Assert.Equal(10, Architecte.GetVoxel(brique).GetTypeBloc());
				Assert.True(Voxel.Plein(Voxel.GetScalaire(6, 3, 5)));
			}
		}
		finally { Directory.Delete(partie, true); }
	}

	[Fact]
	public void BlockTypesComeFromTheirFile()
	{
		GameScene.Load(Plat("types_test"));
		Assert.Equal("Herbe", Architecte.GetVoxel(Voxel.GetScalaire(0, 3, 0)).GetSurface());
		TypeDeBloc herbe = Voxel.tableau[2];
		Assert.Equal((1, 1, 2, 1), (herbe.herbe, herbe.croute, herbe.texture, herbe.transitionTextureVers));
		Assert.Equal((2, 22), (Voxel.tableau[45].ressource, Voxel.tableau[45].texture));
		Assert.Equal(Voxel.up, Voxel.tableau[14].paireIndex); // vertical pair: the odd half below
		Assert.Equal(-Voxel.up, Voxel.tableau[15].paireIndex);
		Assert.Equal(Calcule.FaceIndexToScalaire(3), Voxel.tableau[16 | 2 << 11].paireIndex);
		Assert.Equal(3, Voxel.tableau[36 | 3 << 7].specific); // a variant type's shape follows its variante
		// An unknown type takes the values of type 0.
		Assert.Equal(0, Voxel.tableau[100].texture); // unknown: the defaults of type 0
	}

	// Issue 20: standalone odd types (Terre 1, Roche 3, Cristal bleu 5) keep their own textures.
	[Fact]
	public void OddBlockTypesKeepTheirOwnTextures()
	{
		GameScene.Load(Plat("types_test"));
		Assert.Equal((1, 3, 5), (Voxel.tableau[1].texture, Voxel.tableau[3].texture, Voxel.tableau[5].texture));
	}

	[Fact]
	public void WorldEditsRebuildTheChunksTheyTouch()
	{
		GameScene.Load(Plat("edits_test"));
		// Cell x 15 borders chunk 1, so removing it must show a new face in chunk 1 as well.
		int bord = Voxel.GetScalaire(15, 3, 5), a = Sommets(0), b = Sommets(1);
		Architecte.DeBloc(Voxel.GetVecteur(bord), false);
		FrameRunner.Run(2); // a chunk a frame at least, within the real-time budget
		Assert.False(Voxel.NonVide(bord));
		Assert.True(Sommets(1) > b); // the neighbour's side now shows
		CubeFantome.Bloc(bord, bord, 2, 0, -1);
		FrameRunner.Run(2);
		// Putting the block back must restore both chunks' counts exactly.
		Assert.Equal((a, b), (Sommets(0), Sommets(1)));

		Architecte.AugmenterLeTerrain(new Vector3(3, 4, 3), 1.5f);
		// A raise of 1.5 fills (3, 4, 3) but not the cell above.
		Assert.Equal((2, false), (Architecte.GetVoxel(Voxel.GetScalaire(3, 4, 3)).GetTypeBloc(), Voxel.Plein(Voxel.GetScalaire(3, 5, 3))));
		// The half left from the first raise adds to this 0.5 and fills (3, 5, 3).
		Architecte.AugmenterLeTerrain(new Vector3(3, 4, 3), 0.5f); // with the half kept
		Assert.True(Voxel.Plein(Voxel.GetScalaire(3, 5, 3)));

		int centre = Voxel.GetScalaire(20, 3, 20);
		// The cell under the centre is made invincible, so the blast must spare it though it is
		// within reach.
		Architecte.GetVoxel(centre - Voxel.up).invincible = true;
		Architecte.ExplosionSimple(centre, 1.5f);
		// A radius of 1.5 clears the centre, its x neighbour and the cell below that neighbour,
		// but not the cell two away.
		Assert.False(Voxel.NonVide(centre) || Voxel.NonVide(centre + 1) || Voxel.NonVide(centre - Voxel.up + 1));
		Assert.True(Voxel.Plein(centre + 2) && Voxel.Plein(centre - Voxel.up) && Voxel.Plein(centre - 2 * Voxel.up));

		Vector3 libre = Architecte.PigerUneCase(new Vector3(8, 4, 8), 3);
		// 3.71 is 3 plus half a cell's diagonal in x and z, √2 / 2 ≈ 0.71.
		Assert.True(Architecte.GetVoxel(Voxel.GetScalaire(libre)).Marchable() && Vector3.Distance(libre, new Vector3(8, 4, 8)) <= 3.71f); // a cell rounded from a point within 3
	}

	[Fact]
	public void ABlockGoesWithItsSupport()
	{
		GameScene.Load(Plat("support_test"));
		int sol = Voxel.GetScalaire(8, 3, 8);
		CubeFantome.Bloc(sol + Voxel.up, sol + Voxel.up, 10, 0, -1);
		CubeFantome.Bloc(sol + 2 * Voxel.up, sol + 2 * Voxel.up, 10, 0, -1);
		Architecte.DeBloc(Voxel.GetVecteur(sol + Voxel.up), false);
		// Once the lower brick goes, the upper one has no support and goes too.
		Assert.False(Voxel.NonVide(sol + 2 * Voxel.up));
		Assert.True(Voxel.Plein(sol)); // the ground it stood on stays
	}

	[Fact]
	public void ZoneGridShowsInEditorModeOnly()
	{
		GameScene.Load(Plat("grille_test"));
		Transform grille = GameObject.Find("LimitesDuMonde").transform;
		Assert.Equal(64, grille.childCount);
		Transform zone9 = grille.GetChild(9);
		// 64 zones form an 8 by 8 grid of 256-wide zones; zone 9 is at column 1, row 1, with its
		// centre at 256 + 128 = 384.
		Assert.Equal(("9", new Vector3(384, 0, 384)), (zone9.GetComponent<TextMesh>().text, zone9.position));
		Assert.False(zone9.gameObject.activeSelf);
		Architecte.editorMode = true;
		FrameRunner.Step();
		Architecte.editorMode = false;
		// Clearing editorMode before this check shows that the grid is not hidden again when the
		// flag is cleared.
		Assert.True(zone9.gameObject.activeSelf);
	}

	[Fact]
	public void LanternsFollowTheDayClock()
	{
		GameScene.Load(Plat("journee_test"));
		Journee.instance.Heure = 23.5f;
		Journee.instance.Longueur = 1; // a day in 50 frames
		var lumiere = new GameObject("Lumiere").AddComponent<Light>();
		var lanterne = new GameObject("Lanterne", typeof(MeshRenderer)).AddComponent<LanterneScript>();
		lanterne.pointLight = lumiere.gameObject;
		lanterne.intensity = 2;
		// Alpha is 1 at times 0 and 1 and 0 from 0.25 to 0.75, so the light is full around
		// midnight and off around noon.
		lanterne.LanterneGradient = new Gradient { alphaKeys = new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(0, 0.25f), new GradientAlphaKey(0, 0.75f), new GradientAlphaKey(1, 1) } };
		FrameRunner.Step();
		Assert.True(lumiere.enabled && lumiere.intensity > 1.8f); // midnight
		FrameRunner.Run(25);
		// At 0.48 hours a frame, 26 frames take 23.5 to about 11.98.
		Assert.InRange(Journee.instance.Heure, 11.4f, 12.1f); // round past midnight to noon
		Assert.False(lumiere.enabled);
	}
}
