/*
 * Slides a drawing title bar in and out, labelled "Draw" plus the drawing type. Its back button
 * cancels the current drawing.
 */
using UnityEngine;

public class UIDrawBar : MonoBehaviour
{
    private TweenPosition _tweenPosition;
    private UILabel _label;
    private UIButton _backButton;

    private void Awake()
    {
        _tweenPosition = GetComponent<TweenPosition>();
        _label = GetComponentInChildren<UILabel>();
        _backButton = GetComponentInChildren<UIButton>();
    }

    private void Start()
    {
        // UIEventListener passes the clicked GameObject, which matches CancelCurrentDrawing's
        // parameter.
        UIEventListener.Get(_backButton.gameObject).onClick += DrawingManager.instance.CancelCurrentDrawing;
    }

    public void Show(DrawingType drawingType)
    {
        // The sound plays only on a real transition: showing from mostly hidden, or hiding from
        // mostly shown.
        if (_tweenPosition.tweenFactor < 0.5f)
        {
            UISoundController.instance.PlayBarShowSound();
        }
        
        _tweenPosition.PlayForward();
        _label.text = Localization.Get("Draw" + drawingType);
    }

    public void Hide()
    {
        if (_tweenPosition.tweenFactor > 0.5f)
        {
            UISoundController.instance.PlayBarHideSound();
        }
       
        _tweenPosition.PlayReverse();
    }
}
