/*
 * Stores a mesh with deduplication at two levels. Each position, normal, uv and uv2 is interned in
 * its own Index. A vertex is the four resulting indices packed into one long and interned in s2i.
 * A triangle is three vertex indices packed the same way in t2i. Transcrire unpacks both tables
 * into flat arrays for a MeshModifiable.
 */
using UnityEngine;

using System;


/// <summary>
/// Version plus compacte.
/// </summary>
public class MeshInfoCompact : MeshAbstrait {
  public Index<Vector3> p2i;
  public Index<Vector3> n2i;
  public Index<Vector3> uv2i;
  public Index<Vector3> uv22i;
  public Index<long> s2i;
  public Index<long> t2i;

  public MeshInfoCompact() {
    p2i = new Index<Vector3>();
    n2i = new Index<Vector3>();
    uv2i = new Index<Vector3>();
    uv22i = new Index<Vector3>();
    s2i = new Index<long>();
    t2i = new Index<long>();
  }

  public override int GetVertexCount() {
    return s2i.Count;
  }

  public override int GetTriangleCount() {
    return t2i.Count;
  }

  /// <summary>
  /// Every index is cast to short, so each table must stay within 32767 entries for the packed
  /// value to unpack to the same indices. uv and uv2 go through Unity's Vector2-to-Vector3
  /// conversion with z = 0.
  /// </summary>
  public int Sommet(Vector3 p, Vector3 n, Vector2 uv, Vector2 uv2) {
    short ip = (short)p2i[p];
    short @in = (short)n2i[n];
    short iu = (short)uv2i[uv];
    short iu2 = (short)uv22i[uv2];

    //Format : x:position,y:normal,z:coefficient uv,w:coefficient uv2
    long h = Donnees.LongFrom4Short(ip, @in, iu, iu2);

    return s2i[h];
  }

  public bool Triangle(int a, int b, int c) {
    // The fourth slot is always 0, so the same (a, b, c) in the same order maps to one entry.
    long h = Donnees.LongFrom4Short((short)a, (short)b, (short)c, 0);

    int n = t2i.Count;
    //assez rapide
    int t = t2i[h];

    // True only when the triangle was just added: a new entry takes the next index.
    return t == n;
  }

  public void Compresser() {
    p2i.Seal();
    n2i.Seal();
    uv2i.Seal();
    uv22i.Seal();
    s2i.Seal();
    t2i.Seal();
  }

  public override MeshModifiable Transcrire(MeshModifiable meshDst) {
    int vcount = s2i.Count;
    Vector3[] verts = new Vector3[vcount];
    Vector3[] normals = new Vector3[vcount];
    Vector2[] uv = new Vector2[vcount];
    Vector2[] uv2 = new Vector2[vcount];
    for (int i = 0; i < vcount; i++) {
      short ip; short ie; short iu; short iu2;
      Donnees.LongTo4Short(s2i[i], out ip, out ie, out iu, out iu2);
      verts[i] = p2i[ip];
      normals[i] = n2i[ie];
      uv[i] = uv2i[iu];
      uv2[i] = uv22i[iu2];
    }

    int tcount = t2i.Count;
    int[] triangles = new int[tcount * 3];
    int p = 0;
    for (int i = 0; i < tcount; i++) {
      short t1; short t2; short t3; short t4;
      Donnees.LongTo4Short(t2i[i], out t1, out t2, out t3, out t4);
      triangles[p++] = t1;
      triangles[p++] = t2;
      triangles[p++] = t3;
    }

    // Clear first sets every channel to null; tangents are not set here, so they stay null.
    meshDst.Clear();
    meshDst.SetVertices(verts);
    meshDst.SetNormals(normals);
    meshDst.SetUv(uv);
    meshDst.SetUv2(uv2);
    meshDst.SetTriangles(triangles);

    return meshDst;
  }
}
