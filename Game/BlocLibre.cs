/// <summary>A block lying loose in the world, carried whole like a rock.</summary>
public class BlocLibre : Ressource
{
}
