/*
 * Drives the title screen. It picks localized labels from save, purchase and DLC state, wires the
 * achievement, login and quit buttons, and loads scenes after short delays. Switching between the
 * main game and the Drawn Below content sets DLCManager's isDLC flag, fires an animator trigger
 * and runs RefreshUI, which fades the Drawn Below menu out or in around a SetText call. The
 * settings, new-game and received-drawing screens share blackBlocker, which OnMenuShow and
 * OnMenuHide toggle together with a _menuPresent flag that changes at frame end. Purchases,
 * restores and the Steam store overlay report back through callbacks that hide the spinner and
 * refresh labels.
 */
using UnityEngine;
using System.Collections;
using System;
using Steamworks;
using UnityEngine.SceneManagement;

public class TitleScreenManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is only valid while this title screen exists.
	/// </summary>
	public static TitleScreenManager instance;
	public UILabel friendName;
	public UILabel continueButtonText;
	public UISprite blackBlocker;
	public GameObject spinner;
	public GameObject genericError;
	public GameObject purchasesRestored;
	public UIButton quitButton;
	public UILogInButton loginButton;
	public UIButton achievementButton;
	public Animator animator;
	public GameObject evilInk;
	public UIPanel snapModePause;
	private UISettingsMenu _settingsMenu;
	private NewGameMenu _newGameMenu;
	private bool _menuPresent = false;

    public UILabel drawnBelowButtonText;
    public UISprite drawnBelowButtonImage;
    public UISprite drawnBelowSubtitleImage;
    public UIWidget drawnBelowMenu;
    public UILabel drawnBelowNewGameText;
    public UIButton drawnBelowNewGameButton;
    public GameObject drawnBelowContinue;
    public UIDrawnBelowFreeMenu drawnBelowFreeMenu;
    public UIDrawnBelowReminder drawnBelowReminder;
    public UIDrawnBelowMainGameWarning drawnBelowMainGameWarning;
    public TweenScale drawnBelowBounce;

	Callback<GameOverlayActivated_t> m_GameOverlayActivated;

	public NewGameMenu newGameMenu {
		get {
			return _newGameMenu;
		}
	}

	void Awake() {
		instance = this;
	}

	public void Start () {
		// Set Language
		SetText();
		// Both menus are looked up once here, and later methods use them without null checks.
		_settingsMenu = FindObjectOfType<UISettingsMenu>();
		_newGameMenu = FindObjectOfType<NewGameMenu>();
		AchievementService achievementService = AchievementService.instance;
		// A SteamAchievementService gets no achievement button; the object is destroyed before the
		// login logic below runs.
		bool isNull = achievementService is SteamAchievementService;
		if (isNull) { Destroy(achievementButton.gameObject); }
		if (loginButton) {
			// When the service cannot sign out, the achievement button copies the login button's
			// four absolute anchor offsets to take its place, and the login button is destroyed.
			if (!achievementService.CanSignOut) {
				// Move up our achievement button to take the login one's place:
				UIWidget achievementWidget = achievementButton.GetComponent<UIWidget>();
				UIWidget loginWidget = loginButton.GetComponent<UIWidget>();
				achievementWidget.bottomAnchor.absolute = loginWidget.bottomAnchor.absolute;
				achievementWidget.topAnchor.absolute = loginWidget.topAnchor.absolute;
				achievementWidget.leftAnchor.absolute = loginWidget.leftAnchor.absolute;
				achievementWidget.rightAnchor.absolute = loginWidget.rightAnchor.absolute;
				Destroy(loginButton.gameObject);

				// Automatic sign-in runs only if the service allows it, the player is not signed
				// in and has not declined before, with ToggleAchievementButton passed as the
				// callback.
				if (achievementService.AutoLogin && !achievementService.isLoggedIn && !achievementService.declinedSignIn) {
					achievementService.SignIn(ToggleAchievementButton);
				}
			} else {
				// Otherwise the login button stays, is refreshed now, and is registered so the
				// service can refresh it later, including after automatic sign-in.
				achievementService.refreshButtonCallback = loginButton.Refresh;
				loginButton.Refresh();

				if (achievementService.AutoLogin && !achievementService.isLoggedIn && !achievementService.declinedSignIn) {
					achievementService.SignIn(loginButton.Refresh);
				}
			}
		}
		if (achievementButton) {
			ToggleAchievementButton();
			UIEventListener.Get(achievementButton.gameObject).onClick += OpenAchievements;
		}
		UIEventListener.Get(quitButton.gameObject).onClick += Quit;
		// Reset Time
		Time.timeScale = 1f;
        // Time.timeScale was just reset to 1, which matters because the WaitForSeconds delays in
        // this class use scaled time. The bounce tween runs only until the Drawn Below area has
        // been visited, and the menu starts hidden until ShowDrawnBelowMenu.
        drawnBelowBounce.enabled = !SaveGameManager.instance.drawnBelowVisited;
        drawnBelowMenu.gameObject.SetActive(false);
        // If the save says a reminder is due, it appears after four seconds.
        if(SaveGameManager.instance.CheckForDrawnBelowReminder()) { StartCoroutine(ShowDrawnBelowReminder()); }
	}

    public IEnumerator ShowDrawnBelowReminder()
    {
        // Counted in unscaled time, so the four-second delay holds whatever timeScale is.
        float timer = 0f;
        while (timer < 4f)
        {
            timer += Time.unscaledDeltaTime;
            yield return null;
        }
        drawnBelowReminder.Show();
    }
    
    public void SetText()
    {
        // English shows the Drawn Below button and subtitle as images, and every other language
        // hides them and shows the localized text label instead.
        bool englishLanguage = Localization.language == "English";
        drawnBelowButtonImage.gameObject.SetActive(englishLanguage);
        drawnBelowButtonText.gameObject.SetActive(!englishLanguage);
        drawnBelowSubtitleImage.gameObject.SetActive(englishLanguage);

        // In DLC mode the new-game label reads GetDrawnBelow until purchased, Installing while the
        // content installs, and NewGame once it is ready.
        if (DLCManager.instance.isDLC)
        {
            // English hides the friend label entirely, and other languages show the localized DLC
            // name there.
            if (englishLanguage) { friendName.gameObject.SetActive(false); }
            else { friendName.text = Localization.Get("DLC001Name").ToUpperInvariant(); }

            if (!SaveGameManager.instance.purchaseData.fullDrawnBelowUnlocked) { drawnBelowNewGameText.text = Localization.Get("GetDrawnBelow").ToUpperInvariant(); }
            else if(DLCManager.instance.DLCInstalling) { drawnBelowNewGameText.text = Localization.Get("Installing").ToUpperInvariant(); }
            else { drawnBelowNewGameText.text = Localization.Get("NewGame").ToUpperInvariant(); }
        }
        else
        {
            // Main-game mode re-enables the label in case DLC mode hid it, and its quest text
            // follows story progress.
            friendName.gameObject.SetActive(true);
            // Evil defeated and friend saved hides the ink and shows AdventureContinues. Evil
            // defeated only shows QuestSaveFriend. Not defeated hides the ink and shows
            // QuestStopFriend. The ink is never reactivated here.
            if (SaveGameManager.instance.saveData.evilDefeated) {
                if (SaveGameManager.instance.saveData.friendSaved) {
                    evilInk.gameObject.SetActive(false);
                    friendName.text = Localization.Get("AdventureContinues").ToUpperInvariant();
                }
                else {
                    // The <FRIENDNAME> placeholder is filled from the save, each double line break
                    // collapses to one, and then the whole text is upper-cased.
                    friendName.text = Localization.Get("QuestSaveFriend").Replace("<FRIENDNAME>", 
                                    SaveGameManager.instance.friendName).Replace("\n\n", "\n").ToUpperInvariant();
                }
            }
            else {
                evilInk.gameObject.SetActive(false);
                friendName.text = Localization.Get("QuestStopFriend").Replace("<FRIENDNAME>", 
                                    SaveGameManager.instance.friendName).Replace("\n\n", "\n").ToUpperInvariant();
            }
        }
    }
	
	public void Quit(GameObject sender) {
		Application.Quit();
	}
	
	/// <summary>
	/// Fades the Drawn Below menu out first when leaving DLC mode, waits half a second of scaled
	/// time, and refreshes labels. It then fades the menu in when entering DLC mode. The
	/// activeInHierarchy checks stop a visible menu from fading in again or a hidden one from
	/// fading out.
	/// </summary>
	public IEnumerator RefreshUI () {
        if (!DLCManager.instance.isDLC && drawnBelowMenu.gameObject.activeInHierarchy)
        {
            StartCoroutine(HideDrawnBelowMenu());
        }
        yield return new WaitForSeconds(0.5f);
        SetText();
        if (DLCManager.instance.isDLC && !drawnBelowMenu.gameObject.activeInHierarchy) 
        {
            StartCoroutine(ShowDrawnBelowMenu());
        }
	}
	
	/// <summary>
	/// Players with at most one level unlocked go straight to Level 1. Others go to LevelSelect
	/// once the sketchbook is collected, or to SketchbookLevel before that; for example,
	/// levelsUnlocked 3 with no sketchbook loads SketchbookLevel.
	/// </summary>
	public void Continue() {
		// Some special behavior to unlock the Level Select screen the second time someone selects Continue:
        if (SaveGameManager.instance.saveData.levelsUnlocked <= 1) {
            StartCoroutine(WaitLoadLevel("Level 1", 0.15f));
		}
		else {
			if (SaveGameManager.instance.saveData.sketchbookCollected) {
				StartCoroutine(WaitLoadLevel("LevelSelect", 0.15f));
			}
			else {
				StartCoroutine(WaitLoadLevel("SketchbookLevel", 0.15f));
			}
		}
	}
	
	/// <summary>
	/// Every scene change from this screen goes through this short delay, measured in scaled time.
	/// </summary>
	public IEnumerator WaitLoadLevel(string levelName, float wait) {
		yield return new WaitForSeconds(wait);
		SceneLoader.Load(levelName);
	}
	
	public void ReplayIntro() {
		StartCoroutine(WaitLoadLevel("Intro", 0.15f));
	}
	
	public void Credits() {
		StartCoroutine(WaitLoadLevel("Credits No Ending", 0.15f));
	}

	public void ShowNewGameMenuFromSettings() {
		StartCoroutine(WaitShowNewGameMenu());
	}

	/// <summary>
	/// Turns the blocker on and hides settings if they are open, waiting until they are neither
	/// showing nor opening. It then waits for the free Drawn Below menu to close before showing the
	/// new-game menu. The blocker stays on until HideNewGameMenu.
	/// </summary>
	public IEnumerator WaitShowNewGameMenu(bool dlc = false) {
		blackBlocker.gameObject.SetActive(true);
		if (_settingsMenu.showing) {
			_settingsMenu.Hide(false);
			while(_settingsMenu.showing || _settingsMenu.opening) {
				yield return null;
			}
		}
        while (drawnBelowFreeMenu.visible) { yield return null; }
		_newGameMenu.Show(dlc);
	}

	public void HideNewGameMenu() {
		_newGameMenu.Hide();
		OnMenuHide();
	}

	public void DebugMenu() {
		SceneLoader.Load("DebugMenu");
	}

	public void ShowSettings() {
		_settingsMenu.Show();
		OnMenuShow();
	}

	public void HideSettings() {
		_settingsMenu.Hide(false);
		OnMenuHide();
	}

	public void OnMenuShow() {
		blackBlocker.gameObject.SetActive(true);
		StartCoroutine(SetMenuPresent(true));
	}

	public void OnMenuHide() {
		blackBlocker.gameObject.SetActive(false);
		StartCoroutine(SetMenuPresent(false));
	}

	/// <summary>
	/// The flag flips only after the current frame ends, so code reading it later in this frame
	/// still sees the previous value.
	/// </summary>
	IEnumerator SetMenuPresent(bool present) {
		yield return new WaitForEndOfFrame();
		_menuPresent = present;
	}

	/// <summary>
	/// Polled every frame, and a received drawing is consumed through UseDrawing before the screen
	/// coroutine starts.
	/// </summary>
	public void Update() {
		if (SharingService.instance.recievedDrawing) {
			SharingService.instance.UseDrawing();
			StartCoroutine(WaitShowRecieveDrawing());
		}
	}
	
	/// <summary>
	/// After one second, and only if a receive screen exists, shows the shared drawing behind the
	/// blocker and removes the blocker once the screen closes.
	/// </summary>
	public IEnumerator WaitShowRecieveDrawing() {
		yield return new WaitForSeconds(1);
		if (UIReceiveDrawingScreen.instance != null) {
			blackBlocker.gameObject.SetActive(true);
			UIReceiveDrawingScreen.instance.Show(SharingService.instance.drawing, false, false);
			while(UIReceiveDrawingScreen.instance.visible) {
				yield return null;
			}
			blackBlocker.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Opens the publisher's store page for the running platform, and opens the web games page
	/// instead when an open call reports failure. The default case ignores OpenUrl's result and
	/// counts as success.
	/// </summary>
	public void MoreGames() {
		bool success;
		switch (Application.platform) {
		case RuntimePlatform.Android:
			success = FileService.instance.OpenUrl("market://search?q=pub:Alsavio");
			break;
		case RuntimePlatform.IPhonePlayer:
			spinner.SetActive(true);
			iOS.MoreGames();
			success = true;
			break;
		case RuntimePlatform.MetroPlayerARM:
		case RuntimePlatform.MetroPlayerX64:
		case RuntimePlatform.MetroPlayerX86:
			if (WindowsUtils.IsWindowsPhone()) {
				success = FileService.instance.OpenUrl("ms-windows-store:search?publisher=Alsavio.com%20Inc.");
			} else {
				success = FileService.instance.OpenUrl("ms-windows-store:Publisher?name=Alsavio.com%20Inc.");
			}
			break;
		default:
			FileService.instance.OpenUrl("http://www.alsavio.com/games");
			success = true;
			break;
		}
		if (!success) {
			FileService.instance.OpenUrl("http://www.alsavio.com/games");
		}
	}
	
	/// <summary>
	/// Logs the message, shows the generic error and hides the spinner.
	/// </summary>
	public void MoreGamesFailed(string message) {
		Debug.Log("More Games Failed: " + message);
		genericError.SetActive(true);
		spinner.SetActive(false);
	}
	
	public void HideMoreGamesError() {
		genericError.SetActive(false);
	}
	
	public void MoreGamesSucceeded(string message) {
		spinner.SetActive(false);
	}
	
	public void ShowSnapModePause() {
		if(snapModePause) {
			snapModePause.gameObject.SetActive(true);
		}
	}
	
	public void HideSnapModePause() {
		if(snapModePause) {
			snapModePause.gameObject.SetActive(false);
		}
	}
	
	public void OnDestroy() {
		instance = null;
	}

	/// <summary>
	/// Shows the achievement button only while the player is signed in.
	/// </summary>
	public void ToggleAchievementButton() {
		if (achievementButton) {
			achievementButton.gameObject.SetActive(AchievementService.instance.isLoggedIn);
		}
	}

	public void OpenAchievements(GameObject sender) {
		AchievementService.instance.OpenAchievements();
	}

    /// <summary>
    /// Enters DLC mode. On the first visit the bounce tween is stopped and its scale reset to one
    /// so the button is not left mid-bounce.
    /// </summary>
    public void DrawnBelowButton()
    {
        animator.SetTrigger("ToDLC");
        DLCManager.instance.isDLC = true;
        StartCoroutine(RefreshUI());
        if (!SaveGameManager.instance.drawnBelowVisited)
        {
            SaveGameManager.instance.drawnBelowVisited = true;
            drawnBelowBounce.enabled = false;
            drawnBelowBounce.transform.localScale = Vector3.one;
        }
    }

    public void MainGameButton()
    {
        animator.SetTrigger("FromDLC");
        DLCManager.instance.isDLC = false;
        StartCoroutine(RefreshUI());
    }

    public IEnumerator ShowDrawnBelowMenu()
    {
        float timer = 0f;
        drawnBelowMenu.gameObject.SetActive(true);
        // Continue appears only when Drawn Below is unlocked and at least one puzzle is completed.
        drawnBelowContinue.gameObject.SetActive(SaveGameManager.instance.purchaseData.fullDrawnBelowUnlocked 
                                                && SaveGameManager.instance.drawnBelowData.completedPuzzles.Count > 0);
        drawnBelowMenu.alpha = 0f;
        // Alpha grows by fixedDeltaTime each rendered frame, so with a 0.02 step the fade takes
        // about 50 frames.
        while (timer < 1f)
        {
            timer += Time.fixedDeltaTime;
            drawnBelowMenu.alpha = timer;
            yield return null;
        }
        drawnBelowMenu.alpha = 1f;
    }

    /// <summary>
    /// Fades alpha from 1 to 0 in the same steps as ShowDrawnBelowMenu, then deactivates the menu.
    /// </summary>
    public IEnumerator HideDrawnBelowMenu()
    {
        float timer = 0f;
        drawnBelowMenu.alpha = 1f;
        while (timer < 1f)
        {
            drawnBelowMenu.alpha = 1f - timer;
            timer += Time.fixedDeltaTime;
            yield return null;
        }
        drawnBelowMenu.alpha = 0f;
        drawnBelowMenu.gameObject.SetActive(false);
    }

    /// <summary>
    /// Owners see the main-game warning when CheckForDrawnBelowWarning asks for it, and the DLC
    /// new-game menu otherwise. Non-owners get the Steam store overlay for the DLC app with the
    /// item added to the cart.
    /// </summary>
    public void DrawnBelowNewGameButton()
    {
        if (SaveGameManager.instance.purchaseData.fullDrawnBelowUnlocked)
        {
            if (SaveGameManager.instance.CheckForDrawnBelowWarning())
            {
                drawnBelowMainGameWarning.Show();
            }
            else
            {
                _newGameMenu.Show(true);
            }
        }
        else
        {
            SteamFriends.ActivateGameOverlayToStore(DLCManager.drawnBelowDLCAppID, EOverlayToStoreFlag.k_EOverlayToStoreFlag_AddToCartAndShow);
        }

    }

    /// <summary>
    /// Shows the spinner for three seconds and then runs the same path as a closed Steam overlay.
    /// </summary>
    public IEnumerator FakeOverlay()
    {
        spinner.SetActive(true);
        yield return new WaitForSeconds(3f);
        spinner.SetActive(false);
        SteamOverlayClosed();
    }

    public void SteamOverlayClosed()
    {
        if (DLCManager.instance.DLCInstalling)
        {
            Debug.Log("DLC is installing");
            StartCoroutine(DLCInstalling());
        }

    }

    /// <summary>
    /// Waits up to six 0.2-second checks (1.2 seconds) for installation to start, then relabels and
    /// disables the new-game button. It polls each second until installation ends, then relabels
    /// again and re-enables the button.
    /// </summary>
    public IEnumerator DLCInstalling()
    {
        int installingChecks = 0;
        while (installingChecks < 6 && !DLCManager.instance.DLCInstalling)
        {
            installingChecks++;
            yield return new WaitForSeconds(0.2f);
        }
        SetText();
        drawnBelowNewGameButton.isEnabled = false;
        while (DLCManager.instance.DLCInstalling)
        {
            yield return new WaitForSeconds(1f);
        }
        SetText();
        drawnBelowNewGameButton.isEnabled = true;
    }

    public void DrawnBelowContinueButton()
    {
        SceneManager.LoadScene("DLCLoadingScreen");
    }

    /// <summary>
    /// Hides the free menu and shows the spinner while PurchaseService buys the drawnbelow item;
    /// both the success and failure handlers hide the spinner.
    /// </summary>
    public void TryPurchaseDrawnBelow()
    {
        drawnBelowFreeMenu.Hide();
        spinner.SetActive(true);
        PurchaseService.instance.Purchase("drawnbelow", OnDrawnBelowPurchaseSucess, GenericFailure);
    }

    /// <summary>
    /// Records the unlock, saves purchase data, and opens the DLC new-game menu once settings and
    /// the free menu have closed.
    /// </summary>
    public void OnDrawnBelowPurchaseSucess()
    {
        spinner.SetActive(false);
        SaveGameManager.instance.purchaseData.fullDrawnBelowUnlocked = true;
        SaveGameManager.instance.SavePurchaseData();
        StartCoroutine(WaitShowNewGameMenu(true));
    }

    /// <summary>
    /// Purchase and restore failures both land here, and the exception is not inspected.
    /// </summary>
    public void GenericFailure(Exception exc)
    {
        spinner.SetActive(false);
        genericError.SetActive(true);
    }

    public void RestorePurchases()
    {
        spinner.SetActive(true);
        PurchaseService.instance.RestorePurchases(RestoreSuccess, GenericFailure);
    }

    /// <summary>
    /// RefreshUI reruns SetText so labels such as the Drawn Below new-game text reflect restored
    /// purchases.
    /// </summary>
    public void RestoreSuccess()
    {
        spinner.SetActive(false);
        purchasesRestored.SetActive(true);
        StartCoroutine(RefreshUI());
    }

    public void HidePurchasesRestored()
    {
        purchasesRestored.SetActive(false);
    }

	private static class iOS {
		public static void MoreGames() {
			
		}
	}
}
