using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameScene;

// Issue 10, the survival game, on Info/Niveaux/Siege: 24×24, ground up to y 3; the crystal at
// 12,4,12 inside a ring of bricks (x and z 10..14, three high) with a door at 10,4,11-12; the
// enemies' spawn points at 2,4,2 and 21,4,21.
public class EnemyTests
{
	const string Siege = "Info/Niveaux/Siege";

	/// <summary>The game scene in survival mode on the level, as the menu launches it.</summary>
	static EnemySiege Survie(string map = Siege)
	{
		FrameRunner.SceneLoader = Scenes.Build;
		GameScene.Load(map, mode: "Survival");
		FrameRunner.Run(2);
		return (EnemySiege)Neo.strategies[typeof(EnemyStrategy)];
	}

	static CrystalSpawner Cristal() { return CrystalSpawner.dico.Values.Single(); }

	// Job 1: survival installs its strategies; the rounds come on the round clock, as many as the
	// mode allows; the wave forces the ring's door, breaks the crystal (the obstacle filling its
	// cell, the wall its Defoncer search finds) and the game is lost: the end-of-game scene follows.
	[Fact]
	public void SurvivalGame_StrategiesRoundsAndLoss()
	{
		EnemySiege siege = Survie();
		Assert.IsType<SurvivalMode>(Neo.gameMode);
		foreach (var t in new[] { typeof(SpawnSurvival), typeof(BuildCreusePas), typeof(SurvivalRound), typeof(EnemySiege), typeof(SurvivalGameplay), typeof(LoseStrategy), typeof(CombatStrategy) })
			Assert.Contains(Neo.strategies.Values, s => s.GetType() == t);
		Assert.Equal(900, Neo.gameMode.firstRoundLength);
		Neo.gameMode.firstRoundLength = Neo.gameMode.roundLength = 1;
		Neo.gameMode.numberOfRounds = 2;
		FrameRunner.Run(60);
		Assert.Equal(1, Neo.GetRoundStrategy().number);
		FrameRunner.Run(150);
		Assert.Equal(2, Neo.GetRoundStrategy().number);
		CrystalSpawner cristal = Cristal();
		for (int i = 0; i < 1500 && cristal; i++) FrameRunner.Step();
		Assert.False(cristal);
		Assert.Null(Architecte.GetVoxel(C(10, 4, 12)).obstacle);
		Assert.Contains(siege.monstres, m => m && Voxel.GetDistXZ(m.index, C(12, 4, 12)) == 1);
		FrameRunner.Run(2);
		Assert.Equal("SceneFinDuJeu", FrameRunner.LoadedLevel);
	}

	// Job 2: each round sends (round + 1) × enemeyIncreasePerRound Corruptrons, each on a cell picked
	// within rayonSpawn of one of the level's spawn points (a cell's rounding more).
	[Fact]
	public void Waves_ComeFromTheSpawnPoints()
	{
		EnemySiege siege = Survie();
		Assert.Equal(2, siege.spawnPoint.length);
		Neo.gameMode.firstRoundLength = Neo.gameMode.roundLength = 1;
		for (int i = 0; i < 100 && siege.monstres.Count == 0; i++) FrameRunner.Step();
		Assert.Equal(3, siege.monstres.Count);
		Assert.All(siege.monstres, m => Assert.Contains(siege.spawnPoint, p => new Vector2(p.x - Voxel.GetX(m.index), p.z - Voxel.GetZ(m.index)).magnitude <= CrystalSpawner.rayonSpawn + 1));
		FrameRunner.Run(55);
		Assert.Equal(9, siege.monstres.Count);
		Assert.All(siege.monstres, m => Assert.True(m.Mechant() && m.classe == "Corruptron"));
	}

	// Job 3: the wave sees the worker by the crystal (its shadow), hunts it, forces the ring's door
	// and kills it; the shadow keeps where it was last seen. With no one in sight the units explore:
	// the crystal's marker orders them to break toward it.
	[Fact]
	public void Siege_HuntsForcesTheDoorThenBesiegesTheCrystal()
	{
		EnemySiege siege = Survie();
		Brixtron ouvrier = AIGlobal.NouveauBrixtron("Ouvrier", 0, C(12, 4, 13));
		int prenom = ouvrier.prenom;
		Neo.gameMode.firstRoundLength = 1;
		bool vu = false, chasse = false;
		EnemySiege.Ombre ombre;
		for (int i = 0; i < 1500 && ouvrier; i++)
		{
			FrameRunner.Step();
			vu |= EnemySiege.Ombre.repertoire.TryGetValue(prenom, out ombre) && ombre.index == C(12, 4, 13);
			chasse |= siege.monstres.Any(m => m.mode == "Chasser" && m.instruction == "Poursuivre");
		}
		Assert.True(vu && chasse);
		Assert.False(ouvrier);
		Assert.Null(Architecte.GetVoxel(C(10, 4, 12)).obstacle);
		FrameRunner.Run(300);
		Assert.Equal(0, EnemySiege.Ombre.repertoire[prenom].index);
		Assert.All(siege.monstres, m => Assert.True(m.mode == "Explorer" && m.instruction != "Attaquer"));
		Brixtron e = siege.monstres.First();
		siege.ConsulterRelax(e);
		Assert.Equal(new object[] { "Defoncer", C(12, 4, 12), C(12, 4, 12) }, ((UnityScript.Lang.Array)e.concept["Reponse"]).Cast<object>());
	}

	// Job 4: once a second the crystal takes the Tron stone of the bags within 10 cells and of the
	// barrels within 20 (the barrel goes); under the arena's rules crystals do not feed.
	[Fact]
	public void Crystal_AbsorbsBagsAndBarrels_NotInTheArena()
	{
		Survie();
		CrystalSpawner cristal = Cristal();
		Brixtron ouvrier = AIGlobal.NouveauBrixtron("Ouvrier", 0, C(16, 4, 12));
		BarilScript baril = BarilScript.Nouveau(C(18, 4, 18));
		FrameRunner.Step();
		ouvrier.sac.Ajout(4, 15);
		baril.stoque.Ajout(4, 30);
		FrameRunner.Run(60);
		Assert.Equal(45, cristal.stoque.Quantite(4));
		Assert.Equal(0, ouvrier.sac.contenu);
		Assert.False(baril);
		Neo.AddStrategy(typeof(ArenaGameplay));
		ouvrier.sac.Ajout(4, 15);
		FrameRunner.Run(60);
		Assert.Equal(15, ouvrier.sac.Quantite(4));
	}

	// Job 5: a dead unit's soul rises as a firefly that goes to the nearest attracting point, the
	// crystal, which takes it in ("AddAme").
	[Fact]
	public void Soul_FliesToTheCrystal()
	{
		Survie();
		Neo.gameMode.minimumTimeForCrystalSoulAbsorption = 0;
		Brixtron ouvrier = AIGlobal.NouveauBrixtron("Ouvrier", 0, C(5, 4, 5));
		FrameRunner.Step();
		Neo.Message(ouvrier, "Dommage", new Hashtable { { "qte", 99 } });
		FrameRunner.Step();
		var luciole = (Luciole)Object.FindObjectOfType(typeof(Luciole));
		Assert.Equal(ouvrier.titNom, luciole.name);
		for (int i = 0; i < 4000 && luciole; i++) FrameRunner.Step();
		Assert.Equal(new[] { ouvrier.titNom }, Cristal().ames);
	}

	// Job 6: with no siege (sandbox: the null EnemyStrategy) an enemy knows no one and wanders where
	// it stands: it neither hunts nor moves.
	[Fact]
	public void NullEnemy_StandsWhenNoSiegeRuns()
	{
		FrameRunner.SceneLoader = Scenes.Build;
		GameScene.Load(Siege);
		Assert.Equal(typeof(EnemyStrategy), Neo.strategies[typeof(EnemyStrategy)].GetType());
		Brixtron ouvrier = AIGlobal.NouveauBrixtron("Ouvrier", 0, C(3, 4, 8));
		Brixtron ennemi = AIGlobal.NouveauBrixtron("Corruptron", 1, C(3, 4, 3));
		bool errer = false;
		for (int i = 0; i < 250; i++)
		{
			FrameRunner.Step();
			errer |= ennemi.instruction == "Errer";
		}
		Assert.True(errer);
		Assert.Equal(C(3, 4, 3), ennemi.index);
		Assert.Equal("", ennemi.mode);
		Assert.Equal(10, ouvrier.aptitudes.pv);
	}

	// The siege's rules, on a flat level 64 wide with ground up to y 11: the random penalty is for
	// targets nearer than 30 only (`re < 30` with re ≤ 0 hit all); a hunter keeps its known target
	// unless a better one is within 20 (Consulter read "cible" where the rest writes "Cible"); the
	// nearest of a list of shadows is the nearest, not the last one; a marker with no walkable cell
	// around answers "" (its alentour stayed null: NullReference).
	[Fact]
	public void SiegeRules()
	{
		EnemySiege siege = Survie(GameScene.FlatLevel(Path.Combine(Path.GetTempPath(), "SiegePlat"), 64, 16, 12));
		Brixtron e = AIGlobal.NouveauBrixtron("Corruptron", 1, C(0, 12, 0));
		Brixtron loin = AIGlobal.NouveauBrixtron("Ouvrier", 0, C(34, 12, 0)), pres = AIGlobal.NouveauBrixtron("Ouvrier", 0, C(31, 12, 0));
		siege.UpdatePosition(loin);
		siege.UpdatePosition(pres);
		FrameRunner.Step();
		EnemySiege.Ombre.referent = e;
		Assert.All(Enumerable.Range(0, 20), i => Assert.Equal(969, EnemySiege.Ombre.repertoire[pres.prenom].valeur));
		e.concept["Cible"] = loin;
		siege.Consulter(e);
		Assert.Null(e.concept["Reponse"]);
		var reponse = new UnityScript.Lang.Array();
		IEnumerator plusProche = siege.GetPlusProcheOmbre(new object[] { EnemySiege.Ombre.repertoire[pres.prenom], EnemySiege.Ombre.repertoire[loin.prenom] }, reponse, false);
		while (plusProche.MoveNext()) { }
		Assert.Same(EnemySiege.Ombre.repertoire[pres.prenom], reponse[0]);
		var m = new EnemySiege.Marqueur(C(40, 2, 40));
		while (m.Evaluer(e)) { }
		Assert.Equal("", m.Consulter());
	}

	// A new siege starts without the markers and shadows of the last game (statics outlive a level):
	// they would refuse or mislead the new crystal's marker.
	[Fact]
	public void NewSiege_ForgetsTheLastGame()
	{
		EnemySiege siege = Survie();
		new EnemySiege.Marqueur(C(2, 4, 20));
		siege.UpdatePosition(AIGlobal.NouveauBrixtron("Ouvrier", 0, C(3, 4, 3)));
		FrameRunner.Step();
		Survie();
		Assert.Equal(new[] { C(12, 4, 12) }, EnemySiege.Marqueur.liste.Keys);
		Assert.Empty(EnemySiege.Ombre.repertoire);
	}
}
