using System.Linq;
using UnityEngine;
using Xunit;
using static SceneParts;

public class CanvasTests : GameTest
{
	DrawingManager manager;
	UICanvasDraw canvasUI;
	UIDrawControls controls;
	UINameDropDown nameDropDown;
	ColorPicker picker;
	ThicknessButton thickButton;

	static GameObject Tweened(GameObject parent, string name) => Child<TweenPosition>(parent, name).gameObject;

	// The level's managers and HUD (SceneParts), a letterbox, the canvas camera and the canvas collider it looks at, and the
	// HUD's canvas UI (headers, tool sprites and guides, colour wheel, thickness buttons) and name drop-down, wired as the inspector holds them.
	void Scene(bool intro = false, string language = "English", bool drawingHeaderSet = true)
	{
		SceneParts.Managers();
		Localization.language = language;
		manager = DrawingManager.instance;
		manager.intro = intro;
		var hud = SceneParts.Hud().gameObject;
		Headless.Build(() =>
		{
			hud.AddComponent<Letterbox>();
			var cam = new GameObject("CanvasCamera") { tag = "CanvasCamera" };
			cam.AddComponent<Camera>();
			cam.transform.position = new Vector3(0, 0, -10);
			var canvas = new GameObject("Canvas");
			canvas.AddComponent<BoxCollider>().size = new Vector3(10, 10, 0.1f);
			canvas.AddComponent<DrawCanvas>();

			var ui = Tweened(hud, "CanvasDraw");
			canvasUI = ui.AddComponent<UICanvasDraw>();
			canvasUI.headerDraw = Child<UILabel>(ui, "Draw");
			canvasUI.headerA = Child<UILabel>(ui, "A");
			var drawingHeader = Child<UILabel>(ui, "Drawing");
			if (drawingHeaderSet)
				canvasUI.headerDrawing = drawingHeader;
			canvasUI.keySprite = Child<UISprite>(ui, "Key");
			canvasUI.pickaxeSprite = Child<UISprite>(ui, "Pickaxe");
			canvasUI.swordSprite = Child<UISprite>(ui, "Sword");
			canvasUI.keyGuideSprite = Child<UISprite>(ui, "KeyGuide");
			canvasUI.pickaxeGuideSprite = Child<UISprite>(ui, "PickaxeGuide");
			canvasUI.swordGuideSprite = Child<UISprite>(ui, "SwordGuide");
			canvasUI.backButton = Child<UIButton>(ui, "BackButton").gameObject;
			canvasUI.guideButton = Child<UIButton>(ui, "GuideButton").gameObject;

			var colorButton = new GameObject("ColorButton");
			colorButton.AddComponent<UIWidget>();
			colorButton.AddComponent<UIButton>();
			var cb = colorButton.AddComponent<UIColorButton>();
			cb.colorSprite = Child<UISprite>(colorButton, "Color");
			cb.buddySprite = Child<UISprite>(colorButton, "Buddy");
			picker = Child<ColorPicker>(ui, "ColorPicker");
			picker.gameObject.AddComponent<UIWrapContent>();
			picker.gameObject.AddComponent<UICenterOnChild>();
			picker.colorButtonPrefab = Headless.MakePrefab(colorButton);
			picker.center = Child<Transform>(ui, "Center");
			var panel = Child<ThicknessButtonPanel>(ui, "Thickness");
			foreach (float t in new[] { 0.2f, 0.5f })
			{
				thickButton = Child<ThicknessButton>(panel.gameObject, "Thickness" + t);
				thickButton.thickness = t;
				thickButton.icon = Child<UISprite>(thickButton.gameObject, "Icon");
				thickButton.selected = Child<UISprite>(thickButton.gameObject, "Selected");
			}
			panel.thicknessButton = panel.GetComponentsInChildren<ThicknessButton>();

			var drop = Tweened(hud, "NameDropDown");
			Child<UIInput>(drop, "Input");
			nameDropDown = drop.AddComponent<UINameDropDown>();
			nameDropDown.background = Child<UIWidget>(hud, "NameBackground");
		});
		controls = UIDrawControls.instance;
		Headless.Step();
	}

	public override void Dispose()
	{
		var ex = string.Join("\n", Headless.Exceptions);
		base.Dispose();
		Assert.True(ex == "", ex);
	}

	void Stroke(params float[] xy)
	{
		Headless.MousePosition = new Vector3(xy[0], xy[1]);
		Headless.PressMouse();
		Headless.Step();
		for (int i = 2; i < xy.Length; i += 2)
		{
			Headless.MousePosition = new Vector3(xy[i], xy[i + 1]);
			Headless.Step();
		}
		Headless.ReleaseMouse();
		Headless.Step();
	}

	void PickColor(Color color) =>
		picker.GetComponent<UICenterOnChild>().CenterOn(picker.GetComponentsInChildren<UIColorButton>().First(b => b.color == color).transform);

	[Fact]
	public void J23_a_stroke_on_the_canvas_is_saved_in_the_chosen_colour_and_thickness_under_the_given_name()
	{
		Scene();
		manager.DrawingForNewPencil(DrawingType.Stickman);
		Headless.StepSeconds(1.1f);
		Assert.Equal("stickman", canvasUI.headerDrawing.text);

		PickColor(EpicColors.LightRed);
		thickButton.SetThickness();
		Stroke(900, 500, 920, 500, 940, 520, 960, 560);
		Stroke(1000, 300, 1000, 400);
		controls.Undo();
		controls.Complete();
		Assert.Equal("STICKMAN", nameDropDown.input.value);
		nameDropDown.input.value = "Ann ";
		nameDropDown.Done();
		Headless.Step();

		SaveGameManager.instance.LoadFromPlayerPrefs();
		var saved = SaveGameManager.instance.stickmen[0];
		Assert.Equal("Ann", saved.name);
		var line = Assert.Single(saved.lines);
		Assert.Equal(0.5f, line.thickness);
		Assert.Equal(EpicColors.LightRed, new Color(line.color.w, line.color.x, line.color.y, line.color.z));
		Assert.Equal(-0.641f, line.points[0].x, 3);
		Assert.Equal(-0.427f, line.points[0].y, 3);
		Assert.Equal(0.214f, line.points.Last().y, 3);
	}

	[Fact]
	public void J23_in_another_language_the_canvas_finds_its_unset_drawing_header_and_shows_the_short_header()
	{
		Scene(language: "Chinese", drawingHeaderSet: false);
		Assert.Equal("", canvasUI.headerDrawing.text);
		manager.DrawingForNewPencil(DrawingType.Stickman);
		Headless.StepSeconds(1.1f);
		Assert.Equal(Localization.Get("DrawStickman"), canvasUI.headerDraw.text);
		Assert.Equal("", canvasUI.headerA.text);
	}

	[Fact]
	public void J23_a_stroke_off_the_canvas_draws_nothing_and_undoing_the_last_line_hides_the_draw_controls()
	{
		Scene();
		manager.DrawingForNewPencil(DrawingType.Stickman);
		Headless.StepSeconds(1.1f);
		var drawing = manager.currentDrawing;
		var bar = controls.GetComponent<TweenPosition>();

		Stroke(100, 540, 200, 540, 300, 600);
		Assert.Empty(drawing.lines);
		Stroke(900, 500, 1000, 500);
		Headless.StepSeconds(1.5f);
		Assert.Equal(1f, bar.tweenFactor);

		controls.Undo();
		controls.Undo();
		Headless.StepSeconds(1.1f);
		Assert.Empty(drawing.lines);
		Assert.Equal(0f, bar.tweenFactor);
	}

	[Fact]
	public void J23_past_the_vertex_limit_no_new_line_starts()
	{
		var big = new LineData { simplified = true, thickness = 0.2f, color = new Vector4Data(0, 0, 0, 1) };
		for (int i = 0; i < 15100; i++) big.points.Add(new Vector3Data(i * 0.001f, i % 2 * 0.1f, 0));
		Scene();
		SaveGameManager.instance.SaveDrawing(new DrawingData { type = DrawingType.Stickman, lines = new System.Collections.Generic.List<LineData> { big } }, 0);
		manager.EditSketchbookDrawing(DrawingType.Stickman, 0);
		Headless.StepSeconds(1.1f);
		var drawing = manager.currentDrawing;

		Stroke(900, 500, 1000, 500);
		Stroke(900, 600, 1000, 600);
		Assert.Single(drawing.lines);
	}

	[Fact]
	public void J23_a_tool_canvas_shows_its_guide_and_an_empty_name_falls_back_to_the_tool_name()
	{
		Scene();
		manager.DrawingForNewPencil(DrawingType.Sword);
		Headless.StepSeconds(1.1f);
		Assert.True(canvasUI.swordSprite.gameObject.activeSelf);
		Assert.False(canvasUI.keySprite.gameObject.activeSelf);
		canvasUI.ToggleGuide();
		Assert.True(canvasUI.swordGuideSprite.gameObject.activeSelf);

		Stroke(960, 300, 960, 700);
		controls.Complete();
		nameDropDown.input.value = "  ";
		nameDropDown.Done();

		Assert.Equal("SWORD", SaveGameManager.instance.swords[0].name);
		Assert.Equal(ToolType.Sword, SaveGameManager.instance.saveData.selectedTool);
	}

	[Fact]
	public void J23_back_throws_the_new_drawing_away()
	{
		Scene();
		SaveGameManager.instance.SaveDrawing(new DrawingData { type = DrawingType.Stickman, name = "OLD" }, 0);
		manager.DrawingForNewPencil(DrawingType.Stickman);
		Headless.StepSeconds(1.1f);
		Assert.True(canvasUI.backButton.activeSelf);
		Stroke(900, 500, 1000, 500);
		var drawing = manager.currentDrawing;

		canvasUI.Back();
		Headless.StepSeconds(1.1f);

		Assert.False(drawing);
		Assert.False(canvasUI.visible);
		Assert.Equal(new short[] { 0 }, SaveGameManager.instance.stickmen.Keys.ToArray());
	}

	[Fact]
	public void J23_in_the_intro_complete_saves_at_once_without_asking_a_name()
	{
		Scene(intro: true);
		Headless.StepSeconds(1.1f);
		Stroke(900, 500, 1000, 500);
		controls.Complete();

		Assert.False(nameDropDown.visible);
		Assert.Single(SaveGameManager.instance.stickmen[0].lines);
	}
}
