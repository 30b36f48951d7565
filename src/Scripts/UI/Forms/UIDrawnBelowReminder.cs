using UnityEngine;

public class UIDrawnBelowReminder : UITitleScreenDropDown
{
	public void DrawnBelow()
	{
		Hide();
		TitleScreenManager.instance.DrawnBelowButton();
	}
}
