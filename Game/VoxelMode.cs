/// <summary>
/// Mode d'un voxel (VoxelMeshInfo.mode): statique, ou dynamique quand ses niveaux du dessus bougent.
/// </summary>
public enum VoxelMode {
  STATIC,
  DYNAMIC
}
