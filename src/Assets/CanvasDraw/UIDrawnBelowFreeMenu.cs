/*
 * Title-screen panel for the free variant of the DLC, showing a localized prompt with the purchase
 * price inserted. It lets the player start or buy the full version.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIDrawnBelowFreeMenu : UITitleScreenDropDown
{
	public UILabel text;

	public void Start()
	{
		text.text = Localization.Get("DLCUpgradeContinue").ToUpperInvariant()
			.Replace("<PRICE>", PurchaseService.instance.GetPrice("drawnbelow"));
	}
	
	public void Continue()
	{
		// Replaces any existing DLC save with fresh data flagged isHardCore and saves it before
		// the loading scene opens.
		SaveGameManager.instance.drawnBelowData = new DrawnBelowData { isHardCore = true };
		SaveGameManager.instance.SaveGameData();
		
		SceneManager.LoadScene("DLCLoadingScreen");
	}

	public void Unlock()
	{
		TitleScreenManager.instance.TryPurchaseDrawnBelow();
	}
}
