/*
 * Displays saved drawings inside the UI rather than letting the player draw. It rebuilds Line
 * objects from stored line data, and each frame it redraws every line mesh with the object's
 * transform. Through MatchBounds it can stretch the lines into the object's bounds or into the
 * corners of a Distortion frame. It can load a drawing by itself on Start, and it can play a death
 * animation on all of its lines.
 */
using UnityEngine;

public class UIDrawing : Drawing
{
    public bool loadDrawingOnStart;
    public DrawingType drawingTypeToLoad;
    public bool loadSelected;
    public short indexToLoad;

    public Distortion distortion;
    
    private Quaternion _initRot;
    
    /// <summary>
    /// Replaces the base Awake and only loads the line shader that LoadDrawing passes to each new
    /// Line.
    /// </summary>
    public override void Awake()
    {
        _lineShader = Resources.Load<Shader>("Shaders/BlackLine");
    }

    public override void Start()
    {
        base.Start();
        
        if (loadDrawingOnStart)
        {
            DrawingData data;

            if (loadSelected)
            {
                SaveGameManager.instance.GetSelectedData(out data, drawingTypeToLoad);
            }
            else
            {
                data = SaveGameManager.instance.GetData(drawingTypeToLoad, indexToLoad);
            }
            
            // The drawing is built with rotation cleared, so the extents and bounds are measured
            // unrotated. The inspector rotation is applied again afterwards.
            _initRot = transform.rotation;
            transform.rotation = Quaternion.identity;
            
            LoadDrawing(data);
            
            transform.rotation = _initRot;
        }
    }

    /// <summary>
    /// Replaces the base Update. Each line is updated, then drawn this frame with Graphics.DrawMesh
    /// on the object's layer.
    /// </summary>
    public override void Update()
    {
        foreach (var line in lines)
        {
            line.Update();
            Graphics.DrawMesh(line.mesh, transform.localToWorldMatrix, line.material, gameObject.layer);
        }
    }

    public void MatchBounds(bool normalizeScale = false)
    {
        foreach (var line in lines)
        {
            // Each line is stretched between the drawing's own extents and the box at the object's
            // position. normalizeScale is passed through to Stretch.
            line.Stretch(transform.position.x, transform.position.y, width, height, xMin, yMin, normalizeScale);
        }
        if (distortion)
        {
            // Example: width 4 and topWidth 2 with height 3 and leftHeight 3 give (2, 1). After
            // normalizing this is about (0.894, 0.447), and z is then set to 1.
            transform.localScale = new Vector3(width/ distortion.topWidth, height/ distortion.leftHeight);
            transform.localScale = transform.localScale.normalized;
            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, 1);
            // The drawing's bounds are then replaced by the distortion frame's corner points and
            // size.
            yMax = distortion.TLold.y;
            xMin = distortion.TLold.x;
            yMin = distortion.BRold.y;
            xMax = distortion.BRold.x;
            width = distortion.topWidth;
            height = distortion.leftHeight;
           
        }
    }

    public override bool LoadDrawing(DrawingData drawingData, bool skipComplete = false)
    {
        // Returns false, and leaves the current lines untouched, when the data has no line list.
        if (drawingData.lines != null)
        {
            lines.Clear();
            foreach (var lineData in drawingData.lines)
            {
                // Lines with no points are skipped, since the first point is read below.
                if (lineData.points.Count == 0)
                {
                    continue;
                }
                
                // The stored vector's w is used as red, and x, y and z as green, blue and alpha.
                var color = new Color(lineData.color.w, lineData.color.x, lineData.color.y, lineData.color.z);

                _currentLine = new Line(_lineShader, color, lineData.thickness, LineMeshType.XY, transform);
                if (distortion)
                {
                    _currentLine.distortion = distortion;
                }
                lines.Add(_currentLine);
                _currentLine.AddSinglePoint(lineData.points[0].ToVector3());

                _currentLine.LoadLineData(lineData);
                _currentLine.Complete();
            }
            
            FindExtents();
            // Lines are fitted to the bounds only for distorted displays and for stickmen. Other
            // drawings keep their stored coordinates.
            if (distortion || drawingData.type == DrawingType.Stickman)
                MatchBounds(true);
            if (distortion)
            {
                // The distortion's Animator gets the "Done" trigger once its lines are loaded.
                distortion.GetComponent<Animator>().SetTrigger("Done");
            }
            
            return true;
        }

        return false;
    }
    

    public void SetDeath(DamageSource damageSource)
    {
        for (int i = 0; i < lines.Count; i++)
        {
            // loopDeath is set before SetDeath on every line.
            lines[i].loopDeath = true;
            lines[i].SetDeath(damageSource);
        }
    }
}
