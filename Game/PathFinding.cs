/// <summary>
/// Pass counter for searches that mark visited voxels (Voxel.pId): each search takes a new number,
/// so older marks need no clearing.
/// </summary>
public static class PathFinding
{
	public static int pId;
}
