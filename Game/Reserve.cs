/// <summary>
/// An object holding materials in its container (stoque): a pallet, a barrel, a cut tree. Units
/// take from it from its cell or one next to it (Ressource.Accede).
/// </summary>
public class Reserve : Ressource, AvecContenant
{
	public Contenant stoque = new Contenant(4, 100);

	public int Donne() { return stoque.contenu; }

	public Contenant GetContenant() { return stoque; }
}
