/*
 * Records mouse strokes as Line meshes and draws them every frame with Graphics.DrawMesh. While
 * not completed, Update feeds points to DrawNewLine while the button is held and closes the stroke
 * with CompleteCurrentLine on release. Complete regroups the lines into new drawings according to
 * splitMode, optionally merges what remains into a CombinedMesh and measures the extents. Colour
 * changes move new lines to a different z layer, and Undo restores that layer. GetDrawingData and
 * LoadDrawing turn the lines into saved data and back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Drawing : MonoBehaviour {

    public LineMeshType _lineMeshType;
    public Color lineColor {
        get { return _lineColor; }
    }
    protected bool _lineStarted;
    protected bool _drawingStarted;
    protected Shader _lineShader;
    protected Line _currentLine;
    /// <summary>
    /// Reserved for tracking the line count at the last z shift.
    /// </summary>
    protected int _lineCountLastZShift;
    /// <summary>
    /// Last local point added; null means the next point starts the stroke without a segment.
    /// </summary>
    protected Vector3? _lastInputPoint;
    /// <summary>
    /// Mouse position in pixels when the last point was added, compared against _minDrawDelta.
    /// </summary>
    protected Vector2? _lastScreenInput;
    public List<Line> lines = new List<Line>();
    protected List<Line> _linesToRemove = new List<Line>();
    public float _minDrawDelta = 3;
    protected Color _lineColor = EpicColors.DarkGray;
    /// <summary>
    /// Layer for new lines; SetColor and Undo move it, and GetNewPoint uses it with zSpacing to set
    /// the sampling depth.
    /// </summary>
    protected int _zIndex = 1;
    public float zSpacing = 0.01f;

    public DrawingType drawingType;
    public bool completed;
    public DrawingSplitMode splitMode;
    public bool wasSplit;
    public bool drawn;
    public Material materialOverride;
    protected Vector3 _inputPoint;

    /// <summary>
    /// Set by UpdateLines when no lines remain or the combined mesh is dead; Update then removes
    /// the drawing once it is completed.
    /// </summary>
    protected bool destroy;
    protected Camera mainCamera;

    public float thickness = 0.2f;

    public float xMax;
    public float xMin;
    public float yMax;
    public float yMin;
    public float zMax;
    public float zMin;
    public float width;
    public float  height;
    public float depth;
    public Vector3 center;

    public bool useCombinedMesh;
    public CombinedMesh combinedMesh;
    public System.DateTime? lastModified;

    /// <summary>
    /// Set by TooManyVerts; while true, Update ignores drawing input and plays an error sound on
    /// each click.
    /// </summary>
    bool _maxVertsReached;

    public virtual void Awake () {
        mainCamera = Camera.main;
        _lineShader = Resources.Load<Shader>("Shaders/BlackLine");
    }

    public virtual void Start () {
        if (!mainCamera) {
            // Camera.main may be missing at Awake, so it is looked up again at the end of the
            // first frame.
            StartCoroutine(FindCameraOnStart());
        }
    }

    IEnumerator FindCameraOnStart () {
        yield return new WaitForEndOfFrame();
        mainCamera = Camera.main;
    }

    public virtual void Update () {
        if (!completed) {
            if (!_maxVertsReached) {
                // A stroke continues only while the left button is held, the pointer is not over a
                // UI object with a collider, and GetNewPoint accepts the point.
                if (Input.GetMouseButton(0)
                    && (UICamera.hoveredObject == null || UICamera.hoveredObject.GetComponent<Collider>() == null)
                    && GetNewPoint()) {
                    DrawNewLine();
                } else if (_drawingStarted) {
                    if (_currentLine != null) {
                        if (!(_currentLine.complete)) {
                            DrawingManager.instance.PlayLineEndSound();
                            CompleteCurrentLine();
                            DrawingManager.instance.ShowDrawControls();
                        }
                    }
                }
            } else {
                if (Input.GetMouseButtonDown(0)) {
                    UISoundController.instance.PlayErrorSound(0);
                }
            }
        } else {
            if (destroy) {
                Remove();
            }
        }
        // Lines are rendered every frame, whether or not the drawing is completed.
        UpdateLines();
    }

    public virtual void UpdateLines () {
        // With a combined mesh, only that mesh is updated and drawn; otherwise each line is
        // updated and drawn separately.
        if (useCombinedMesh && combinedMesh != null) {
            combinedMesh.Update();
            if (materialOverride) {
                Graphics.DrawMesh(combinedMesh.mesh, transform.localToWorldMatrix, materialOverride, gameObject.layer);
            } else {
                Graphics.DrawMesh(combinedMesh.mesh, transform.localToWorldMatrix, combinedMesh.material, gameObject.layer);
            }
        } else {
            for (int i = 0; i < lines.Count; i++) {
                Line line = lines[i];
                line.Update();
                if (line.dead) {
                    _linesToRemove.Add(line);
                }
                if (materialOverride) {
                    Graphics.DrawMesh(line.mesh, transform.localToWorldMatrix, materialOverride, gameObject.layer);
                } else {
                    Graphics.DrawMesh(line.mesh, transform.localToWorldMatrix, line.material, gameObject.layer);
                }
            }
        }
        // Dead lines are collected during the loop and removed afterwards, so the list is not
        // changed while it is being iterated.
        for (int i = 0; i < _linesToRemove.Count; i++) {
            Line line = _linesToRemove[i];
            lines.Remove(line);
        }
        _linesToRemove.Clear();

        if (useCombinedMesh && combinedMesh != null) {
            destroy = combinedMesh.dead;
        } else {
            destroy = lines.Count <= 0;
        }

        if (!drawn) {
            drawn = true;
        }
    }

    public virtual bool CreateNewLine (bool showUI = true) {
        // Refuses to start a line once the vertex cap is exceeded.
        if (TooManyVerts()) {
            return false;
        }
        _lineStarted = true;
        _currentLine = new Line(_lineShader, _lineColor, thickness, _lineMeshType, this.transform);
        _currentLine.zIndex = _zIndex;
        lines.Add(_currentLine);
        if (!_drawingStarted) {
            _drawingStarted = true;
        }
        return true;
    }

    public bool TooManyVerts () {
        int sum = 0;
        for (int i = 0; i < lines.Count; i++) {
            sum += (lines[i].mesh.vertices.Length);
        }
        // The cap is 30000 vertices across all lines.
        _maxVertsReached = sum > 30000;
        return _maxVertsReached;
    }

    public virtual void DrawNewLine () {
        // A point is added only when the mouse has moved at least _minDrawDelta pixels since the
        // last one. Example: with the default of 3, a 2-pixel move is skipped.
        bool shouldAddPoint = (!_lastScreenInput.HasValue) || Vector2.Distance(Input.mousePosition, _lastScreenInput.Value) >= _minDrawDelta;
        if (shouldAddPoint) {
            if (!_lineStarted) {
                if (CreateNewLine()) {
                    DrawingManager.instance.drawingNoise.Play();
                    DrawingManager.instance.HideDrawControls();
                    // add the first point
                    _currentLine.AddSinglePoint(_inputPoint);
                } else {
                    UISoundController.instance.PlayErrorSound(0);
                    return;
                }
            }
            if (_lastInputPoint != null) {
                Vector3 p0 = _lastInputPoint.Value;
                _currentLine.AddSegment(p0, _inputPoint);
            }
            _lastInputPoint = _inputPoint;

            if (DrawingManager.instance.drawParticles) {
                DrawingManager.instance.drawParticles.transform.position = _inputPoint;
            }
            _lastScreenInput = Input.mousePosition;
        }
    }

    public virtual void CompleteCurrentLine () {
        _currentLine.Complete();
        // Clearing both last-point values makes the next stroke start fresh instead of joining
        // this one.
        _lastInputPoint = null;
        _lastScreenInput = null;
        _lineStarted = false;
    }

    protected virtual void SplitLinePerLine () {
        wasSplit = true;
        List<Line> currentLines = new List<Line>();
        // Works on a copy because lines is modified inside the loop. The first line stays here,
        // and each other line gets its own completed drawing.
        foreach (var line in lines) {
            currentLines.Add(line);
        }
        for (int i = 1; i < currentLines.Count; i++) {
            Line line = currentLines[i];
            lines.Remove(line);
            Drawing drawing = NewDrawingOfThisType();
            drawing.wasSplit = true;
            drawing.lines.Add(line);
            drawing.Complete();
        }
    }

    protected virtual void SplitLinesByAABB () {
        wasSplit = true;
        List<Rect> drawingRects = new List<Rect>();

        foreach (var line in lines) {
            Rect rect = line.abstractBounds2d;
            // Each rectangle grows by 15% of its size on every side before merging. Setting xMin
            // widens the rect first, so a width of 10 becomes 11.5 and then 13.225.
            rect.xMin -= rect.width * 0.15f;
            rect.yMin -= rect.height * 0.15f;
            rect.xMax += rect.width * 0.15f;
            rect.yMax += rect.height * 0.15f;
            drawingRects.Add(rect);
        }
        List<List<Line>> linesByBounds = new List<List<Line>>();
        List<Rect> mergedRects = DrawingUtilities.MergeRectangles(drawingRects);
        foreach (var rect in mergedRects) {
            List<Line> linesInThisRect = new List<Line>();
            foreach (var line in lines) {
                // An exact match also counts, alongside Overlaps.
                if (rect.Overlaps(line.abstractBounds2d) || rect == line.abstractBounds2d) {
                    linesInThisRect.Add(line);
                }
            }
            linesByBounds.Add(linesInThisRect);
        }
        // Lines in the first merged group stay in this drawing; each later non-empty group moves
        // to a new drawing under the same parent.
        for (int i = 1; i < linesByBounds.Count; i++) {
            List<Line> linesInThisBounds = linesByBounds[i];
            if (linesInThisBounds.Count == 0) {
                continue;
            }
            Drawing drawing = NewDrawingOfThisType();
            drawing.wasSplit = true;
            drawing.transform.parent = this.transform.parent;
            foreach (var line in linesInThisBounds) {
                lines.Remove(line);
                drawing.lines.Add(line);
            }
            drawing.Complete();
        }
    }

    protected virtual void SplitLinesByInteractable () {
        wasSplit = true;
        Dictionary<GameObject, List<Line>> linesByKey = new Dictionary<GameObject, List<Line>>();
        foreach (var line in lines) {
            // Lines with no interaction object, or whose object is this drawing, stay here.
            if (line.interactionGameObject == null || line.interactionGameObject == this.gameObject) {
                continue;
            }
            List<Line> linesInThisClump;
            if (!linesByKey.TryGetValue(line.interactionGameObject, out linesInThisClump)) {
                linesInThisClump = new List<Line>();
                linesByKey.Add(line.interactionGameObject, linesInThisClump);
            }
            linesInThisClump.Add(line);
        }
        foreach (var clump in linesByKey) {
            Drawing drawing = NewDrawingOfThisType();
            // Each new drawing is parented under the object its lines interacted with.
            drawing.transform.parent = clump.Key.transform;
            drawing.wasSplit = true;
            foreach (var line in clump.Value) {
                lines.Remove(line);
                drawing.lines.Add(line);
            }
            drawing.Complete();
        }
        if (lines.Count <= 0) {
            Remove();
        }
    }

    protected virtual void SplitLinesByIntersection () {
        wasSplit = true;
        List<int>[] intersectingLines = new List<int>[lines.Count];
        for (int i = 0; i < intersectingLines.Length; i++) {
            // Every line starts in its own group, holding only its own index.
            intersectingLines[i] = new List<int>() { i };
        }

        for (int i = 0; i < lines.Count; i++) {
            Line currentLine = lines[i];
            for (int j = i + 1; j < lines.Count; j++) {
                Line otherLine = lines[j];
                if (DrawingUtilities.Intesects2d(currentLine, otherLine, useZ: true)) {
                    // When lines i and j intersect, j's group is folded into i's, and any earlier
                    // group that lists i or j then absorbs i's group. Emptied groups are skipped
                    // below.
                    if (intersectingLines[j].Count > 0) {
                        // add all listed instersections to this line
                        intersectingLines[i].AddRange(intersectingLines[j]);
                        // remove any duplicates
                        intersectingLines[i] = intersectingLines[i].Distinct().ToList();
                        // remove From old line
                        intersectingLines[j].Clear();
                    }
                    for (int k = 0; k < i; k++) {
                        if (intersectingLines[k].Count > 0 && intersectingLines[i].Count > 0) {
                            if (intersectingLines[k].Contains(i) || intersectingLines[k].Contains(j)) {
                                // add all listed instersections to this line
                                intersectingLines[k].AddRange(intersectingLines[i]);
                                // remove any duplicates
                                intersectingLines[k] = intersectingLines[k].Distinct().ToList();
                                // remove From old line
                                intersectingLines[i].Clear();
                            }
                        }
                    }
                }
            }
        }
        // Every non-empty group, including single lines, becomes a new drawing, and this drawing
        // is removed afterwards.
        for (int i = 0; i < intersectingLines.Length; i++) {
            if (intersectingLines[i].Count > 0) {
                List<int> groupToSplit = intersectingLines[i];
                Drawing drawing = NewDrawingOfThisType();
                drawing.wasSplit = true;
                drawing.transform.parent = this.transform.parent;
                foreach (var intIndex in groupToSplit) {
                    drawing.lines.Add(lines[intIndex]);
                }
                drawing.Complete();
            }
        }
        Remove();
    }

    /// <summary>
    /// Base version creates a plain Drawing on a new GameObject named "drawing"; the split methods
    /// use it for every new group.
    /// </summary>
    public virtual Drawing NewDrawingOfThisType () {
        GameObject drawingGameobject = new GameObject();
        Drawing drawing = drawingGameobject.AddComponent<Drawing>();
        drawing.gameObject.name = "drawing";
        return drawing;
    }

    public virtual void Complete () {
        completed = true;
        // New drawings from a split are marked wasSplit before their Complete is called, so they
        // do not split again.
        if (!wasSplit) {
            switch (splitMode) {
                case DrawingSplitMode.PerLine:
                    SplitLinePerLine();
                    break;
                case DrawingSplitMode.LineAABB:
                    SplitLinesByAABB();
                    break;
                case DrawingSplitMode.ByInteractable:
                    SplitLinesByInteractable();
                    break;
                case DrawingSplitMode.ByIntersection:
                    SplitLinesByIntersection();
                    break;
            }
        }
        if (useCombinedMesh) {
            combinedMesh = CombinedMesh.Get(this, _lineShader, lines);
        }
        FindExtents();
    }

    public virtual void FindExtents () {
        // Extents start at the first vertex and grow to cover each line's mesh bounds. With no
        // lines, the previous values are kept.
        if (lines.Count > 0) {
            Vector3 firstVert = lines[0].mesh.vertices[0];
            xMin = xMax = firstVert.x;
            yMax = yMin = firstVert.y;
            zMax = zMin = firstVert.z;
            foreach (Line l in lines) {
                Bounds b = l.mesh.bounds;
                if (b.min.x < xMin) {
                    xMin = b.min.x;
                }
                if (b.max.x > xMax) {
                    xMax = b.max.x;
                }
                if (b.min.y < yMin) {
                    yMin = b.min.y;
                }
                if (b.max.y > yMax) {
                    yMax = b.max.y;
                }
                if (b.min.z < zMin) {
                    zMin = b.min.z;
                }
                if (b.max.z > zMax) {
                    zMax = b.max.z;
                }
            }
            height = yMax - yMin;
            width = xMax - xMin;
            depth = zMax - zMin;
        }
        // A zero size is raised to 0.001; for example a perfectly flat stroke gets a height of
        // 0.001 instead of 0.
        if (height == 0) {
            height = 0.001f;
        }
        if (width == 0) {
            width = 0.001f;
        }
        if (depth == 0) {
            depth = 0.001f;
        }
        center = new Vector3(xMin + width / 2, yMin + height / 2, zMin + depth / 2);
    }

    public virtual bool GetNewPoint () {
        // The depth is the camera's distance to z = 0 minus zSpacing times the layer, so later
        // layers are drawn nearer the camera.
        _inputPoint = transform.InverseTransformPoint(mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, mainCamera.transform.position.z * -1 - (zSpacing * _zIndex))));
        return true;
    }

    public virtual void SetColor (Color color) {
        if (_lineColor != color) {
            // If the last line uses the current colour, new lines go up one layer; if it already
            // uses the new colour, they go back down one. Example: gray at layer 1 switched to red
            // gives 2, and switching back to gray before drawing gives 1 again.
            if (lines.Count > 0) {
                Color lastColor = lines[lines.Count - 1].material.color;
                if (_lineColor == lastColor) {
                    _zIndex++;
                } else if (lastColor == color) {
                    _zIndex--;
                }
            }
            _lineColor = color;
        }
    }

    public virtual UndoResult Undo () {
        if (lines.Count > 0) {
            int lastLineIndex = lines.Count - 1;
            Color cLastLine = lines[lastLineIndex].material.color;
            lines.RemoveAt(lines.Count - 1);
            // Removing the final line resets the layer and the started flag.
            if (lines.Count < 1) {
                _zIndex = 1;
                _drawingStarted = false;
                lines.Clear();
                TooManyVerts();
                return UndoResult.FinalLineRemoved;
            } else {
                Line finalLine = lines[lines.Count - 1];
                if (cLastLine != finalLine.material.color) {
                    // If the removed line had a different colour from the line now last, new lines
                    // resume one layer above that line.
                    _zIndex = finalLine.zIndex + 1;
                }
                // Recounting vertices lets drawing resume once the drawing is back under the cap.
                TooManyVerts();
                return UndoResult.LineRemoved;
            }
        } else {
            return UndoResult.UndoFailed;
        }
    }

    public virtual void Remove () {
        lines.Clear();
        // Destroying the GameObject also ends this component's updates.
        if (lines.Count == 0) {
            Destroy(gameObject);
        }
    }

    public virtual DrawingData GetDrawingData () {
        DrawingData drawingData = new DrawingData();
        // A new timestamp is stamped each time data is built, which also changes this drawing's
        // CombinedMesh cache key.
        lastModified = System.DateTime.UtcNow;
        drawingData.lastModified = lastModified.Value;
        drawingData.type = drawingType;
        drawingData.name = name;
        drawingData.lines = new List<LineData>();
        foreach (var line in lines) {
            var lineData = new LineData();
            lineData.points = new List<Vector3Data>();
            // The stored abstract points of each line are saved rather than its mesh vertices.
            foreach (var v in line.abstractPoints) {
                lineData.points.Add(v.ToVector3Data());
            }
            var color = line.material.color;
            lineData.simplified = line.simplified;
            lineData.zIndex = line.zIndex;
            lineData.color = new Vector4Data(color.r, color.g, color.b, color.a);
            lineData.thickness = line.thickness;
            drawingData.lines.Add(lineData);
        }
        return drawingData;
    }

    public virtual bool LoadDrawing (DrawingData drawingData, bool skipComplete = false) {
        if (drawingData.lines.Count > 0) {
            lastModified = drawingData.lastModified;
            lines.Clear();
            name = drawingData.name;
            foreach (var lineData in drawingData.lines) {
                _lineColor = new Color(lineData.color.w, lineData.color.x, lineData.color.y, lineData.color.z);
                thickness = lineData.thickness;
                // Lines with no points are skipped, but their colour and thickness are still
                // applied to the lines loaded after them.
                if (lineData.points.Count == 0) {
                    continue;
                }
                // Each line is rebuilt the same way a drawn stroke is: create it, load its data,
                // run the LineFromData hook, then complete it.
                CreateNewLine(false);
                _currentLine.LoadLineData(lineData);
                LineFromData();
                CompleteCurrentLine();
            }
            if (lines.Count > 0) {
                // New strokes continue one layer above the last loaded line.
                _zIndex = lines[lines.Count - 1].zIndex + 1;
                if (!skipComplete) {
                    Complete();
                }
                return true;
            } else {
                Debug.LogWarning(gameObject.name + " " + gameObject.GetInstanceID() + " could not create lines from drawingData");
                // Marked completed even on failure, so Update does not take drawing input for this
                // drawing.
                completed = true;
                return false;
            }
        } else {
            Debug.LogWarning(gameObject.name + " " + gameObject.GetInstanceID() + " attempted to load drawingData with no lines");
            completed = true;
            return false;
        }
    }

    /// <summary>
    /// Empty hook called after each loaded line's data is applied; subclasses can override it.
    /// </summary>
    protected virtual void LineFromData () {

    }

} // class
