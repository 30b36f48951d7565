/*
 * Runs the drawing-screen panel. Show sets the localized header, the item sprite and the back
 * button for a drawing type, then slides the panel in; Hide slides it back out. TweenFinished,
 * hooked to the tween's onFinished in Start, finishes either move: after hiding it deactivates the
 * object, and after showing it syncs the color picker and guide with DrawingManager's current
 * drawing. A static instance is set in Awake and cleared in OnDestroy, and selectLine tracks one
 * selected line button.
 */
using UnityEngine;

public class UICanvasDraw : MonoBehaviour
{
	public static UICanvasDraw instance;

	public UISprite keySprite;
	public UISprite pickaxeSprite;
	public UISprite swordSprite;

	public UISprite keyGuideSprite;
	public UISprite pickaxeGuideSprite;
	public UISprite swordGuideSprite;

	public UILabel headerDraw;
	public UILabel headerA;
	public UILabel headerDrawing;

	private UILineButton _selectedLineButton;

	private ColorPicker _colorPicker;
	private ThicknessButtonPanel _thicknessPanel;


	private TweenPosition _tweenPosition;

		
	/// <summary>
	/// Set by Hide and read by TweenFinished to tell a finished reverse tween from a forward one;
	/// it also makes repeated Hide calls do nothing until the hide completes or Show clears it.
	/// </summary>
	private bool _hiding;
	/// <summary>
	/// True only for English; then the header spans three labels, otherwise headerDraw alone holds
	/// the text and the other two are blanked.
	/// </summary>
	private bool _useFullHeader = true;
	
	private bool _visible = true;
	
	public GameObject backButton;
	public GameObject guideButton;

	public bool guideActive;

	private bool _backAvailable;
	
	public bool visible
	{
		get { return _visible; }
	}
	
	private void Awake()
	{
		instance = this;
		
		_tweenPosition = GetComponent<TweenPosition>();
		// Factor 0 with the tween disabled leaves the panel at its hidden end until Show plays
		// forward.
		_tweenPosition.tweenFactor = 0;
		_tweenPosition.enabled = false;
		
		_useFullHeader = Localization.language == "English";

		if (!headerDrawing)
		{
			headerDrawing = GameObject.Find("Drawing").GetComponent<UILabel>();
		}

		if (_useFullHeader)
		{
			headerDraw.text = Localization.Get("CanvasDraw");
			headerA.text = Localization.Get("CanvasA");
		}
		else
		{
			headerA.text = string.Empty;
			headerDrawing.text = string.Empty;
		}
		
		var buttons = GetComponentsInChildren<UILineButton>();

		foreach (var button in buttons)
		{
			// Keeps every line button's scale tween still at startup; selectLine stops the
			// previous one again on each selection.
			button.GetComponent<TweenScale>().enabled = false;
		}
		
		_colorPicker = GetComponentInChildren<ColorPicker>();
		_thicknessPanel = GetComponentInChildren<ThicknessButtonPanel>();
	}

	private void Start()
	{
		EventDelegate.Add(_tweenPosition.onFinished, TweenFinished);
	}

	public void Show(DrawingType drawingType, bool backAvailable = true)
	{
		_backAvailable = backAvailable;
		_visible = true;
		
		// For English and type Key, headerDrawing gets the lowercased "Key" string beside
		// "CanvasDraw" and "CanvasA"; other languages look up a single "DrawKey" string.
		if (_useFullHeader)
			headerDrawing.text = Localization.Get(drawingType.ToString()).ToLowerInvariant();
		else
			headerDraw.text = Localization.Get("Draw" + drawingType);
		
		_colorPicker.ready = true;
		_thicknessPanel.RefreshSelected();

		// Guide overlays start hidden on every Show; TweenFinished calls RefreshGuide once the
		// slide-in ends.
		keyGuideSprite.gameObject.SetActive(false);
		pickaxeGuideSprite.gameObject.SetActive(false);
		swordGuideSprite.gameObject.SetActive(false);
		switch (drawingType)
		{
			case DrawingType.Key:
				guideButton.SetActive(true);
				keySprite.gameObject.SetActive(true);
				pickaxeSprite.gameObject.SetActive(false);
				swordSprite.gameObject.SetActive(false);
				break;
			case DrawingType.Pickaxe:
				guideButton.SetActive(true);
				keySprite.gameObject.SetActive(false);
				pickaxeSprite.gameObject.SetActive(true);
				swordSprite.gameObject.SetActive(false);
				break;
			case DrawingType.Sword:
				guideButton.SetActive(true);
				keySprite.gameObject.SetActive(false);
				pickaxeSprite.gameObject.SetActive(false);
				swordSprite.gameObject.SetActive(true);
				break;
			default:
				guideButton.SetActive(false);
				keySprite.gameObject.SetActive(false);
				pickaxeSprite.gameObject.SetActive(false);
				swordSprite.gameObject.SetActive(false);
				break;
		}
		
		backButton.SetActive(backAvailable);
		
		_hiding = false;
		gameObject.SetActive(true);

		if (_tweenPosition)
		{
			// The show sound plays only when the panel is under halfway shown, so a Show on a
			// mostly visible panel stays silent.
			if (_tweenPosition.tweenFactor < 0.5f)
			{
				UISoundController.instance.PlayMenuShowSound();
			}

			_tweenPosition.PlayForward();
		}
	}

	public void ToggleGuide()
	{
		guideActive = !guideActive;
		RefreshGuide();
	}

	public void RefreshGuide()
	{
		if (!guideActive)
		{
			keyGuideSprite.gameObject.SetActive(false);
			pickaxeGuideSprite.gameObject.SetActive(false);
			swordGuideSprite.gameObject.SetActive(false);
		}
		else if (DrawingManager.instance.currentDrawing)
		{
			switch (DrawingManager.instance.currentDrawing.drawingType)
			{
				case DrawingType.Key:
					keyGuideSprite.gameObject.SetActive(true);
					pickaxeGuideSprite.gameObject.SetActive(false);
					swordGuideSprite.gameObject.SetActive(false);
					break;
				case DrawingType.Pickaxe:
					keyGuideSprite.gameObject.SetActive(false);
					pickaxeGuideSprite.gameObject.SetActive(true);
					swordGuideSprite.gameObject.SetActive(false);
					break;
				case DrawingType.Sword:
					keyGuideSprite.gameObject.SetActive(false);
					pickaxeGuideSprite.gameObject.SetActive(false);
					swordGuideSprite.gameObject.SetActive(true);
					break;
				default:
					keyGuideSprite.gameObject.SetActive(false);
					pickaxeGuideSprite.gameObject.SetActive(false);
					swordGuideSprite.gameObject.SetActive(false);
					break;
			}
		}
	}

	public void Hide()
	{
		if (!_hiding)
		{
			_hiding = true;
			_colorPicker.ready = false;

			keyGuideSprite.gameObject.SetActive(false);
			pickaxeGuideSprite.gameObject.SetActive(false);
			swordGuideSprite.gameObject.SetActive(false);
			
			if (_tweenPosition)
			{
				// Mirrors Show: the hide sound plays only when the panel is more than halfway
				// shown.
				if (_tweenPosition.tweenFactor > 0.5f)
				{
					UISoundController.instance.PlayMenuHideSound();
				}
				
				_tweenPosition.PlayReverse();
			}
		}
	}

	public void Back()
	{
		DrawingManager.instance.CancelCurrentDrawing(this.gameObject);
	}

	public void TweenFinished()
	{
		// _hiding separates the end of a reverse tween from the end of a forward one, since both
		// call this method.
		if (_hiding)
		{
			_visible = false;
			_hiding = false;
			gameObject.SetActive(false);
		}
		else
		{
			if (DrawingManager.instance.currentDrawing)
			{
				_colorPicker.SelectColor(DrawingManager.instance.currentDrawing.lineColor);
			}
			
			RefreshGuide();
		}
	}

	public void selectLine(UILineButton lineButton)
	{
		// The previous button's tween is stopped and its scale reset to 1 before the new button is
		// stored; the new button's tween is not started here.
		if (_selectedLineButton)
		{
			_selectedLineButton.GetComponent<TweenScale>().enabled = false;
			_selectedLineButton.transform.localScale = new Vector3(1f, 1f, 1f);
		}

		_selectedLineButton = lineButton;
	}

	private void OnDestroy()
	{
		instance = null;
	}
}
