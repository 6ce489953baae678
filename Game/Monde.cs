/// <summary>
/// A level as its load strategy read it: the terrain by column, the trees (cell indices) and the
/// doodads (name, cell index pairs).
/// </summary>
public abstract class Monde
{
	public int[] arbresData = new int[0];
	public int arbresCompte;
	public string[] doodadsData = new string[0];
	public int doodadsCompte;

	/// <summary>The column at (x, z): height | body type &lt;&lt; 8 | top type &lt;&lt; 16 (0 for no ground).</summary>
	public abstract int GetColonne(int x, int z);

	/// <summary>From the level's content, so the same level gives the same number in every run
	/// (Partage names the shared folder of a level with it).</summary>
	public override int GetHashCode()
	{
		int h = arbresCompte * 31 + doodadsCompte;
		for (int z = 0; z < Architecte.largeurMonde; z++)
			for (int x = 0; x < Architecte.largeurMonde; x++) h = h * 31 + GetColonne(x, z);
		return h;
	}
}
