/// <summary>
/// Scalaire en trois champs séparés (comparé à Scalaire dans Mecanique.TestScalaire).
/// </summary>
public struct SplitScalaire {
  public short x, y, z;

  public SplitScalaire(int x, int y, int z) {
    this.x = (short)x;
    this.y = (short)y;
    this.z = (short)z;
  }

  public void PlusEgal(SplitScalaire s) {
    x += s.x;
    y += s.y;
    z += s.z;
  }

  public static SplitScalaire operator +(SplitScalaire a, SplitScalaire b) {
    return new SplitScalaire(a.x + b.x, a.y + b.y, a.z + b.z);
  }
}
