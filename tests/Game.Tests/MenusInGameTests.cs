using System.Linq;
using Newtonsoft.Json;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J13 pause, J14 death menu, J15 chapter complete, J16 final reward: the in-game menus over SceneParts' HUD.
public class MenusInGameTests : GameTest
{
	static GameScreen Level(System.Action<SaveData> saved = null)
	{
		SceneParts.Level(true, saved);
		return GameScreen.instance;
	}

	static void Press(Component menu, string button) => menu.transform.Find(button).SendMessage("OnClick");

	static bool Paused(GameScreen screen) => screen.pauseMenu.gameObject.activeSelf && Time.timeScale == 0f;

	static void Overlay(bool open) => Callback<GameOverlayActivated_t>.Dispatch(new GameOverlayActivated_t { m_bActive = (byte)(open ? 1 : 0) });

	static string ActiveScene => SceneManager.GetActiveScene().name;

	// The level's RespawnManager with its checkpoints (trigger boxes); the first is the level's "PlayerSpawn". Built before the
	// HUD, as the death menu's Awake looks for the RespawnManager.
	static void Checkpoints(params Vector3[] at)
	{
		Headless.Build(() =>
		{
			new GameObject("RespawnManager").AddComponent<RespawnManager>();
			for (int i = 0; i < at.Length; i++)
			{
				var go = new GameObject("Checkpoint" + i) { tag = i == 0 ? "PlayerSpawn" : "Untagged" };
				go.transform.position = at[i];
				var box = go.AddComponent<BoxCollider>();
				box.isTrigger = true;
				box.size = new Vector3(4f, 4f, 4f);
				go.AddComponent<Checkpoint>();
			}
		});
	}

	[Fact]
	public void J13_losing_focus_mid_drawing_cancels_the_drawing_and_pauses_until_resume()
	{
		var screen = Level();
		screen.ShowGameUI();
		Headless.Step();
		DrawingManager.instance.DrawingForNewPencil(DrawingType.Leaf);
		Headless.StepSeconds(0.5f);
		var leaf = DrawingManager.instance.currentDrawing;

		Headless.SendToAll("OnApplicationPause", true);
		Headless.StepSeconds(1.1f);
		Assert.True(Paused(screen));
		Assert.False(leaf);
		Assert.Null(DrawingManager.instance.currentDrawing);
		Assert.True(screen.menuBackground.activeSelf);

		Headless.SendToAll("OnApplicationPause", false);
		Headless.StepSeconds(1.1f);
		Assert.True(Paused(screen));

		Press(screen.pauseMenu, "Resume");
		Headless.StepSeconds(1.1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(screen.pauseMenu.gameObject.activeSelf || screen.menuBackground.activeSelf);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J13_the_pause_button_and_the_steam_overlay_stop_time_and_the_overlay_gives_back_the_time_it_found()
	{
		var screen = Level();
		Headless.Build(() => screen.pauseButton.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(screen, "ShowPauseMenu")));
		screen.ShowGameUI();
		Headless.Step();

		Overlay(true);
		Headless.StepSeconds(0.5f);
		Assert.Equal(0f, Time.timeScale);
		Overlay(false);
		Headless.Step();
		Assert.Equal(1f, Time.timeScale);

		screen.pauseButton.SendMessage("OnClick");
		Headless.StepSeconds(1.1f);
		Overlay(true);
		Headless.Step();
		Overlay(false);
		Headless.StepSeconds(0.5f);
		Assert.True(Paused(screen));
	}

	[Fact]
	public void J13_focus_loss_in_a_cutscene_under_the_death_menu_or_without_a_pause_menu_leaves_the_game_running()
	{
		Checkpoints(Vector3.zero);
		var screen = Level();

		MainCamera.instance.StartCinematic(new Vector3(3f, 0f, 0f), 0.5f);
		Headless.SendToAll("OnApplicationPause", true);
		Headless.Step();
		Assert.False(screen.pauseMenu.gameObject.activeSelf);
		MainCamera.instance.EndCinematic();

		screen.ShowDeathMenu(DamageSource.Generic);
		Headless.Step();
		Press(screen.deathMenu, "Continue");
		Headless.SendToAll("OnApplicationPause", true);
		Headless.Step();
		Assert.False(screen.pauseMenu.gameObject.activeSelf);

		Object.Destroy(screen.pauseMenu.gameObject);
		Headless.Step();
		Headless.SendToAll("OnApplicationPause", true);
		Headless.Step();
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J14_dying_shows_the_cause_and_the_dying_stickman_and_continue_respawns_at_the_last_checkpoint()
	{
		Checkpoints(Vector3.zero, new Vector3(10f, 0f, 0f));
		var screen = Level(save => save.collectedHeartCrystals.AddRange(new[] { LevelID.Level1, LevelID.Level2, LevelID.Level3, LevelID.Level4, LevelID.Level5 }));
		var player = Player.instance;
		player.transform.position = new Vector3(10f, 0f, 0f);
		Headless.Step(2);

		player.Hurt(8f, DamageSource.Ink);
		Headless.StepSeconds(3f);
		var menu = screen.deathMenu;
		Assert.True(menu.visible && menu.gameObject.activeSelf);
		Assert.Equal("THE INK GOT YOU!", menu.deathMessage.text);
		Assert.Equal(0f, Time.timeScale);
		var stickman = menu.GetComponentInChildren<UIDrawing>();
		Assert.Equal(4, stickman.lines.Count);
		Assert.All(stickman.lines, line => Assert.True(line.dying && line.loopDeath));

		Press(menu, "Continue");
		Headless.StepSeconds(1.1f);
		Assert.False(player.isDead);
		Assert.Equal(new Vector3(10f, 7f, 0f), player.transform.position);
		Assert.Equal(4f, player.health);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(menu.visible || menu.gameObject.activeSelf);
		Assert.Equal(new[] { 4, 4 }, screen.heartBar.hearts.Where(h => h.gameObject.activeInHierarchy).GroupBy(h => h.spriteName).Select(g => g.Count()));
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J14_a_giant_snake_reads_as_a_plain_death_and_without_checkpoints_continue_reloads_the_level()
	{
		Headless.LoadScene("Level 4");
		var screen = Level();

		Player.instance.Hurt(3f, DamageSource.GiantSnake);
		Headless.StepSeconds(3f);
		Assert.Equal("YOU DIED!", screen.deathMenu.deathMessage.text);

		Press(screen.deathMenu, "Continue");
		Assert.Equal("LoadingScreen", ActiveScene);
		Assert.Equal("Level 4", SceneLoader.levelName);
	}

	// The dungeon's core scene: the level's managers (Startup and DLCManager stay from the StartUp scene), camera, player,
	// the HUD with the demo death menu beside its own, and the black fade.
	static void DungeonCore()
	{
		Headless.Build(() =>
		{
			foreach (var type in new[] { typeof(Messenger), typeof(DrawingManager), typeof(MusicController), typeof(UISoundController), typeof(WalkTarget) })
				new GameObject(type.Name).AddComponent(type);
			new GameObject("CutsceneController").AddComponent<CutsceneController>().cutscenes = new System.Collections.Generic.List<Cutscene>();
		});
		SceneParts.Camera();
		SceneParts.Player();
		var hud = SceneParts.Hud().gameObject;
		Headless.Build(() =>
		{
			var tween = SceneParts.Child<TweenPosition>(hud, "DemoDeathMenu");
			tween.enabled = false;
			var menu = tween.gameObject.AddComponent<UIDeathMenu>();
			menu.drawnBelowFree = true;
			tween.onFinished.Add(new EventDelegate(menu, "TweenFinished"));
			menu.deathMessage = SceneParts.Child<UILabel>(menu.gameObject, "Message");
			menu.salesPitch = SceneParts.Child<UILabel>(menu.gameObject, "SalesPitch");
			SceneParts.Child<UIDrawing>(menu.gameObject, "Stickman");
			SceneParts.Child<UIButton>(menu.gameObject, "Purchase").onClick.Add(new EventDelegate(menu, "PurchaseDrawnBelow"));
			var fade = new GameObject("TransitionBlack");
			fade.AddComponent<UnityEngine.UI.Image>();
			fade.AddComponent<TransitionBlack>();
		});
	}

	[Fact]
	public void J14_an_unpaid_drawn_below_death_erases_the_run_and_the_bought_expansion_brings_it_back_until_steam_says_otherwise()
	{
		Headless.RegisterScene("DungeonCore", DungeonCore);
		SceneParts.Managers();
		var run = SaveGameManager.instance.drawnBelowData;
		run.lastRoom = "Room3";
		run.collectedHeartCrystals.AddRange(new[] { LevelID.Level1, LevelID.Level2, LevelID.Level3, LevelID.Level4, LevelID.Level5 });
		DLCManager.instance.EnterDungeon();
		Headless.StepSeconds(2f);
		Assert.Equal("Room3", ActiveScene);
		var screen = GameScreen.instance;

		Player.instance.Hurt(10f, DamageSource.Fire);
		Headless.StepSeconds(3f);
		var menu = screen.deathMenu;
		Assert.Null(screen.transform.Find("DeathMenu"));
		Assert.True(menu.drawnBelowFree && menu.gameObject.activeSelf);
		Assert.Equal("YOU GOT BURNED!", menu.deathMessage.text);
		Assert.Equal("UNLOCK DRAWN BELOW FOR $0.99 TO KEEP GOING FROM HERE", menu.salesPitch.text);
		Assert.Empty(SaveGameManager.instance.drawnBelowData.collectedHeartCrystals);
		Assert.True(SaveGameManager.instance.drawnBelowData.isHardCore);

		Press(menu, "Purchase");
		Headless.StepSeconds(3f);
		Assert.True(SaveGameManager.instance.purchaseData.fullDrawnBelowUnlocked);
		Assert.Equal(5, SaveGameManager.instance.drawnBelowData.collectedHeartCrystals.Count);
		Assert.Equal("Room3", ActiveScene);
		Assert.NotSame(screen, GameScreen.instance);
		Assert.False(GameScreen.instance.deathMenu.drawnBelowFree);
		Assert.Equal(new Vector3(0f, 3f, 0f), Player.instance.transform.position);
		Assert.Equal(4f, Player.instance.health);
		Assert.Equal(1f, Time.timeScale);

		Headless.Reset(dataPath);
		SceneParts.Managers();
		Headless.Step(2);
		Assert.False(SaveGameManager.instance.purchaseData.fullDrawnBelowUnlocked);
		Assert.Equal(5, SaveGameManager.instance.drawnBelowData.collectedHeartCrystals.Count);
		Assert.Empty(Headless.Exceptions);
	}

	static UIChapterCompleteDropDown ChapterComplete(GameScreen screen)
	{
		UIChapterCompleteDropDown summary = null;
		Headless.Build(() =>
		{
			var tween = SceneParts.Child<TweenPosition>(screen.gameObject, "ChapterComplete");
			tween.enabled = false;
			var go = tween.gameObject;
			summary = go.AddComponent<UIChapterCompleteDropDown>();
			summary.heartSprite = SceneParts.Child<UISprite>(go, "Heart");
			summary.heartLabel = SceneParts.Child<UILabel>(go, "Hearts");
			summary.colorBuddySprite = SceneParts.Child<UISprite>(go, "ColorBuddy");
			summary.colorBuddyLabel = SceneParts.Child<UILabel>(go, "ColorBuddies");
			summary.puzzleSprite = SceneParts.Child<UISprite>(go, "Puzzle");
			summary.puzzleLabel = SceneParts.Child<UILabel>(go, "PuzzlePieces");
			SceneParts.Child<UIButton>(go, "Continue").onClick.Add(new EventDelegate(summary, "Continue"));
		});
		return summary;
	}

	static PageFragments Fragments(int level) => Make<PageFragments>("PageFragments", f =>
	{
		f.transform.position = new Vector3(6f, 0f, 0f);
		var box = f.gameObject.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(2f, 2f, 2f);
		f.level = level;
		f.cutsceneInfo = new SimpleCutscene();
	});

	static string[] Summary(UIChapterCompleteDropDown s) =>
		new[] { s.heartLabel.text, s.heartSprite.spriteName, s.colorBuddyLabel.text, s.colorBuddySprite.spriteName, s.puzzleLabel.text, s.puzzleSprite.spriteName };

	[Fact]
	public void J15_collecting_the_page_fragments_unlocks_and_saves_the_next_chapter_and_shows_the_summary()
	{
		Headless.LoadScene("Level 2");
		var screen = Level(save =>
		{
			save.levelsUnlocked = 2;
			save.collectedHeartCrystals.Add(LevelID.Level2);
			save.collectedColorBuddies.Add(Constants.GetColorBuddyFromID(ColorBuddyID.Level2x2));
			save.collectedPuzzlePieces.AddRange(new[] { PuzzlePieceID.Level2x1, PuzzlePieceID.Level2x2 });
		});
		LevelManager.justUnlocked = false;
		var summary = ChapterComplete(screen);
		var fragments = Fragments(2);
		Headless.Step();

		Player.instance.transform.position = fragments.transform.position;
		Headless.StepSeconds(3f);
		Assert.False(fragments);
		Assert.True(summary.gameObject.activeSelf);
		Assert.Equal(new[] { "1/1", "icon_heart", "1/2", "icon_colorbuddy_brown", "2/2", "icon_puzzlepiece" }, Summary(summary));
		Assert.Equal(0f, Time.timeScale);
		Assert.True(LevelManager.justUnlocked);
		Assert.Contains(UnityEngine.Analytics.Analytics.Events, e => e.Key == "missionCompleted" && (string)e.Value["missionID"] == "Level 2");
		SaveGameManager.instance.LoadFromPlayerPrefs();
		Assert.Equal(3, SaveGameManager.instance.saveData.levelsUnlocked);
		Assert.Equal(3, SaveGameManager.instance.saveData.lastLevel);

		Press(summary, "Continue");
		Assert.Equal("LoadingScreen", ActiveScene);
		Assert.Equal("SketchbookLevel", SceneLoader.levelName);
	}

	[Fact]
	public void J15_only_the_player_collects_and_a_replayed_chapter_keeps_later_progress_and_returns_to_level_select()
	{
		Headless.LoadScene("Level 2");
		var screen = Level(save => { save.levelsUnlocked = 5; save.sketchbookCollected = true; });
		LevelManager.justUnlocked = false;
		var summary = ChapterComplete(screen);
		var fragments = Fragments(2);
		Headless.Build(() =>
		{
			var rock = new GameObject("Rock");
			rock.transform.position = fragments.transform.position;
			rock.AddComponent<Rigidbody>().isKinematic = true;
			rock.AddComponent<SphereCollider>();
		});
		Headless.StepSeconds(3f);
		Assert.True(fragments && !fragments.pickedUp);

		Player.instance.transform.position = fragments.transform.position;
		Headless.StepSeconds(3f);
		Assert.Equal(new[] { "0/1", "icon_heart_brown", "0/2", "icon_colorbuddy_brown", "0/2", "icon_puzzlepiece_brown" }, Summary(summary));
		Assert.Equal(5, SaveGameManager.instance.saveData.levelsUnlocked);
		Assert.False(LevelManager.justUnlocked);

		Press(summary, "Continue");
		Assert.Equal("LevelSelect", SceneLoader.levelName);
	}

	static TextAsset Json(DrawingData drawing) => new TextAsset(JsonConvert.SerializeObject(drawing));

	static UIFinalReward FinalReward(GameScreen screen)
	{
		UIFinalReward reward = null;
		Headless.Build(() =>
		{
			var go = SceneParts.Child<TweenPosition>(screen.gameObject, "FinalReward").gameObject;
			go.GetComponent<TweenPosition>().enabled = false;
			reward = go.AddComponent<UIFinalReward>();
			reward.stickmanDrawing = SceneParts.Child<UIDrawing>(go, "Stickman");
			reward.pickaxeDrawing = SceneParts.Child<UIDrawing>(go, "Pickaxe");
			reward.swordDrawing = SceneParts.Child<UIDrawing>(go, "Sword");
			reward.keyDrawing = SceneParts.Child<UIDrawing>(go, "Key");
			reward.stickman = Json(SceneParts.StickmanData("MASTER"));
			reward.pickaxe = Json(SceneParts.ToolData(DrawingType.Pickaxe, "MASTER"));
			reward.sword = Json(SceneParts.ToolData(DrawingType.Sword, "MASTER"));
			reward.key = Json(SceneParts.ToolData(DrawingType.Key, "MASTER"));
			SceneParts.Child<UILabel>(go, "Title").text = "Collection complete";
			SceneParts.Child<UIButton>(go, "Done").onClick.Add(new EventDelegate(reward, "Hide"));
		});
		return reward;
	}

	static void Collected(SaveData save, int puzzlePieces)
	{
		save.collectedColorBuddies.AddRange(Constants.LevelColors.Values.Take(14));
		save.collectedPuzzlePieces.AddRange(((PuzzlePieceID[])System.Enum.GetValues(typeof(PuzzlePieceID))).Take(puzzlePieces));
		save.collectedHeartCrystals.AddRange(((LevelID[])System.Enum.GetValues(typeof(LevelID))).Skip(1).Take(7));
	}

	[Fact]
	public void J16_every_collection_complete_saves_four_master_drawings_into_free_slots_and_earns_the_achievement()
	{
		var screen = Level(save => Collected(save, 14));
		var reward = FinalReward(screen);
		Headless.StepSeconds(6.5f);

		Assert.True(reward.gameObject.activeSelf && screen.menuBackground.activeSelf);
		Assert.False(screen.spinner.activeSelf);
		Assert.Equal("COLLECTION COMPLETE", reward.transform.Find("Title").GetComponent<UILabel>().text);
		Assert.Equal(new[] { 4, 2, 2, 2 }, new[] { reward.stickmanDrawing, reward.pickaxeDrawing, reward.swordDrawing, reward.keyDrawing }.Select(d => d.lines.Count));
		Assert.Contains("CollectionComplete", SteamUserStats.Achievements);
		var save = SaveGameManager.instance;
		save.LoadFromPlayerPrefs();
		Assert.Equal(new[] { "STICKY", "MASTER" }, save.stickmen.OrderBy(p => p.Key).Select(p => p.Value.name));
		Assert.Equal("MASTER", save.pickaxes[0].name);
		Assert.Equal("MASTER", save.swords[0].name);
		Assert.Equal("MASTER", save.keys[0].name);
		Assert.True(save.saveData.collectionsComplete);
		Assert.Contains(GameAchievement.CollectionComplete, save.saveData.collectedAchievements);

		Press(reward, "Done");
		Headless.StepSeconds(1.1f);
		Assert.False(reward.gameObject.activeSelf || screen.menuBackground.activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void J16_with_a_collection_short_the_reward_removes_itself_and_gives_nothing()
	{
		var screen = Level(save => Collected(save, 13));
		var reward = FinalReward(screen);
		Headless.StepSeconds(6.5f);

		Assert.False(reward);
		Assert.Single(SaveGameManager.instance.stickmen);
		Assert.Empty(SaveGameManager.instance.pickaxes);
		Assert.False(SaveGameManager.instance.saveData.collectionsComplete);
		Assert.Empty(SteamUserStats.Achievements);
	}
}
