using UnityEngine;

/// <summary>
/// Structure super compacte pour stocker les informations de mesh des Voxels sans sentir le boulet. En particulier les navire, le gros fer à repasser et la forteresse volante.
/// </summary>
public struct VoxelMeshInfo {
  /// <summary>
  /// Three coordinate fields packed every 10 bits of one int.
  /// </summary>
  int xyz;//30 bits (3 fois 10)
  byte typeVariante;//4+4 //utilisé à plein régime
  byte faceConfig;//6 //utilisé à plein régime
  byte niveauxDessus;//8

  public VoxelMeshInfo(int petitX, int petitY, int petitZ, int type, int variante, int faceConfig, int sommetConfig = -1, int niveauxDessus = -1, int niveauxDessous = -1, int shadowmap = -1) {
    xyz = (0x3ff & petitX) | ((0x3ff & petitY) << 10) | ((0x3ff & petitZ) << 20);

    if (type > 15 || type < 0) Debug.Log("VoxelMeshInfo type overflow");
    if (variante > 15 || variante < 0) Debug.Log("VoxelMeshInfo variante overflow");

    // Type goes in the high nibble, variante in the low; out-of-range values are logged then
    // truncated to 4 bits.
    typeVariante = (byte)(((type & 0xf) << 4) | (variante & 0xf));

    this.faceConfig = (byte)(faceConfig & 0x3f); //modulo 64 : config des faces

    this.niveauxDessus = (byte)CompacterNiveaux(niveauxDessus); //niveaux des sommets supérieurs, compactés sur 8 bits
  }

  static int CompacterNiveaux(int niv) {
        // Keeps two bits from each of four 4-bit groups; example: 0x3210 gives 0 | 4 | 32 | 192 =
        // 228.
        return (niv & 3) | ((niv & (3 << 4)) >> 2) | ((niv & (3 << 8)) >> 4) | ((niv & (3 << 12)) >> 6);
    }

    static int DecompacterNiveaux(int niv) {
        return (niv & 3) | ((niv << 2) & (3 << 4)) | ((niv << 4) & (3 << 8)) | ((niv << 6) & (3 << 12));
  }

  /// <summary>
  /// Retourne les sommets configurés à partir des informations des arêtes (une arête implique les deux sommets, deux arêtes/une face les trois).
  /// </summary>
  /// <param name="faceConfig">valeur int où les six premiers bits correspondent à la config des faces</param>
  /// <returns>valeur int où les huit premiers bits correspondent à la config des sommets</returns>
  public static int GetSommetConfigFromFaceConfig(int faceConfig) {
    // Each mask lists the faces touching one vertex; a vertex is set when any of its faces is set,
    // e.g. faceConfig 1 gives vertex bits 0-3.
    return ((faceConfig & 19) != 0 ? 1 : 0)
        | ((faceConfig & 11) != 0 ? 2 : 0)
        | ((faceConfig & 21) != 0 ? 4 : 0)
        | ((faceConfig & 13) != 0 ? 8 : 0)
        | ((faceConfig & 50) != 0 ? 16 : 0)
        | ((faceConfig & 42) != 0 ? 32 : 0)
        | ((faceConfig & 52) != 0 ? 64 : 0)
        | ((faceConfig & 44) != 0 ? 128 : 0);
  }

  
  public int type { get { return (typeVariante >> 4) & 0xf; } }

  /// <summary>
  /// Retourne la variante de forme du voxel.
  /// </summary>
  public int variante { get { return typeVariante & 0xf; } }

  /// <summary>
  /// Retourne la configuration (faces exposées, cachées).
  /// </summary>
  public int config { get { return faceConfig; } }

  /// <summary>
  /// Mode dynamique ou statique.
  /// </summary>
  public int mode { get { return (niveauxDessus & 0xff) != 0xff ? (int)VoxelMode.DYNAMIC : (int)VoxelMode.STATIC; } }

  /// <summary>
  /// Niveaux dynamiques
  /// </summary>
  public int niveaux { get { return DecompacterNiveaux(niveauxDessus & 0xff); } }

  
  public int x { get { return xyz & 0x3ff; } }

  public int y { get { return (xyz >> 10) & 0x3ff; } }

  /// <summary>
  /// No mask is applied, so this reads every bit above bit 20.
  /// </summary>
  public int z { get { return xyz >> 20; } }

  public void GetCentre(out Vector3 p) {
    p.x = x;
    p.y = y;
    p.z = z;
  }

  public float[] GetHauteurs(float[] hauteurs) {
    // Each 2-bit level 0-3 gives a height of level/6, the top four vertices; the bottom four stay
    // at -0.5.
    hauteurs[0] = (niveauxDessus & 3) * (1f / 6f);
    hauteurs[1] = ((niveauxDessus >> 2) & 3) * (1f / 6f);
    hauteurs[2] = ((niveauxDessus >> 4) & 3) * (1f / 6f);
    hauteurs[3] = ((niveauxDessus >> 6) & 3) * (1f / 6f);
    hauteurs[4] = -0.5f;
    hauteurs[5] = -0.5f;
    hauteurs[6] = -0.5f;
    hauteurs[7] = -0.5f;
    return hauteurs;
  }

  /// <summary>
  /// Retourne les coordonées UV (type et variante) du voxel
  /// </summary>
  public void GetUv(out Vector2 uv, int lod = 0) {
    switch (lod) {
      case 0:
        uv.x = (typeVariante) & 0xf;
        uv.y = (typeVariante) >> 4;
        break;
      default:
        // For lod above 0 the two nibbles are rearranged in 2-bit pairs before being used as
        // coordinates.
        uv.x = (typeVariante & 0x3) | ((typeVariante >> 2) & 0xc);
        uv.y = ((typeVariante >> 2) & 0x3) | ((typeVariante >> 4) & 0xc);
        break;
    }
  }
}
