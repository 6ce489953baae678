/// <summary>Something holding materials: what it can give (a material mask), and its container.</summary>
public interface AvecContenant
{
	int Donne();
	Contenant GetContenant();
}
