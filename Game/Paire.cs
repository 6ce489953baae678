/// <summary>
/// Two ints: a material type and a quantity, two cells, or any other pair.
/// </summary>
[System.Serializable]
public class Paire
{
	public int a;
	public int b;

	public Paire(int a, int b)
	{
		this.a = a;
		this.b = b;
	}
}
