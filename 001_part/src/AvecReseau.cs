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
}
