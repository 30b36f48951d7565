using System.Linq;
using UnityEngine;
using Xunit;

public class HudTests : GameTest
{
	static GameScreen Level(System.Action<SaveData> saved = null)
	{
		SceneParts.Level(true, saved);
		return GameScreen.instance;
	}

	static string[] Hearts(GameScreen screen) =>
		screen.heartBar.hearts.Where(h => h.gameObject.activeInHierarchy).Select(h => h.spriteName).ToArray();

	static bool Shown(GameScreen screen, string bar) => screen.transform.Find(bar).GetComponent<TweenPosition>().tweenFactor == 1f;

	[Fact]
	public void J12_the_hud_shows_hearts_and_bars_hides_them_under_the_pause_menu_and_brings_them_back()
	{
		var screen = Level(save => save.collectedPencils.Add(DrawingType.Leaf));
		screen.ShowGameUI();
		Headless.StepSeconds(1.1f);
		Assert.Equal(new[] { "icon_heart", "icon_heart", "icon_heart" }, Hearts(screen));
		Assert.True(Shown(screen, "PencilBar") && Shown(screen, "PauseButton"));
		Assert.Equal(new[] { "Leaf" }, screen.transform.Find("PencilBar").Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));

		screen.ShowPauseMenu();
		Headless.StepSeconds(1.1f);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(screen.pauseMenu.gameObject.activeSelf && screen.menuBackground.activeSelf);
		Assert.Empty(Hearts(screen));
		Assert.False(Shown(screen, "PencilBar"));

		screen.pauseMenu.transform.Find("Resume").SendMessage("OnClick");
		Headless.StepSeconds(2.1f);
		Player.instance.Hurt(1.5f);
		Headless.Step();
		Assert.Equal(1f, Time.timeScale);
		Assert.False(screen.pauseMenu.gameObject.activeSelf || screen.menuBackground.activeSelf);
		Assert.True(Shown(screen, "PencilBar"));
		Assert.Equal(new[] { "icon_heart", "icon_heart_half", "icon_heart_brown" }, Hearts(screen));
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J12_time_slows_to_a_third_while_a_pencil_drawing_is_drawn_and_runs_again_after()
	{
		var screen = Level(save => { save.collectedPencils.AddRange(new[] { DrawingType.Leaf, DrawingType.Sword }); save.sketchbookCollected = true; });
		SaveGameManager.instance.SaveDrawing(SceneParts.ToolData(DrawingType.Sword), 0);
		screen.ShowGameUI();
		Headless.Step();

		screen.transform.Find("PencilBar/Leaf").SendMessage("OnClick");
		Assert.IsType<LeafDrawing>(DrawingManager.instance.currentDrawing);
		Headless.StepSeconds(0.3f);
		float easing = Time.timeScale;
		Headless.StepSeconds(1.5f);

		Assert.InRange(easing, 0.34f, 0.99f);
		Assert.Equal(0.33f, Time.timeScale, 2);
		Assert.True(Shown(screen, "DrawBar"));
		Assert.Equal("Draw a leaf", screen.transform.Find("DrawBar/Label").GetComponent<UILabel>().text);
		Assert.Empty(Hearts(screen));

		DrawingManager.instance.CancelCurrentDrawing(screen.transform.Find("DrawBar/Back").gameObject);
		Headless.StepSeconds(1.1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Shown(screen, "DrawBar"));
		Assert.Equal(3, Hearts(screen).Length);

		screen.transform.Find("InventoryBar/Sword").SendMessage("OnClick");
		Assert.IsType<SwordDrawing>(Player.instance.activeTool);
	}

	[Fact]
	public void J12_heart_crystals_add_hearts_and_the_sketchbook_button_waits_for_the_sketchbook()
	{
		var screen = Level(save => save.collectedHeartCrystals.AddRange(new[] { LevelID.Level1, LevelID.Level2 }));
		Assert.False(screen.sketchbookButton.gameObject.activeSelf);
		Assert.Equal(5, Hearts(screen).Length);

		SaveGameManager.instance.saveData.sketchbookCollected = true;
		screen.ShowGameUI();
		Assert.True(screen.sketchbookButton.gameObject.activeSelf);
	}

	[Fact]
	public void J12_a_spinner_missing_from_the_scene_is_reported_not_thrown()
	{
		var screen = Level();
		screen.spinner = null;

		screen.ShowSpinner();
		screen.HideSpinner();

		Assert.Equal(2, Headless.Log.Count(l => l == "Error: WARNING: No Spinner in GameScreen"));
		Assert.Empty(Headless.Exceptions);
	}
}
