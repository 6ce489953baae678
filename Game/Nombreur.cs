/*
 * Draws a batch of numbered tiles as one mesh. The constructor makes a GameObject with a mesh and
 * a material loaded from Resources. Go fills that mesh with one box per voxel index and textures
 * each box with a tile chosen from a 10 by 10 grid by its matching number.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Nombreur
{
    public GameObject rendu;
    public Mesh mesh;
    public Neo neo;

    public Nombreur(string s)
    {
        neo = ((Neo) GameObject.Find("Jeu").GetComponent("Neo"));
        rendu = new GameObject("Nombreur");
        rendu.AddComponent(typeof(MeshFilter));
        rendu.AddComponent(typeof(MeshRenderer));
        ((MeshRenderer) rendu.GetComponent(typeof(MeshRenderer))).material = ((Material) Resources.Load(s));
        mesh = ((MeshFilter) rendu.GetComponent(typeof(MeshFilter))).mesh;
    }
    
    /// <summary>
    /// The two lists run in parallel: entry i of nombres labels entry i of frontieres.
    /// </summary>
    public virtual bool Go(IntClasse frontieres, IntClasse nombres)
    {
        mesh.Clear();
        MeshInfo m = new MeshInfo();
        int i = 0;
        while (i < frontieres.Count)
        {
            int index = frontieres[i];
            Vector3 pos = Calcule.GetVecteur(index) - new Vector3(0, 0, 0);
            neo.proceduralCube.Cube(0, pos + new Vector3(0, 0.1f, 0), 0, 1, 
                -1, 1, m, 1, 1);
            i++;
        }
        Vector2[] uvs = ((Vector2[]) m.uv.ToBuiltin(typeof(Vector2)));
        i = 0;
        while (i < frontieres.Count)
        {
            // Each entry owns four consecutive uv slots, starting at 4 * i.
            int par4 = 4 * i;
            int k = nombres[i];
            // Column z is the last digit and row x counts down from the top. k = 37 gives z = 7
            // and x = 6, so u runs from 0.7 to 0.8 and v from 0.6 to 0.7. Only k % 100 matters.
            int z = k % 10;
            int x = (99 - k % 100) / 10;
            uvs[par4 + 0] = new Vector2(0.1f * (z + 1), 0.1f * (x + 0));
            uvs[par4 + 1] = new Vector2(0.1f * (z + 0), 0.1f * (x + 0));
            uvs[par4 + 2] = new Vector2(0.1f * (z + 1), 0.1f * (x + 1));
            uvs[par4 + 3] = new Vector2(0.1f * (z + 0), 0.1f * (x + 1));
            i++;
        }
        mesh.vertices = ((Vector3[]) m.vertices.ToBuiltin(typeof(Vector3)));
        mesh.normals = ((Vector3[]) m.normals.ToBuiltin(typeof(Vector3)));
        mesh.uv = uvs;
        mesh.uv2 = ((Vector2[]) m.uv2.ToBuiltin(typeof(Vector2)));
        mesh.triangles = ((int[]) m.triangles.ToBuiltin(typeof(int)));
        return true;
    }
}
