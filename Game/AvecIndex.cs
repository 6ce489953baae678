/// <summary>
/// An object placed at one voxel cell (the cell's scalar index).
/// </summary>
public interface AvecIndex
{
	int Index();
}
