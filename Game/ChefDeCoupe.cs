/// <summary>
/// A group's logging area: a centre cell (Index) and a radius in cells.
/// </summary>
public interface ChefDeCoupe : AvecIndex
{
	int GetRayon();
	/// <summary>Takes the area off its group.</summary>
	void Delete();
}
