/*
 * Configures one colour swatch button. It shows a buddy sprite for a colour not yet collected, or
 * a plain colour sprite for one collected. Both sprites and all the button's state colours are
 * tinted the same.
 */
using UnityEngine;

public class UIColorButton : MonoBehaviour
{
	public EpicColor epicColor;
	public Color color;
	public bool collected;
	public UISprite colorSprite;
	public UISprite buddySprite;

	private UIButton _button;
	
	/// <summary>
	/// Must run before Setup, which writes to the UIButton fetched here.
	/// </summary>
	public void Awake()
	{
		_button = GetComponent<UIButton>();		
	}
	
	public void Setup(EpicColor newColor, bool collect)
	{
		epicColor = newColor;
		color = EpicColors.GetColorFromEnum(epicColor);
		collected = collect;

		if (!collected)
		{
			buddySprite.enabled = true;
			colorSprite.enabled = false;
		}
		else
		{
			buddySprite.enabled = false;
			colorSprite.enabled = true;
		}

		// Normal, hover and pressed colours are all set to the swatch colour, so pressing or
		// hovering does not tint it.
		buddySprite.color = colorSprite.color = _button.defaultColor = _button.hover = _button.pressed = color;
	}

	public void SetScale(Vector3 scale)
	{
		buddySprite.transform.localScale = scale;
		colorSprite.transform.localScale = scale;
	}
}
