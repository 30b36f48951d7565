/*
 * One slot in the sketchbook grid, showing a drawing preview and its name, or an empty slot with a
 * new-entry label. Clicks pass the slot's index to UISketchbook only while the slot is unlocked.
 */
using UnityEngine;

public class UISketchBookEntry : MonoBehaviour {
    public short index;
    public UISprite selected;
    public UILabel drawingName;
    public UILabel newLabel;

    private UIDrawing _uiDrawing;

    private bool _locked;

    public void Awake()
    {
        _uiDrawing = GetComponentInChildren<UIDrawing>();
        // The preview stays hidden until LoadDrawingData gives it a drawing.
        _uiDrawing.gameObject.SetActive(false);
    }

	public void Clicked()
	{
		if(!_locked)
			UISketchbook.instance.TrySelectEntry(index);
	}

	public void LoadDrawingData(DrawingData data,bool locked)
	{
        _locked = locked;
        newLabel.gameObject.SetActive(false);
        drawingName.gameObject.SetActive(true);
        drawingName.text = data.name;
		_uiDrawing.gameObject.SetActive(true);

		_uiDrawing.LoadDrawing(data);
    }

	public void ClearDrawing(bool locked)
	{
        _locked = locked;
        // The new-entry label appears only on empty slots that are unlocked.
        if (!_locked)
        {
            newLabel.gameObject.SetActive(true);
        }
        else
        {
            newLabel.gameObject.SetActive(false);

        }
        drawingName.gameObject.SetActive(false);
        // Only the preview's lines are cleared; the preview object keeps whatever active state it
        // had before.
        _uiDrawing.lines.Clear();
	}
}
