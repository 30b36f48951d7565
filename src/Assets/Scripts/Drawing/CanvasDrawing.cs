/*
 * Draws strokes on the 2D drawing canvas, seen through the camera tagged "CanvasCamera". Awake
 * finds the canvas and that camera, attaches a Distortion prefab as a child and turns on
 * combined-mesh rendering. Each new line gets the shared distortion and is marked for
 * simplification. Points are only taken while the mouse is over the canvas. SaveAndRemove saves
 * the drawing at a given slot and then destroys it.
 */
using UnityEngine;

/// <summary>
/// Controls drawing comming from the canvas.
/// </summary>
public class CanvasDrawing : Drawing {

    public uint id;
    protected DrawCanvas _canvas;
    protected Camera _canvasCamera;
    public Distortion distortion;

    public override void Awake () {
        base.Awake();
        _canvas = FindObjectOfType<DrawCanvas>();
        GameObject canvasCameraGo = GameObject.FindGameObjectWithTag("CanvasCamera");
        if (canvasCameraGo) {
            _canvasCamera = canvasCameraGo.GetComponent<Camera>();
        }
        LoadDistortion();
        useCombinedMesh = true;
        if (DrawingManager.instance) {
            this.gameObject.layer = DrawingManager.instance.drawingLayer;
        }
    }

    public virtual void LoadDistortion () {
        // The distortion object is parented at the local origin so it moves with the drawing;
        // every line created afterwards references this one component.
        GameObject distortionGo = Instantiate(Resources.Load("Prefabs/Distortion")) as GameObject;
        distortionGo.transform.parent = this.transform;
        distortionGo.transform.localPosition = Vector3.zero;
        distortion = distortionGo.GetComponent<Distortion>();
    }

    public virtual void SaveAndRemove (short index) {
        // Resets the local position before FindExtents so the saved extents are not offset by any
        // move of the drawing.
        transform.localPosition = Vector3.zero;
        FindExtents();
        SaveGameManager.instance.SaveDrawing(this.GetDrawingData(), index);
        Remove();
    }

    public override void Complete () {
        base.Complete();
        // Splitting in base.Complete may move things, so the distortion is re-centred on the
        // drawing afterwards.
        distortion.transform.localPosition = Vector3.zero;
    }

    public override bool CreateNewLine (bool showUI = true) {
        if (base.CreateNewLine(showUI)) {
            _currentLine.needSimplified = true;
            _currentLine.distortion = distortion;
            return true;
        }
        return false;
    }

    public override bool GetNewPoint () {
        if (!_canvas.MousePresent()) {
            return false;
        }
        // The depth is the camera's distance to z = 0 minus zSpacing times the current z layer, so
        // higher layers sit nearer the camera. Example: camera at z = -10, zSpacing 0.01, layer 3
        // gives a depth of 9.97.
        _inputPoint = transform.InverseTransformPoint(_canvasCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _canvasCamera.transform.position.z * -1 - (zSpacing * _zIndex))));
        return true;
    }

    public override void DrawNewLine () {
        // Check color if drawing was flagged as not started. (first line.)
        // This exists because of the single select color. We need to ensure the color is correct before we start drawing.
        if (!_lineStarted && ColorPicker.instance) {
            ColorPicker.instance.CheckColor();
        }
        base.DrawNewLine();
    }

} // class
