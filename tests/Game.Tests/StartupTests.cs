using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J01–J03: the start as the player runs it (host/StartScenes builds the scenes), the come-back notification, the loading screen.
public class StartupTests : GameTest
{
	// Loads the first scene and steps until the title screen has started, as `dotnet run --project host` does.
	internal static void Launch()
	{
		StartScenes.Register();
		Headless.LoadScene("StartUp");
		Headless.StepSeconds(1.5f);
	}

	static string ActiveScene => SceneManager.GetActiveScene().name;

	[Fact]
	public void J01_the_start_brings_up_steam_language_and_save_data_and_reaches_the_title_screen()
	{
		Launch();

		Assert.Equal("TitleScreen", ActiveScene);
		Assert.NotNull(GameObject.Find("SteamManager").GetComponent<SteamPause>());
		Assert.Equal("English", Localization.language);
		Assert.Equal("STOP BOB AND THE EVIL INK!", TitleScreenManager.instance.friendName.text);
		Assert.False(TitleScreenManager.instance.achievementButton);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J01_loading_the_first_scene_again_keeps_the_one_startup_and_dlc_manager()
	{
		Launch();
		var startup = Object.FindObjectOfType<Startup>();
		var dlc = DLCManager.instance;

		SceneLoader.Load("StartUp");
		Headless.StepSeconds(1.5f);
		Assert.Equal("StartUp", ActiveScene);
		Headless.StepSeconds(1.5f);

		Assert.Equal("TitleScreen", ActiveScene);
		Assert.Same(startup, Object.FindObjectsOfType<Startup>().Single());
		Assert.Same(dlc, Object.FindObjectsOfType<DLCManager>().Single());
		Assert.Single(Object.FindObjectsOfType<SteamManager>());
	}

	[Fact]
	public void J01_a_system_language_the_file_lacks_falls_back_to_English_and_a_missing_file_is_reported()
	{
		Headless.RegisterAsset("Localization", new TextAsset("KEY,French,German\nNewGame,Nouvelle partie,Neues Spiel\n"));
		Localization.language = "German";
		Startup.SetLanguage();
		Assert.Equal("English", Localization.language);

		Headless.Reset(dataPath);
		Headless.RegisterAsset("Localization", null);
		Startup.SetLanguage();
		Assert.Contains("Warning: Language file not loaded!", Headless.Log);
		Assert.Equal("NewGame", Localization.Get("NewGame"));
	}

	[Fact]
	public void J01_drawn_below_ownership_is_taken_from_steam_at_each_start()
	{
		FileService.instance.Write(SaveGameManager.purchaseDataKey, "{\"fullGameUnlocked\":true,\"fullDrawnBelowUnlocked\":true}");
		Headless.Build(StartScenes.Services);
		Headless.Step();
		Assert.False(SaveGameManager.instance.purchaseData.fullDrawnBelowUnlocked);

		Headless.Reset(dataPath);
		SteamApps.SetDlcInstalled(DLCManager.drawnBelowDLCAppID, true);
		Headless.Build(StartScenes.Services);
		Headless.Step();
		SaveGameManager.instance.LoadFromPlayerPrefs();
		Assert.True(SaveGameManager.instance.purchaseData.fullDrawnBelowUnlocked);
	}

	[Fact]
	public void J02_the_first_launch_asks_for_the_come_back_notification_and_later_launches_do_not()
	{
		Headless.Build(StartScenes.Services);
		Assert.Equal(2, SaveGameManager.instance.saveData.timesOpened);
		SaveGameManager.instance.SaveGameData();

		Headless.Reset(dataPath);
		Headless.Build(StartScenes.Services);
		Assert.Equal(3, SaveGameManager.instance.saveData.timesOpened);
	}

	[Fact]
	public void J03_a_level_loads_through_the_loading_screen_with_its_chapter_title_and_progress()
	{
		Launch();
		SaveGameManager.instance.SaveDrawing(SceneParts.StickmanData(), 0);

		SceneLoader.Load("Level 3");
		Headless.Step();
		var loader = Object.FindObjectOfType<SceneLoadManager>();
		Assert.Equal("LoadingScreen", ActiveScene);
		Assert.Equal("Chapter 3", loader.label.text);
		Assert.Equal(loader.levelGroundColors[2], loader.ground.material.color);
		Assert.NotNull(GameObject.Find("Level 3 Objects(Clone)"));
		Assert.True(loader.stickman.lines.Count > 0);
		var progress = new List<float>();
		while (ActiveScene == "LoadingScreen" && Time.time < 10f)
		{
			progress.Add(loader.slider.value);
			Headless.Step();
		}

		Assert.Equal("Level 3", ActiveScene);
		Assert.Equal(0.01f, progress[0]);
		var loading = progress.SkipWhile(p => p == 0.01f).ToList();
		Assert.Equal(loading.OrderBy(p => p), loading);
		Assert.Equal(0.9f, loading.Last());
		Assert.Equal("", SceneLoader.levelName);

		SceneLoader.Load("");
		Headless.StepSeconds(1.5f);
		Assert.Equal("TitleScreen", ActiveScene);
	}
}
