/// <summary>
/// A level read from its zone files. The world is cut in zones of 256×256 columns, numbered
/// x / 256 + z / 256 * 8. A zone block is a 2-byte header then 4 bytes per column, x fastest:
/// height, body type, top type (0: as the body), unused. mondeData holds the blocks of the zones
/// present, each starting at zonesIndex[zone].
/// </summary>
public class MondeTexte : Monde
{
	public const int tailleZone = 2 + 256 * 256 * 4;

	public byte[] mondeData = new byte[0];
	public bool[] zonesOccupees = new bool[64];
	public int[] zonesIndex = new int[64];

	public override int GetColonne(int x, int z)
	{
		int zone = x / 256 + z / 256 * 8;
		if (zone >= 64 || !zonesOccupees[zone]) return 0;
		int i = zonesIndex[zone] + (x % 256 + z % 256 * 256) * 4 + 2;
		return mondeData[i] | mondeData[i + 1] << 8 | mondeData[i + 2] << 16 | mondeData[i + 3] << 24;
	}
}
