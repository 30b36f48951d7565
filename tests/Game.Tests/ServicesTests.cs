using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MATSDK;
using Newtonsoft.Json;
using Steamworks;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

// J04, J21, J79–J82: saving and loading, deleting all data, achievements, analytics, graphics quality, the debug console.
public class ServicesTests : GameTest
{
	static SaveGameManager Save => SaveGameManager.instance;

	[Fact]
	public void J04_progress_drawings_purchases_and_drawn_below_data_are_read_back_by_a_new_load()
	{
		SteamApps.SetDlcInstalled(DLCManager.drawnBelowDLCAppID, true);
		Headless.Build(StartScenes.Services);
		Save.CollectPencil(DrawingType.Wire);
		Save.CollectHeartCrystal(LevelID.Level2);
		short slot = Save.SaveDrawingToFirstAvailable(SceneParts.StickmanData("ZED"));
		DLCManager.instance.isDLC = true;
		Save.CollectPencil(DrawingType.Leaf);

		Headless.Reset(dataPath);
		Save.LoadFromPlayerPrefs();

		Assert.Equal(DrawingType.Wire, Assert.Single(Save.saveData.collectedPencils));
		Assert.Equal(LevelID.Level2, Assert.Single(Save.saveData.collectedHeartCrystals));
		Assert.Equal("ZED", Save.stickmen[slot].name);
		Assert.True(Save.purchaseData.fullDrawnBelowUnlocked);
		Assert.Equal(DrawingType.Leaf, Assert.Single(Save.drawnBelowData.collectedPencils));
		Assert.True(File.Exists(Path.Combine(dataPath, "steam_remote", SaveGameManager.saveDataKey)));
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void J04_the_last_drawing_of_a_type_is_kept_and_deleting_the_selected_one_selects_the_nearest()
	{
		Headless.Build(StartScenes.Services);
		Save.SaveDrawing(SceneParts.StickmanData("ANN"), 0);
		Assert.False(Save.DeleteDrawing(DrawingType.Stickman, 0));
		Assert.True(Save.stickmen.ContainsKey(0));

		Save.SaveDrawing(SceneParts.StickmanData("BEN"), 3);
		Save.saveData.selectedStickman = 3;
		Assert.True(Save.DeleteDrawing(DrawingType.Stickman, 3));
		Assert.Equal("ANN", Save.playerName);

		Save.LoadFromPlayerPrefs();
		Assert.Equal(new short[] { 0 }, Save.stickmen.Keys);
		Assert.Equal(0, Save.saveData.selectedStickman);
	}

	[Fact]
	public void J04_corrupt_saved_json_loads_as_fresh_data()
	{
		FileService.instance.Write(SaveGameManager.saveDataKey, "{\"levelsUnlocked\":5,\"timesOpened\":7,");
		FileService.instance.Write(SaveGameManager.drawingSaveDataKey, "not json");
		Save.LoadFromPlayerPrefs();

		Assert.Equal(0, Save.saveData.levelsUnlocked);
		Assert.Equal(1, Save.saveData.timesOpened);
		Assert.Empty(Save.stickmen);
		Assert.Equal("BOB", Save.friendName);
	}

	[Fact]
	public void J21_delete_all_data_removes_every_stored_key()
	{
		Save.drawnBelowVisited = true;
		Save.CheckForReview();
		Save.ReviewComplete();
		var button = Make<UIDeleteDataButton>("DeleteData", d => d.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(d, "Delete")));

		button.SendMessage("OnClick");

		Assert.False(Save.drawnBelowVisited);
		Assert.Equal(0, PlayerPrefs.GetInt(SaveGameManager.reviewCompleteKey));
		Assert.Equal(0, PlayerPrefs.GetInt(SaveGameManager.reviewChecksMadeKey));
	}

	[Fact]
	public void J79_an_achievement_earned_twice_is_recorded_once_in_the_save_and_in_steam()
	{
		Headless.Build(StartScenes.Services);
		AchievementService.instance.EarnAchievement(GameAchievement.BeatFirstBoss);
		AchievementService.instance.EarnAchievement(GameAchievement.BeatFirstBoss);

		Assert.Equal(new[] { "BeatFirstBoss" }, SteamUserStats.Achievements);
		Save.LoadFromPlayerPrefs();
		Assert.Equal(GameAchievement.BeatFirstBoss, Assert.Single(Save.saveData.collectedAchievements));
	}

	static IDictionary<string, object> Event(string name) => Analytics.Events.Last(e => e.Key == name).Value;

	[Fact]
	public void J80_the_start_levels_shares_and_completions_reach_analytics_with_their_data()
	{
		Headless.Build(StartScenes.Services);
		Save.SaveDrawing(SceneParts.StickmanData(), 0);
		Save.SaveDrawing(SceneParts.ToolData(DrawingType.Sword), 0);
		Headless.Reset(dataPath);

		StartupTests.Launch();
		AnalyticsService.instance.ShareDrawing(Save.swords[0]);
		AnalyticsService.instance.TrackLevelCompleted();

		Assert.Equal(2, Event("gameStarted")["userDrawings"]);
		Assert.Equal("TitleScreen", Assert.Single(Analytics.Events, e => e.Key == "missionStarted").Value["missionID"]);
		Assert.Equal("shareDrawing", Event("share")["action"]);
		Assert.Equal("Sword", Event("share")["drawingType"]);
		Assert.Equal("TitleScreen", Event("missionCompleted")["missionID"]);
		Assert.Empty(MATBinding.Calls);
	}

	// A level's quality manager with its terrain and fog, an FPS counter, and the camera following the player.
	static QualityManager Quality(GraphicsLevel saved)
	{
		FileService.instance.Write(SaveGameManager.saveDataKey, JsonConvert.SerializeObject(new SaveData { graphicsLevel = saved }));
		SceneParts.Managers();
		SceneParts.Camera();
		SceneParts.Player();
		var quality = Make<QualityManager>("QualityManager", q =>
		{
			q.terrain = SceneParts.Child<MeshRenderer>(q.gameObject, "Terrain");
			q.fog = SceneParts.Child<MeshRenderer>(q.gameObject, "Fog");
			SceneParts.Child<HUDFPS>(q.gameObject, "FPS");
		});
		Headless.Step(2);
		return quality;
	}

	[Fact]
	public void J81_the_saved_graphics_level_picks_the_terrain_and_fog_shaders()
	{
		var quality = Quality(GraphicsLevel.Med);

		Assert.Equal(QualityLevel.Normal, quality.quality);
		Assert.Equal("CanyonShader", quality.terrain.material.shader.name);
		Assert.Equal("FogShader", quality.fog.material.shader.name);
	}

	[Fact]
	public void J81_at_the_lowest_level_each_three_slow_seconds_step_quality_down_and_a_missing_fps_counter_is_reported()
	{
		Headless.FrameTime = 0.1f;
		try
		{
			var quality = Quality(GraphicsLevel.Low);
			Headless.StepSeconds(3f);
			Assert.Equal(QualityLevel.Beautiful, quality.quality);
			Headless.StepSeconds(1f);
			Assert.Equal(QualityLevel.Normal, quality.quality);
			Headless.StepSeconds(3f);
			Assert.Equal(QualityLevel.Simple, quality.quality);
			Assert.Equal("CanyonShaderSimple", quality.terrain.material.shader.name);
			Assert.Equal("FogShaderSimple", quality.fog.material.shader.name);

			Object.Destroy(Object.FindObjectOfType<HUDFPS>().gameObject);
			Headless.Step(2);
			Assert.Contains("Error: There is no HUDFPS in the scene!", Headless.Log);
		}
		finally { Headless.FrameTime = 1f / 60f; }
	}

	[Fact]
	public void J82_the_console_lists_messages_by_type_opens_on_an_exception_and_stops_listening_when_disabled()
	{
		var console = Make<global::Console>();
		var shown = typeof(global::Console).GetField("_show", BindingFlags.Instance | BindingFlags.NonPublic);
		Debug.Log("hello");
		Debug.LogWarning("careful");
		Assert.False((bool)shown.GetValue(console));

		Debug.LogException(new System.InvalidOperationException("boom"));
		Assert.True((bool)shown.GetValue(console));
		Assert.Equal("Log Warning Exception", string.Join(" ", console.logs.Select(l => l.type)));
		Assert.Equal("hello", console.logs[0].message);

		console.enabled = false;
		Debug.Log("unheard");
		Assert.Equal(3, console.logs.Count);

		// Its buttons, pressed on the next frame: a button not on screen does nothing.
		console.enabled = true;
		foreach (var label in new[] { "Close", "Clear", "Open Console" }) { Headless.PressGUI(label); Headless.Step(); }
		Assert.True((bool)shown.GetValue(console));
		Assert.Equal(3, console.logs.Count);
		Headless.PressGUI("Collapse"); Headless.Step();
		Assert.True((bool)typeof(global::Console).GetField("_collapse", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(console));
		Headless.PressGUI("Clear"); Headless.Step();
		Assert.Empty(console.logs);
		Headless.PressGUI("Close"); Headless.Step();
		Assert.False((bool)shown.GetValue(console));
	}
}
