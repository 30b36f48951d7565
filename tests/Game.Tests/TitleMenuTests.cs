using System;
using System.Linq;
using Newtonsoft.Json;
using Steamworks;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// J06–J11, J20, J83: the title screen as host/StartScenes builds it, its menus, the Drawn Below entry, purchases, the
// level-select book, the rate prompt and the debug menu.
public class TitleMenuTests : GameTest
{
	static TitleScreenManager Title => TitleScreenManager.instance;
	static SaveGameManager Save => SaveGameManager.instance;
	static AppId_t DrawnBelow => DLCManager.drawnBelowDLCAppID;

	// What an earlier session left on disk under the game's own keys, and what the game wrote there.
	static void Saved(string key, object data) => FileService.instance.Write(key, JsonConvert.SerializeObject(data));
	static T Read<T>(string key)
	{
		T data = default(T);
		FileService.instance.Read(key, json => data = JsonConvert.DeserializeObject<T>(json));
		return data;
	}

	// The program's start up to the title screen.
	static void Launch()
	{
		StartScenes.Register();
		Headless.LoadScene("StartUp");
		Headless.StepSeconds(1.5f);
	}

	static string After(float seconds)
	{
		Headless.StepSeconds(seconds);
		return SceneManager.GetActiveScene().name;
	}

	// A press on the NGUI button `name` under `menu`.
	static void Click(Component menu, string name) => menu.transform.Find(name).SendMessage("OnClick");

	static DrawingData Friend(string name)
	{
		var friend = SceneParts.StickmanData(name);
		friend.type = DrawingType.Friend;
		return friend;
	}

	[Fact]
	public void J06_the_title_names_the_saved_friend_draws_it_and_continue_starts_chapter_one()
	{
		var drawings = new DrawingSaveData();
		drawings.friends[0] = Friend("alice");
		Saved(SaveGameManager.drawingSaveDataKey, drawings);
		Launch();

		Assert.Equal("STOP ALICE AND THE EVIL INK!", Title.friendName.text);
		Assert.False(Title.evilInk.activeSelf);
		var friend = Object.FindObjectOfType<TitleScreenFriend>();
		Assert.Equal("alice", friend.GetComponentInChildren<StickmanDrawing>().name);
		Assert.Equal("Left Eye", friend.evilEyeLeft.parent.name);
		Assert.True(friend.evilEyeLeft.gameObject.activeInHierarchy);
		Assert.Empty(Headless.Exceptions);

		Click(Title, "Continue");
		Assert.Equal("TitleScreen", After(0.1f));
		Assert.Equal("Level 1", After(4f));
	}

	[Theory]
	[InlineData(" ", true, false, false, "SAVE BOB FROM THE EVIL INK!", true, "SketchbookLevel")]
	[InlineData("alice", true, true, true, "THE ADVENTURE CONTINUES!", false, "LevelSelect")]
	public void J06_the_quest_line_and_continue_follow_the_story_so_far(string friendName, bool evilDefeated, bool friendSaved,
		bool sketchbook, string line, bool evilInk, string continues)
	{
		var drawings = new DrawingSaveData();
		drawings.friends[0] = Friend(friendName);
		Saved(SaveGameManager.drawingSaveDataKey, drawings);
		Saved(SaveGameManager.saveDataKey, new SaveData { levelsUnlocked = 4, evilDefeated = evilDefeated, friendSaved = friendSaved, sketchbookCollected = sketchbook });
		Launch();

		Assert.Equal(line, Title.friendName.text);
		Assert.Equal(evilInk, Title.evilInk.activeSelf);
		Click(Title, "Continue");
		Assert.Equal(continues, After(4f));
	}

	[Fact]
	public void J06_credits_play_the_credits_more_games_opens_the_site_and_quit_ends_the_game()
	{
		Launch();
		Click(Title, "MoreGames");
		Assert.Equal(new[] { "http://www.alsavio.com/games" }, Headless.OpenedUrls);
		Click(Title, "Credits");
		Assert.Equal("Credits No Ending", After(4f));

		SceneLoader.Load("TitleScreen");
		Assert.Equal("TitleScreen", After(3f));
		Assert.False(Headless.QuitRequested);
		Click(Title, "Quit");
		Assert.True(Headless.QuitRequested);
	}

	[Fact]
	public void J07_a_new_game_wipes_the_progress_keeps_the_achievements_and_starts_the_intro()
	{
		Saved(SaveGameManager.saveDataKey, new SaveData { levelsUnlocked = 5, sketchbookCollected = true, collectedAchievements = { GameAchievement.BeatFirstBoss } });
		Launch();
		var settings = Object.FindObjectOfType<UISettingsMenu>();
		var menu = Title.newGameMenu;
		Click(Title, "Settings");
		Headless.StepSeconds(1.5f);
		Click(settings, "NewGame");
		Headless.StepSeconds(2f);

		Assert.False(settings.gameObject.activeSelf);
		Assert.Equal("Starting a new game erases your progress.", menu.newGameWarning.text);
		Assert.False(menu.hardCoreToggle.activeSelf);
		Click(menu, "Yes");
		Assert.Equal("Intro", After(4f));
		var saved = Read<SaveData>(SaveGameManager.saveDataKey);
		Assert.Equal(0, saved.levelsUnlocked);
		Assert.False(saved.sketchbookCollected);
		Assert.Equal(GameAchievement.BeatFirstBoss, Assert.Single(saved.collectedAchievements));
	}

	[Fact]
	public void J07_a_new_drawn_below_run_starts_fresh_as_hardcore_when_toggled_and_no_keeps_the_old_run()
	{
		SteamApps.SetDlcInstalled(DrawnBelow, true);
		Saved(SaveGameManager.saveDataKey, new SaveData { levelsUnlocked = 9, evilDefeated = true });
		Saved(SaveGameManager.drawnBelowDataKey, new DrawnBelowData { lastRoom = "Room5", completedPuzzles = { "Room3" } });
		Launch();
		var menu = Title.newGameMenu;
		Click(Title, "DrawnBelow");
		Headless.StepSeconds(2f);
		Assert.True(Title.drawnBelowContinue.activeSelf);
		Click(Title.drawnBelowMenu, "NewGame");
		Headless.StepSeconds(1.5f);
		Assert.Equal("THIS STARTS DRAWN BELOW OVER FROM THE BEGINNING.", menu.newGameWarning.text);
		Assert.True(menu.hardCoreToggle.activeSelf);
		Assert.False(menu.hardCoreToggleCheck.activeSelf);

		Click(menu, "No");
		Headless.StepSeconds(1.5f);
		Assert.False(menu.gameObject.activeSelf);
		Assert.Equal("Room5", Read<DrawnBelowData>(SaveGameManager.drawnBelowDataKey).lastRoom);

		Click(Title.drawnBelowMenu, "NewGame");
		Headless.StepSeconds(1.5f);
		Click(menu, "HardcoreToggle");
		Assert.True(menu.hardCoreToggleCheck.activeSelf);
		Click(menu, "Yes");
		Assert.Equal("DLCLoadingScreen", After(0.1f));
		var run = Read<DrawnBelowData>(SaveGameManager.drawnBelowDataKey);
		Assert.True(run.isHardCore);
		Assert.Null(run.lastRoom);
		Assert.Empty(run.completedPuzzles);
		Assert.True(DLCManager.instance.isDLC);
	}

	[Fact]
	public void J08_settings_change_volumes_language_and_graphics_and_save_them_on_closing()
	{
		Saved(SaveGameManager.saveDataKey, new SaveData { musicVolume = 0.5f, soundVolume = 0.9f });
		Launch();
		var settings = Object.FindObjectOfType<UISettingsMenu>();
		Assert.Equal(0.9f, settings.sfxSlider.value);
		Assert.Equal(0.5f, settings.musicSlider.value);
		Assert.Equal("ENGLISH", settings.languageLabel.text);
		Click(Title, "Settings");
		Headless.StepSeconds(1.5f);

		settings.sfxSlider.value = 0.4f;
		settings.musicSlider.value = 0.2f;
		Assert.Equal(0.4f, AudioListener.volume);
		Assert.Equal(0.2f, MusicController.instance.masterVolume);

		Click(settings, "LanguageRight");
		Assert.Equal("Chinese", Localization.language);
		Assert.Equal("中文", settings.languageLabel.text);
		Assert.True(Title.drawnBelowButtonText.gameObject.activeSelf);
		Click(settings, "LanguageLeft");
		Click(settings, "LanguageLeft");
		Assert.Equal("Traditional Chinese", Localization.language);
		Assert.Equal("繁體中文", settings.languageLabel.text);

		Click(settings, "GraphicsRight");
		Assert.Equal("MEDIUM", settings.graphicsLabel.text);
		Click(settings, "GraphicsRight");
		Assert.Equal("HIGH", settings.graphicsLabel.text);
		Assert.False(settings.graphicsRight.activeSelf);
		Assert.Equal(0.5f, Read<SaveData>(SaveGameManager.saveDataKey).musicVolume);

		Click(settings, "Back");
		Headless.StepSeconds(1.5f);
		Assert.False(settings.gameObject.activeSelf);
		var saved = Read<SaveData>(SaveGameManager.saveDataKey);
		Assert.Equal(new object[] { 0.2f, 0.4f, 9, GraphicsLevel.High }, new object[] { saved.musicVolume, saved.soundVolume, saved.currentLanguage, saved.graphicsLevel });
	}

	[Fact]
	public void J08_closing_settings_while_they_still_open_waits_for_them_then_closes_and_saves()
	{
		Launch();
		var settings = Object.FindObjectOfType<UISettingsMenu>();
		Click(Title, "Settings");
		Headless.Step();
		Click(settings, "GraphicsRight");
		Click(settings, "Back");
		Headless.StepSeconds(0.5f);
		Assert.True(settings.gameObject.activeSelf);
		Assert.Equal(GraphicsLevel.Low, Read<SaveData>(SaveGameManager.saveDataKey).graphicsLevel);

		Headless.StepSeconds(2f);
		Assert.False(settings.gameObject.activeSelf);
		Assert.Equal(GraphicsLevel.Med, Read<SaveData>(SaveGameManager.saveDataKey).graphicsLevel);
	}

	[Fact]
	public void J09_unpaid_drawn_below_opens_the_steam_store_and_steam_installing_it_unlocks_a_new_run()
	{
		Saved(SaveGameManager.drawnBelowDataKey, new DrawnBelowData { lastRoom = "Room5", completedPuzzles = { "Room3" } });
		Launch();
		Assert.True(Title.drawnBelowBounce.enabled);
		Click(Title, "DrawnBelow");
		Headless.StepSeconds(2f);
		Assert.True(DLCManager.instance.isDLC);
		Assert.True(Save.drawnBelowVisited);
		Assert.False(Title.drawnBelowBounce.enabled);
		Assert.Equal(1f, Title.drawnBelowMenu.alpha);
		Assert.Equal("GET DRAWN BELOW", Title.drawnBelowNewGameText.text);
		Assert.False(Title.drawnBelowContinue.activeSelf);

		Click(Title.drawnBelowMenu, "NewGame");
		Headless.StepSeconds(1.5f);
		Assert.Equal(new[] { "ActivateGameOverlayToStore 0 k_EOverlayToStoreFlag_AddToCartAndShow" }, SteamFriends.Calls);
		Assert.Empty(Title.newGameMenu.newGameWarning.text);

		// Bought in the overlay (the game pauses under it); Steam downloads the DLC, then reports it installed.
		Callback<GameOverlayActivated_t>.Dispatch(new GameOverlayActivated_t { m_bActive = 1 });
		Assert.Equal(0f, Time.timeScale);
		SteamApps.SetDlcDownloadProgress(DrawnBelow, 50, 100);
		Callback<GameOverlayActivated_t>.Dispatch(new GameOverlayActivated_t { m_bActive = 0 });
		Headless.Step();
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Title.drawnBelowNewGameButton.isEnabled);
		SteamApps.SetDlcInstalled(DrawnBelow, true);
		SteamApps.SetDlcDownloadProgress(DrawnBelow, 0, 0);
		Callback<DlcInstalled_t>.Dispatch(new DlcInstalled_t { m_nAppID = DrawnBelow });
		Headless.StepSeconds(1.5f);
		Assert.True(Title.drawnBelowNewGameButton.isEnabled);
		Assert.Equal("NEW GAME", Title.drawnBelowNewGameText.text);
		Assert.True(Read<PurchaseData>(SaveGameManager.purchaseDataKey).fullDrawnBelowUnlocked);

		// The main story isn't finished: a warning first, then the new-run menu.
		Click(Title.drawnBelowMenu, "NewGame");
		Headless.StepSeconds(1.5f);
		Assert.True(Title.drawnBelowMainGameWarning.visible);
		Click(Title.drawnBelowMainGameWarning, "Continue");
		Headless.StepSeconds(1.5f);
		Assert.Equal("THIS STARTS DRAWN BELOW OVER FROM THE BEGINNING.", Title.newGameMenu.newGameWarning.text);
		Assert.Single(SteamFriends.Calls);
	}

	[Fact]
	public void J09_a_save_claiming_drawn_below_without_steam_owning_it_stays_locked_and_other_apps_do_not_unlock_it()
	{
		Saved(SaveGameManager.purchaseDataKey, new PurchaseData { fullDrawnBelowUnlocked = true });
		Saved(SaveGameManager.drawnBelowDataKey, new DrawnBelowData { completedPuzzles = { "Room3" } });
		Launch();
		Callback<DlcInstalled_t>.Dispatch(new DlcInstalled_t { m_nAppID = new AppId_t(DrawnBelow.m_AppId + 1) });
		Click(Title, "DrawnBelow");
		Headless.StepSeconds(2f);

		Assert.False(Read<PurchaseData>(SaveGameManager.purchaseDataKey).fullDrawnBelowUnlocked);
		Assert.Equal("GET DRAWN BELOW", Title.drawnBelowNewGameText.text);
		Assert.False(Title.drawnBelowContinue.activeSelf);
		Click(Title.drawnBelowMenu, "NewGame");
		Headless.StepSeconds(1.5f);
		Assert.Single(SteamFriends.Calls);
		Assert.False(Title.drawnBelowMainGameWarning.visible);
		Assert.Empty(Title.newGameMenu.newGameWarning.text);

		Click(Title.drawnBelowMenu, "MainGame");
		Headless.StepSeconds(2f);
		Assert.False(DLCManager.instance.isDLC);
		Assert.False(Title.drawnBelowMenu.gameObject.activeSelf);
		Assert.Equal("STOP BOB AND THE EVIL INK!", Title.friendName.text);
	}

	[Fact]
	public void J09_the_third_launch_after_drawn_below_came_out_reminds_of_it_once()
	{
		PlayerPrefs.SetInt("timesOpenedSinceDrawnBelow", 1);
		Saved(SaveGameManager.saveDataKey, new SaveData { timesOpened = 2 });
		Launch();
		Assert.False(Title.drawnBelowReminder.visible);
		Headless.StepSeconds(4.5f);
		Assert.True(Title.drawnBelowReminder.visible);
		Click(Title.drawnBelowReminder, "DrawnBelow");
		Headless.StepSeconds(2f);
		Assert.True(DLCManager.instance.isDLC);
		Assert.False(Title.drawnBelowReminder.visible);

		Headless.Reset(dataPath);
		Launch();
		Headless.StepSeconds(4.5f);
		Assert.False(Title.drawnBelowReminder.visible);
	}

	[Fact]
	public void J10_on_steam_the_plain_purchase_service_grants_at_once_but_steam_still_decides_drawn_below_at_the_next_start()
	{
		Launch();
		var service = PurchaseService.instance;
		Assert.Equal(typeof(PurchaseService), service.GetType());
		Assert.Equal(new[] { "$2.99", "$0.99", "error" }, new[] { "fullgame", "drawnbelow", "coins" }.Select(service.GetPrice));

		Title.TryPurchaseDrawnBelow();
		Headless.StepSeconds(1.5f);
		Assert.False(Title.spinner.activeSelf);
		Assert.True(Read<PurchaseData>(SaveGameManager.purchaseDataKey).fullDrawnBelowUnlocked);
		Assert.Equal("THIS STARTS DRAWN BELOW OVER FROM THE BEGINNING.", Title.newGameMenu.newGameWarning.text);
		Title.RestorePurchases();
		Assert.True(Title.purchasesRestored.activeSelf);

		Headless.Reset(dataPath);
		Launch();
		Assert.False(Save.purchaseData.fullDrawnBelowUnlocked);
		Assert.False(Read<PurchaseData>(SaveGameManager.purchaseDataKey).fullDrawnBelowUnlocked);
	}

	[Fact]
	public void J10_with_unity_iap_a_purchase_is_declined_unless_the_store_accepts_it_and_then_it_is_saved()
	{
		Headless.Build(StartScenes.Services);
		var iap = new UnityPurchaseService();
		var errors = new System.Collections.Generic.List<string>();
		int paid = 0;
		Action ok = () => paid++;
		Action<Exception> failed = e => errors.Add(e.Message);
		Assert.Null(iap.GetPrice("drawnbelow"));
		iap.RestorePurchases(ok, failed);
		iap.Initialize();
		Assert.Equal("$2.99", iap.GetPrice("drawnbelow"));

		iap.Purchase("drawnbelow", ok, failed);
		iap.Purchase("coins", ok, failed);
		Assert.Equal(0, paid);
		Assert.False(Read<PurchaseData>(SaveGameManager.purchaseDataKey).fullDrawnBelowUnlocked);

		UnityPurchasing.TestStoreAcceptsPurchases = true;
		iap.Purchase("drawnbelow", ok, failed);
		Assert.Equal(1, paid);
		Assert.True(Read<PurchaseData>(SaveGameManager.purchaseDataKey).fullDrawnBelowUnlocked);
		Assert.Equal("drawnbelow", UnityEngine.Analytics.Analytics.Events.Single(e => e.Key == "Transaction").Value["productId"]);
		iap.RestorePurchases(ok, failed);
		Assert.Equal(new[] { "RestorePurchases FAIL. Not initialized.", "OnPurchaseFailed: PaymentDeclined", "Product not found!",
			"RestorePurchases FAIL. Not supported on this platform. Current = WindowsPlayer" }, errors);
	}

	[Fact]
	public void J10_demo_only_objects_go_once_the_full_game_is_unlocked_and_store_build_objects_always_go()
	{
		Headless.Build(StartScenes.Services);
		var demoOnly = Make<DestroyIfFullGame>();
		var storeOnly = Make<DestroyOnStoreBuild>();
		Headless.Step();
		Assert.False(demoOnly);
		Assert.False(storeOnly);

		Save.purchaseData.fullGameUnlocked = false;
		demoOnly = Make<DestroyIfFullGame>();
		Headless.Step();
		Assert.True(demoOnly);
	}

	// The level-select scene: the managers, camera and HUD, the book (its animator), the bookmark's five beads, the page
	// objects, the Start/Left/Right buttons wired as the inspector does; `saved` edits the loaded save first.
	static LevelManager LevelSelect(Action<SaveData> saved)
	{
		StartScenes.Register();
		SceneParts.Managers();
		saved(Save.saveData);
		SceneParts.Camera();
		SceneParts.Hud();
		LevelManager book = null;
		Headless.Build(() =>
		{
			SceneParts.Child<Animator>(new GameObject("Book"), "Model");
			book = new GameObject("LevelManager").AddComponent<LevelManager>();
			var go = book.gameObject;
			foreach (var field in typeof(LevelManager).GetFields().Where(f => f.FieldType == typeof(Material)))
				field.SetValue(book, new Material((Shader)null) { name = field.Name });
			book.bookmarkBeads = Enumerable.Range(0, 5).Select(i => SceneParts.Child<SkinnedMeshRenderer>(go, "Bead" + i)).ToArray();
			book.pages = Enumerable.Range(1, 9).Select(i => SceneParts.Child<SkinnedMeshRenderer>(go, "Page" + i).gameObject).ToArray();
			book.pageFlips = new[] { Resources.Load<AudioClip>("Sounds/page_flip") };
			book.startLock = SceneParts.Child<UITexture>(go, "Lock");
			book.startButton = SceneParts.Child<UIButton>(go, "Start");
			book.left = SceneParts.Child<UIButton>(go, "Left");
			book.right = SceneParts.Child<UIButton>(go, "Right");
			book.startButton.onClick.Add(new EventDelegate(book, "StartGame"));
			book.left.onClick.Add(new EventDelegate(book, "RegressPage"));
			book.right.onClick.Add(new EventDelegate(book, "AdvancePage"));
		});
		Headless.Step();
		return book;
	}

	static string[] Beads(LevelManager book) => book.bookmarkBeads.Select(b => b.enabled ? b.sharedMaterial.name : "-").ToArray();

	[Fact]
	public void J11_the_book_opens_up_to_the_unlocked_chapter_shows_what_was_collected_there_and_starts_it()
	{
		var book = LevelSelect(s =>
		{
			s.levelsUnlocked = s.lastLevel = 3;
			s.collectedColorBuddies.Add(Constants.GetColorBuddyFromID(ColorBuddyID.Level2x1));
			s.collectedColorBuddies.Add(Constants.GetColorBuddyFromID(ColorBuddyID.Level2x2));
			s.collectedHeartCrystals.Add(LevelID.Level2);
		});
		Assert.Equal(new[] { true, true, true, false, false, false, false, false, false }, book.pages.Select(p => p.activeSelf));
		Assert.False(book.right.isEnabled);
		Click(book, "Right");
		Assert.Equal(3, book.selectedPage);
		Assert.Equal(new[] { "puzzleInactive", "puzzleInactive", "heartInactive", "colorBuddyInactive", "colorBuddyInactive" }, Beads(book));

		Click(book, "Left");
		Headless.StepSeconds(0.6f);
		Assert.True(book.right.isEnabled);
		Assert.Equal(new[] { "puzzleInactive", "puzzleInactive", "heartActive", "colorBuddyActive", "colorBuddyActive" }, Beads(book));
		Click(book, "Start");
		Assert.Equal("Level 2", After(4f));
		Assert.Equal(2, Read<SaveData>(SaveGameManager.saveDataKey).lastLevel);
	}

	[Fact]
	public void J11_after_the_evil_ink_the_last_pages_show_the_saved_friend_and_lead_to_the_credits()
	{
		var book = LevelSelect(s => { s.levelsUnlocked = 8; s.lastLevel = 8; s.evilDefeated = s.friendSaved = true; });
		Assert.Equal(9, book.maxPage);
		Assert.Equal(new[] { "-", "-", "-", "-", "stickmanActive" }, Beads(book));
		Click(book, "Right");
		Assert.False(book.right.isEnabled);
		Click(book, "Start");
		Assert.Equal("Credits", After(4f));
	}

	[Fact]
	public void J11_a_fresh_save_opens_the_book_on_its_one_page()
	{
		var book = LevelSelect(s => { });
		Assert.Equal(1, book.maxPage);
		Assert.Equal(new[] { true, false }, book.pages.Take(2).Select(p => p.activeSelf));
		Click(book, "Right");
		Click(book, "Left");
		Assert.Equal(1, book.selectedPage);
		Assert.False(book.left.isEnabled || book.right.isEnabled);
	}

	[Fact]
	public void J20_the_rate_prompt_removes_itself_and_the_review_is_due_every_third_check_until_answered()
	{
		var prompt = Make<UIRateGame>("RateGame", r => r.black = new GameObject("Black"));
		Headless.Step();
		Assert.False(prompt);

		Assert.False(Save.CheckForReview());
		Assert.False(Save.CheckForReview());
		Headless.Reset(dataPath);
		Assert.True(Save.CheckForReview());
		Assert.False(Save.CheckForReview());
		Save.ReviewComplete();
		Headless.Reset(dataPath);
		Assert.Equal(1, PlayerPrefs.GetInt(SaveGameManager.reviewCompleteKey));
		Assert.False(Save.CheckForReview() || Save.CheckForReview() || Save.CheckForReview());
	}

	// The "DebugMenu" scene: DebugManager, its five count labels and the DLC label, its buttons wired as the inspector does.
	static void DebugMenu()
	{
		var debug = new GameObject("DebugManager").AddComponent<DebugManager>();
		debug.labels = Enumerable.Range(0, 5).Select(i => SceneParts.Child<UILabel>(debug.gameObject, "Label" + i)).ToArray();
		debug.dlcPurchased = SceneParts.Child<UILabel>(debug.gameObject, "DLCPurchased");
		foreach (string method in new[] { "TitleScreen", "Unlock1Level", "UnlockAllHearts", "ToggleDLCPurchase", "ClearPurchases", "BossLevel" })
			SceneParts.Child<UIButton>(debug.gameObject, method).onClick.Add(new EventDelegate(debug, method));
	}

	[Fact]
	public void J83_the_debug_menu_edits_and_saves_the_save_data_shows_it_and_loads_its_scenes()
	{
		Saved(SaveGameManager.drawnBelowDataKey, new DrawnBelowData { lastRoom = "Room5" });
		Launch();
		Headless.RegisterScene("DebugMenu", DebugMenu);
		Title.DebugMenu();
		Assert.Equal("DebugMenu", After(4f));
		var debug = Object.FindObjectOfType<DebugManager>();
		Assert.Equal(new[] { "0", "0", "0", "0", "0" }, debug.labels.Select(l => l.text));
		Assert.Equal("DLC Purchased: False", debug.dlcPurchased.text);

		Click(debug, "Unlock1Level");
		Click(debug, "UnlockAllHearts");
		Click(debug, "UnlockAllHearts");
		int levels = Enum.GetValues(typeof(LevelID)).Length;
		Assert.Equal(new[] { "0", "1", levels.ToString(), "0", "0" }, debug.labels.Select(l => l.text));
		var saved = Read<SaveData>(SaveGameManager.saveDataKey);
		Assert.Equal(1, saved.levelsUnlocked);
		Assert.Equal(levels, saved.collectedHeartCrystals.Count);

		Click(debug, "ToggleDLCPurchase");
		Assert.Equal("DLC Purchased: True", debug.dlcPurchased.text);
		Assert.True(Read<PurchaseData>(SaveGameManager.purchaseDataKey).fullDrawnBelowUnlocked);
		Click(debug, "ToggleDLCPurchase");
		Assert.Equal("DLC Purchased: False", debug.dlcPurchased.text);
		Assert.Null(Read<DrawnBelowData>(SaveGameManager.drawnBelowDataKey).lastRoom);
		Click(debug, "ClearPurchases");
		Assert.False(Read<PurchaseData>(SaveGameManager.purchaseDataKey).fullGameUnlocked);

		Click(debug, "BossLevel");
		Assert.Equal("TestLevelFinalBoss", After(4f));
	}

	[Fact]
	public void J83_its_title_screen_button_restarts_the_game_where_steam_takes_back_a_toggled_dlc()
	{
		Launch();
		Headless.RegisterScene("DebugMenu", DebugMenu);
		Title.DebugMenu();
		Headless.StepSeconds(4f);
		var debug = Object.FindObjectOfType<DebugManager>();
		Click(debug, "ToggleDLCPurchase");
		Assert.True(Save.purchaseData.fullDrawnBelowUnlocked);

		Click(debug, "TitleScreen");
		Assert.Equal("StartUp", After(2f));
		Assert.Equal("TitleScreen", After(2f));
		Assert.False(Save.purchaseData.fullDrawnBelowUnlocked);
		Assert.True(Save.purchaseData.fullGameUnlocked);
	}
}
