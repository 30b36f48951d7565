/*
 * Slides the drawing controls bar in and out. It also decides what finishing a drawing means for
 * each drawing type. A Show arriving within 0.25 s after a Hide is held and replayed from Update,
 * so the slide-in does not collide with the slide-out.
 */
using UnityEngine;

public class UIDrawControls : MonoBehaviour
{
    public static UIDrawControls instance;

    private TweenPosition _tweenPosition;
    /// <summary>
    /// Seconds left in the post-hide window. It counts down with unscaled time, so it still expires
    /// while the game is paused.
    /// </summary>
    private float _justHidCounter;
    private bool _needToShow;

    private void Awake()
    {
        instance = this;
        _tweenPosition = GetComponent<TweenPosition>();
    }

    private void Update()
    {
        if (_justHidCounter > 0)
        {
            // Example: Hide at t = 0 sets 0.25. A Show at t = 0.1 only sets _needToShow, and the
            // bar slides in on the first Update after the counter reaches 0 or below.
            _justHidCounter -= Time.unscaledDeltaTime;
        }
        else if (_needToShow)
        {
            _needToShow = false;

            if (_tweenPosition.tweenFactor < 0.5f)
            {
                UISoundController.instance.PlayBarShowSound();
            }
           
            _tweenPosition.PlayForward();
        }
    }

    public void Show()
    {
        if (_justHidCounter > 0)
        {
            _needToShow = true;
            return;
        }
        
        if (_tweenPosition.tweenFactor < 0.5f)
        {
            UISoundController.instance.PlayBarShowSound();
        }
       
        _tweenPosition.PlayForward();
    }

    public void Hide()
    {
        // Hiding cancels any deferred show.
        _needToShow = false;

        _tweenPosition.PlayReverse();
        _justHidCounter = 0.25f;
    }

    /// <summary>
    /// Item and Friend drawings ask for a name first. A Stickman asks for a name except during the
    /// intro. Any other type completes at once. With no current drawing, nothing happens.
    /// </summary>
    public void Complete()
    {
        if (DrawingManager.instance.currentDrawing)
        {
            switch (DrawingManager.instance.currentDrawing.drawingType)
            {
                case DrawingType.Pickaxe:
                case DrawingType.Sword:
                case DrawingType.Key:
                case DrawingType.Friend:
                    UINameDropDown.instance.Show();
                    break;
                case DrawingType.Stickman:
                    if(DrawingManager.instance.intro)
                        DrawingManager.instance.CompleteCurrentDrawing();
                    else
                        UINameDropDown.instance.Show();
                    break;
                default:
                    DrawingManager.instance.CompleteCurrentDrawing();
                    break;
            }
        }
    }

    public void Undo()
    {
        DrawingManager.instance.UndoCurrentDrawing();
    }
}
