/// <summary>
/// Three ints; Partage records a placed block as (cell a, cell b, block type).
/// </summary>
[System.Serializable]
public class Trio
{
	public int a;
	public int b;
	public int c;

	public Trio(int a, int b, int c)
	{
		this.a = a;
		this.b = b;
		this.c = c;
	}
}
