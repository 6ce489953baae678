// Issue 7 (area F): the walkable-cell graph, routes, doors, ladders and access lists, on the level
// Info/Niveaux/Chemins (16 × 16, ground y 2): a wall x 8 (top y 5) with a doorway at z 3-4 holding
// a door, a ladder against it at z 10, a wall too high to climb at z 7 (x 1-5, top y 4) and a
// platform one step up (x, z 12-15).
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameScene;

public class PathTests
{
	const string Chemins = "Info/Niveaux/Chemins";

	static Cellule Cell(int x, int y, int z) { return Cellules.ParVoxel(C(x, y, z)); }

	/// <summary>Steps until the unit stands on cible (false after max frames); pendant runs each frame.</summary>
	static bool Arrive(Brixtron b, int cible, int max, Action pendant = null)
	{
		for (int i = 0; i < max && b.index != cible; i++)
		{
			FrameRunner.Step();
			pendant?.Invoke();
		}
		return b.index == cible;
	}

	/// <summary>The route that a unit standing on depart finds to cible.</summary>
	static Navigateur Route(int depart, int cible, int choix = 0)
	{
		Brixtron b = Unite("Ouvrier", 0, depart);
		b.navigateur.Option(new System.Collections.Hashtable { { "OptionChoix", choix } });
		b.navigateur.Evaluer(cible, 3);
		return b.navigateur;
	}

	// Job 1: the level's cells and their links; closing the doorway splits the ground and joins the
	// wall's two stretches of top, opening it merges the ground again; a cell's centre; the overlay.
	[Fact]
	public void Cellules_BuildTheGraphAndFollowTheBlocks()
	{
		GameScene.Load(Chemins);
		FrameRunner.Step();
		Cellule sol = Cell(2, 2, 4), estrade = Cell(13, 3, 13), muret = Cell(3, 4, 7), haut = Cell(8, 5, 10);
		Assert.Same(sol, Cell(13, 2, 4));
		Assert.Equal(5, new[] { sol, estrade, muret, haut, Cell(8, 5, 1) }.Distinct().Count());
		Assert.Equal(16, estrade.count);
		Assert.True(sol.GetPermission(estrade.numeroCellule, 3) > 0 && estrade.GetPermission(sol.numeroCellule, 2) > 0);
		Assert.True(muret.GetPermission(sol.numeroCellule, 3) > 0 && sol.GetPermission(haut.numeroCellule, 3) > 0);
		Assert.All(Enumerable.Range(0, 4), p => Assert.Equal(0, sol.GetPermission(muret.numeroCellule, p)));
		Vector3 centre = estrade.Centre;
		Assert.True(centre.x >= 12 && centre.z >= 12 && centre.y == 3, centre.ToString());

		for (int y = 2; y <= 4; y++)
			for (int z = 3; z <= 4; z++)
				CubeFantome.Bloc(C(8, y, z), C(8, y, z), 10, 0, -1);
		Assert.NotSame(Cell(2, 2, 4), Cell(13, 2, 4));
		Assert.Same(Cell(8, 5, 1), Cell(8, 5, 10));
		Assert.True(estrade.GetPermission(Cell(13, 2, 4).numeroCellule, 2) > 0);
		Assert.True(muret.GetPermission(Cell(2, 2, 4).numeroCellule, 3) > 0);
		for (int y = 4; y >= 2; y--)
			for (int z = 3; z <= 4; z++)
				Architecte.DeBloc(Voxel.GetVecteur(C(8, y, z)), false);
		Assert.Same(Cell(2, 2, 4), Cell(13, 2, 4));
		Assert.NotSame(Cell(8, 5, 1), Cell(8, 5, 10));
		Assert.DoesNotContain(Cellules.i2c.Values, c => Enumerable.Range(0, 4).Any(p => c.GetPermission(c.numeroCellule, p) > 0));

		Cellules.PrintAll();
		Assert.Equal(256, Cellules.toutesCellules.Count);
		Assert.Equal(4 * 256, ((Nombreur)Cellules.tousNombreurs[0]).mesh.vertices.Length);
	}

	// The centre walks diagonally across the cell: a cell wider than 16 overran a 32-entry buffer.
	// A row of blocks across the level: its top links down to the ground (permission 2) once per
	// wall voxel; the path-graph update counted one link twice (33 for 32).
	[Fact]
	public void Cellule_CentreOfAWideCellAndTheLinksOfAWall()
	{
		GameScene.Load(GameScene.FlatLevel("Info/Niveaux/_plat_chemins", 32, 8, 2));
		try
		{
			Vector3 centre = Cell(0, 2, 0).Centre;
			Assert.True(centre.x > 8 && centre.x < 24 && centre.z > 8 && centre.z < 24, centre.ToString());
			for (int x = 0; x < 32; x++) CubeFantome.Bloc(C(x, 2, 16), C(x, 2, 16), 10, 0, -1);
			Assert.Equal(32, Cell(5, 3, 16).GetPermission(Cell(5, 2, 0).numeroCellule, 2));
		}
		finally { System.IO.Directory.Delete("Info/Niveaux/_plat_chemins", true); }
	}

	// Job 2: routes around a wall, through the doorway and up the ladder.
	[Fact]
	public void Navigateur_RoutesAroundWallsThroughDoorsUpLadders()
	{
		GameScene.Load(Chemins);
		FrameRunner.Step();
		Navigateur n = Route(C(3, 2, 5), C(3, 2, 9));
		Assert.Equal(1, n.retour);
		Assert.True(n.chemin.Count >= 8 && n.chemin.All(c => Voxel.GetZ(c) != 7 || Voxel.GetX(c) == 0 || Voxel.GetX(c) > 5));
		n = Route(C(2, 2, 3), C(13, 2, 3));
		Assert.Contains(n.chemin, c => Voxel.GetX(c) == 8);
		n = Route(C(4, 2, 10), C(8, 5, 13));
		int pied = n.chemin.IndexOf(C(7, 2, 10));
		Assert.Equal(C(8, 5, 10), n.chemin[pied + 1]);
	}

	// An unreachable target (the wall too high to climb) gives no route, or with INEXACTE the way
	// to the nearest cell reached.
	[Fact]
	public void Navigateur_UnreachableTarget()
	{
		GameScene.Load(Chemins);
		Navigateur n = Route(C(3, 2, 5), C(3, 4, 7));
		Assert.Equal(0, n.retour);
		Assert.Equal(0, n.Check());
		n = Route(C(3, 2, 5), C(3, 4, 7), TouchOption.INEXACTE);
		Assert.Equal(2, n.retour);
		Assert.Equal(C(3, 2, 6), n.GetFin());
	}

	// Job 3: a worker opens the door, walks through and it closes behind; an enemy breaks it.
	[Fact]
	public void Porte_OpensForWalkersAndShattersUnderBlows()
	{
		GameScene.Load(Chemins);
		Porte porte = (Porte)Architecte.GetVoxel(C(8, 2, 4)).obstacle;
		Animation battant = porte.obj.transform.GetChild(0).GetComponent<Animation>();
		Brixtron b = Unite("Ouvrier", 0, C(6, 2, 4), C(11, 2, 4));
		bool ouverte = false;
		Assert.True(Arrive(b, C(11, 2, 4), 400, () => ouverte |= battant.playing == "Ouvrir"));
		Assert.True(ouverte);
		FrameRunner.Run(50);
		Assert.Equal("Fermer", battant.playing);

		Brixtron m = Unite("Corruptron", 1, C(6, 2, 3), C(11, 2, 3));
		FrameRunner.Run(400);
		Assert.False(porte);
		Assert.Null(Architecte.GetVoxel(C(8, 2, 3)).obstacle);
		Assert.NotNull(GameObject.Find("PorteMorceaux(Clone)"));
	}

	// The door stays open while a unit holds a cell beside it (its cases); cross was never set,
	// so only the door's own two cells were looked at.
	[Fact]
	public void Porte_StaysOpenWhileAUnitStandsBesideIt()
	{
		GameScene.Load(Chemins);
		Porte porte = (Porte)Architecte.GetVoxel(C(8, 2, 4)).obstacle;
		Brixtron b = Unite("Ouvrier", 0, C(6, 2, 4), C(9, 2, 4));
		Assert.True(Arrive(b, C(9, 2, 4), 300));
		FrameRunner.Run(100);
		Assert.Equal("Ouvrir", porte.obj.transform.GetChild(0).GetComponent<Animation>().playing);
	}

	// The old door links the cells on either side of it in the path graph and cuts the links when
	// it goes; Nouvelle made a Porte, which has no CreerPassage. Made before the game has started
	// (the first level of a session), it stays open while a unit stands beside it.
	[Fact]
	public void VieillePorte_LinksItsSidesWhileItStands()
	{
		GameScene.Load(Chemins);
		Architecte.dejaJoue = false;
		VieillePorte porte = VieillePorte.Nouvelle(C(3, 2, 12), 0);
		Architecte.dejaJoue = true;
		FrameRunner.Step();
		PathNode.Load(C(2, 2, 12));
		Assert.Equal(2, PathNode.PermissionVers(C(4, 2, 12)));
		Brixtron b = Unite("Ouvrier", 0, C(4, 2, 12));
		porte.Engager(b);
		FrameRunner.Run(50);
		Assert.Equal("Ouvrir", porte.obj.transform.GetChild(0).GetComponent<Animation>().playing);
		UnityEngine.Object.Destroy(porte.gameObject);
		FrameRunner.Step();
		PathNode.Load(C(2, 2, 12));
		Assert.Equal(PathNode.AUCUNE, PathNode.PermissionVers(C(4, 2, 12)));
	}

	// Job 4: the ladder found from its base; a worker climbs it to the wall's top and comes down.
	[Fact]
	public void Echelle_FoundFromItsBaseAndClimbed()
	{
		GameScene.Load(Chemins);
		FrameRunner.Step();
		Echelle echelle = Echelle.cases[C(8, 5, 10)];
		Assert.Equal(C(7, 2, 10), Echelle.TrouverBase(echelle.index));
		Assert.Same(echelle, Echelle.cases[C(7, 2, 10)]);
		Brixtron b = Unite("Ouvrier", 0, C(5, 2, 10), C(8, 5, 12));
		bool echelon = false;
		Assert.True(Arrive(b, C(8, 5, 12), 600, () => echelon |= b.index == C(7, 2, 10) && b.transform.position.y > 3));
		Assert.True(echelon);
		b.AddInstruction(new UnityScript.Lang.Array("Deplacement", C(5, 2, 10), false));
		Assert.True(Arrive(b, C(5, 2, 10), 600));
	}

	// Job 5: the objects reachable from a voxel; one that has moved away is passed over (it used to
	// end the walk and hide the rest).
	[Fact]
	public void AccessItterator_WalksTheObjectsThatReachAVoxel()
	{
		GameScene.Load(Chemins);
		Roche roche = Roche.Nouvelle(C(4, 2, 13));
		FrameRunner.Step();
		PaletteScript palette = PaletteScript.Nouvelle(C(4, 2, 12), 0);
		FrameRunner.Step();
		var acces = new AccessItterator(Architecte.GetVoxel(C(5, 2, 12)));
		Assert.Same(roche, acces.next);
		Assert.Same(palette, acces.next);
		Assert.Null(acces.next);
		Assert.Null(new AccessItterator(Architecte.GetVoxel(C(10, 2, 12))).next);
		roche.transform.position = Voxel.GetVecteur(C(12, 3, 14));
		acces = new AccessItterator(Architecte.GetVoxel(C(5, 2, 12)));
		Assert.Same(palette, acces.next);
	}
}
