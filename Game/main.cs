/// <summary>
/// Builds procedural test meshes and lighting scenes as Unity components. testCristaux grows a
/// branching, spiky mesh from recursive buds, each two jagged vertex rings capped by points. Its
/// parameters are edited with on-screen sliders, and Update rebuilds the mesh whenever their sum
/// changes. testCurseur builds a flat open ring and spins it. testDeferred2 clones a light template
/// into n lights wandering over a tiled floor. testDeferredLighting renders one layer through a
/// second camera into a render texture and composites it with a full-screen blit; the classes share
/// no state and each sets itself up in Start.
/// </summary>
[System.Serializable]
[UnityEngine.ExecuteInEditMode]
public class testCristaux : UnityEngine.MonoBehaviour {
    /// <summary>
    /// When 0, Rebuild leaves UnityEngine.Random unseeded; any other value makes the same
    /// parameters yield the same mesh, since every random draw in the recursion follows from it.
    /// </summary>
    public int seed;
    public int depth;
    public int minSides;
    public int maxSides;
    /// <summary>
    /// Chance per side of a bud, compared against Random.value, that a child bud is grown there
    /// while depth remains.
    /// </summary>
    public float spawnChances;
    /// <summary>
    /// Width fractions pick a ring radius between the bud's widths. For top rings, 0 gives maxWidth
    /// and 1 gives minWidth; bottom rings use the opposite direction.
    /// </summary>
    public float topMinWidth;
    public float topMaxWidth;
    public float bottomMinWidth;
    public float bottomMaxWidth;
    /// <summary>
    /// Height fractions place a ring along the bud axis: top rings measured down from the top
    /// point, bottom rings measured up from the bottom point.
    /// </summary>
    public float topMinHeight;
    public float topMaxHeight;
    public float bottomMinHeight;
    public float bottomMaxHeight;
    public UnityEngine.Vector3 bottom;
    public UnityEngine.Vector3 top;
    public UnityEngine.Vector3 axis;
    /// <summary>
    /// Zero means Rebuild derives the value from the transform's x and z scale; once set, it is
    /// kept and no longer follows the scale.
    /// </summary>
    public float minWidth;
    public float maxWidth;
    public SuperMesh mesh;
    /// <summary>
    /// Sum of parameters at the last build. Update treats 0 as not yet built, so nothing rebuilds
    /// before Start stores a value.
    /// </summary>
    public float checksum;
    /// <summary>
    /// topMinWidth and bottomMinWidth keep their default of 0.
    /// </summary>
    public testCristaux() {
        depth = 3;
        minSides = 4;
        maxSides = 12;
        spawnChances = 0.5f;
        topMaxWidth = 0.5f;
        bottomMaxWidth = 0.5f;
        topMinHeight = 0.1f;
        topMaxHeight = 0.3f;
        bottomMinHeight = 0.1f;
        bottomMaxHeight = 0.3f;
    }
    /// <summary>
    /// Draws a 400x360 box at (10,10) and stacks one row per parameter. Each slider writes straight
    /// into its field, which changes the checksum and makes Update rebuild the mesh.
    /// </summary>
    public virtual void OnGUI() {
        UnityEngine.GUI.Box(new UnityEngine.Rect(new UnityEngine.Vector2(10, 10).x, new UnityEngine.Vector2(10, 10).y, new UnityEngine.Vector2(400, 360).x, new UnityEngine.Vector2(400, 360).y), string.Empty);
        UnityEngine.Rect area = new UnityEngine.Rect(new UnityEngine.Vector2(10, 10).x, new UnityEngine.Vector2(10, 10).y, new UnityEngine.Vector2(400, 360).x, new UnityEngine.Vector2(400, 360).y);
        // Zero height makes the first row's step add only the 10 px gap: y goes from 10 to 20.
        area.height = 0;
        // Lays out one row: the label at x=20, the slider at x=130 with width 380-170=210, and the
        // value text at x=350 with width 50. The next call moves down by the 20 px row plus a 10
        // px gap.
        System.Func<string, float, float, float, float> layoutSlider = delegate (string label, float value, float min, float max) {
            area.x = new UnityEngine.Vector2(10, 10).x + new UnityEngine.Vector2(10, 10).x;
            area.width = new UnityEngine.Vector2(400, 360).x - (2 * new UnityEngine.Vector2(10, 10).x);
            area.y = area.y + (area.height + new UnityEngine.Vector2(10, 10).y);
            area.height = 20;
            UnityEngine.GUI.Label(area, label);
            area.x = area.x + (100 + new UnityEngine.Vector2(10, 10).x);
            area.width = area.width - (100 + 50 + new UnityEngine.Vector2(10, 10).x * 2);
            float newValue = UnityEngine.GUI.HorizontalSlider(area, value, min, max);
            area.x = area.x + (area.width + new UnityEngine.Vector2(10, 10).x);
            area.width = 50;
            // Adding the float to an empty string turns it into the text shown beside the slider.
            UnityEngine.GUI.Label(area, Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, newValue));
            return newValue;
        };
        // Int parameters go through the float slider and are rounded back, so a drag snaps to
        // whole numbers.
        System.Func<string, int, int, int, int> layoutSliderInt = delegate (string label, int value, int min, int max) {
            return UnityEngine.Mathf.RoundToInt(layoutSlider(label, value, min, max));
        };
        this.seed = layoutSliderInt("Seed", this.seed, 0, 20);
        this.depth = layoutSliderInt("Depth", this.depth, 0, 5);
        this.minSides = layoutSliderInt("Min Sides", this.minSides, 3, 15);
        this.maxSides = layoutSliderInt("Max Sides", this.maxSides, 3, 15);
        this.spawnChances = layoutSlider("Spawn Chances", this.spawnChances, 0, 1);
        this.topMinWidth = layoutSlider("Top Min Width", this.topMinWidth, 0, 1);
        this.topMaxWidth = layoutSlider("Top Max Width", this.topMaxWidth, 0, 1);
        this.topMinHeight = layoutSlider("Top Min Height", this.topMinHeight, 0, 1);
        this.topMaxHeight = layoutSlider("Top Max Height", this.topMaxHeight, 0, 1);
        this.bottomMinWidth = layoutSlider("Bottom Min Width", this.bottomMinWidth, 0, 1);
        this.bottomMaxWidth = layoutSlider("Bottom Max Width", this.bottomMaxWidth, 0, 1);
        this.bottomMinHeight = layoutSlider("Bottom Min Height", this.bottomMinHeight, 0, 1);
        this.bottomMaxHeight = layoutSlider("Bottom Max Height", this.bottomMaxHeight, 0, 1);
    }
    /// <summary>
    /// Adds up every slider-controlled field. Transform scale, minWidth and maxWidth are not
    /// included, so changing them does not trigger a rebuild from Update.
    /// </summary>
    public virtual float ComputeChecksum() {
        return this.seed + this.depth + this.minSides + this.maxSides + this.spawnChances + this.topMinWidth + this.topMaxWidth + this.bottomMinWidth + this.bottomMaxWidth + this.topMinHeight + this.topMaxHeight + this.bottomMinHeight + this.bottomMaxHeight + 0;
    }
    /// <summary>
    /// Sets the bud axis from the transform: the y scale gives its length along transform.up, and
    /// the x and z scales give its widths. For example, scale (0.5, 2, 1) gives minWidth 0.5,
    /// maxWidth 1 and a top 2 units above the position.
    /// </summary>
    public virtual void Rebuild() {
        this.bottom = this.transform.position;
        this.axis = this.transform.up * this.transform.localScale.y;
        this.top = this.bottom + this.axis;
        if (this.minWidth == 0) {
            this.minWidth = UnityEngine.Mathf.Min(this.transform.localScale.x, this.transform.localScale.z);
        }
        if (this.maxWidth == 0) {
            this.maxWidth = UnityEngine.Mathf.Max(this.transform.localScale.x, this.transform.localScale.z);
        }
        if (this.seed != 0) {
            UnityEngine.Random.seed = this.seed;
        }
        MeshInfoClasse meshInfo = new MeshInfoClasse();
        // The root bud gets a full turn (0 to 2π) for its ring angles. The whole tree is collected
        // into meshInfo before a single SetMesh call.
        this.AddBourgeon(meshInfo, this.depth, this.top, this.bottom, this.minWidth, this.maxWidth, 0, 6.2831855f);
        this.mesh.SetMesh(meshInfo);
        this.mesh.RecalculateNormals();
    }
    /// <summary>
    /// Adds one bud along bottom→top to meshInfo: a top ring and a bottom ring with matching
    /// counts, a point cap on each, a band of quads between them, then possibly a child bud per
    /// side with depth-1. Recursion stops at depth 0, and every child draws from the same random
    /// sequence.
    /// </summary>
    public virtual void AddBourgeon(MeshInfoClasse meshInfo, int depth, UnityEngine.Vector3 top, UnityEngine.Vector3 bottom, float minWidth, float maxWidth, float minAngle, float maxAngle) {
        int i = default(int);
        UnityEngine.Vector3 height = top - bottom;
        // A random direction with its axis component projected out becomes up; right is
        // perpendicular to both. Together they span the plane the rings are drawn in.
        UnityEngine.Vector3 up = UnityEngine.Random.onUnitSphere;
        up = (up - UnityEngine.Vector3.Project(up, height)).normalized;
        UnityEngine.Vector3 right = UnityEngine.Vector3.Cross(height, up).normalized;
        // Returns the point at angle a on the circle of radius r around c in the up/right plane.
        System.Func<UnityEngine.Vector3, float, float, UnityEngine.Vector3> next = delegate (UnityEngine.Vector3 c, float r, float a) {
            return c + (up * (r * UnityEngine.Mathf.Cos(a))) + (right * (r * UnityEngine.Mathf.Sin(a)));
        };
        // Floor makes maxSides almost never reached. With minSides 4, maxSides 12 and a draw of
        // 0.5, Lerp gives 8, so 8 sides.
        int topSides = UnityEngine.Mathf.FloorToInt(UnityEngine.Mathf.Lerp(this.minSides, this.maxSides, UnityEngine.Random.value));
        // Running totals of random gaps give increasing cut points. Draws 0.2, 0.5, 0.3 give 0.2,
        // 0.7, 1.0, and the last entry is the total used to normalise.
        float[] angles1 = new float[topSides];
        i = 0;
        for (; i < topSides; i++) {
            angles1[i] = (i <= 0 ? 0 : angles1[i - 1]) + UnityEngine.Random.value;
        }
        float a1 = default(float);
        float a2 = default(float);
        float angle = default(float);
        UnityEngine.Vector3[] v1 = new UnityEngine.Vector3[topSides];
        i = 0;
        for (; i < topSides; i++) {
            a1 = i <= 0 ? 0 : angles1[i - 1];
            a2 = angles1[i];
            // Each vertex gets a random angle inside its own slot, scaled into [minAngle,
            // maxAngle], so the ring stays in angular order. In the example, slot 1 spans 0.2–0.7;
            // a draw of 0.5 gives 0.45 of the range, about 2.83 rad on a full turn.
            angle = minAngle + ((maxAngle - minAngle) * UnityEngine.Mathf.Lerp(a1, a2, UnityEngine.Random.value) / angles1[topSides - 1]);
            // Every vertex has its own random height and radius, which makes the ring jagged. With
            // widths 0.5–1 and a width fraction of 0.25, the radius is Lerp(1, 0.5, 0.25) = 0.875.
            v1[i] = next(UnityEngine.Vector3.Lerp(top, bottom, UnityEngine.Mathf.Lerp(this.topMinHeight, this.topMaxHeight, UnityEngine.Random.value)), UnityEngine.Mathf.Lerp(maxWidth, minWidth, UnityEngine.Mathf.Lerp(this.topMinWidth, this.topMaxWidth, UnityEngine.Random.value)), angle);
        }
        int bottomSides = UnityEngine.Mathf.FloorToInt(UnityEngine.Mathf.Lerp(this.minSides, this.maxSides, UnityEngine.Random.value));
        float[] angles2 = new float[bottomSides];
        i = 0;
        for (; i < bottomSides; i++) {
            angles2[i] = (i <= 0 ? 0 : angles2[i - 1]) + UnityEngine.Random.value;
        }
        // The bottom count and angles drawn above are replaced by the top ones. The band loop
        // indexes both rings with the same i and relies on this. Those draws still consume random
        // numbers, so removing them would change the shapes a given seed produces.
        bottomSides = topSides;
        angles2 = angles1;
        UnityEngine.Vector3[] v2 = new UnityEngine.Vector3[bottomSides];
        i = 0;
        for (; i < bottomSides; i++) {
            a1 = i <= 0 ? 0 : angles2[i - 1];
            a2 = angles2[i];
            angle = minAngle + ((maxAngle - minAngle) * UnityEngine.Mathf.Lerp(a1, a2, UnityEngine.Random.value) / angles2[bottomSides - 1]);
            // Bottom angles are redrawn within the same slots, so bottom vertices are not aligned
            // with top ones. Width fraction 0 gives minWidth here, the reverse of the top ring.
            v2[i] = next(UnityEngine.Vector3.Lerp(bottom, top, UnityEngine.Mathf.Lerp(this.bottomMinHeight, this.bottomMaxHeight, UnityEngine.Random.value)), UnityEngine.Mathf.Lerp(minWidth, maxWidth, UnityEngine.Mathf.Lerp(this.bottomMinWidth, this.bottomMaxWidth, UnityEngine.Random.value)), angle);
        }
        i = 0;
        // Fan from the top point to each pair of neighbouring top-ring vertices; the modulo closes
        // the ring back to vertex 0.
        for (; i < topSides; i++) {
            meshInfo.Triangle(meshInfo.Sommet(top, UnityEngine.Vector3.up, UnityEngine.Vector2.zero, UnityEngine.Vector2.zero), meshInfo.Sommet(v1[i], UnityEngine.Vector3.forward, UnityEngine.Vector2.zero, UnityEngine.Vector2.zero), meshInfo.Sommet(v1[(i + 1) % topSides], UnityEngine.Vector3.forward, UnityEngine.Vector2.zero, UnityEngine.Vector2.zero));
        }
        i = 0;
        // The bottom fan lists the pair around the bottom point in the reverse order of the top
        // fan, so the two caps wind opposite ways.
        for (; i < bottomSides; i++) {
            meshInfo.Triangle(meshInfo.Sommet(v2[i], UnityEngine.Vector3.forward, UnityEngine.Vector2.zero, UnityEngine.Vector2.zero), meshInfo.Sommet(bottom, UnityEngine.Vector3.up, UnityEngine.Vector2.zero, UnityEngine.Vector2.zero), meshInfo.Sommet(v2[(i + 1) % bottomSides], UnityEngine.Vector3.forward, UnityEngine.Vector2.zero, UnityEngine.Vector2.zero));
        }
        // Each side joins v1[i], v1[i+1], v2[i] and v2[i+1] with two triangles, closing the shell
        // between the rings.
        i = 0;
        for (; i < topSides; i++) {
            meshInfo.Triangle(meshInfo.Sommet(v1[(i + 1) % topSides], UnityEngine.Vector3.forward, UnityEngine.Vector2.zero, UnityEngine.Vector2.zero), meshInfo.Sommet(v1[i], UnityEngine.Vector3.forward, UnityEngine.Vector2.zero, UnityEngine.Vector2.zero), meshInfo.Sommet(v2[(i + 1) % bottomSides], UnityEngine.Vector3.forward, UnityEngine.Vector2.zero, UnityEngine.Vector2.zero));
            meshInfo.Triangle(meshInfo.Sommet(v2[(i + 1) % bottomSides], UnityEngine.Vector3.forward, UnityEngine.Vector2.zero, UnityEngine.Vector2.zero), meshInfo.Sommet(v1[i], UnityEngine.Vector3.forward, UnityEngine.Vector2.zero, UnityEngine.Vector2.zero), meshInfo.Sommet(v2[i], UnityEngine.Vector3.forward, UnityEngine.Vector2.zero, UnityEngine.Vector2.zero));
        }
        i = 0;
        for (; i < topSides; i++) {
            // When depth is 0, the short-circuit skips the random draw, so leaf buds consume no
            // extra numbers here.
            if (depth > 0 && UnityEngine.Random.value < this.spawnChances) {
                // Each sum of two vertices is twice a side's midpoint, so halving their distance
                // gives the gap between neighbouring side midpoints. The smaller gap becomes dLeft
                // and the larger dRight.
                float dLeft = UnityEngine.Vector3.Distance(v1[i] + v2[i], v1[((i + topSides) - 1) % topSides] + v2[((i + bottomSides) - 1) % bottomSides]) / 2;
                float dRight = UnityEngine.Vector3.Distance(v1[i] + v2[i], v1[((i + topSides) + 1) % topSides] + v2[((i + bottomSides) + 1) % bottomSides]) / 2;
                float dMax = UnityEngine.Mathf.Max(dLeft, dRight);
                dLeft = UnityEngine.Mathf.Min(dLeft, dRight);
                dRight = dMax;
                // The child's axis runs along side i: its top lies 10–30% of the way from v1[i]
                // toward v2[i], and its bottom 10–30% back from v2[i]. Its widths are half the
                // neighbour gaps, so gaps of 0.4 and 0.6 give 0.2–0.3.
                this.AddBourgeon(meshInfo, depth - 1, UnityEngine.Vector3.Lerp(v1[i], v2[i], UnityEngine.Mathf.Lerp(0.1f, 0.3f, UnityEngine.Random.value)), UnityEngine.Vector3.Lerp(v2[i], v1[i], UnityEngine.Mathf.Lerp(0.1f, 0.3f, UnityEngine.Random.value)), dLeft / 2, dRight / 2, 0, 6.2831855f);
            }
        }
    }
    /// <summary>
    /// Reuses or adds the SuperMesh component, builds once and stores the parameter sum. With
    /// ExecuteInEditMode this also runs in the editor.
    /// </summary>
    public virtual void Start() {
        this.mesh = (SuperMesh) this.gameObject.GetComponent(typeof(SuperMesh));
        if (!this.mesh) {
            this.mesh = (SuperMesh) this.gameObject.AddComponent(typeof(SuperMesh));
        }
        this.Rebuild();
        this.checksum = this.ComputeChecksum();
    }
    public virtual void Update() {
        float checksum = this.ComputeChecksum();
        // A rebuild happens only when the sum differs from the stored one. If every parameter is
        // zero, the stored sum stays 0 and Update never rebuilds.
        if (this.checksum != 0 && this.checksum != checksum) {
            this.Rebuild();
            this.checksum = checksum;
        }
    }
}

[System.Serializable]
public class testCurseur : UnityEngine.MonoBehaviour {
    public UnityEngine.GameObject obj;
    public testCurseur() {
    }
    /// <summary>
    /// Appends a flat open ring centred on p in the plane of u and v, with every normal set to w.
    /// Its outer radius is 2 and inner radius 1, and it sweeps 5.654867 rad, about 324 degrees, so
    /// a gap remains.
    /// </summary>
    public virtual void FaireCurseurGeom(MeshInfoClasse meshInfo, UnityEngine.Vector3 p, UnityEngine.Vector3 u, UnityEngine.Vector3 v, UnityEngine.Vector3 w) {
        int i = default(int);
        int segments = 200;
        float outer = 2;
        float inner = 1;
        float arc = 5.654867f;
        // Indices are offset by the vertices already in meshInfo, so triangles refer to this
        // call's vertices even when the mesh is shared.
        int firstIndex = meshInfo.vertices.Count;
        float f = default(float);
        UnityEngine.Vector3 v2 = default(UnityEngine.Vector3);
        // segments+1 vertices per row: 201 outer here, so both ends of the arc exist and 200 quads
        // fit between them. uv.x counts the step, and uv.y is 0 outer and 1 inner.
        for (i = 0; i <= segments; i++) {
            f = arc * i / segments;
            v2 = p + ((u * UnityEngine.Mathf.Cos(f)) + (v * UnityEngine.Mathf.Sin(f))) * outer;
            meshInfo.vertices.Add(v2);
            meshInfo.normals.Add(w);
            meshInfo.uv.Add(new UnityEngine.Vector2(i, 0));
            meshInfo.uv2.Add(new UnityEngine.Vector2(0, 0));
        }
        for (i = 0; i <= segments; i++) {
            f = arc * i / segments;
            v2 = p + ((u * UnityEngine.Mathf.Cos(f)) + (v * UnityEngine.Mathf.Sin(f))) * inner;
            meshInfo.vertices.Add(v2);
            meshInfo.normals.Add(w);
            meshInfo.uv.Add(new UnityEngine.Vector2(i, 1));
            meshInfo.uv2.Add(new UnityEngine.Vector2(0, 0));
        }
        // Outer vertex i sits at firstIndex+i and inner vertex i at firstIndex+i+segments+1. Each
        // quad adds two triangles and then the same two reversed, so it shows from both sides.
        // With firstIndex 0, segment 0 uses 0, 1, 201 and 202.
        for (i = 0; i < segments; i++) {
            meshInfo.triangles.Add(firstIndex + i);
            meshInfo.triangles.Add((firstIndex + i + 1) + segments + 1);
            meshInfo.triangles.Add(firstIndex + i + 1);
            meshInfo.triangles.Add((firstIndex + i + 1) + segments + 1);
            meshInfo.triangles.Add(firstIndex + i);
            meshInfo.triangles.Add(firstIndex + i + segments + 1);
            meshInfo.triangles.Add(firstIndex + i);
            meshInfo.triangles.Add(firstIndex + i + 1);
            meshInfo.triangles.Add((firstIndex + i + 1) + segments + 1);
            meshInfo.triangles.Add((firstIndex + i + 1) + segments + 1);
            meshInfo.triangles.Add(firstIndex + i + segments + 1);
            meshInfo.triangles.Add(firstIndex + i);
        }
    }
    /// <summary>
    /// Builds the ring in the XY plane facing +z. An obj with MeshFilter and MeshRenderer, using
    /// the Materials/Briques resource, is created only when none is assigned.
    /// </summary>
    public virtual void Start() {
        MeshInfoClasse meshInfo = new MeshInfoClasse();
        this.FaireCurseurGeom(meshInfo, UnityEngine.Vector3.zero, UnityEngine.Vector3.right, UnityEngine.Vector3.up, UnityEngine.Vector3.forward);
        if (!this.obj) {
            this.obj = new UnityEngine.GameObject("Obj", new System.Type[]{typeof(UnityEngine.MeshFilter), typeof(UnityEngine.MeshRenderer)});
            this.obj.renderer.material = (UnityEngine.Material) UnityEngine.Resources.Load("Materials/Briques");
        }
        meshInfo.Rendre(((UnityEngine.MeshFilter) this.obj.GetComponent(typeof(UnityEngine.MeshFilter))).mesh);
    }
    public virtual void FixedUpdate() {
        // One degree per fixed step, so the spin rate follows the fixed timestep: 50 degrees per
        // second at Unity's default 0.02 s.
        this.obj.transform.Rotate(new UnityEngine.Vector3(0, 0, -1));
    }
}

[System.Serializable]
public class testDeferred2 : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Template holding a Light. Clones are made from it, and it is then deactivated so only they
    /// remain.
    /// </summary>
    public UnityEngine.GameObject lumiere;
    public UnityEngine.GameObject plan;
    /// <summary>
    /// Count of lights. Update walks the first n entries pushed in Start, so objs[i] and speeds[i]
    /// must describe the same light.
    /// </summary>
    public int n;
    public float speed;
    public float accel;
    /// <summary>
    /// Strength of the pull toward (0,1,0) that keeps lights from drifting away.
    /// </summary>
    public float versCentre;
    public int nPlanes;
    private Classeur<UnityEngine.GameObject> objs;
    private Classeur<UnityEngine.Vector3> speeds;
    public testDeferred2() {
        this.objs = new Classeur<UnityEngine.GameObject>();
        this.speeds = new Classeur<UnityEngine.Vector3>();
    }
    /// <summary>
    /// Random point in the unit disc lying in the XZ plane (y = 0).
    /// </summary>
    public virtual UnityEngine.Vector3 RandomOnPlane() {
        UnityEngine.Vector2 v = UnityEngine.Random.insideUnitCircle;
        return new UnityEngine.Vector3(v.x, 0, v.y);
    }
    public virtual void Start() {
        int i = 0;
        for (; i < this.n; i++) {
            UnityEngine.GameObject obj = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(this.lumiere);
            // Lights start inside a radius-5 disc at height 1.
            obj.transform.position = (this.RandomOnPlane() * 5) + (UnityEngine.Vector3.up * 1);
            obj.transform.rotation = UnityEngine.Random.rotation;
            // Speed is pushed right before its object, keeping both lists in the same index order.
            this.speeds.Push(this.RandomOnPlane().normalized * this.speed);
            this.objs.Push(obj);
            obj.light.color = new UnityEngine.Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1);
        }
        this.lumiere.active = false;
        // Tiles form a gridSize-wide grid centred on the origin. nPlanes 9 gives gridSize 3, and tile 4
        // lands at (1,0,1) - (1,0,1), the origin. Spacing is the template's x scale so tiles
        // touch. Non-square counts leave a partial last row; nPlanes 0 gives gridSize 0, but the loop
        // then never runs.
        int gridSize = UnityEngine.Mathf.RoundToInt(UnityEngine.Mathf.Sqrt(this.nPlanes));
        i = 0;
        for (; i < this.nPlanes; i++) {
            UnityEngine.GameObject obj = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(this.plan);
            obj.transform.position = (new UnityEngine.Vector3(i % gridSize, 0, i / gridSize) - new UnityEngine.Vector3(gridSize - 1, 0, gridSize - 1) / 2) * this.plan.transform.localScale.x;
        }
        this.plan.active = false;
    }
    /// <summary>
    /// Moves each light by its velocity, then steers it with a random horizontal push plus the pull
    /// toward (0,1,0), renormalised so only direction changes. At height 1 every term has zero y,
    /// so lights stay on that plane. A light at (3,1,0) with versCentre 1 gets a pull of (-1,0,0).
    /// </summary>
    public virtual void Update() {
        int i = 0;
        for (; i < this.n; i++) {
            UnityEngine.GameObject el = (UnityEngine.GameObject) this.objs[i];
            el.transform.position = el.transform.position + (UnityEngine.Time.deltaTime * this.speeds[i]);
            UnityEngine.Vector3 a = this.RandomOnPlane().normalized * this.accel;
            UnityEngine.Vector3 diff = ((UnityEngine.Vector3.up * 1) - el.transform.position).normalized * this.versCentre;
            a += diff;
            this.speeds[i] = (this.speeds[i] + (UnityEngine.Time.deltaTime * a)).normalized * this.speed;
        }
    }
    public virtual void OnGUI() {
        // Scrolling adds the wheel axis to the orbit distance of a MouseOrbit on the same object;
        // without one, nothing happens.
        MouseOrbit mouseOrbit = (MouseOrbit) this.gameObject.GetComponent(typeof(MouseOrbit));
        if (mouseOrbit) {
            mouseOrbit.distance = mouseOrbit.distance + UnityEngine.Input.GetAxis("Mouse ScrollWheel");
        }
    }
}

[System.Serializable]
public class testDeferredLighting : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Second camera that renders only the chosen layer into rTex.
    /// </summary>
    public UnityEngine.Camera cam2;
    public UnityEngine.RenderTexture rTex;
    /// <summary>
    /// Width, height and depth of 0 are replaced in Start by the main camera's pixel size and a
    /// 24-bit depth buffer.
    /// </summary>
    public int width;
    public int height;
    public int depth;
    /// <summary>
    /// Layer 0 disables the split. Otherwise obj moves to this layer, the main camera stops drawing
    /// it and cam2 draws only it. Layer 8 gives mask 256, and &amp; 31 keeps the shift within 0–31.
    /// </summary>
    public int layer;
    public UnityEngine.GameObject obj;
    public UnityEngine.Mesh mesh;
    public UnityEngine.Material material;
    public UnityEngine.Material projMaterial;
    public UnityEngine.Material depthMaterial;
    public UnityEngine.RenderBuffer depthBuffer;
    public MouseOrbit camControl;
    public int n;
    public UnityEngine.RenderBuffer rBuf;
    public testDeferredLighting() {
    }
    public virtual void Start() {
        if (this.width == 0) {
            this.width = (int) UnityEngine.Camera.main.pixelWidth;
        }
        if (this.height == 0) {
            this.height = (int) UnityEngine.Camera.main.pixelHeight;
        }
        if (this.depth == 0) {
            this.depth = 24;
        }
        if (!this.rTex) {
            this.rTex = new UnityEngine.RenderTexture(this.width, this.height, this.depth, UnityEngine.RenderTextureFormat.Default, UnityEngine.RenderTextureReadWrite.sRGB);
        }
        // Allocates the texture on the GPU now, including one assigned in the inspector.
        this.rTex.Create();
        if (this.cam2) {
            if (!this.cam2.targetTexture) {
                this.cam2.targetTexture = this.rTex;
            }
        }
        if (!this.obj) {
            this.obj = new UnityEngine.GameObject("Obj", new System.Type[] {typeof(UnityEngine.MeshRenderer), typeof(UnityEngine.MeshFilter)});
        }
        if (!this.mesh) {
            // A MeshFilter.mesh access returns the filter's own mesh. On a freshly made obj that
            // mesh has no vertices, so the quad below is filled in.
            this.mesh = ((UnityEngine.MeshFilter) this.obj.GetComponent(typeof(UnityEngine.MeshFilter))).mesh;
        }
        if (this.material) {
            this.obj.renderer.material = this.material;
        }
        if (this.layer != 0) {
            this.obj.layer = this.layer;
            UnityEngine.Camera.main.cullingMask = UnityEngine.Camera.main.cullingMask & ~(1 << (this.layer & 31));
            if (this.cam2) {
                this.cam2.cullingMask = 1 << (this.layer & 31);
            }
        }
        // Default shape: a 2x2 quad in the XY plane stored twice, four vertices facing -z and four
        // facing +z. The second pair of triangles is wound in reverse, so each side is drawn with
        // its own normals.
        if (Boo.Lang.Runtime.RuntimeServices.op_Equality(this.mesh.vertices, null) || UnityScript.Lang.Extensions.get_length(this.mesh.vertices) == 0) {
            this.mesh.vertices = new UnityEngine.Vector3[] {new UnityEngine.Vector3(-1, 1, 0), new UnityEngine.Vector3(1, 1, 0), new UnityEngine.Vector3(1, -1, 0), new UnityEngine.Vector3(-1, -1, 0), new UnityEngine.Vector3(-1, 1, 0), new UnityEngine.Vector3(1, 1, 0), new UnityEngine.Vector3(1, -1, 0), new UnityEngine.Vector3(-1, -1, 0)};
            this.mesh.normals = new UnityEngine.Vector3[] {-UnityEngine.Vector3.forward, -UnityEngine.Vector3.forward, -UnityEngine.Vector3.forward, -UnityEngine.Vector3.forward, UnityEngine.Vector3.forward, UnityEngine.Vector3.forward, UnityEngine.Vector3.forward, UnityEngine.Vector3.forward};
            this.mesh.uv = new UnityEngine.Vector2[] {new UnityEngine.Vector2(0, 0), new UnityEngine.Vector2(1, 0), new UnityEngine.Vector2(1, 1), new UnityEngine.Vector2(0, 1), new UnityEngine.Vector2(0, 0), new UnityEngine.Vector2(1, 0), new UnityEngine.Vector2(1, 1), new UnityEngine.Vector2(0, 1)};
            this.mesh.triangles = new int[] {0, 1, 2, 0, 2, 3, 7, 6, 5, 7, 5, 4};
        }
        if (this.camControl) {
            this.camControl.target = this.obj.transform;
        }
        int i = 0;
        for (; i < this.n; i++) {
            // Clones copy obj with its mesh, material and layer. The cube-root factor keeps
            // density roughly constant: n=27 gives positions up to 3×3 = 9 units out.
            UnityEngine.GameObject item = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(this.obj);
            item.transform.position = (UnityEngine.Random.insideUnitSphere * 3) * UnityEngine.Mathf.Pow(this.n, 0.33333334f);
            item.transform.rotation = UnityEngine.Random.rotation;
        }
    }
    /// <summary>
    /// Passes the main camera's pixel width and height to the shader as _Screen.xy; zw stay 0.
    /// </summary>
    public virtual void UpdateMaterial(UnityEngine.Material material) {
        float screenWidth = UnityEngine.Camera.main.pixelWidth;
        float screenHeight = UnityEngine.Camera.main.pixelHeight;
        if (material) {
            material.SetVector("_Screen", new UnityEngine.Vector4(screenWidth, screenHeight, 0, 0));
        }
    }
    public virtual void OnGUI() {
        if (this.camControl) {
            this.camControl.distance = this.camControl.distance + UnityEngine.Input.GetAxis("Mouse ScrollWheel");
        }
    }
    /// <summary>
    /// Runs after the camera this component sits on has rendered. cam2 first redraws the layer into
    /// rTex with the depth material's shader, which a null tag applies to every object. Only then
    /// is rTex bound as _DepthBuffer and the frame blitted through projMaterial, so the blit reads
    /// this frame's data.
    /// </summary>
    public virtual void OnRenderImage(UnityEngine.RenderTexture source, UnityEngine.RenderTexture destination) {
        if (this.cam2) {
            // CopyFrom also copies the main camera's target and culling mask, so rTex and the
            // layer are set again before cam2 renders with the depth shader.
            this.cam2.CopyFrom(UnityEngine.Camera.main);
            this.cam2.targetTexture = this.rTex;
            if (this.layer != 0) {
                this.cam2.cullingMask = 1 << (this.layer & 31);
            }
            this.cam2.RenderWithShader(this.depthMaterial.shader,  null);
        }
        this.projMaterial.SetTexture("_DepthBuffer", this.rTex);
        // Refreshed every frame, so _Screen follows screen size changes.
        this.UpdateMaterial(this.projMaterial);
        UnityEngine.Graphics.Blit(source, destination, this.projMaterial);
    }
}
