/// <summary>
/// An object a unit can act on from some cells.
/// </summary>
public interface AvecAcces
{
	bool Accede(int scalaire);
}
