/*
 * Slides in a confirmation panel that previews a drawing and asks whether to delete it, and slides
 * it out again on Hide. The tween's finish callback deactivates the object only when a hide was in
 * progress.
 */
using UnityEngine;

public class UIConfirmDeleteDropDown : MonoBehaviour
{
	public UIDrawing drawing;
	public bool visible;
	
	private UILabel _label;
	private TweenPosition _tweenPosition;
	private bool _hiding;

	private void Awake()
	{
		_tweenPosition = GetComponent<TweenPosition>();
		_label = GetComponentInChildren<UILabel>();
		EventDelegate.Add(_tweenPosition.onFinished, TweenFinished);
	}

	private void Start()
	{
		// The object stays active through Awake so the tween callback is registered, then turns
		// itself off until the first Show.
		gameObject.SetActive(false);
	}

	public void Show(DrawingData drawingData)
	{
		visible = true;
		drawing.LoadDrawing(drawingData);
		// The <DRAWING> token is replaced with the drawing's name before upper-casing, so the name
		// appears in capitals too.
		_label.text = Localization.Get("SketchbookDeleteConfirm").Replace("<DRAWING>", drawingData.name).ToUpperInvariant();
		_hiding = false;
		gameObject.SetActive(true);
		
		if (_tweenPosition.tweenFactor < 0.5f)
		{
			UISoundController.instance.PlayMenuShowSound();
		}
		
		_tweenPosition.PlayForward();
	}

	public void Hide()
	{
		if (!_hiding)
		{
			// Unlike the other panels, visible turns false as soon as the hide starts, not when
			// the tween ends.
			visible = false;
			_hiding = true;
			
			if (_tweenPosition.tweenFactor > 0.5f)
			{
				UISoundController.instance.PlayMenuHideSound(0.5f);
			}
			
			_tweenPosition.PlayReverse();
		}
	}

	public void TweenFinished()
	{
		if (_hiding)
		{
			_hiding = false;
			gameObject.SetActive(false);
		}
	}
}
