using UnityEngine;

namespace Geometrie {
  public static class Cube {
    public static Face[] f; //Les 6 facettes du cube
    public static Sommet[] s; //Les 8 sommets du cube
    public static Arete[] a; //Les 24 arêtes orientées du cube

    /// <summary>
    /// Builds the unit cube topology once: 6 faces, 8 vertices and 24 directed edges, where edge i
    /// and i + 12 run along the same segment in opposite directions.
    /// </summary>
    static Cube() {
      //initialisation des vecteurs
      f = new Face[6];
      for (int i = 0; i < 6; i++) {
        f[i] = new Face(i);
      }
      s = new Sommet[8];
      for (int i = 0; i < 8; i++) {
        s[i] = new Sommet(i);
      }
      a = new Arete[24];
      for (int i = 0; i < 24; i++) {
        a[i] = new Arete(i);
      }

      /*dépendances des faces, sommets, arêtes*/
      f[0].s = new Sommet[] { s[0], s[1], s[3], s[2] };
      f[0].a = new Arete[] { a[0], a[1], a[2], a[3] };
      f[0].normale = Vector3.up;

      f[1].s = new Sommet[] { s[1], s[0], s[4], s[5] };
      f[1].a = new Arete[] { a[12], a[4], a[8], a[17] };
      f[1].normale = Vector3.forward;

      f[2].s = new Sommet[] { s[2], s[3], s[7], s[6] };
      f[2].a = new Arete[] { a[14], a[6], a[10], a[19] };
      f[2].normale = -Vector3.forward;

      f[3].s = new Sommet[] { s[3], s[1], s[5], s[7] };
      f[3].a = new Arete[] { a[13], a[5], a[9], a[18] };
      f[3].normale = Vector3.right;

      f[4].s = new Sommet[] { s[0], s[2], s[6], s[4] };
      f[4].a = new Arete[] { a[15], a[7], a[11], a[16] };
      f[4].normale = -Vector3.right;

      f[5].s = new Sommet[] { s[6], s[7], s[5], s[4] };
      f[5].a = new Arete[] { a[22], a[21], a[20], a[23] };
      f[5].normale = -Vector3.up;

      //positions des sommets
      Vector3 X = Vector3.right * -0.5f;
      Vector3 x = Vector3.right * 0.5f;
      Vector3 Y = Vector3.up * 0.5f;
      Vector3 y = Vector3.up * -0.5f;
      Vector3 Z = Vector3.forward * 0.5f;
      Vector3 z = Vector3.forward * -0.5f;
      s[0].position = X + Y + Z;
      s[1].position = x + Y + Z;
      s[2].position = X + Y + z;
      s[3].position = x + Y + z;
      s[4].position = X + y + Z;
      s[5].position = x + y + Z;
      s[6].position = X + y + z;
      s[7].position = x + y + z;
      //retour aux arêtes
      for (int iF = 0; iF < 6; iF++) {
        for (int iA = 0; iA < 4; iA++) {
          Ajouter<Arete>(f[iF].s[iA].a, f[iF].a[iA]);
          f[iF].a[iA].f[0] = f[iF];
          f[iF].a[iA].s[0] = f[iF].s[iA];
          f[iF].a[iA].s[1] = f[iF].s[(iA + 1) % 4];
          f[iF].a[iA].vecteur = f[iF].a[iA].s[1].position - f[iF].a[iA].s[0].position;
        }
      }
      for (int i = 0; i < 8; i++) {
        //orientation de la face à partir du sommet (ceci est valable pour toutes les faces)
        Vector3 a = s[i].a[1].vecteur - s[i].a[0].vecteur;
        Vector3 b = s[i].a[2].vecteur - s[i].a[1].vecteur;
        Vector3 c = s[i].a[0].vecteur + s[i].a[1].vecteur + s[i].a[2].vecteur;
        // The sign of the triple product tells whether the three edges run the required way round;
        // swapping two reverses that order.
        if (Vector3.Dot(Vector3.Cross(a, b), c) < 0f) {
          //le mod 3 n'est pas respecté
          //on inverse l'ordre des deux dernières arêtes
          Arete t = s[i].a[1];
          s[i].a[1] = s[i].a[2];
          s[i].a[2] = t;
        }
        for (int j = 0; j < 3; j++) {
          // Each vertex face is the face that owns the matching outgoing edge, so faces follow the
          // edge order.
          s[i].f[j] = s[i].a[j].f[0];
        }
      }
      //conclusion des arêtes
      for (int i = 0; i < 12; i++) {
        // Relies on edge i and edge i + 12 being the two directions of one segment; each takes the
        // face of its twin as second face.
        a[i].f[1] = a[i + 12].f[0];
        a[i + 12].f[1] = a[i].f[0];
      }

    }

    private static void Ajouter<T>(T[] array, T obj) {
      //on ajoute l'arête au sommet
      int j = 0;
      // Fills the first null slot; a fourth entry into a full array throws.
      while (j < array.Length && array[j] != null) {
        j++;
      }
      array[j] = obj;
    }
  }

  public class Face {
    public int iFace;
    public Sommet[] s; ///tableau sommets -> l'ordre des sommets est en sens trigonométrique
    public Arete[] a; //tableau arêtes : les frontières, dans le même ordre que les sommets (les autres sont en f)
    public Vector3 normale;

    public Face(int i) {
      iFace = i;
      s = new Sommet[4];
      a = new Arete[4];
    }
  }

  public class Sommet {
    public int iSommet;
    public Face[] f; //les faces contenues dans ce sommet sont dans le même ordre que les arêtes et les sommets de la face f[0], (sommets[i].f[i] == direction[i].f[0] où i < 2 : dans une head arêtes en leur sommet, dans queue faces en le même), puis tournoie ccw
    public Arete[] a; //les trois arêtes sont dans le sens des faces, arête[i] est contigü à face[i] et arête[i+1] d'où l'ordre des sommets qui va dans le sens direct des aiguilles d'une montre (arbitrairement)... (le fameux mod 3 = -1)
    public Vector3 position;

    public Sommet(int i) {
      iSommet = i;
      f = new Face[3];
      a = new Arete[3];
    }
  }

  public class Arete {
    public int iArete;
    public Face[] f; //les deux faces, dans le même sens. f[0] -> je peux dire de face[i] que c'est la tète de l'arête (formée par l'ordre des sommets qui la définissent d'ailleurs)
    public Sommet[] s; //sa tète est formée par s[0]
    public Vector3 vecteur;

    public Arete(int i) {
      iArete = i;
      f = new Face[2];
      s = new Sommet[2];
    }
  }
}
