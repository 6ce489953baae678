/// <summary>
/// An extra path link kept in PathNode.portes: permission a, destination cell b, cost c, and the
/// cell d of the object (door, ladder) that makes the link.
/// </summary>
[System.Serializable]
public class Quatuor
{
	public int a;
	public int b;
	public int c;
	public int d;

	public Quatuor(int a, int b, int c, int d)
	{
		this.a = a;
		this.b = b;
		this.c = c;
		this.d = d;
	}
}
