/*
 * Slides the new-game confirmation panel in and out, and on confirmation starts either a main game
 * or a fresh DLC save. Show picks the warning text and hardcore toggle for the mode, Hide plays
 * the tween backwards, and TweenFinished deactivates the panel only after a hide.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NewGameMenu : MonoBehaviour {
	public UILabel newGameWarning;
	public GameObject hardCoreToggle;
	public GameObject hardCoreToggleCheck;
	
	private bool _dlc;
	private bool _dlcHardcoreToggle;
	private bool _hiding;
	private TweenPosition _tweenPosition;

	private void Awake () {
		_tweenPosition = GetComponent<TweenPosition>();
	}

	public void Show (bool dlc) {
		_dlc = dlc;
		hardCoreToggle.gameObject.SetActive(_dlc);
		hardCoreToggleCheck.SetActive(_dlc && _dlcHardcoreToggle);
		newGameWarning.text = _dlc ? Localization.Get("DLCNewGameWarning").ToUpperInvariant() : Localization.Get("NewGameWarning");
		_hiding = false;
		gameObject.SetActive(true);
		// A tween factor below half means the panel is mostly hidden, so the show sound plays only
		// when it really slides in.
		if (_tweenPosition.tweenFactor < 0.5f) {
			UISoundController.instance.PlayMenuShowSound();
		}
		_tweenPosition.PlayForward();
		if (TitleScreenManager.instance) {
			TitleScreenManager.instance.OnMenuShow();
		}
	}

	public void Hide () {
		_hiding = true;
		if (_tweenPosition.tweenFactor > 0.5f) {
			UISoundController.instance.PlayMenuHideSound();
		}
		_tweenPosition.PlayReverse();
	}

	public void TweenFinished () {
		if (_hiding) {
			_hiding = false;
			gameObject.SetActive(false);
		}
	}

	public void NewGame () {
		if (_dlc) {
			DLCNewGame();
		} else {
			SaveGameManager.instance.NewGame();
			SceneLoader.Load("Intro");
		}
	}

	#region NEW METHODS
	public void ToggleDLCHarcore () {
		// The choice lives on this instance and is reapplied by the next Show in DLC mode.
		_dlcHardcoreToggle = !_dlcHardcoreToggle;
		hardCoreToggleCheck.SetActive(_dlcHardcoreToggle);
	}

	public void DLCNewGame () {
		// Replacing the DLC data with a new object discards earlier DLC progress before the
		// hardcore flag is set and saved.
		SaveGameManager.instance.drawnBelowData = new DrawnBelowData();
		SaveGameManager.instance.drawnBelowData.isHardCore = _dlcHardcoreToggle;
		SaveGameManager.instance.SaveGameData();
		SceneManager.LoadScene("DLCLoadingScreen");
	}
	#endregion
}
