using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameScene;

// Issue 8, jobs 1-7: units (Brixtron), their orders, and what they carry, cut and throw, on the
// level Info/Niveaux/Unites (32 wide, ground cells y 0-3; a terrace x 20-25 z 0-6 one then two
// cells up; a tower x 28-31 z 0-3 four cells up with its ladder at x 27 z 1; a wall along x 12
// with its door at z 14; a pallet at 6,4,6, a catapult at 6,4,12, trees at 6,4,24 and 3,4,28).
public class UnitTests
{
	static UnityScript.Lang.Array O(params object[] a) { return new UnityScript.Lang.Array(a); }

	static void Niveau() { GameScene.Load("Info/Niveaux/Unites"); }

	/// <summary>Steps until fin holds (at most max frames); the clips the unit played meanwhile.</summary>
	static HashSet<string> Jusqua(Func<bool> fin, int max, Brixtron b = null)
	{
		var clips = new HashSet<string>();
		for (int i = 0; i < max && !fin(); i++)
		{
			FrameRunner.Step();
			if (b) clips.Add(b.brixtron.animation.playing ?? "");
		}
		return clips;
	}

	// Job 1: a unit is made, named from the Prenom book, stands on its cell, and its two loops run:
	// Action takes the mode order, GestionDuDeplacement walks the move.
	[Fact]
	public void Job1_UnitStartsAndRunsItsTwoLoops()
	{
		Niveau();
		Brixtron b = Unite("Ouvrier", 0, C(16, 4, 2));
		Assert.Contains(b, Brixtron.liste);
		Assert.Contains(b.titNom, Livre.livres["Prenom"].pages.SelectMany(p => p.phrases).Select(p => p.entete));
		Assert.Equal(new Vector3(16, 3.5f, 2), b.transform.position);
		b.AddInstruction(O("Mode", "Defendre"));
		b.AddInstruction(O("Deplacement", C(18, 4, 3), false));
		Jusqua(() => b.instructions.length == 0, 200);
		Assert.Equal("Defendre", b.mode);
		Assert.Equal(C(18, 4, 3), b.index);
		Assert.Same(b, Architecte.GetVoxel(b.index).brixtron);
	}

	// Job 2: a walk up the terrace (climbs), down its far side (a drop of two), up the ladder, down
	// it again and through the door in the wall.
	[Fact]
	public void Job2_WalksClimbsDropsTakesLadderAndDoor()
	{
		Niveau();
		Brixtron b = Unite("Ouvrier", 0, C(16, 4, 2));
		b.AddInstruction(O("Deplacement", C(29, 8, 2), false));
		var clips = Jusqua(() => b.instructions.length == 0, 1500, b);
		Assert.Equal(C(29, 8, 2), b.index);
		Assert.Subset(clips, new HashSet<string> { "walk", "climb", "drop", "ladder_up" });
		b.AddInstruction(O("Deplacement", C(8, 4, 14), false));
		clips = Jusqua(() => b.instructions.length == 0, 2500, b);
		Assert.Equal(C(8, 4, 14), b.index);
		Assert.Contains("ladder_down", clips);
		Assert.Null(Architecte.GetVoxel(C(12, 4, 14)).brixtron);
	}

	// Job 2: chasing an enemy, fleeing it, wandering toward a point, patrolling; teleport, phase out
	// and back in; standing up after a fall.
	[Fact]
	public void Job2_ChasesFleesWandersPatrolsPhasesAndRecovers()
	{
		Niveau();
		Brixtron b = Unite("Ouvrier", 0, C(14, 4, 20));
		Brixtron m = Unite("Ouvrier", 0, C(20, 4, 26));
		b.AddInstruction(O("Poursuivre", m, 0, 0));
		Jusqua(() => b.instructions.length == 0, 600);
		Assert.True(b.CheckPortee(m));
		m.AddInstruction(O("Fuire", b, false));
		Jusqua(() => Calcule.GetDistance(m.index, b.index) > 6, 600);
		Assert.True(Calcule.GetDistance(m.index, b.index) > 6);
		m.SetInstruction(O("Errer", C(28, 4, 10)));
		Jusqua(() => m.instructions.length == 0, 600);
		Assert.True(Calcule.GetDistance(m.index, C(28, 4, 10)) < 10);
		b.AddInstruction(O("Patrouille", 4, 2));
		Jusqua(() => b.instructions.length == 0, 600);
		Assert.Equal(0, b.instructions.length);
		b.AddInstruction(O("Teleport", C(20, 4, 20)));
		var phaseur = new GameObject("Phaseur").AddComponent<Phaseur>();
		b.AddInstruction(O("PhaseOut", phaseur));
		Jusqua(() => b.phaseOut && b.index == 0, 20);
		Assert.Contains(b, phaseur.dedans);
		b.AddInstruction(O("PhaseIn", phaseur, C(22, 4, 22)));
		Jusqua(() => !b.phaseOut, 20);
		Assert.Equal(C(22, 4, 22), b.index);
		Assert.Equal(new Vector3(22, 3.5f, 22), b.transform.position);
		b.chuteLibre = true;
		Jusqua(() => !b.chuteLibre, 200);
		Assert.False(b.chuteLibre);
		Assert.Null(b.rigidRoot.rigidbody);
	}

	// Job 3: takes stones from the pallet (an order naming its game object, not the pallet, is
	// dropped), puts them back, drops them as debris, lays a planned brick, takes it off with an
	// anti ghost, fells a tree, digs a planned cell, breaks the door.
	[Fact]
	public void Job3_TakesPutsBuildsCutsDigsAndBreaks()
	{
		Niveau();
		Brixtron b = Unite("Ouvrier", 0, C(7, 4, 6));
		var palette = (PaletteScript)Architecte.GetVoxel(C(6, 4, 6)).obstacle;
		palette.stoque.Ajout(4, 30);
		b.AddInstruction(O("Prendre", 4, palette.gameObject, C(6, 4, 6)));
		b.AddInstruction(O("Prendre", 4, palette, C(6, 4, 6)));
		Jusqua(() => b.instructions.length == 0, 50);
		Assert.Equal(20, b.sac.Quantite(4));
		Assert.Equal(10, palette.stoque.Quantite(4));
		b.AddInstruction(O("Ajouter", palette));
		Jusqua(() => b.instructions.length == 0, 50);
		Assert.Equal(30, palette.stoque.Quantite(4));
		Assert.Equal(0, b.chargement);
		b.AddInstruction(O("Prendre", 4, palette, C(6, 4, 6)));
		int debris = Garnotte.liste.Count;
		b.AddInstruction(O("Deposer", C(8, 4, 6)));
		Jusqua(() => b.instructions.length == 0, 100);
		Assert.Equal(debris + 20, Garnotte.liste.Count);
		Assert.Equal(0, b.sac.contenu);

		b.sac.Ajout(1, 1);
		b.chargement = 1;
		var brique = new CubeFantome(C(8, 4, 7), C(9, 4, 7), 10, AIGlobal.joueur[0]);
		CubeFantome.AjoutStandard(brique);
		b.AddInstruction(O("Poser", brique));
		Jusqua(() => b.instructions.length == 0, 50);
		Assert.Equal(10, Architecte.GetVoxel(C(8, 4, 7)).GetTypeBloc());
		var anti = new CubeFantome(C(8, 4, 7), C(9, 4, 7), 42, AIGlobal.joueur[0]);
		CubeFantome.AjoutStandard(anti);
		b.AddInstruction(O("Poser", anti));
		Jusqua(() => b.instructions.length == 0, 400);
		Assert.False(Architecte.GetVoxel(C(8, 4, 7)).check);

		b.AddInstruction(O("Couper", C(6, 4, 24)));
		Jusqua(() => b.instructions.length == 0, 1500);
		Assert.Equal(0, Architecte.GetVoxel(C(6, 4, 24)).arbre);
		Assert.True(ArbreCoupe.liste[C(6, 4, 24)].GetComponent<ArbreCoupe>().pv <= 0);
		Groupe.Nouveau("Miner").Ajout(b);
		int mine = b.index + 1 - Voxel.up;
		((Groupe.ChefDico)b.groupe.mines).AjoutCase(mine, 255);
		b.AddInstruction(O("Creuser", null, mine));
		Jusqua(() => b.instructions.length == 0, 300);
		Assert.False(Voxel.Plein(mine));
		Assert.Empty(b.groupe.mines.GetCases());

		var porte = (Porte)Architecte.GetVoxel(C(12, 4, 14)).obstacle;
		b.AddInstruction(O("Teleport", C(13, 4, 14)));
		b.AddInstruction(O("Enfoncer", porte));
		Jusqua(() => !porte, 800);
		Assert.False(porte);
		Assert.Null(Architecte.GetVoxel(C(12, 4, 14)).obstacle);
	}

	// Job 4: a melee duel to the death (both units act in each exchange at once), an arrow and a
	// thrown rock that hit, a catapult loaded, unloaded and driven; then a shot and a throw at
	// cells, which spare the unit aimed at before.
	[Fact]
	public void Job4_DuelsShootsThrowsAndWorksTheCatapult()
	{
		Niveau();
		Brixtron b = Unite("Ouvrier", 0, C(16, 4, 16));
		Brixtron m = Unite("Corruptron", 1, C(17, 4, 16));
		b.AddInstruction(O("Attaquer", m, true));
		m.AddInstruction(O("Attaquer", b, true));
		Func<Brixtron, bool> occupe = x => x.concept.Contains("occupé dans le combat");
		Jusqua(() => occupe(b) || occupe(m), 100);
		FrameRunner.Run(2);
		Assert.True(occupe(b) && occupe(m));
		Jusqua(() => !b || !m, 3000);
		Assert.True(!b || !m);

		Brixtron archer = Unite("Ouvrier", 0, C(16, 4, 20));
		Brixtron cible = Unite("Ouvrier", 0, C(22, 4, 20));
		archer.AddInstruction(O("Viser", cible));
		archer.AddInstruction(O("Tirer", cible));
		Jusqua(() => cible.aptitudes.pv < 10, 300);
		Assert.Equal(8, cible.aptitudes.pv);

		Brixtron biftron = Unite("Biftron", 0, C(16, 4, 24));
		biftron.AddInstruction(O("Arracher roche"));
		biftron.AddInstruction(O("Viser roche", cible));
		biftron.AddInstruction(O("Tirer roche", cible));
		Jusqua(() => cible.aptitudes.pv < 8, 300);
		Assert.Equal(6, cible.aptitudes.pv);
		Assert.False(Architecte.GetVoxel(C(16, 3, 25)).check);

		var catapulte = (Catapulte)Architecte.GetVoxel(C(6, 4, 12)).obstacle;
		Brixtron servant = Unite("Ouvrier", 0, C(7, 4, 12));
		var roche = Roche.Nouvelle(C(8, 4, 12));
		servant.AddInstruction(O("Prendre", Contenant.exception, roche, C(8, 4, 12)));
		Jusqua(() => servant.instructions.length == 0, 20);
		Assert.Same(servant.socket[5].transform, roche.transform.parent);
		servant.AddInstruction(O("Armer", catapulte));
		Jusqua(() => servant.instructions.length == 0, 100);
		Assert.Same(roche.gameObject, catapulte.boulet);
		servant.AddInstruction(O("Desarmer", catapulte));
		Jusqua(() => servant.instructions.length == 0, 100);
		Assert.Null(catapulte.boulet);
		Assert.Same(roche, servant.sac[Contenant.exception]);
		servant.AddInstruction(O("Deplacement", catapulte.GetPositionPilotage(), false));
		servant.AddInstruction(O("Piloter", catapulte));
		Jusqua(() => servant.instructions.length == 0, 200);
		Assert.Same(servant.gameObject, catapulte.pilote);
		Assert.Same(catapulte.groupe, servant.groupe);

		biftron.AddInstruction(O("Arracher roche"));
		biftron.AddInstruction(O("Viser roche", C(26, 4, 27)));
		biftron.AddInstruction(O("Tirer roche", C(26, 4, 27)));
		archer.AddInstruction(O("Viser", C(22, 4, 12)));
		archer.AddInstruction(O("Tirer", new Vector3(22, 4, 12)));
		Jusqua(() => biftron.instructions.length + archer.instructions.length == 0, 300);
		Roche pierre = UnityEngine.Object.FindObjectsOfType(typeof(Roche)).Cast<Roche>().Last();
		Jusqua(() => !pierre.GetComponent<Projectile>(), 200);
		Assert.Equal(6, cible.aptitudes.pv);
		Assert.True(Vector3.Distance(pierre.transform.position, new Vector3(26, 4, 27)) < 2);
	}

	// Job 5: a bag handed to a worker (SacInfo, on the next relay) gives what fits its weight;
	// debris made while the world rebuilds settles once it rests, flies to the unit that picks it
	// up, and the pieces left are what a save lists.
	[Fact]
	public void Job5_BagsAndDebris()
	{
		Niveau();
		Brixtron b = Unite("Ouvrier", 0, C(16, 4, 16));
		var sac = new Contenant(-1, 100);
		sac.Ajout(4, 30);
		sac.Ajout(2, 2);
		Assert.Same(b.sac, SacInfo.Distribut(new SacInfo(sac, b)));
		Assert.Equal(0, b.sac.contenu);
		FrameRunner.Step();
		Assert.Equal(20, b.sac.Quantite(4));
		Assert.Equal(0, b.sac.Quantite(2));
		Assert.Equal(10, sac.Quantite(4));
		Assert.Equal(4, b.chargement);

		Architecte.DeBloc(Voxel.GetVecteur(C(20, 3, 20)), false);
		GameObject piece = Garnotte.CreerSilencieusement(8, new Vector3(20, 4, 20));
		Assert.False(piece.collider.enabled);
		Jusqua(() => piece.collider.enabled, 10);
		Assert.True(piece.rigidbody.isKinematic);
		Garnotte.Nouvelle(C(15, 4, 15), 3, 16, false);
		piece.GetComponent<Garnotte>().cible = b;
		Jusqua(() => !piece, 100);
		Assert.False(piece);
		var restes = Garnotte.GetDataList().Cast<GarnotteInfo>().Where(g => g.type != 4).ToList();
		Assert.Equal(3, restes.Count);
		Assert.All(restes, g => Assert.Equal(16, g.type));
	}

	// Job 6: Contremaitre, run by Architecte.Update, rebuilds the chunk of a removed block on the
	// next frame, within its budget, and then rests.
	[Fact]
	public void Job6_ContremaitreRebuildsAChangedChunk()
	{
		Niveau();
		Mesh mesh = Architecte.megaVoxels[Voxel.GetGScalaire(C(20, 3, 20))].terrainRenderer.GetComponent<MeshFilter>().mesh;
		int avant = mesh.vertexCount;
		Architecte.DeBloc(Voxel.GetVecteur(C(20, 3, 20)), false);
		Assert.False(Architecte.AuRepos());
		FrameRunner.Step();
		Assert.True(Architecte.AuRepos());
		Assert.NotEqual(avant, mesh.vertexCount);
	}

	class Tache : Ouvrier
	{
		public int reste;
		public List<double> budgets = new List<double>();
		public override void Travailler(double debut, double duree) { budgets.Add(duree); reste--; }
		public override bool Fini() { return reste <= 0; }
	}

	// Contremaitre's rules: a spent budget still gives each worker its first turn of the frame
	// (with no time); a finished worker leaves and is told; a cancelled one hands its slot to the
	// last one; cancelling twice does nothing.
	[Fact]
	public void Contremaitre_TurnsEndsAndCancels()
	{
		Contremaitre.AnnulerContrats(Contremaitre.actifs.data.Take(Contremaitre.actifs.count).ToArray());
		var a = new Tache { reste = 1 };
		var b = new Tache { reste = 9 };
		var c = new Tache { reste = 9 };
		int finis = 0, annules = 0;
		Contremaitre.AjouterContrat(a, 1, null, () => finis++);
		Contremaitre.AjouterContrat(b, 1, () => annules++, null);
		Contremaitre.AjouterContrat(c, 1);
		Contremaitre.TerminerFrame();
		Contremaitre.Progresser(Time.realtimeSinceStartup - 1, 0);
		Assert.Equal(new double[] { 0 }, a.budgets);
		Assert.Equal(new double[] { 0 }, b.budgets);
		Assert.Equal(1, finis);
		Assert.Equal(-1, a.ouvrierID);
		Assert.Equal(2, Contremaitre.actifs.count);
		Contremaitre.AnnulerContrat(b);
		Contremaitre.AnnulerContrat(b);
		Assert.Equal(1, annules);
		Assert.Same(c, Contremaitre.actifs.data[c.ouvrierID]);
		Assert.Equal(1, Contremaitre.actifs.count);
		Contremaitre.AnnulerContrat(c);
	}

	// Job 7: facing a point (Rotation2, as cutscenes turn an actor) and a cell (Rotation); the
	// nearest enemy within reach, or meeting a condition.
	[Fact]
	public void Job7_FacesAndFindsTheNearestEnemy()
	{
		Niveau();
		Brixtron b = Unite("Ouvrier", 0, C(16, 4, 16));
		Jusqua(() => b.Rotation2(new Vector3(16, 4, 10)), 40);
		Assert.True(Vector3.Angle(b.transform.forward, -Vector3.forward) < 1);
		Jusqua(() => b.Rotation(C(17, 4, 16)), 40);
		Assert.True(b.transform.forward.x > 0.9f);
		Brixtron loin = Unite("Corruptron", 1, C(16, 4, 26));
		Brixtron pres = Unite("Corruptron", 1, C(19, 4, 19));
		Unite("Ouvrier", 0, C(17, 4, 17));
		Assert.Same(pres, b.EnnemiLePlusProche(10));
		Assert.Null(b.EnnemiLePlusProche(3));
		Assert.Same(loin, b.EnnemiLePlusProche(20, x => x != pres));
	}

	// Slips: an order that yields must leave the queue as it finds it. A drop with an empty bag
	// leaves, a drop at the feet (0) does not turn forever toward cell 0; a hammer stopped by a cleared queue, a patrol replaced mid-walk and a cut replaced
	// mid-blow keep the order loop alive and the newer order in place.
	[Fact]
	public void Orders_LeaveANewerOrderAndTheLoopAlone()
	{
		Niveau();
		Brixtron b = Unite("Ouvrier", 0, C(16, 4, 16));
		b.AddInstruction(O("Deposer", C(17, 4, 16)));
		b.AddInstruction(O("Mode", "A"));
		Jusqua(() => b.mode == "A", 20);
		Assert.Equal("A", b.mode);
		b.sac.Ajout(4, 5);
		b.AddInstruction(O("Deposer", 0));
		b.AddInstruction(O("Mode", "C"));
		Jusqua(() => b.mode == "C", 50);
		Assert.Equal(0, b.sac.contenu);

		var anti = new CubeFantome(C(17, 3, 16), C(18, 3, 16), 42, AIGlobal.joueur[0]);
		CubeFantome.AjoutStandard(anti);
		b.AddInstruction(O("Poser", anti));
		Jusqua(() => b.brixtron.animation.playing == "hammer", 50);
		b.ClearInstructions();
		Jusqua(() => b.brixtron.animation.playing != "hammer", 60);
		b.AddInstruction(O("Patrouille", 5, 3));
		Jusqua(() => b.transition, 100);
		b.SetInstruction(O("Deplacement", C(14, 4, 14), false));
		Jusqua(() => b.index == C(14, 4, 14), 200);
		b.AddInstruction(O("Couper", C(3, 4, 28)));
		Jusqua(() => b.brixtron.animation.playing == "bucher", 1500);
		b.SetInstruction(O("Mode", "B"));
		Jusqua(() => b.mode == "B", 400);
		Assert.Equal("B", b.mode);
	}
}
