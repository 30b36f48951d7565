using UnityEngine;

public class UIDrawnBelowMainGameWarning : UITitleScreenDropDown
{
	private bool _continue;

	public override void Show()
	{
		_continue = false;
		base.Show();
	}

	public void Continue()
	{
		_continue = true;
		Hide();
	}

	public override void TweenFinished()
	{
		bool hidden = _hiding;
		base.TweenFinished();

		if (hidden && _continue)
		{
			_continue = false;
			TitleScreenManager.instance.newGameMenu.Show(true);
		}
	}
}
