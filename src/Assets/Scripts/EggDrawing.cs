/*
 * Turns a finished egg drawing into a small state machine driven by Update. Complete builds two
 * white fill meshes from the strokes and sets the state to None. After a short wait, Update picks
 * Spotted, Shaking or Rotting from the inSnakeZone and inNest flags, and Shaking runs timed wobble
 * cycles until it calls SetupHatching. SetupHatching cuts the strokes at mid-height into top and
 * bottom line lists and gives the top a thrown physics body. From then on UpdateLines draws the
 * two halves itself and flags the drawing for destruction once every line has died. Eat can be
 * called in any state and pulls all strokes and fills toward a mouth point.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using EpicCommon;

public class EggDrawing : AdaptiveDrawing {
    public bool inSnakeZone;
    public bool inNest;
    public bool inFullNest;
    public HatchType hatchType;
    public GameObject eggEffectBounds;
    public EggState state;
    public Nest nest;

    private Billboard _billboard;
    /// <summary>
    /// Counts down only while state is None; when it reaches zero the zone flags are read once to
    /// pick the next state, so flags changed later don't alter that choice.
    /// </summary>
    private float _waitTimer = 0.75f;
    /// <summary>
    /// Pause before the next shake cycle: 0.5 s the first time, then redrawn in the 0.5 to 1 s
    /// range each time a cycle starts.
    /// </summary>
    private float _shakeDelay = 0.5f;
    private float _shakeAmount = 15f;
    /// <summary>
    /// Swings left in the current cycle, each lasting _tinyTime; _shakesInCycle keeps the starting
    /// count so the first swing of a cycle can be recognised.
    /// </summary>
    private int _shakesRemaining = 3;
    private int _shakesInCycle = 3;
    private int _totalShakeCycles;
    /// <summary>
    /// Once _totalShakeCycles reaches this, the next idle frame of Shaking starts hatching instead
    /// of another cycle.
    /// </summary>
    private int _maxShakeCycles = 2;
    private bool _shaking;

    /// <summary>
    /// Captured at the start of each cycle from the current rotation, tilted by plus or minus
    /// _shakeAmount degrees about z.
    /// </summary>
    private Quaternion _leftRotation;
    private Quaternion _rightRotation;
    private Quaternion _centerRotation;
    private float _tinyTimer;
    private float _tinyTime = 0.15f;

    /// <summary>
    /// Seconds the split halves stay in place before their lines die and the state moves to
    /// HatchFinished.
    /// </summary>
    private float _hatchTime = 1.5f;

    private Vector3 _eatPoint;
    /// <summary>
    /// Delay left before StartEatAnimation runs; _eatAnimationStarted ensures it runs just once.
    /// </summary>
    private float _eggEatCounter;
    private bool _eatAnimationStarted;
    private float _swallowTime;

    private DrawingMesh topFill, bottomFill;
    /// <summary>
    /// Set by SetupHatching; afterwards UpdateLines draws _topLines with topObject's matrix and
    /// _bottomLines with this transform instead of calling the base drawing.
    /// </summary>
    private bool _hatchSplit;
    private List<Line> _topLines, _topLinesToRemove;
    private List<Line> _bottomLines, _bottomLinesToRemove;
    private GameObject topObject;
    private Material fillMaterial;

    private Dragon _spawnDragon;
    private AudioSource _audioSource;

    public EggDrawing() { }

    public override void Awake() {
        base.Awake();
        drawingType = DrawingType.Egg;
        _lineColor = EpicColors.Orange;
        // Both fill meshes share this white material built from the line shader.
        fillMaterial = new Material(_lineShader) { color = EpicColors.White };
        // Sounds play from a child object with linear fall-off out to 30 units and no Doppler
        // shift.
        var audioSourceObject = new GameObject("AudioSource");
        audioSourceObject.transform.parent = transform;
        _audioSource = audioSourceObject.AddComponent<AudioSource>();
        _audioSource.maxDistance = 30f;
        _audioSource.rolloffMode = AudioRolloffMode.Linear;
        _audioSource.dopplerLevel = 0;
        _rayOffset = 2f;
    }

    public override void Start() {
        base.Start();
        thickness = 0.3f;
    }

    public override Drawing NewDrawingOfThisType() {
        var drawing = new GameObject().AddComponent<EggDrawing>();
        drawing.gameObject.name = "egg";
        return drawing;
    }

    /// <summary>
    /// Spawns the effect object at the egg and points it back here, builds the fills from the
    /// strokes, restarts the state machine at None and then announces completion on the "egg"
    /// channel.
    /// </summary>
    public override void Complete() {
        base.Complete();
        eggEffectBounds = Instantiate(DrawingManager.instance.eggEffectObject) as GameObject;
        eggEffectBounds.GetComponent<EggEffect>().egg = this;
        eggEffectBounds.transform.position = transform.position;
        CreateFillMeshes();
        _billboard = GetComponent<Billboard>();
        // Makes the first shake cycle use the initial three swings, so the first-swing test in
        // Update matches.
        _shakesInCycle = _shakesRemaining;
        state = EggState.None;
        Messenger.instance.Publish("egg", new Message(this, "complete"));
    }

    /// <summary>
    /// The effect bounds are removed at once, but the strokes only start moving after delay
    /// seconds, counted down in Update; swallowTime is the duration passed to every Die call in
    /// StartEatAnimation.
    /// </summary>
    public void Eat(Vector3 mouthPoint, float delay, float swallowTime = 3) {
        _eatPoint = mouthPoint;
        state = EggState.Eatting;
        Destroy(eggEffectBounds);
        _eggEatCounter = delay;
        _swallowTime = swallowTime;
    }

    /// <summary>
    /// Clears the nest's occupied flag and sends every remaining piece toward _eatPoint. Each
    /// collection is null-checked because the split halves exist only after SetupHatching and the
    /// fills only when CreateFillMeshes had enough points.
    /// </summary>
    public void StartEatAnimation() {
        if (nest && nest.occupied) {
            nest.occupied = false;
        }

        if (lines != null) {
            foreach (var line in lines) { line.Die(LineDeaths.SuckTowardsPoint, null, _swallowTime, 1f, _eatPoint); }
        }
        if (_topLines != null) {
            foreach (var line in _topLines) { line.Die(LineDeaths.SuckTowardsPoint, null, _swallowTime, 1f, _eatPoint); }
        }
        if (_bottomLines != null) {
            foreach (var line in _bottomLines) { line.Die(LineDeaths.SuckTowardsPoint, null, _swallowTime, 1f, _eatPoint); }
        }
        if (topFill != null) {
            topFill.Die(LineDeaths.SuckTowardsPoint, null, _swallowTime, 1f, _eatPoint);
        }
        if (bottomFill != null) {
            bottomFill.Die(LineDeaths.SuckTowardsPoint, null, _swallowTime, 1f, _eatPoint);
        }
    }

    public override void Update() {
        base.Update();

        if (completed) {

            if (state == EggState.None) {
                _waitTimer -= Time.deltaTime;
                if (_waitTimer <= 0f) {
                    // The snake zone takes precedence when both flags are set.
                    if (inSnakeZone) {
                        state = EggState.Spotted;
                    } else if (inNest) {
                        state = EggState.Shaking;
                    } else {
                        // Outside both zones the egg rots: lines fade to dark green over 2 s and
                        // the fills melt, and no case of the switch leaves Rotting.
                        state = EggState.Rotting;
                        _audioSource.PlayOneShot(DrawingManager.instance.EggRotSound);
                        Destroy(eggEffectBounds);
                        foreach (var line in lines) { line.Die(LineDeaths.None, new Color(0f, 0.3f, 0f), 2f); }
                        KillFills();
                    }
                }
            }

            switch (state) {
                case EggState.Eatting:
                    if (_eggEatCounter > 0) {
                        _eggEatCounter -= Time.deltaTime;
                    } else if (!_eatAnimationStarted) {
                        _eatAnimationStarted = true;
                        StartEatAnimation();
                    }
                    break;

                case EggState.Rotting: break;
                case EggState.HatchFinished: break;
                case EggState.Spotted: break;

                case EggState.Shaking:
                    if (!_shaking) {
                        // Checked between cycles; with the default of 2, hatching begins after the
                        // second full cycle ends.
                        if (_totalShakeCycles >= _maxShakeCycles) {
                            state = EggState.Hatching;
                            _audioSource.PlayOneShot(DrawingManager.instance.EggHatchSound);
                            SetupHatching();
                        } else {
                            _shakeDelay -= Time.deltaTime;
                            if (_shakeDelay <= 0f) {
                                _audioSource.PlayOneShot(DrawingManager.instance.EggShakeSound);
                                _shaking = true;
                                _shakeDelay = UnityEngine.Random.Range(0.5f, 1f);
                                // The Billboard is switched off for the cycle so the swing
                                // rotations set below are what the egg shows; it is re-enabled
                                // when the cycle ends.
                                if (_billboard) { _billboard.enabled = false; }
                                _leftRotation = transform.rotation * Quaternion.Euler(0f, 0f, -_shakeAmount);
                                _rightRotation = transform.rotation * Quaternion.Euler(0f, 0f, _shakeAmount);
                                _centerRotation = transform.rotation;
                                _tinyTimer = _tinyTime;
                            }
                        }
                    } else if (_shakesRemaining > 0) {
                        _tinyTimer -= Time.deltaTime;
                        // t runs from 0 to 1 over one swing; on the last frame it can exceed 1,
                        // which Quaternion.Lerp clamps.
                        var t = 1f - _tinyTimer / _tinyTime;
                        var a = _centerRotation;
                        var b = _centerRotation;
                        // Parity of remaining swings plus finished cycles alternates direction. In
                        // the first cycle of three, remaining 3 gives centre to left (start forced
                        // to centre), 2 gives left to right, and 1 gives right to centre (end
                        // forced to centre), so each cycle starts and ends upright.
                        switch ((_shakesRemaining + _totalShakeCycles) % 2) {
                            case 0: a = _leftRotation; b = _rightRotation; break;
                            case 1: default: b = _leftRotation; a = _rightRotation; break;
                        }
                        if (_shakesRemaining == _shakesInCycle) { a = _centerRotation; }
                        else if (_shakesRemaining == 1) { b = _centerRotation; }
                        transform.rotation = Quaternion.Lerp(a, b, t);

                        if (_tinyTimer <= 0f) {
                            _shakesRemaining--;
                            _tinyTimer = _tinyTime;
                        }
                    } else {
                        _shaking = false;
                        _billboard.enabled = true;
                        // The next cycle gets 2 to 5 swings, since the integer Random.Range
                        // excludes its upper bound.
                        _shakesInCycle = UnityEngine.Random.Range(2, 6);
                        _shakesRemaining = _shakesInCycle;
                        _totalShakeCycles++;
                    }
                    break;
                case EggState.Hatching:
                    // Counts down from the moment SetupHatching ran; then the halves fade, the
                    // fills melt, and UpdateLines flags destruction once all halves are dead.
                    if (_hatchTime > 0f) {
                        _hatchTime -= Time.deltaTime;
                    } else {
                        state = EggState.HatchFinished;
                        Destroy(eggEffectBounds);
                        foreach (var line in _topLines) { line.Die(LineDeaths.None, new Color(0f, 0.3f, 0f), 2f); }
                        foreach (var line in _bottomLines) { line.Die(LineDeaths.None, new Color(0f, 0.3f, 0f), 2f); }
                        KillFills();
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Each fill is null-checked because CreateFillMeshes returns without fills when it has fewer
    /// than four points.
    /// </summary>
    public void KillFills() {
        if (topFill != null) { topFill.Die(LineDeaths.Melt, EpicColors.LightGreen); }
        if (bottomFill != null) { bottomFill.Die(LineDeaths.Melt, EpicColors.LightGreen); }
    }

    /// <summary>
    /// Before the split the top fill follows this transform; afterwards it follows topObject, so it
    /// moves with the thrown top half.
    /// </summary>
    public override void UpdateLines() {
        if (topFill != null) {
            topFill.Update();
            if (_hatchSplit) {
                Graphics.DrawMesh(topFill.mesh, topObject.transform.localToWorldMatrix, topFill.material, gameObject.layer);
            } else {
                Graphics.DrawMesh(topFill.mesh, transform.localToWorldMatrix, topFill.material, gameObject.layer);
            }
        }
        if (bottomFill != null) {
            bottomFill.Update();
            Graphics.DrawMesh(bottomFill.mesh, transform.localToWorldMatrix, bottomFill.material, gameObject.layer);
        }

        if (_hatchSplit) {
            // draw top lines
            Line line;
            // Dead lines are still drawn this frame and only collected; they are removed after
            // both loops so the lists aren't changed while being indexed.
            for (int i = 0; i < _topLines.Count; i++) {
                line = _topLines[i];
                line.Update();
                if (line.dead) { _topLinesToRemove.Add(line); }
                if (materialOverride) {
                    Graphics.DrawMesh(line.mesh, topObject.transform.localToWorldMatrix, materialOverride, gameObject.layer);
                } else {
                    Graphics.DrawMesh(line.mesh, topObject.transform.localToWorldMatrix, line.material, gameObject.layer);
                }
            }
            for (int i = 0; i < _bottomLines.Count; i++) {
                line = _bottomLines[i];
                line.Update();
                if (line.dead) { _bottomLinesToRemove.Add(line); }
                if (materialOverride) {
                    Graphics.DrawMesh(line.mesh, transform.localToWorldMatrix, materialOverride, gameObject.layer);
                } else {
                    Graphics.DrawMesh(line.mesh, transform.localToWorldMatrix, line.material, gameObject.layer);
                }
            }
            // remove dead lines
            for (int i = 0; i < _topLinesToRemove.Count; i++) {
                line = _topLinesToRemove[i];
                _topLines.Remove(line);
            }
            for (int i = 0; i < _bottomLinesToRemove.Count; i++) {
                line = _bottomLinesToRemove[i];
                _bottomLines.Remove(line);
            }
            _topLinesToRemove.Clear();
            _bottomLinesToRemove.Clear();

            // all have died
            if (_topLines.Count <= 0 && _bottomLines.Count <= 0) {
                destroy = true;
            }
            if (!drawn) { drawn = true; }
        } else {
            base.UpdateLines();
        }
    }

    /// <summary>
    /// topObject is created without a parent, so it has to be destroyed separately here.
    /// </summary>
    public override void Remove() {
        Destroy(topObject);
        base.Remove();
    }

    /// <summary>
    /// Sorts every abstract point of the strokes and uses the first and last as the ends of a
    /// dividing chord. Each other point goes to one side by the sign of a 2D cross product, and
    /// each side is reduced to a convex chain. A jagged crack is then added between the chain ends,
    /// and the two fill meshes are built from the result.
    /// </summary>
    public void CreateFillMeshes() {
        var points = new List<Vector3>();
        foreach (var line in lines) {
            foreach (var point in line.abstractPoints) { points.Add(point); }
        }
        points.Sort(new Comparison<Vector3>(DrawingUtilities.SortVector3));
        // With fewer than four points both fills stay null.
        if (points.Count < 4) { return; }

        var p1 = points[0];
        points.RemoveAt(0);
        var p2 = points[points.Count - 1];
        points.RemoveAt(points.Count - 1);

        var topPoints = new List<Vector3>();
        var bottomPoints = new List<Vector3>();
        foreach (var p in points) {
            // d is the z of the cross product (p1 - p) x (p2 - p); points with d exactly zero, on
            // the chord, go to bottomPoints.
            var d = (p1.x - p.x) * (p2.y - p.y) - (p2.x - p.x) * (p1.y - p.y);
            if (d < 0.0f) { topPoints.Add(p); } else { bottomPoints.Add(p); }
        }
        points.Clear();

        float d3;

        // do top
        var topHull = new List<Vector3>();
        // The chain runs p1, then the side points in sorted order, then p2. Whenever the last
        // three turn the wrong way (d3 >= 0), the middle one is dropped, as in one half of a
        // monotone-chain hull, which depends on the sort order above.
        topPoints.Add(p2);
        topHull.Add(p1);
        while (topPoints.Count != 0) {
            topHull.Add(topPoints[0]);
            topPoints.RemoveAt(0);

            while (topHull.Count >= 3) {
                var i = topHull.Count - 1;
                var current = (Vector2)topHull[i];
                var previous = (Vector2)topHull[i - 1];
                var second = (Vector2)topHull[i - 2];

                d3 = (second.x - previous.x) * (current.y - previous.y) - (current.x - previous.x) * (second.y - previous.y);
                if (d3 >= 0.0f) { topHull.RemoveAt(i - 1); } else { break; }
            }
        }

        //do bottom
        var botHull = new List<Vector3>();
        bottomPoints.Add(p2);
        botHull.Add(p1);
        while (bottomPoints.Count != 0) {
            botHull.Add(bottomPoints[0]);
            bottomPoints.RemoveAt(0);

            while (botHull.Count >= 3) {
                var i = botHull.Count - 1;
                var current = (Vector2)botHull[i];
                var previous = (Vector2)botHull[i - 1];
                var second = (Vector2)botHull[i - 2];

                d3 = (second.x - previous.x) * (current.y - previous.y) - (current.x - previous.x) * (second.y - previous.y);
                // Same pass with the opposite turn test, so this chain bends the other way.
                if (d3 <= 0.0f) { botHull.RemoveAt(i - 1); } else { break; }
            }
        }

        var dy = p1.y - p2.y;
        float t;
        int it;

        // Runs only when the chord ends differ in height by more than 0.25. The chains are
        // rebalanced around the vertical middle t; botHull is reversed if p1 is higher, otherwise
        // topHull, and the same list is reversed back afterwards.
        if (Mathf.Abs(dy) > 0.25f) {
            t = yMax - height / 2f;

            if (dy > 0f) { botHull.Reverse(); } else { topHull.Reverse(); }

            // Leading botHull points below t move to the end of topHull, and leading topHull
            // points above t move to botHull. Each scan stops at the first point already on its
            // side, or once its list is down to three points.
            for (it = 0; it < botHull.Count; it++) {
                if (botHull.Count <= 3) { break; }
                var p = botHull[it];
                if (p.y < t) { topHull.Add(botHull[it]); botHull.RemoveAt(it); it--; }
                else break;
            }
            for (it = 0; it < topHull.Count; it++) {
                if (topHull.Count <= 3) { break; }
                var p = topHull[it];
                if (p.y > t) { botHull.Add(topHull[it]); topHull.RemoveAt(it); it--; }
                else break;
            }

            if (dy > 0f) { botHull.Reverse(); } else { topHull.Reverse(); }
        }

        // The crack runs between the current ends of topHull, which can differ from the chord ends
        // after rebalancing.
        p1 = topHull[0];
        p2 = topHull[topHull.Count - 1];

        var _cam = mainCamera.transform.rotation;
        var cf = _cam.eulerAngles;
        // az is the tangent of the camera's x rotation; raised crack points and the fill centres
        // get z = y * az.
        var az = Mathf.Tan(cf.x * Mathf.Deg2Rad);

        // Adds 11 evenly spaced points from p2 toward p1 to both chains, and even steps are lifted
        // by a random amount between height/8 and height/6 to make a zigzag. For example, with
        // height 3, step 2 sits 2/12 of the way from p2 and rises between 0.375 and 0.5.
        for (it = 1; it < 12; it++) {
            var p = Vector3.Lerp(p2, p1, it / 12f);
            if (it % 2 == 0) {
                p.y += UnityEngine.Random.Range(height / 6f, height / 8f);
                p.z = p.y * az;
            }
            botHull.Add(p); topHull.Add(p);
        }

        var tc = new Vector3();
        var bc = new Vector3();
        // Centres sit midway between the crack ends in x, a third of the height below the top and
        // above the bottom.
        tc.x = bc.x = p1.x + (p2.x - p1.x) / 2f;
        tc.y = yMax - height * 0.33f;
        bc.y = yMin + height * 0.33f;
        tc.z = tc.y * az;
        bc.z = bc.y * az;

        var offset = new Vector3(0f, 0f, 0.25f);

        // topFill is built around tc from botHull and bottomFill around bc from topHull; both use
        // fillMaterial.
        topFill = new DrawingMesh();
        topFill.SetMesh(DrawingUtilities.MeshFromPoints(tc, botHull, offset), transform);
        topFill.material = fillMaterial;

        bottomFill = new DrawingMesh();
        bottomFill.SetMesh(DrawingUtilities.MeshFromPoints(bc, topHull, offset), transform);
        bottomFill.material = fillMaterial;
    }

    /// <summary>
    /// Splits the strokes at mid-height into top and bottom line sets, creates a separate physics
    /// object that carries the top half, and spawns the hatchling at the nest.
    /// </summary>
    public void SetupHatching() {
        _topLines = new List<Line>();
        _topLinesToRemove = new List<Line>();
        _bottomLines = new List<Line>();
        _bottomLinesToRemove = new List<Line>();
        var topLinePoints = new List<List<Vector3>>();
        var bottomLinePoints = new List<List<Vector3>>();
        var splitHeight = yMax - height / 2f;
        Line line;
        for (int i = 0; i < lines.Count; i++) {
            line = lines[i];
            // Lines wholly above or below the split, judged by their 2D mesh bounds, move over
            // unchanged; only crossing lines are cut.
            if (line.meshBounds2d.yMin > splitHeight) {
                _topLines.Add(line); continue;
            } else if (line.meshBounds2d.yMax < splitHeight) {
                _bottomLines.Add(line); continue;
            }
            topLinePoints.Clear();
            bottomLinePoints.Clear();
            topLinePoints.Add(new List<Vector3>());
            var topLinePoint = topLinePoints[topLinePoints.Count - 1];
            bottomLinePoints.Add(new List<Vector3>());
            var bottomLinePoint = bottomLinePoints[bottomLinePoints.Count - 1];

            // A new segment starts on a side whenever the stroke crosses back into it and that
            // side's current segment already holds points. For y values above, below, above, this
            // gives top segments [p0] and [p2] and bottom [p1]; points exactly at splitHeight
            // count as bottom.
            var lastAbove = line.abstractPoints[0].y > splitHeight;
            foreach (var point in line.abstractPoints) {
                if (point.y > splitHeight) { // top
                    if (!lastAbove && topLinePoint.Count > 0) {
                        topLinePoints.Add(new List<Vector3>());
                        topLinePoint = topLinePoints[topLinePoints.Count - 1];
                    }
                    topLinePoint.Add(point);
                    lastAbove = true;
                } else { // bottom
                    if (lastAbove && bottomLinePoint.Count > 0) {
                        bottomLinePoints.Add(new List<Vector3>());
                        bottomLinePoint = bottomLinePoints[bottomLinePoints.Count - 1];
                    }
                    bottomLinePoint.Add(point);
                    lastAbove = false;
                }
            }

            for (int x = 0; x < topLinePoints.Count; x++) {
                // Each segment becomes a new completed Line with the same shader, colour,
                // thickness, mesh type and z index; the crossing line itself goes into neither
                // list.
                line = new Line(_lineShader, _lineColor, thickness, _lineMeshType, transform) { zIndex = _zIndex };
                line.LoadVector3List(topLinePoints[x]);
                line.Complete();
                _topLines.Add(line);
            }
            for (int x = 0; x < bottomLinePoints.Count; x++) {
                line = new Line(_lineShader, _lineColor, thickness, _lineMeshType, transform) { zIndex = _zIndex };
                line.LoadVector3List(bottomLinePoints[x]);
                line.Complete();
                _bottomLines.Add(line);
            }
        }

        // setup top
        topObject = new GameObject();
        topObject.name = "EggTop";
        topObject.transform.position = transform.position;
        topObject.transform.rotation = transform.rotation;
        topObject.transform.localScale = transform.localScale;
        var topCollider = topObject.AddComponent<BoxCollider>();
        var colCenter = new Vector3(0f, height / 2f, 1f);
        topCollider.center = colCenter;
        topCollider.size = new Vector3(1f, 1f, 0.25f);
        var topBody = topObject.AddComponent<Rigidbody>();
        topBody.useGravity = true;
        // The integer Random.Range gives an x between -12 and 11, added to 9 upward and 9 toward
        // negative z.
        topBody.AddForce(UnityEngine.Random.Range(-12, 12), 9f, -9f, ForceMode.Impulse);

        // A hatchling spawns only when the egg has a nest, and both dragon types also call BurnUp
        // on it.
        if (nest) {
            switch (hatchType) {
                case HatchType.Bird:
                    Instantiate(DrawingManager.instance.birdPrefab, nest.transform.position, Quaternion.identity);
                    break;
                case HatchType.FatBird:
                    Instantiate(DrawingManager.instance.fatBirdPrefab, nest.transform.position, Quaternion.identity);
                    break;
                case HatchType.RedDragon:
                    Instantiate(DrawingManager.instance.redDragonPrefab, nest.transform.position, Quaternion.identity);
                    nest.BurnUp();
                    break;
                case HatchType.BlueDragon:
                    Instantiate(DrawingManager.instance.blueDragonPrefab, nest.transform.position, Quaternion.identity);
                    nest.BurnUp();
                    break;
            }
        }

        // Clearing lines hands drawing over to the split lists, so neither the base drawing nor a
        // later StartEatAnimation sees the originals.
        _hatchSplit = true;
        lines.Clear();
    }
}
