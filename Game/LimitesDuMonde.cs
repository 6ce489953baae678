/*
 * Lays out a grid of numbered tiles as children of this object and shows them only in editor mode.
 * The constructor fixes an 8 by 8 grid and a 3 by 3 table of prefab paths. For each cell, Start
 * picks the table row by whether the cell is in the first, a middle or the last row, and the entry
 * by column in the same way, so borders and corners get their own pieces. Update then switches
 * every child on or off each frame from Architecte.editorMode.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class LimitesDuMonde : MonoBehaviour
{
    public int grid_x;
    public int grid_z;

    /// <summary>
    /// Rows of resource paths: row 0 serves the first grid row, row 2 the last, row 1 those
    /// between; within a row, columns follow the same pattern.
    /// </summary>
    public UnityScript.Lang.Array GridPlanes;

    /// <summary>
    /// Shared by all instances and reassigned by each Start from the "Jeu" object.
    /// </summary>
    [NonSerialized]
    public static Log logger;

    public LimitesDuMonde()
    {
        this.grid_x = 8;
        this.grid_z = 8;
        this.GridPlanes = new string[][]
        {
            new string[3]
            {
                "Prefabs/GUI/Grid/Grid_Plane_1",
                "Prefabs/GUI/Grid/Grid_Plane_2",
                "Prefabs/GUI/Grid/Grid_Plane_3"
            },
            new string[3]
            {
                "Prefabs/GUI/Grid/Grid_Plane_4",
                "Prefabs/GUI/Grid/Grid_Plane_5",
                "Prefabs/GUI/Grid/Grid_Plane_6"
            },
            new string[3]
            {
                "Prefabs/GUI/Grid/Grid_Plane_7",
                "Prefabs/GUI/Grid/Grid_Plane_8",
                "Prefabs/GUI/Grid/Grid_Plane_9"
            }
        };
    }

    public virtual void Start()
    {
        logger = (Log) GameObject.Find("Jeu")
            .GetComponent("Log");
        LimitesDuMonde.logger.Info(
            "LimitesDuMonde.Start()");
        int ligneModele = 0;
        string prefab = null;
        for (int rangee = 0; rangee < this.grid_x; ++rangee)
        {
            // The first test wins, so a grid with one row uses only template row 0.
            if (rangee == 0)
                ligneModele = 0;
            else if (rangee == this.grid_x - 1)
                ligneModele = 2;
            else
                ligneModele = 1;
            for (int colonne = 0; colonne < this.grid_z;
                 ++colonne)
            {
                // Entries hold string arrays, so each row is coerced to a UnityScript Array before
                // indexing.
                object ligne = this.GridPlanes[ligneModele];
                if (!(ligne is UnityScript.Lang.Array))
                    ligne = RuntimeServices.Coerce(ligne,
                        typeof(UnityScript.Lang.Array));
                UnityScript.Lang.Array array = (UnityScript.Lang.Array) ligne;
                LimitesDuMonde.logger.Debug(
                    RuntimeServices.op_Addition(
                        "LimitesDuMonde.Start() gridNames ",
                        array));
                if (colonne == 0)
                    prefab = (string) array[0];
                else if (colonne == this.grid_z - 1)
                    prefab = (string) array[2];
                else
                    prefab = (string) array[1];
                // Cells are 256 units apart, and each tile sits at its cell centre; row 1, column
                // 2 lands at (640, 0, 384).
                Vector3 position =
                    new Vector3(colonne * 256 + 128,
                        0f,
                        rangee * 256 + 128);
                LimitesDuMonde.logger.Debug(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition(
                                "LimitesDuMonde.Start() instantiating ",
                                prefab),
                            " for grid_plane_"),
                        rangee * 8 + colonne));
                GameObject dalle =
                    (GameObject) Instantiate(
                        Resources.Load(prefab), position,
                        Quaternion.identity);
                // The prefab needs at least one TextMesh among its children, since the first one
                // found receives the label.
                TextMesh textMesh =
                    (TextMesh) dalle
                        .GetComponentsInChildren(
                            typeof(TextMesh))[0];
                // The label is rangee * 8 + colonne; row 1, column 2 shows 10.
                textMesh.text =
                    RuntimeServices.op_Addition(
                        string.Empty,
                        rangee * 8 + colonne);
                // Parenting under this object is what lets Update find the tile and toggle it.
                dalle.transform.parent =
                    this.transform;
            }
        }
    }

    public virtual void Update()
    {
        // Runs every frame, so a change of editor mode shows on the next frame; it toggles every
        // child, not only the tiles made in Start.
        IEnumerator enumerator =
            UnityRuntimeServices.GetEnumerator(
                this.transform);
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            if (!(current is Transform))
                current = RuntimeServices.Coerce(current, typeof(Transform));
            Transform enfant = (Transform) current;
            enfant.gameObject.SetActive(
                Architecte.editorMode);
            UnityRuntimeServices.Update(
                enumerator,
                enfant);
        }
    }

    public virtual void Main()
    {
    }
}
