using UnityEngine;

public class UILogInButton : MonoBehaviour
{
	public UILabel label;

	private void Awake()
	{
		if (!label)
		{
			label = GetComponentInChildren<UILabel>();
		}
	}

	public void Refresh()
	{
		if (label)
		{
			label.text = Localization.Get(AchievementService.instance.isLoggedIn ? "SignOut" : "SignIn").ToUpperInvariant();
		}

		if (TitleScreenManager.instance)
		{
			TitleScreenManager.instance.ToggleAchievementButton();
		}
	}

	public void OnClick()
	{
		AchievementService service = AchievementService.instance;
		service.declinedSignIn = service.isLoggedIn;
		PlayerPrefs.SetString("DeclinedSignIn", service.declinedSignIn ? "1" : "0");

		if (service.isLoggedIn)
		{
			service.SignOut(Refresh);
		}
		else
		{
			service.SignIn(Refresh);
		}
	}
}
