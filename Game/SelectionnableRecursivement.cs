/// <summary>Marks what the player selects as a whole, with the objects it holds (a unit).</summary>
public interface SelectionnableRecursivement
{
}
