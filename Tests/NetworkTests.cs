using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;
using static GameScene;

// Issue 18, job 2: a networked game against the server stand-in, the test holding the end of the
// player who came first; what the local game makes (a worker, a pallet, a rock) has its identity.
public class NetworkTests : DossierTemporaire
{
	public NetworkTests() : base(true) { }

	[Fact]
	public void SecondPlayerTakesSlot1_BlockChangesReachTheOtherPlayer_NotSentBack_WorkersBlocksToo()
	{
		File.WriteAllText(Reglages, "{\"multiplayerIP\":\"127.0.0.2\"}");
		using var serveur = new MultiplayerServer(IPAddress.Parse("127.0.0.2"), 3000);
		using var premier = new TcpClient("127.0.0.2", 3000) { ReceiveTimeout = 5000 };
		var lecture = new StreamReader(premier.GetStream());
		Assert.Equal("slot 0", lecture.ReadLine());
		Load(FlatLevel(Path.GetFullPath("plat")), multiplayer: true);
		Assert.Equal(1, Reseau.player.index);

		int ici = C(5, 4, 5), la = C(8, 4, 5);
		CubeFantome.Bloc(ici, ici, 10, 0, -1);
		FrameRunner.Step();
		Assert.Equal("RPC Jeu Bloc " + ici + " " + ici + " 10 0 -1", lecture.ReadLine());
		new StreamWriter(premier.GetStream()) { AutoFlush = true }.WriteLine("RPC Jeu Bloc " + la + " " + la + " 10 0 -1");
		for (int i = 0; i < 100 && !Architecte.GetVoxel(la).check; i++) { Thread.Sleep(10); FrameRunner.Step(); }
		Assert.Equal(10, Architecte.GetVoxel(la).GetTypeBloc());
		FrameRunner.Step();
		Thread.Sleep(200);
		Assert.Equal(0, premier.Available);

		// A worker lays a planned brick: its block goes out as the tool's; it takes a rock from a pallet.
		Brixtron b = Unite("Ouvrier", 0, C(7, 4, 6));
		b.sac.Ajout(1, 1);
		b.chargement = 1;
		var brique = new CubeFantome(C(8, 4, 7), -1, 10, AIGlobal.joueur[0]);
		CubeFantome.AjoutStandard(brique);
		b.AddInstruction(new UnityScript.Lang.Array("Poser", brique));
		for (int i = 0; i < 50 && b.instructions.length > 0; i++) FrameRunner.Step();
		Assert.StartsWith("RPC Jeu Bloc " + C(8, 4, 7) + " -1 10 ", lecture.ReadLine());
		var palette = (PaletteScript)ObjetDynamiques.Nouveau(33, 0, C(6, 4, 6));
		palette.stoque.Ajout(4, 10);
		b.AddInstruction(new UnityScript.Lang.Array("Prendre", Contenant.exception, palette, C(6, 4, 6)));
		for (int i = 0; i < 50 && b.instructions.length > 0; i++) FrameRunner.Step();
		Assert.IsType<Roche>(b.sac[Contenant.exception]);
	}
}
