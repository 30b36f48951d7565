/*
 * Base for slide-down menus. Show pauses time, hides the game UI and shows the menu background
 * when a GameScreen exists, then tweens the menu in. Hide tweens it out, and the tween's finish
 * callback deactivates it and can restore the game UI. Subclasses override Show, Hide,
 * TweenFinished or OnBackButton to add content or change where a closed menu leads.
 */
using UnityEngine;

public class UIDropDown : MonoBehaviour
{
	protected bool _hiding;
	
	protected TweenPosition _tweenPosition;

	public bool showGameScreenOnHide = true;
	
	protected virtual void Awake()
	{
		// The menu deactivates itself in Awake and stays hidden until Show.
		gameObject.SetActive(false);
		_tweenPosition = GetComponent<TweenPosition>();
		EventDelegate.Add(_tweenPosition.onFinished, TweenFinished);
	}

	public virtual void Show()
	{
		if (GameScreen.instance)
		{
			GameScreen.instance.SetTimeScale(0);
			GameScreen.instance.HideGameUI();
			GameScreen.instance.menuBackground.SetActive(true);
		}

		_hiding = false;
		gameObject.SetActive(true);

		if (_tweenPosition.tweenFactor < 0.5f)
		{
			UISoundController.instance.PlayMenuShowSound();
		}

		_tweenPosition.PlayForward();
	}

	/// <summary>
	/// The _hiding guard makes repeated Hide calls do nothing until the reverse tween finishes.
	/// </summary>
	public virtual void Hide()
	{
		if (!_hiding)
		{
			_hiding = true;

			if (_tweenPosition.tweenFactor > 0.5f)
			{
				UISoundController.instance.PlayMenuHideSound(0.5f);
			}

			_tweenPosition.PlayReverse();
		}
	}

	public virtual void TweenFinished()
	{
		if (_hiding)
		{
			_hiding = false;
			gameObject.SetActive(false);

			// Setting showGameScreenOnHide to false keeps the game UI hidden after this menu
			// closes.
			if (showGameScreenOnHide && GameScreen.instance)
			{
				GameScreen.instance.ShowGameUI();
				GameScreen.instance.menuBackground.SetActive(false);
			}
		}
	}

	protected virtual void OnBackButton()
	{
		Hide();
	}
}
