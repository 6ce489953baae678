/*
 * Builds a terrain layer mesh from a list of voxel scalars and per-voxel face masks, with one
 * textured piece per exposed face. CreateLayer walks the list. For each face bit that is set,
 * GetTapisUv gives a four-bit code for which of the face's edges continue into neighbouring faces.
 * The voxel, the face and that code then go to the shared procedural cube builder, which appends
 * the geometry into one MeshInfo. Start must run first, because it caches the Neo component found
 * on the "Jeu" object, and CreateLayer needs it.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Layer : MonoBehaviour
{
    /// <summary>
    /// Set in Start; CreateLayer reaches the procedural cube builder through it, so it must be set
    /// before any layer is built.
    /// </summary>
    public Neo neo;

    public virtual void Start()
    {
        neo = (Neo) GameObject.Find("Jeu").GetComponent("Neo");
    }

    public virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.C))
            return;
    }

    /// <summary>
    /// Liste and Configs are parallel arrays: Configs[i] holds one bit per face of the voxel whose
    /// scalar is Liste[i]. Objet is cleared and fully replaced, so it ends up holding only this
    /// call's faces.
    /// </summary>
    public virtual void CreateLayer(
        int[] Liste,
        byte[] Configs,
        int Type,
        Mesh Objet
    )
    {
        MegaVoxel megaVoxel = null;
        GameObject dernierRenderer = null;
        MeshInfo meshInfo = new MeshInfo();
        BuiltinMeshInfo builtinMeshInfo = null;
        Objet.Clear();
        for (int i = 0; i < Liste.Length; ++i)
        {
            megaVoxel = Architecte
                .megaVoxels[Voxel
                    .GetGScalaire(Liste[i])];
            // A new BuiltinMeshInfo is made only when the renderer differs from the previous
            // entry's, so runs of voxels sharing a renderer reuse one.
            if (megaVoxel.terrainRenderer != dernierRenderer)
            {
                builtinMeshInfo =
                    new BuiltinMeshInfo(megaVoxel.terrainRenderer);
                dernierRenderer = megaVoxel.terrainRenderer;
            }

            // A clear bit means that face is hidden, and it produces no geometry.
            for (int face = 0; face < 6; ++face)
            {
                if (!Calcule.GetBit(Configs[i],
                        face))
                    continue;
                // The edge code becomes the x of the Vector2 passed to Tapis; for example, code 5
                // gives (5, 1).
                int tapisUv = this.GetTapisUv(Liste[i],
                    Calcule.FaceIndexToConfig(face), Liste,
                    Configs);
                this.neo.proceduralCube.Tapis(
                    Architecte.GetVoxel(Liste[i]),
                    Calcule.FaceIndexToConfig(face),
                    meshInfo, builtinMeshInfo,
                    new Vector2(tapisUv,
                        1f), Type);
            }
        }

        // Geometry is copied into the Unity mesh only after every face is appended, with vertices
        // before triangles so the indices match the new vertex count.
        Objet.vertices =
            (Vector3[]) meshInfo.vertices.ToBuiltin(
                typeof(Vector3));
        Objet.normals =
            (Vector3[]) meshInfo.normals.ToBuiltin(
                typeof(Vector3));
        Objet.uv =
            (Vector2[]) meshInfo.uv.ToBuiltin(
                typeof(Vector2));
        Objet.uv2 =
            (Vector2[]) meshInfo.uv2.ToBuiltin(
                typeof(Vector2));
        Objet.triangles =
            (int[]) meshInfo.triangles.ToBuiltin(
                typeof(int));
    }

    /// <summary>
    /// Returns a 0–15 mask for one face of voxel scalaire: corners 0 to 3 add 1, 2, 4 and 8. A
    /// corner sets its bit when the voxel chosen for that edge is found in liste with the tested
    /// face bit set in configs. A negative BinarySearch result means the voxel is absent, and the
    /// bit stays clear. If only corners 0 and 2 match, the result is 1 + 4 = 5.
    /// </summary>
    public virtual int GetTapisUv(
        int scalaire,
        byte face,
        int[] liste,
        byte[] configs
    )
    {
        int tapis = 0;
        // Entry 0 is the face's own direction; entries 1 to 4 give the neighbour direction for
        // each edge.
        byte[] localDirection =
            Calcule.GetLocalDirection(face);
        Voxel voxelCourant = null;
        Voxel voxelVoisin = null;
        Voxel voxelDessus = null;
        Voxel voxelDessous = null;

        int decalage = 0;
        int decalageFace = 0;
        int branche = 0;
        int bit = 0;
        int direction = 0;
        int position = 0;
        int inverse = 0;
        for (int coin = 0; coin < 4; ++coin)
        {
            // Each case sets the edge's neighbour direction, its inverse, the bit value, and
            // branche, the corner index tested against voxelDessus in the fourth branch.
            switch (coin)
            {
                case 0:
                    decalage =
                        Calcule.ConfigToScalaire(localDirection[1]);
                    branche = 2;
                    bit = 1;
                    direction = localDirection[1];
                    inverse = Calcule.InvertConfig(
                        localDirection[1]);
                    break;
                case 1:
                    decalage =
                        Calcule.ConfigToScalaire(localDirection[3]);
                    branche = 3;
                    bit = 2;
                    direction = localDirection[3];
                    inverse = Calcule.InvertConfig(
                        localDirection[3]);
                    break;
                case 2:
                    decalage =
                        Calcule.ConfigToScalaire(localDirection[2]);
                    branche = 0;
                    bit = 4;
                    direction = localDirection[2];
                    inverse = Calcule.InvertConfig(
                        localDirection[2]);
                    break;
                case 3:
                    decalage =
                        Calcule.ConfigToScalaire(localDirection[4]);
                    branche = 1;
                    bit = 8;
                    direction = localDirection[4];
                    inverse = Calcule.InvertConfig(
                        localDirection[4]);
                    break;
            }

            // Offsets add to scalars, so four voxels are probed: this one, its edge neighbour, and
            // that neighbour shifted outward (dessus) or inward (dessous) along the face
            // direction.
            decalageFace = Calcule.ConfigToScalaire(localDirection[0]);
            voxelCourant = Architecte.GetVoxel(scalaire);
            voxelVoisin =
                Architecte.GetVoxel(scalaire + decalage);
            voxelDessus =
                Architecte.GetVoxel(scalaire + decalage + decalageFace);
            voxelDessous =
                Architecte.GetVoxel(scalaire + decalage - decalageFace);
            // The tests run in priority order, and only the first one that applies decides the
            // edge. Here the current voxel's branching for this corner points at the inward
            // diagonal, so that voxel's same face is checked.
            if (voxelCourant.GetCroute() &&
                (Voxel.GetBranchement(voxelCourant.niveaux, coin) ==
                 scalaire + decalage - decalageFace))
            {
                position = Calcule.BinarySearch(liste,
                    scalaire + decalage - decalageFace);
                if (position >= 0 && (configs[position] &
                                      localDirection[0]) !=
                    0)
                    tapis += bit;
            }
            else if (!voxelVoisin.check)
            {
                // The edge neighbour is unchecked, so this voxel's own face toward it decides the
                // edge.
                position = Calcule.BinarySearch(liste, scalaire);
                if (position >= 0 && (configs[position] &
                                      direction) != 0)
                    tapis += bit;
            }
            else if (!voxelDessus.check)
            {
                // The outward diagonal is unchecked, so the neighbour showing the same face
                // decides the edge.
                position = Calcule.BinarySearch(liste,
                    scalaire + decalage);
                if (position >= 0 && (configs[position] &
                                      localDirection[0]) !=
                    0)
                    tapis += bit;
            }
            else if (voxelDessus.GetCroute() &&
                     Voxel.GetBranchement(
                         voxelDessus.niveaux, branche) == scalaire)
            {
                position = Calcule.BinarySearch(liste,
                    scalaire + decalage + decalageFace);
                if (position >= 0 && (configs[position] &
                                      localDirection[0]) !=
                    0)
                    tapis += bit;
            }
            else
            {
                // Otherwise the outward diagonal decides, through its face in the inverted
                // neighbour direction.
                position = Calcule.BinarySearch(liste,
                    scalaire + decalage + decalageFace);
                if (position >= 0 && (configs[position] &
                                      inverse) != 0)
                    tapis += bit;
            }
        }

        return tapis;
    }

    public virtual void Main()
    {
    }
}
