/*
 * Places distant island objects at random spots around the origin. Each one either fills its mesh
 * from a text file or shares the mesh of an already loaded island it was copied from. The static
 * part builds a multi-level voxel hierarchy in which a level r cell has edge Base^r. Each level
 * keeps its VoxelDistant objects, real corner positions and corner face bits in dictionaries keyed
 * by GetVoxelKey. Steps run through VoxelDistant.Preparer stages classify cells by etat (0 not yet
 * computed, 1 empty, 2 solid, 3 has faces), gather corners from the level below and choose visible
 * faces. RendreVoxelDistant then turns those faces into triangles in a MeshAugmentable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class IleDistante : MonoBehaviour
{
    public delegate void TerrainSimple(int min, int max, int resolution, int config, MeshAugmentable meshInfo);
    /// <summary>
    /// Draws one cube face: iConfig is both the face bit and the direction index, and a to d index
    /// four corners of s in drawing order.
    /// </summary>
    private delegate void RenduFace(int iConfig, Vector3[] s, int a, int b, int c, int d);

    /// <summary>
    /// File read by Start; Nouvelle drops its last 12 characters to name the object.
    /// </summary>
    public String path;
    public Material material;
    public SuperMesh superMesh;
    /// <summary>
    /// Set at the end of Start's loading; copies poll it before sharing the mesh, and Start skips
    /// loading when it is already true.
    /// </summary>
    public bool ready;
    /// <summary>
    /// Source island whose mesh this one shares once that source is ready; set by the copying
    /// overload of Nouvelle.
    /// </summary>
    public IleDistante copie;
    [NonSerialized]
    public static int Base = 2;
    [NonSerialized]
    public static Classeur<Dictionary<long, VoxelDistant>> dicoDistant = new Classeur<Dictionary<long, VoxelDistant>>();
    [NonSerialized]
    public static Classeur<Dictionary<long, Vector3>> dicoCoins = new Classeur<Dictionary<long, Vector3>>();
    [NonSerialized]
    public static Classeur<Dictionary<long, int>> dicoConfigs = new Classeur<Dictionary<long, int>>();
    [NonSerialized]
    public static TerrainSimple CreerTerrainSimple = delegate(int min, int max, int resolution, int config, MeshAugmentable meshInfo) { };
    public static Vector3 RandomPosition()
    {
        Vector2 randPos = Vector2.zero;
        // Rejection loop: redraws until the horizontal point lies at least 2500 from the origin,
        // so the result falls in a ring between 2500 and 10000.
        while (randPos.magnitude < 2500)
            randPos = 10000 * UnityEngine.Random.insideUnitCircle;
        float x = randPos.x;
        // Integer height from -300 to 299, since the int overload of Random.Range excludes its
        // maximum.
        int y = UnityEngine.Random.Range(-300, 300);
        float z = randPos.y;
        return new Vector3(x, y, z);
    }
    public static Quaternion RandomRotation()
    {
        Vector2 randPos = UnityEngine.Random.insideUnitCircle;
        // Only yaw varies, because the look direction has no y component and up is Vector3.up.
        Vector3 randPos3 = new Vector3(randPos.x, 0, randPos.y).normalized;
        return Quaternion.LookRotation(randPos3, Vector3.up);
    }
    public static IleDistante Nouvelle(String path)
    {
        // Substring needs a path of at least 12 characters or it throws; the MeshFilter and
        // MeshRenderer are added here so Start can set the renderer's material.
        GameObject objet = new GameObject("IleDistante " + path.Substring(0, path.Length - 12), new Type[] {typeof(MeshFilter), typeof(MeshRenderer)});
        objet.layer = 18;
        objet.transform.position = RandomPosition();
        objet.transform.rotation = RandomRotation();
        IleDistante ile = (IleDistante)(objet.AddComponent(typeof(IleDistante)));
        ile.path = path;
        return ile;
    }
    public static IleDistante Nouvelle(IleDistante ile)
    {
        // Clones the source object at a new random place; the clone's Start then waits on copie
        // instead of reading the file again.
        GameObject objetCopie = (GameObject)(UnityEngine.Object.Instantiate(ile.gameObject, RandomPosition(), RandomRotation()));
        IleDistante ileCopie = (IleDistante)(objetCopie.GetComponent(typeof(IleDistante)));
        ileCopie.copie = ile;
        return ileCopie;
    }
    public virtual IEnumerator Start()
    {
        // Runs as a coroutine; a default material and a found or added SuperMesh are in place
        // before any loading, so Charger has a mesh holder to fill.
        if (!material)
            material = (Resources.Load("Materials/Briques_SansLightmap") as Material);
        gameObject.renderer.material = material;
        if (!superMesh)
            superMesh = (SuperMesh)(gameObject.GetComponent(typeof(SuperMesh)));
        if (!superMesh)
            superMesh = (SuperMesh)(gameObject.AddComponent(typeof(SuperMesh)));
        // Loads only when a path is set and the island is not already ready.
        if (!(String.IsNullOrEmpty(path) || (path == String.Empty) || ready))
        {
            if (copie)
            {
                // Polls once per frame until the source has finished loading, then references its
                // SuperMesh instead of parsing the file again.
                while (!(copie.ready))
                    yield return new WaitForSeconds(0);
                superMesh = SuperMesh.Ref(copie.superMesh, gameObject);
            }
            else
            {
                Charger(File.ReadAllText(path));
            }
            // Marks loading done, which releases any copies polling this island.
            ready = true;
        }
    }
    public virtual void Update()
    {
    }
    public static String Encoder(MeshInfoClasse meshInfo)
    {
        // Serialises through ObjetDynamiques and DataNode, the same pair Charger reads text back
        // with.
        return DataNode.ToString(ObjetDynamiques.GetData(meshInfo));
    }
    public virtual void Charger(String data)
    {
        DataNode noeud = DataNode.FromString(data);
        Donnees.Log("IleDistante.Charger() : " + noeud.type + ", " + noeud.items.length + ", " + noeud.p.Count);
        System.Object loaded = ObjetDynamiques.LoadData(noeud);
        Donnees.Log("loaded is " + loaded.GetType());
        // The as cast gives null when LoadData returns some other type.
        MeshInfoClasse meshInfo = (loaded as MeshInfoClasse);
        superMesh.SetMesh(meshInfo);
    }
    public static Vector3 RoundVecteur(Vector3 p, float scale)
    {
        // Shifts by half a unit, divides by the cell size, goes through Calcule.FloorVecteur, then
        // scales back and undoes the shift; GetCentre adds half a cell to this to reach the cell
        // centre.
        return Calcule.FloorVecteur((p + Vector3.one / 2) / scale) * scale - Vector3.one / 2;
    }
    public static Vector3 GetCentre(Vector3 arrondi, float scale)
    {
        return arrondi + Vector3.one * scale / 2;
    }
    public static Vector3 GetSommet_8(Vector3 arrondi, float scale, int i)
    {
        // Corner i is the cell centre plus the Cubeur.SommetsDefaut offset times scale.
        return GetCentre(arrondi, scale) + Cubeur.SommetsDefaut[i] * scale;
    }
    public static Vector3 GetSommet_Exp3(Vector3 arrondi, int Base, float scale, int j)
    {
        // Splits j into base-Base digits per axis and maps them to -0.5..0.5; with Base 2, j = 5
        // gives digits (1, 0, 1) and so (0.5, -0.5, 0.5), one of the eight corners.
        Vector3 gridPos = new Vector3((j % Base), (j / Base % Base), (j / Base / Base % Base)) / (Base - 1) - Vector3.one * 0.5F;
        return GetCentre(arrondi, scale) + gridPos * scale;
    }
    public static Vector3 GetCentre_Exp3(Vector3 arrondi, float scale, int j)
    {
        int Base = IleDistante.Base;
        // Centre of child cell j: with Base 2 and scale 4, j = 5 gives gridPos (0.5, 0, 0.5), so
        // the result is arrondi + (1, 1, 1) + (2, 0, 2) = arrondi + (3, 1, 3).
        Vector3 gridPos = new Vector3((j % Base), (j / Base % Base), (j / Base / Base % Base)) / Base;
        return GetCentre(arrondi, scale / Base) + gridPos * scale;
    }
    public static long GetVoxelKey(Vector3 p, int r)
    {
        int resolution = 6;
        float marge = 0.5F;
        // Quantises each axis to steps of 1/6 after a half-step shift, offsets by 32768 and packs
        // x in the low 16 bits, z above it and y from bit 32; fields stay apart only within ±32768
        // steps, about ±5461 units, and points closer than a step share a key.
        long x = Mathf.RoundToInt(p.x * resolution + marge);
        long y = Mathf.RoundToInt(p.y * resolution + marge);
        long z = Mathf.RoundToInt(p.z * resolution + marge);
        long tier = 65536;
        return x + tier / 2 + (y + tier / 2) * tier * tier + (z + tier / 2) * tier;
    }
    public static VoxelDistant GetVoxelDistant(Vector3 p, int r)
    {
        // Levels are appended lazily so any r can be asked for; a missing voxel is created at the
        // exact position given and cached, so later calls with the same key get the same object.
        while (r >= dicoDistant.Count)
            dicoDistant.Add(new Dictionary<long, VoxelDistant>());
        long key = GetVoxelKey(p, r);
        VoxelDistant v = null;
        if (dicoDistant[r].TryGetValue(key, out v))
            return v;
        else
        {
            v = new VoxelDistant(p, r);
            dicoDistant[r][key] = v;
            return v;
        }
    }
    public static VoxelDistant GetVoxelDistant(int scalaire, int r)
    {
        // Converts the scalar index to a position with Calcule.GetVecteur before the lookup.
        return GetVoxelDistant(Calcule.GetVecteur(scalaire), r);
    }
    public static long GetCoinKey(int r, Vector3 coinTheorique)
    {
        return GetVoxelKey(coinTheorique, r);
    }
    public static Vector3 GetCoin(int r, Vector3 coinTheorique)
    {
        // on rend coin correct si r correspond
        // si coin n'est pas correct et r est trop petit, on place le coin du mieux possible.
        while (r >= dicoCoins.Count)
            dicoCoins.Add(new Dictionary<long, Vector3>());
        long key = GetCoinKey(r, coinTheorique);
        Vector3 coin = default(Vector3);
        if (dicoCoins[r].TryGetValue(key, out coin))
            return coin;
        else
        {
            // On a miss, asks the eight level r voxels sharing this corner to reach the
            // corner-printing stage, then looks again, since that stage may have stored the
            // corner.
            CalculerCoin(r, coinTheorique);
            if (dicoCoins[r].TryGetValue(key, out coin))
                return coin;
            else
            {
                // Still missing: TryGetValue left coin at zero, and caching that zero avoids
                // recomputing; ImprimerCoin can still replace it because it overwrites zero
                // entries.
                dicoCoins[r][key] = coin;
                return coin;
            }
        }
    }
    public static int GetConfig(int r, Vector3 coinTheorique)
    {
        while (r >= dicoConfigs.Count)
            dicoConfigs.Add(new Dictionary<long, int>());
        long key = GetCoinKey(r, coinTheorique);
        int config = 0;
        // An absent key leaves config at 0, meaning no face bits.
        dicoConfigs[r].TryGetValue(key, out config);
        return config;
    }
    public static void ImprimerCoin(int r, Vector3 coinTheorique, Vector3 coinReel, int config, Bounds bounds)
    {
        // placer le coin correct dans le dico
        while (r >= dicoCoins.Count)
            dicoCoins.Add(new Dictionary<long, Vector3>());
        long key = GetCoinKey(r, coinTheorique);
        while (r >= dicoConfigs.Count)
            dicoConfigs.Add(new Dictionary<long, int>());
        int cfg = default(int);
        dicoConfigs[r].TryGetValue(key, out cfg);
        // Face bits from every voxel touching the corner accumulate by OR.
        dicoConfigs[r][key] = config | cfg;
        Vector3 coin = default(Vector3);
        // The first non-zero real corner is kept and later ones are ignored, but a cached zero
        // placeholder is overwritten.
        if (!dicoCoins[r].TryGetValue(key, out coin) || coin == Vector3.zero)
            dicoCoins[r][key] = coinReel;
    }
    public static void CalculerCoin(int r, Vector3 coinTheorique)
    {
        int Base = IleDistante.Base;
        float scale = Mathf.Pow(Base, r);
        Vector3 centre_8 = coinTheorique;
        for (int i = 0; (i < 8); i++)
        {
            // The cells touching the corner have centres one SommetsDefaut offset away, scaled to
            // the level's cell size Base^r.
            Vector3 sommet_8 = centre_8 - Cubeur.SommetsDefaut[i] * scale;
            VoxelDistant d = GetVoxelDistant(sommet_8, r);
            d.Preparer(VoxelDistant.EtapeImprimerCoins);
        }
    }
    public static void ImprimerTousLesCoins()
    {
    }
    public static void ImprimerCoins(VoxelDistant v)
    {
        // Only voxels with faces (etat 3) contribute corners.
        if (v.etat != 3)
            return;
        int i = default(int);
        int j = default(int);
        if (v.r == 0)
        {
            Vector3 vpos = v.centre;
            Bounds vBounds = new Bounds(v.centre, Vector3.one);
            int index = v.scalaire;
            Voxel vox = Architecte.GetVoxel(index);
            Vector3[] sommetsDessus = Cubeur.Sommets;
            // Level 0 takes its real corners from the block's niveaux via GetSommetsDessus,
            // offsets them from the voxel centre, and masks the block's face config with each
            // corner's SommetsConfig bits.
            Voxel.GetSommetsDessus(vox.niveaux, sommetsDessus);
            int vConfig = vox.GetHackedConfig();
            // retrouver les bons coins
            for (i = 0; (i < 8); i++)
                ImprimerCoin(0, vpos + Cubeur.SommetsDefaut[i], vpos + sommetsDessus[i], vConfig & Cubeur.SommetsConfig[i], vBounds);
        }
        else
        {
            int Base = IleDistante.Base;
            float scale = Mathf.Pow(Base, v.r);
            // retrouver les bons coins
            Vector3 roundCentre = RoundVecteur(v.centre, scale);
            Bounds b = new Bounds(v.centre, Vector3.one * scale);
            for (i = 0; (i < 8); i++)
            {
                Vector3 sommet_8 = GetSommet_8(roundCentre, scale, i);
                Vector3 cenSommet = roundCentre;
                int BaseSommet = Base;
                // placer les coins présents
                int BaseSommet_3 = BaseSommet * BaseSommet * BaseSommet;
                Vector3 coinReel = Vector3.zero;
                int config = 0;
                float distReelle = -1;
                for (j = 0; (j < BaseSommet_3); j++)
                {
                    // retrouver l'ancien sommet
                    Vector3 sommetTheorique = GetSommet_Exp3(cenSommet, BaseSommet, scale, j);
                    // Each of the Base^3 grid points of the cell is pulled halfway toward corner
                    // sommet_8; with Base 2 this yields the eight corners of the level r-1 cell
                    // sitting in that corner.
                    sommetTheorique = sommet_8 + (sommetTheorique - sommet_8) / 2;
                    Vector3 c = GetCoin(v.r - 1, sommetTheorique);
                    // Zero means the level below has no corner at that point.
                    if (c == Vector3.zero)
                        continue;
                    float d = (sommet_8 - c).sqrMagnitude;
                    // Keeps the child corner nearest the ideal corner by squared distance, with
                    // ties keeping the earlier one; face bits are ORed in only when a nearer
                    // corner is taken.
                    if ((distReelle < 0) || (!(d >= distReelle)))
                    {
                        // retrouver la configuration du sommet
                        config |= GetConfig(v.r - 1, sommetTheorique) & Cubeur.SommetsConfig[i];
                        // retrouver le coin reel de ce sommet
                        coinReel = c;
                        distReelle = d;
                    }
                }
                // reconstituer le bon coin
                ImprimerCoin(v.r, sommet_8, coinReel, config, b);
            }
        }
    }
    public static void CalculerEtatInitial(VoxelDistant v)
    {
        // Classifies a voxel only once, while it is still at state 0.
        if (v.etat != 0)
            return;
        int i = default(int);
        int j = default(int);
        if (v.r == 0)
        {
            int index = v.scalaire;
            Voxel voxel = Architecte.GetVoxel(index, false);
            if (voxel == null)
                v.etat = !Voxel.NonVide(index) ? 1 : 2;
            else if (voxel.check)
            {
                int config = voxel.GetHackedConfig();
                if (config != 0)
                {
                    v.etat = 3;
                    v.config = config;
                }
                else
                    // A buried block shows no face: solid.
                    v.etat = 2;
            }
            else
                // on n'empeche pas la géneration du résultat le plus beau ;
                // quitte à "régénérer" encore plus tard si quelque chose change entre temps.
                v.etat = 1;
        }
        else
        {
            // Levels 1 to 4 first check the enclosing MegaVoxel; a missing or non-utile one
            // decides the state without visiting children.
            if ((v.r <= 4))
            {
                int Gscalaire = Voxel.GetGScalaire(v.scalaire);
                MegaVoxel megavoxel = Architecte.megaVoxels[Gscalaire];
                if ((megavoxel == null) || (!(megavoxel.utile)))
                {
                    v.etat = !MegaVoxel.NonVide(Gscalaire) ? 1 : 2;
                    return;
                }
            }
            int Base = IleDistante.Base;
            float scale = Mathf.Pow(Base, v.r);
            Vector3 arrondi = RoundVecteur(v.centre, scale);
            // Otherwise the state comes from the Base^3 children one level down: it stops at the
            // first child with faces, else keeps the last child's state, so children 2, 2, …, 1
            // give 1.
            for (j = 0; (j < Base * Base * Base); j++)
            {
                Vector3 centre = GetCentre_Exp3(arrondi, scale, j);
                VoxelDistant d = GetVoxelDistant(centre, v.r - 1);
                d.Preparer(VoxelDistant.EtapeCalculerEtatInitial);
                v.etat = d.etat;
                if (v.etat == 3)
                    return;
            }
        }
    }
    public static void CalculerSommets(VoxelDistant v)
    {
        if (v.etat != 3)
            return;
        int i = default(int);
        int j = default(int);
        int Base = IleDistante.Base;
        if (v.r == 0)
        {
            // chercher les 8 coins dans le dictionnaire
            Voxel voxel = Architecte.GetVoxel(v.scalaire, false);
            Vector3[] coins = new Vector3[8];
            for (i = 0; (i < 8); i++)
            {
                // Corners are stored relative to the voxel's integer position; those not found
                // stay zero.
                Vector3 index = Calcule.GetVecteur(voxel.index);
                Vector3 sommet_8 = index + Cubeur.SommetsDefaut[i];
                Vector3 coinReel = GetCoin(0, sommet_8);
                if (coinReel != Vector3.zero)
                {
                    coins[i] = coinReel - index;
                    v.etat = 3;
                }
            }
            if (v.etat == 3)
                v.sommets = coins;
            else
                v.etat = 1;
        }
        else
        {
            // chercher les 8 coins dans le dictionnaire
            float scale = Mathf.Pow(Base, v.r);
            Vector3 roundCentre = RoundVecteur(v.centre, scale);
            // Corners are stored relative to v.centre; a missing one stays zero.
            v.sommets = new Vector3[8];
            for (i = 0; (i < 8); i++)
            {
                Vector3 sommet_8 = GetSommet_8(roundCentre, scale, i);
                Vector3 coinReel = GetCoin(v.r, sommet_8);
                if (coinReel == Vector3.zero)
                    continue;
                if (v.etat == 0)
                {
                    v.etat = 3;
                    v.sommets = new Vector3[8];
                }
                v.sommets[i] = coinReel - v.centre;
            }
            if (v.etat == 3)
            {
                // Looks for at least one face whose four corners all exist; such a face ends the
                // outer loop with i below 6.
                for (i = 0; (i < 6); i++)
                {
                    for (j = 0; (j < 4); j++)
                    {
                        if (v.sommets[Cubeur.SommetIndices[4 * i + j]] == Vector3.zero)
                            break;
                    }
                    if (j >= 4)
                        break;
                }
                if (i >= 6)
                {
                    // No complete face: the voxel drops its corners and falls back to state 0 for
                    // the reclassification below.
                    Debug.Log("VoxelDistant avec sommets manquants");
                    v.etat = 0;
                    v.sommets = null;
                }
            }
            if (v.etat == 0)
            {
                Voxel voxel = Architecte.GetVoxel(v.scalaire, false);
                // Solid when the block is absent but NonVide, or is checked with no face config;
                // empty otherwise.
                if ((voxel == null && Voxel.NonVide(v.scalaire)) || (voxel != null && voxel.check && voxel.GetHackedConfig() == 0))
                    v.etat = 2;
                else
                    v.etat = 1;
            }
        }
    }
    public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
    {
        return GeometryUtility.TestPlanesAABB(planes, bounds);
    }
    public static void CalculerVolume(VoxelDistant v)
    {
        // Zero doubles as not computed, so a voxel whose volume is 0 is recomputed on each call.
        if (v.volume != 0)
            return;
        Func<float> calculerVolume = () =>
        {
            float volume;
            // Empty counts 0, any level 0 voxel counts 1, and a solid voxel fills its whole cube,
            // scale^3.
            if (v.etat == 1)
                volume = 0;
            else if (v.r == 0)
                volume = 1;
            else
            {
                int Base = IleDistante.Base;
                float scale = Mathf.Pow(Base, v.r);
                if (v.etat == 2)
                    volume = scale * scale * scale;
                else
                {
                    Vector3[] s = v.sommets;
                    // Averages three box volumes, each the product of the distances from one
                    // corner (4, 7 or 2) to three other corners.
                    volume = (0 + Vector3.Distance(s[4], s[0]) * Vector3.Distance(s[4], s[5]) * Vector3.Distance(s[4], s[6]) + Vector3.Distance(s[7], s[3]) * Vector3.Distance(s[7], s[5]) * Vector3.Distance(s[7], s[6]) + Vector3.Distance(s[2], s[3]) * Vector3.Distance(s[2], s[0]) * Vector3.Distance(s[2], s[6])) / 3;
                }
            }
            return volume;
        };
        v.volume = calculerVolume();
    }
    public static void EliminerPonts(VoxelDistant v)
    {
    }
    public static void CalculerConfig(VoxelDistant v)
    {
        if (v.etat != 3)
            return;
        int i = default(int);
        int Base = IleDistante.Base;
        if (v.r == 0)
        {
            int index = v.scalaire;
            Voxel voxel = Architecte.GetVoxel(index);
            // directement recopier la config du voxel
            v.config = voxel.GetHackedConfig();
        }
        else
        {
            v.config = 0;
            float scale = Mathf.Pow(Base, v.r);
            // Bit i is set when the same-level neighbour in direction Cubeur.Dirs[i] is empty or
            // still unclassified after preparation, so that face is drawn.
            for (i = 0; (i < 6); i++)
            {
                Vector3 dcen = v.centre + Cubeur.Dirs[i] * scale;
                Vector3 r1 = RoundVecteur(dcen, scale);
                Vector3 r2 = GetCentre(r1, scale);
                VoxelDistant vd = GetVoxelDistant(r2, v.r);
                vd.Preparer(VoxelDistant.EtapeCalculerEtatInitial);
                if (vd.etat == 1 || vd.etat == 0)
                    v.config = v.config | (1 << i);
            }
        }
    }
    public static void CalculerConfig_Passe2(VoxelDistant v)
    {
        if (v.etat != 3)
            return;
        int i = default(int);
        int j = default(int);
        int Base = IleDistante.Base;
        if (v.r == 0)
        {
            v.configVersPetit = 0;
            v.configVersGros = 0;
            // For each face hidden by a same-level neighbour, configVersGros gets bit i when the
            // level 1 cell holding that neighbour has faces.
            for (i = 0; (i < 6); i++)
            {
                if ((v.config & (1 << i)) == 0)
                {
                    Vector3 dcen = v.centre + Cubeur.Dirs[i];
                    Vector3 r1 = RoundVecteur(dcen, Base);
                    Vector3 r2 = GetCentre(r1, Base);
                    VoxelDistant vd = GetVoxelDistant(r2, v.r + 1);
                    vd.Preparer(VoxelDistant.EtapeCalculerEtatInitial);
                    if (vd.etat == 3)
                        v.configVersGros = v.configVersGros | (1 << i);
                }
            }
            return;
        }
        v.configVersPetit = 0;
        v.configVersGros = 0;
        float scale = Mathf.Pow(Base, v.r);
        for (i = 0; (i < 6); i++)
        {
            Vector3 dcen = v.centre + Cubeur.Dirs[i] * scale;
            Vector3 r1 = RoundVecteur(dcen, scale * Base);
            Vector3 r2 = GetCentre(r1, scale * Base);
            VoxelDistant vd = GetVoxelDistant(r2, v.r + 1);
            vd.Preparer(VoxelDistant.EtapeCalculerEtatInitial);
            // When the neighbour shares this voxel's own level r+1 parent and that parent draws
            // face i, the coarser level covers it, so bit i goes to configVersGros and the finer
            // test is skipped.
            if (vd.etat == 3 && r2 == GetCentre(RoundVecteur(v.centre, scale * Base), scale * Base))
            {
                vd.Preparer(VoxelDistant.EtapeCalculerConfig);
                if ((vd.config & (1 << i)) != 0)
                {
                    v.configVersGros = v.configVersGros | (1 << i);
                    continue;
                }
            }
            // Else configVersPetit gets bit i as soon as one level r-1 cell just beyond a corner
            // of face i is empty; with Base 2 and scale 4 the sample is that corner plus 4 along
            // the face plus (1, 1, 1).
            for (j = 0; (j < 4); j++)
            {
                int sommetIndice = Cubeur.SommetIndices[4 * i + j];
                dcen = GetSommet_8(RoundVecteur(v.centre, scale), scale, sommetIndice);
                r2 = GetCentre(dcen + Cubeur.Dirs[i] * 2 * scale / Base, scale / Base);
                vd = GetVoxelDistant(r2, v.r - 1);
                vd.Preparer(VoxelDistant.EtapeCalculerEtatInitial);
                if (vd.etat == 1)
                {
                    v.configVersPetit = v.configVersPetit | (1 << i);
                    break;
                }
            }
        }
    }
    public static bool CalculerEtatStable(VoxelDistant v)
    {
        return false;
    }
    public static void RendreVoxelDistant(VoxelDistant v, bool versPetit, bool versGrand, MeshAugmentable meshInfo, bool debug)
    {
        // Brings the voxel to the render stage first, then adds the optional transition faces
        // toward finer or coarser levels to its own face bits.
        v.Preparer(VoxelDistant.EtapeRendre);
        int Base = IleDistante.Base;
        int j;
        int config = v.config | (versPetit ? v.configVersPetit : 0) | (versGrand ? v.configVersGros : 0);
        Vector3 pos = v.centre;
        Vector3[] pos2 = new Vector3[8];
        Vector3 centreRel = pos / Mathf.Pow(Base, v.r);
        // Per-axis parity of the cell coordinates, e.g. (3, 2, 5) gives (1, 0, 1); negative odd
        // values give -1, which the Abs below folds to 1, so UV corners flip between neighbouring
        // cells.
        Vector3 differentiel = new Vector3(Mathf.RoundToInt(centreRel.x) % 2, Mathf.RoundToInt(centreRel.y) % 2, Mathf.RoundToInt(centreRel.z) % 2);
        if (debug)
        {
            // Debug sets every bit, so all six faces are drawn, and it uses the ideal grid corners
            // instead of the stored ones.
            config = -1;
            float scale = Mathf.Pow(Base, v.r);
            Vector3 roundCentre = RoundVecteur(pos, scale);
            for (j = 0; (j < 8); j++)
                pos2[j] = GetSommet_8(roundCentre, scale, j);
        }
        else
        {
            // A missing corner stays zero, so the faces below leave it out.
            for (j = 0; (j < 8); j++)
                pos2[j] = v.sommets[j] == Vector3.zero ? Vector3.zero : v.sommets[j] + pos;
        }
        RenduFace RendreFace = delegate(int iConfig, Vector3[] s, int a, int b, int c, int d)
        {
            if ((config & (1 << iConfig)) == 0)
                return;
            Vector3 dir = Cubeur.Dirs[iConfig];
            float maxU = Mathf.Abs(Vector3.Dot(Cubeur.Tangents1[iConfig], differentiel));
            float maxV = Mathf.Abs(Vector3.Dot(Cubeur.Tangents2[iConfig], differentiel));
            Vector2[] bordures = new [] {
                new Vector2(maxU, maxV),
                new Vector2(1 - maxU, maxV),
                new Vector2(1 - maxU, 1 - maxV),
                new Vector2(maxU, 1 - maxV),
                Vector2.one / 2};
            // The second coordinate set carries the face index, or in debug the voxel's config
            // split into its last decimal digit and the rest.
            Vector2 decalage = debug ? new Vector2(v.config % 10, v.config / 10) : new Vector2(iConfig, 0);
            Vector2[] sBords = new [] {bordures[0] + decalage, bordures[1] + decalage, bordures[2] + decalage, bordures[3] + decalage, bordures[4] + decalage};
            IntClasse normauxIndices = new IntClasse();
            if (s[a] != Vector3.zero)
                normauxIndices.Add(a);
            if (s[b] != Vector3.zero)
                normauxIndices.Add(b);
            if (s[c] != Vector3.zero)
                normauxIndices.Add(c);
            if (s[d] != Vector3.zero)
                normauxIndices.Add(d);
            // Two or fewer present corners draw nothing; three give one triangle with the first
            // three border coordinates in order; four give two triangles split along the b–d
            // diagonal.
            if (normauxIndices.Count <= 2)
                return;
            if (normauxIndices.Count == 3)
            {
                meshInfo.Triangle(
                    meshInfo.Sommet(s[normauxIndices[0]], dir, bordures[0], sBords[0]),
                    meshInfo.Sommet(s[normauxIndices[1]], dir, bordures[1], sBords[1]),
                    meshInfo.Sommet(s[normauxIndices[2]], dir, bordures[2], sBords[2])
                );
                return;
            }
            int isa = meshInfo.Sommet(s[a], dir, bordures[0], sBords[0]);
            int isb = meshInfo.Sommet(s[b], dir, bordures[1], sBords[1]);
            int isc = meshInfo.Sommet(s[c], dir, bordures[2], sBords[2]);
            int isd = meshInfo.Sommet(s[d], dir, bordures[3], sBords[3]);
            meshInfo.Triangle(isa, isb, isd);
            meshInfo.Triangle(isd, isb, isc);
        };
        // Each call uses one index i for the config bit, Cubeur.Dirs and the tangents, and lists
        // that face's four corners in drawing order.
        RendreFace(0, pos2, 0, 1, 3, 2);
        RendreFace(1, pos2, 1, 0, 4, 5);
        RendreFace(2, pos2, 2, 3, 7, 6);
        RendreFace(3, pos2, 3, 1, 5, 7);
        RendreFace(4, pos2, 0, 2, 6, 4);
        RendreFace(5, pos2, 6, 7, 5, 4);
    }
}
