using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Cellules : MonoBehaviour
{
    [System.NonSerialized]
    public static Dictionary<int, Cellule> i2c = new Dictionary<int, Cellule>();
    [System.NonSerialized]
    public static Dictionary<int, BoxedInt> i2n = new Dictionary<int, BoxedInt>();
    [System.NonSerialized]
    public static int compter = 0;
    [System.NonSerialized]
    public static int debug_derniere_case = -1;
    [System.NonSerialized]
    public static HashSet<int> toutesCellules = new HashSet<int>();

    [System.NonSerialized]
    public static bool printed;
    /// <summary>True while MapperMegaVoxel numbers voxels: merges then move no links, none is counted yet.</summary>
    [System.NonSerialized]
    public static bool mappage;

    //rendu des nombreurs
    [System.NonSerialized]
    public static UnityScript.Lang.Array tousNombreurs = new UnityScript.Lang.Array();
    [System.NonSerialized]
    public static IntClasse listeNombreurVoxels = new IntClasse();
    [System.NonSerialized]
    public static IntClasse listeNombreurNombres = new IntClasse();

    //ca retourne tous les voxels marchables du mega
    public static int[] GetMarchable(MegaVoxel mega)
    {
        if (mega != null && mega.surface != null)
        {
            //ça donne les voxels marchables de tout le méga
            HashSet<int> marchables = new HashSet<int>();
            foreach (int i in mega.surface)
            {
                int v = Voxel.GetScalaire(Calcule.GetVecteur(i, Architecte.largeurMegaVoxel, true)) + mega.scalaire;
                int j = default(int);
                int h = default(int);
                Voxel voxel = null;
                j = -2;
                while (j <= 2)
                {
                    h = v + j * Voxel.up;

                    // Heights already collected are skipped so no voxel is fetched twice.
                    if (marchables.Contains(h))
                    {
                        j++;
                        continue;
                    }

                    voxel = Architecte.GetVoxel(h);

                    if (voxel.Marchable())
                    {
                        marchables.Add(h);
                    }
                    j++;
                    
                }
            }
            //returne l'array de voxels marchable
            Int32[] array = new Int32[marchables.Count];
            marchables.CopyTo(array);
            return array;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Undoes MapperMegaVoxel. Neighbours lose their permission toward each walkable voxel, the
    /// cell number's dictionary entries are dropped, and the voxel goes back to 0, which means no
    /// cell.
    /// </summary>
    public static void DemapperMegaVoxel(MegaVoxel mega)
    {
        if (mega == null || mega.surface == null)
        {
            return;
        }

        int[] marchables = GetMarchable(mega);
        foreach (int i in marchables)
        {
            Voxel voxel = Architecte.GetVoxel(i, false);
            if (voxel == null || voxel.numeroCellule == 0)
            {
                continue;
            }
            foreach (int voisin in PathNode.LoadInverse(i))
            {
                // The neighbour is loaded before PermissionVers(i), which is given only the
                // target.
                PathNode.Load(voisin);
                Cellule cellule = ParVoxel(voisin);
                int permission = PathNode.PermissionVers(i);
               
                cellule.EnleverPermission(voxel.numeroCellule, permission, 1);
            }
            if (i2c.ContainsKey(voxel.numeroCellule))
            {
                i2c.Remove(voxel.numeroCellule);
            }
            if (i2n.ContainsKey(voxel.numeroCellule))
            {
                i2n.Remove(voxel.numeroCellule);
            }
            voxel.numeroCellule = 0;
        }
    }
    
    /// <summary>
    /// Each walkable voxel's permission-0 neighbours are pulled into its cell. Unnumbered ones join
    /// the cell, and ones in another cell get merged. Permissions 1 to 3 then record links to other
    /// cells.
    /// </summary>
    public static void MapperMegaVoxel(MegaVoxel mega)
    {
        if (mega == null || mega.surface == null)
        {
            return;
        }
        int[] marchables = GetMarchable(mega);

        mappage = true;
        foreach (int i in marchables)
        {
            Voxel voxel = Architecte.GetVoxel(i);
            Cellule cellule = ParVoxel(voxel);
            int[] startNode = PathNode.Load(i);
            int precedent = default(int);
            while (PathNode.Reload(startNode) != 0 && PathNode.Check(precedent, 0) != 0)
            {
                voxel = Architecte.GetVoxel(PathNode.next[0]);
                if (voxel.numeroCellule == 0)
                {
                    voxel.numeroCellule = cellule.numeroCellule;
                    cellule.count = cellule.count + 1;
                }
                else
                {
                    if (!cellule.Contient(PathNode.next[0]))
                    {
                        // Engloutir can return a different cell than the one it was called on, so
                        // later steps use its result.
                        cellule = cellule.Engloutir(ParVoxel(PathNode.next[0]));
                    }
                }
                precedent++;
            }
        }
        mappage = false;

        // Links are read once every voxel has its cell, so none names a cell that a later merge
        // removes. Permission 0 links stay inside a cell, so nothing is added for them. Each link is
        // counted once, by its source: the links into this mega-voxel are counted when the
        // mega-voxel they leave is mapped.
        foreach (int i in marchables)
        {
            Cellule cellule = ParVoxel(i);
            int[] startNode = PathNode.Load(i);
            int precedent = default(int);
            int k = 0;
            while (k < PathNode.AUCUNE)
            {
                while (PathNode.Reload(startNode) != 0 && PathNode.Check(precedent, ((byte) k)) != 0)
                {
                    if (!cellule.Contient(PathNode.next[0]))
                    {
                        cellule.AjouterPermission(ParVoxel(PathNode.next[0]).numeroCellule, k, 1);
                    }
                    precedent++;
                }
                k++;
            }
        }
    }
    
    /// <summary>
    /// i2c can map an old number to the cell that absorbed it, and i2n counts voxels still carrying
    /// each number. Example: a voxel holds 5 and i2c[5] is cell 3. Then i2n[5] drops by one, i2n[3]
    /// rises by one, and the voxel now holds 3. When a count reaches 0, its old number's entries
    /// are removed.
    /// </summary>
    public static Cellule ParVoxel(Voxel v)
    {
        Cellule c = null;
        try
        {
            if (v.numeroCellule == 0)
            {
                // 0 means no cell. It and any missing key fall into the catch, which seeds a new
                // cell at this voxel.
                throw new Exception("wouf");
            }

            int numero = v.numeroCellule;
            c = i2c[numero];
            int numeroFinale = c.numeroCellule;
            if (numero != numeroFinale)
            {
                i2n[numero].n = i2n[numero].n - 1;
                i2n[numeroFinale].n = i2n[numeroFinale].n + 1;
                if (i2n[numero].n == 0)
                {
                    i2n.Remove(numero);
                    i2c.Remove(numero);
                }
                v.numeroCellule = numeroFinale;
            }
        }
        catch (Exception)
        {
            c = new Cellule(v.index);
            v.numeroCellule = c.numeroCellule;
            // The voxel that seeds the cell is its first one.
            c.count = 1;
        }
        return c;
    }
    
    public static Cellule ParVoxel(int index) {
        return ParVoxel(Architecte.GetVoxel(index));
    }

    //cette fonction est utilisée par Architecte.Briquer et doit maintenir la permission de src-dst dans le graph des cellules
    //Que src ne change pas de permission

    //ok c'est bon là normalement on a un graph semblable avec le graph non orienté de pathfind
    public static void ChangerPermission(int src, int dst, int ancienneP, int nouvelleP)
    {
        Cellule a = null;
        Cellule b = null;

        if (ancienneP < nouvelleP)
        {
            a = Cellules.ParVoxel(src);
            b = Cellules.ParVoxel(dst);
            //on doit séparer une cellule à partrir d'un voxel appelé src
            
            // A link between two cells that gets worse or goes is counted at its new permission.
            if (a.numeroCellule != b.numeroCellule)
            {
                a.EnleverPermission(b.numeroCellule, ancienneP, 1);
                a.AjouterPermission(b.numeroCellule, nouvelleP, 1);
            }
            else if (ancienneP == 0 && PathNode.Load(dst) == null)
            {
                // dst is no longer walkable, so no path reaches it: src's side splits off (flooded
                // from src, as said above) only when src no longer reaches the first voxel of the
                // cell beside dst, which stays in the cell and becomes its sample.
                int reste = -1;
                foreach (int d in new int[] { 1, -1, Voxel.forward, -Voxel.forward })
                    if (reste < 0 && a.Contient(dst + d) && PathNode.Load(dst + d) != null)
                        reste = dst + d;
                if (reste >= 0 && !a.ExisteCheminInterne(src, reste))
                {
                    new Cellule(src, true);
                }
                if (reste >= 0)
                    a.indexEchantillon = reste;
            }
        }
        else if (ancienneP > nouvelleP)
        {
            a = Cellules.ParVoxel(src);
            b = Cellules.ParVoxel(dst);
            //si elles sont connecté par une autre case on passe, l'as déjà été vérifié dans la séparation
            if (a.numeroCellule == b.numeroCellule)
            {
                return;
            }
            
            if (nouvelleP == 0)
            {
                // The cell with fewer voxels is absorbed. On a tie, b is absorbed into a.
                if (a.count < b.count)
                {
                    b.Engloutir(a);
                }
                else
                {
                    a.Engloutir(b);
                }
            }
            else
            {
                a.EnleverPermission(b.numeroCellule, ancienneP, 1);
                a.AjouterPermission(b.numeroCellule, nouvelleP, 1);
            }
        }
    }

    public static int[] TrouverCheminVersEnsemble(int indexA, IntClasse ensembleVoxels, int permissions)
    {
        return null;
    }
    
    public static void Initialiser(IntClasse marchable)
    {
        foreach (int i in marchable)
        {
            Assigner(i);
        }
        Nettoyer(marchable);
    }
    
    //ok normalement PathNode.floche fonctionne, vu que la fonction trouvera les bouts de déco
    public static void Nettoyer(IntClasse changees)
    {
        PathNode.Floche();
    }
    
    //pour les fonctions assigner il semble être seulement utilisé par le constructeur, mais bon reassigner est utilisé partout apparémment
    public static void Assigner(int index)
    {
        printed = true;
        
        Reassigner(index);
        
        printed = false;
    }
    
    /// <summary>
    /// Checks from two below to one above index. Only changes in walkability call a handler, so
    /// repeated calls on an unchanged column do nothing.
    /// </summary>
    public static void Reassigner(int index)
    {
        //celui en changement
        Voxel v = null;
        //celui en voisinage
        int voisin;
        int j;
        j = -2;
        while (j <= 1)
        {
            voisin = index + j * Voxel.up;
            v = Architecte.GetVoxel(voisin);
            if (v.Marchable())
            {
                if (!toutesCellules.Contains(voisin))
                {
                    MaintenantMarchable(voisin);
                }
            }
            else
            {
                if (toutesCellules.Contains(voisin))
                {
                    MaintenantBloquee(voisin);
                }
            }
            j++;
        }
    }
    
    public static void MaintenantMarchable(int index)
    {
        toutesCellules.Add(index);
        debug_derniere_case = index;
    }
    
    public static void MaintenantBloquee(int index)
    {
        Voxel v = Architecte.GetVoxel(index);
        // The voxel leaves its cell, which is forgotten once it has none left.
        Cellule c;
        if (i2c.TryGetValue(v.numeroCellule, out c) && --c.count <= 0)
            i2c.Remove(c.numeroCellule);
        // Reset to 0 so that a later ParVoxel on this voxel seeds a new cell.
        v.numeroCellule = 0;
        toutesCellules.Remove(index);
    }
    
    
    
    //nombreurs rendu
    public static void PrintVoxelTask(int index, int datum)
    {
        listeNombreurVoxels.Add(index);
        listeNombreurNombres.Add(datum);
        //max 32 300 verts alors max verts/12 60 000 limite de segurité à 16250 histoire d'être certain le limite est à 16383
        if (listeNombreurVoxels.Count >= 16250)
        {
            PrintVoxelFlush();
        }
    }
    
    /// <summary>
    /// Each flush makes a new GameObject and mesh for the pending batch. The lists are emptied
    /// afterwards so the next batch starts at index 0.
    /// </summary>
    public static void PrintVoxelFlush()
    {
        Nombreur n = new Nombreur("Materials/Nombres");
        n.Go(listeNombreurVoxels, listeNombreurNombres);
        tousNombreurs.Add(n);
        listeNombreurVoxels.Clear();
        listeNombreurNombres.Clear();
    }
    
    /// <summary>
    /// Empties and destroys every batch mesh and its object, and forgets the batches.
    /// </summary>
    public static void PrintVoxelClear()
    {
        int i = 0;
        while (i < tousNombreurs.Count)
        {
            Nombreur n = ((Nombreur) tousNombreurs[i]);
            n.mesh.Clear();
            Destroy(n.mesh);
            Destroy(n.rendu);
            i++;
        }
        tousNombreurs.Clear();
    }
    
    //printall en recalculant avec le vec3
    public static void PrintAll()
    {        
        // Minimums start at the world width and maximums at 0. With no cells, the log reads
        // (largeurMonde, largeurMonde) - (0, 0).
        int minX = Architecte.largeurMonde;
        int minZ = Architecte.largeurMonde;
        int maxX = 0;
        int maxZ = 0;
        PrintVoxelClear();

        Vector3 position;
        foreach (int i in toutesCellules)
        {
            Voxel v = Architecte.GetVoxel(i);
            position = v.GetPosition();
            int x = (int) position.x;
            int z = (int) position.z;
            minX = Mathf.Min(minX, x);
            minZ = Mathf.Min(minZ, z);
            maxX = Mathf.Max(maxX, x);
            maxZ = Mathf.Max(maxZ, z);
            // Labels run from 1 to 99 for positive cell numbers and are 0 when there is no cell.
            // This matches the 0 to 99 tiles of Nombreur. Example: 250 % 99 = 52, which gives 53.
            PrintVoxelTask(i, ((v.numeroCellule != 0) ? ((v.numeroCellule % 99) + 1) : 0));
        }
        PrintVoxelFlush();
        
        string log = string.Empty;
        log = log + "Cellules.compter = " + compter + " (" + toutesCellules.Count + ")\n";
        log = log + "(" + minX + ", " + minZ + ") - (" + maxX + ", " + maxZ + ")\n";
        Debug.Log(log);
    }
    
    public static string VoxelToString(int index)
    {
        return "Voxel:" + index + "(" + Voxel.GetX(index) + "," + Voxel.GetY(index) + "," + Voxel.GetZ(index) + ")";
    }
}
