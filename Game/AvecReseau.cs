/// <summary>Something known to the other players: its network identity.</summary>
public interface AvecReseau
{
	Spawn spawn { get; }
}

/// <summary>A networked entity's identity: its view id (0 until the network gives one) and its owner.</summary>
public class Spawn
{
	public int viewID;
	public Joueur owner;
	static int vues;

	/// <summary>In a networked game, the identity of what the local game makes: the local player's,
	/// with a view id unique among the players (each slot its own range, as the engine hands them out).</summary>
	public static Spawn Local()
	{
		return Neo.modeMP ? new Spawn { viewID = Reseau.player.index * 1000000 + ++vues, owner = AIGlobal.joueur[0] } : null;
	}
}
