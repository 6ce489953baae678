/*
 * Times small arithmetic operations on Scalaire, SplitScalaire, Vector3, int and long inside the
 * Unity runtime. TestScalaire builds lambdas over its own locals and runs each through peser ten
 * million times. It subtracts the cost of an empty lambda and logs every result to the Unity
 * console.
 */
using UnityEngine;

public class Mecanique {
  public delegate void MyFunction(int i);
  static MyFunction ji;

  /// <summary>
  /// Retourne le temps de calcul
  /// </summary>
  private static float peser(MyFunction f) {
    // realtimeSinceStartup gives wall-clock seconds, so the delegate-call overhead is included in
    // the total.
    float debut = Time.realtimeSinceStartup;
    for (int i = 0; i < 10000000; i++) {
      f(i);
    }
    return Time.realtimeSinceStartup - debut;
  }


  public static void TestScalaire() {
    //Scalaire
    Scalaire s = Scalaire.zero;
    Scalaire s1 = new Scalaire(1, 0, 0);
    Scalaire s2 = new Scalaire(0, 1, 0);
    //SplitScalaire
    SplitScalaire ss = new SplitScalaire(0, 0, 0);
    SplitScalaire ss1 = new SplitScalaire(1, 0, 0);
    SplitScalaire ss2 = new SplitScalaire(0, 1, 0);
    //vector3
    Vector3 v = Vector3.zero;
    Vector3 v1 = new Vector3(1f, 0, 0);
    Vector3 v2 = new Vector3(0, 1f, 0);
    //int
    int x = 0;
    int x1 = 1;
    int x2 = 2;
    //long
    long l = 0;
    long l1 = 1;
    long l2 = 2;

    // Each lambda mutates captured locals, so its effect carries from one call to the next; i is
    // read only by the constructor and packing cases.
    MyFunction[] fs = new MyFunction[] {
      (i) => s += s2,
      (i) => s.PlusEgal(s2),
      (i) => ss += ss2,
      (i) => ss.PlusEgal(ss2),
      (i) => v += v2,
      (i) => x += x2,
      (i) => l += l2,
      (i) => { s = s1 + s2; s2 = s + s1; },
      (i) => { ss = ss1 + ss2; ss2 = ss + ss1; },
      (i) => { v = v1 + v2; v2 = v + v1; },
      (i) => { x = x1 + x2; x2 = x + x1; },
      (i) => { l = l1 + l2; l2 = l + l1; },
      (i) => s = new Scalaire(i,i,i),
      (i) => ss = new SplitScalaire(i,i,i),
      (i) => v = new Vector3(i,i,i),
      (i) => x = Voxel.GetScalaire(i, i, i),
      (i) => s.x = s.y+s.z,
      (i) => ss.x = (short)(ss.y + ss.z),
      (i) => v.x = v.y + v.z,
    };
    // Must keep the same order and length as fs, because the loop pairs the two arrays by index.
    string[] names = new string[] {
      "Scalaire += Scalaire",
      "Scalaire.PlusEgal()",
      "SplitScalaire += SplitScalaire",
      "SplitScalaire.PlusEgal()",
      "Vector3 += Vector3",
      "int += int",
      "long += long",
      "Scalaire = Scalaire + Scalaire",
      "SplitScalaire = SplitScalaire + SplitScalaire",
      "Vector3 = Vector3 + Vector3",
      "int = int + int",
      "long = long + long",
      "new Scalaire(i,i,i)",
      "new SplitScalaire(i,i,i)",
      "new Vector3(i,i,i)",
      "Voxel.GetScalaire(i,i,i)",
      "Scalaire x=y+z",
      "SplitScalaire x=y+z",
      "Vector3 x=y+z",
    };

    // Baseline cost of the loop and delegate call alone, subtracted from every measurement below.
    float vide = peser((i) => { });
    Debug.Log("Vide : " + vide);

    for (int i = 0; i < fs.Length; i++) {
      Debug.Log(names[i] + " : " + (peser(fs[i]) - vide));
    }

    Debug.Log("3627.Inv32() = " + 3627.Inv32());
  }

  protected class Voxel {//partagé, Voxel.cs
    public static int GetScalaire(int x, int y, int z) {
      // Packs x into bits 0–9, z into 10–19 and y into 20–29, the same layout as Scalaire(x, y,
      // z); values above 1023 spill into the next field.
      return x | (z << 10) | (y << 20);
    }
  }
}
