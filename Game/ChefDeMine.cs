/// <summary>
/// A group's mine plan: the cells to dig (each with its operation) and the marker cells. An
/// interface, so that Groupe.ChefDico's virtual methods are the ones reached through Groupe.mines.
/// </summary>
public interface ChefDeMine
{
	/// <summary>CaseCreusable.neutre (operation 0) for a cell that is not in the plan.</summary>
	Groupe.CaseCreusable CheckCase(int index);
	void AjoutCase(int index, int operation);
	void RetraitCase(int index);
	void RetraitReper(int index);
	int[] GetCases();
	int[] GetRepers();
}
