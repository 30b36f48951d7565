using UnityEngine;

public class UIPauseMenu : UIDropDown
{
	public UISettingsMenu settingsMenu;

	private bool _visible;

	protected override void Awake()
	{
		_tweenPosition = GetComponent<TweenPosition>();
		EventDelegate.Add(_tweenPosition.onFinished, TweenFinished);
	}

	private void Start()
	{
		if (!settingsMenu)
		{
			settingsMenu = FindObjectOfType<UISettingsMenu>();
		}

		if (GameScreen.instance && !GameScreen.instance.pauseMenu)
		{
			GameScreen.instance.pauseMenu = this;
		}

		if (!_visible)
		{
			gameObject.SetActive(false);
		}
	}

	public override void Show()
	{
		_visible = true;
		base.Show();
	}

	public void Hide(bool resume)
	{
		showGameScreenOnHide = resume;
		Hide();
	}

	public override void TweenFinished()
	{
		if (_hiding)
		{
			_visible = false;
		}

		base.TweenFinished();
	}

	public void Resume()
	{
		GameScreen.instance.HidePauseMenu();
	}

	public void Settings()
	{
		Hide(false);
		settingsMenu.Show();
	}

	public void LevelSelect()
	{
		SceneLoader.Load("LevelSelect");
	}

	public void TitleScreen()
	{
		SceneLoader.Load("TitleScreen");
	}
}
