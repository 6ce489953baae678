/// <summary>
/// A loose object carried whole in the hand, loaded into a catapult or thrown (rocks, blocks...).
/// A unit takes it from its cell or from one next to it.
/// </summary>
public class Ressource : ObjetDynamique, AvecAcces
{
	public bool Accede(int scalaire)
	{
		int cellule = GetCases()[0];
		return Voxel.GetDistXZ(scalaire, cellule) <= 1 && Voxel.GetDistY(scalaire, cellule) < 2;
	}
}
