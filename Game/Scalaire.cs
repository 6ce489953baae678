using UnityEngine;

/// <summary>
/// Permet entre autres :
/// 
/// - de localiser des positions ou faces dans l'espace
/// - de reconfigurer des quad avec un simple %
/// - de l'utiliser comme position d'un voxel relachchée
/// </summary>
public struct Scalaire {//comparé au mesh, on peut grater certaines valeurs mais il faut réutiliser des valeurs
  /// <summary>
  /// pgm is 1023, a 10-bit mask; x lives at bit 0, z at bit 10, y at bit 20.
  /// </summary>
  internal const int pl = 4, gl = 6, pgl = 10, pl2 = 8, gl2 = 12, pgl2 = 20, pm = 15, gm = 63, pgm = 1023;

  private int indice;

  public static readonly Scalaire zero = new Scalaire(0);

  public Scalaire(int i) {
    this.indice = i;
  }
  /// <summary>
  /// le plus rapide pour construire un Scalaire, mais il faut vérifier les valeurs en min/max avant (0 - 1023)
  /// </summary>
  public Scalaire(int x, int y, int z) {
    // Values are not masked: anything above 1023 or below 0 spills into the other coordinates.
    this.indice = x | (y << pgl2) | (z << pgl);
  }

  public Scalaire(Vector3 v) {
    int x = (int)v.x;
    int y = (int)v.y;
    int z = (int)v.z;
    this.indice = x & pgm | ((y & pgm) << pgl2) | ((z & pgm) << pgl);
  }

  public void PlusEgal(Scalaire s) {
    // Plain integer addition: a field that overflows carries into the next one, e.g. x 1023 + 1
    // becomes x 0 with z increased by 1.
    indice += s.indice;
  }

  /// <summary>
  /// lit ou écrit les positions
  /// </summary>
    public int x {
    get { return indice & pgm; }//10 bits - 1 millions
    set { indice &= ~pgm; indice |= value & pgm; }
  }
    public int y {
        get { return (indice >> pgl2) & pgm; }//1023
        set { indice &= ~(pgm << pgl2); indice |= (value & pgm) << pgl2; }
    }
    public int z {
        get { return (indice >> pgl) & pgm; }
        set { indice &= ~(pgm << pgl); indice |= (value & pgm) << pgl; }
    }
  /// <summary>
    /// Ecrit les positions à l'arrache
    /// </summary>
    public int p {
        // Packs the low four bits of each field into one int: x at bit 0, z at bit 4, y at bit 8.
        get { return (x & pm) | ((y & pm) << pl2) | ((z & pm) << pl); }//15
        set { indice &= ~(pm | (pm << pgl2) | (pm << pgl)); indice |= (value & pm) | ((value >> pl2) & pm) << pgl2 | ((value >> pl) & pm) << pgl; }
    }
    /// <summary>
    /// lit ou écrit les "grandes" positions (63) sur quatre voxels à l'arrache
    /// </summary>
    public int g {
        get { return (x & gm) | ((y & gm) << gl2) | ((z & gm) << gl); }
        set { indice &= ~(gm | gm << pgl2 | gm << pgl); indice |= (value & gm) | ((value >> gl2) & gm) << pgl2 | ((value >> gl) & gm) << pgl; }
    }

  public static implicit operator Scalaire(int i) {
    return new Scalaire(i);
  }
  public static implicit operator int(Scalaire s) {
    return s.indice;
  }

  public static implicit operator Scalaire(Vector3 v) {
    return new Scalaire(v);
  }
  public static implicit operator Vector3(Scalaire s) {
    return new Vector3(s.x, s.y, s.z);
  }
  public static Scalaire operator +(Scalaire i, Scalaire j) {
    return new Scalaire(i.indice + j.indice);
  }
}
