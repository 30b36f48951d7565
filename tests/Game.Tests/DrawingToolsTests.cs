using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class DrawingToolsTests : GameTest
{
	public DrawingToolsTests() => SceneParts.Managers();

	public override void Dispose()
	{
		var ex = string.Join("\n", Headless.Exceptions);
		base.Dispose();
		Assert.True(ex == "", ex);
	}

	// Lines of different colours in one drawing, as the canvas saves them.
	static DrawingData Lines(DrawingType type, string name, params (Color color, float[] xy)[] lines)
	{
		var data = SceneParts.Drawing(type, name, lines[0].color, lines[0].xy);
		foreach (var line in lines.Skip(1)) data.lines.Add(SceneParts.Drawing(type, name, line.color, line.xy).lines[0]);
		return data;
	}

	// SceneParts' stick figure (head, body, arms, legs) with two short eye lines inside the head.
	static DrawingData WithEyes()
	{
		var data = SceneParts.StickmanData();
		data.lines.AddRange(SceneParts.Drawing(DrawingType.Stickman, "", EpicColors.Orange, new[] { -0.5f, 3.2f, -0.3f, 3.2f }, new[] { 0.3f, 3.2f, 0.5f, 3.2f }).lines);
		return data;
	}

	// Blade (grey, long) after the guard (brown, short).
	static DrawingData Sword => Lines(DrawingType.Sword, "Sword", (EpicColors.Brown, new[] { -1f, -2f, 1f, -2f }), (EpicColors.Gray, new[] { 0f, -3f, 0f, 3f }));

	// A saved drawing made into its game object and completed, as DrawingManager.EquipSelections does.
	static T Drawn<T>(DrawingData data) where T : CanvasDrawing
	{
		var drawing = new GameObject().AddComponent<T>();
		drawing.LoadDrawing(data);
		return drawing;
	}

	static void Near(Vector2 expected, Vector3 actual, float within = 0.15f) =>
		Assert.True(Vector2.Distance(expected, actual) < within, expected + " vs " + actual);

	[Fact]
	public void J25_the_players_stickman_gets_head_eyes_hands_and_feet_placed_and_holds_a_sword_by_its_handle()
	{
		SceneParts.Camera();
		var player = SceneParts.Player(Vector3.zero, WithEyes());
		Headless.Step();
		var sword = (SwordDrawing)SceneParts.Tool(DrawingType.Sword, Sword);
		var stickman = player.stickman;
		var arms = stickman.lines[2].abstractPoints;
		var legs = stickman.lines[3].abstractPoints;

		Near(arms.Last(), stickman.transform.Find("Right Hand").localPosition, 0.01f);
		Near(arms[0], stickman.transform.Find("Left Hand").localPosition, 0.01f);
		Near(legs.Last(), stickman.transform.Find("Right Foot").localPosition);
		Near(legs[0], stickman.transform.Find("Left Foot").localPosition);
		Near(stickman.lines[4].abstractBounds2d.center, stickman.transform.Find("Left Eye").localPosition, 0.01f);
		Near(stickman.lines[5].abstractBounds2d.center, stickman.transform.Find("Right Eye").localPosition, 0.01f);
		Near(stickman.lines[0].abstractBounds2d.center, stickman.transform.Find("Head").localPosition);
		Assert.All(stickman.lines[0].abstractPoints, p => Assert.True(stickman.head.Contains(p)));

		Assert.Equal((6.2f + 2.2f / 2) / 3.25f, sword.toolPower, 3);
		Near(new Vector2(0, -3), sword.handlePoint);
		Assert.Same(stickman.rightHandWorld, sword.transform.parent);
		Assert.Equal(-sword.handlePoint, sword.transform.localPosition);
	}

	[Fact]
	public void J25_a_stickman_drawn_without_eyes_gets_them_set_evenly_in_its_head()
	{
		var stickman = Drawn<StickmanDrawing>(SceneParts.StickmanData());

		Assert.True(stickman.leftEye.Value.x < 0);
		Assert.Equal(stickman.head.center.x * 2, stickman.leftEye.Value.x + stickman.rightEye.Value.x, 4);
		Assert.True(stickman.head.Contains(stickman.leftEye.Value));
	}

	[Fact]
	public void J25_a_tool_takes_the_colour_it_is_mostly_drawn_in_and_mirrors_into_the_left_hand()
	{
		var sword = Drawn<SwordDrawing>(Sword);
		var hand = new GameObject("Hand").transform;
		hand.position = new Vector3(5, 1, 2);
		sword.SetHand(Hand.Left, hand);

		Assert.Equal(EpicColor.Gray, sword.toolColor);
		Assert.True(sword.transform.localScale.x < 0);
		Near(hand.position, sword.transform.TransformPoint(sword.handlePoint), 0.001f);
	}

	[Fact]
	public void J25_tool_power_grows_with_its_area_doubles_for_a_master_tool_and_keeps_a_minimum()
	{
		var pickaxe = Drawn<PickaxeDrawing>(SceneParts.ToolData(DrawingType.Pickaxe, "Pick"));
		var master = Drawn<PickaxeDrawing>(SceneParts.ToolData(DrawingType.Pickaxe, "Master Pick"));
		var key = Drawn<KeyDrawing>(SceneParts.ToolData(DrawingType.Key));

		Assert.InRange(pickaxe.size, 4.2f * 5.7f - 0.2f, 4.2f * 5.7f + 0.2f);
		Assert.Equal(pickaxe.size / 8f, pickaxe.toolPower);
		Assert.True(master.masterTool);
		Assert.Equal(2 * pickaxe.toolPower, master.toolPower, 3);
		Assert.Equal(1f, key.toolPower);
		Assert.InRange(key.handlePoint.x, -2.1f, -1f);
	}

	[Fact]
	public void J27_the_external_loader_puts_its_drawings_into_the_save_slots_and_skips_empty_ones()
	{
		string json = JsonConvert.SerializeObject(SceneParts.StickmanData());
		var loader = Make<ExternalStickmanLoader>(null, l => { l.slot1 = new TextAsset(json); l.slot3 = new TextAsset(json); l.loadStickmen = true; });
		Headless.Step();

		SaveGameManager.instance.LoadFromPlayerPrefs();
		Assert.Equal(new short[] { 0, 2 }, SaveGameManager.instance.stickmen.Keys.OrderBy(k => k));
		Assert.Equal("STICKY", SaveGameManager.instance.stickmen[2].name);
		Assert.Equal(4, SaveGameManager.instance.stickmen[2].lines.Count);
		Assert.False(loader.loadStickmen);
	}

	[Fact]
	public void J27_the_simplifier_writes_each_drawing_with_fewer_points_leaving_ignored_colours_and_thicknesses_whole()
	{
		var data = Lines(DrawingType.Stickman, "Egg", (EpicColors.Orange, new[] { 0, 0, 1, 0.001f, 2, 0, 3, 0, 3, 5 }), (EpicColors.Gray, new[] { 0f, 0, 1, 0, 2, 0 }), (EpicColors.Orange, new[] { 0f, 0, 1, 0, 2, 0 }));
		data.lines[2].thickness = 9f;
		string folder = Path.Combine(dataPath, "EasterEggDrawings"), assets = Headless.DataPath;
		Directory.CreateDirectory(folder);
		Headless.DataPath = dataPath;
		try
		{
			Make<LineDataSimplifier>(null, s => { s.drawingsToSimplify = new[] { new TextAsset(JsonConvert.SerializeObject(data)) { name = "Egg" } }; s.ignoreColors = new[] { EpicColor.Gray }; });
			Headless.Step();
		}
		finally { Headless.DataPath = assets; }

		var written = JsonConvert.DeserializeObject<DrawingData>(File.ReadAllText(Path.Combine(folder, "Egg.json")));
		Assert.Equal(new[] { 3, 3, 3 }, written.lines.Select(l => l.points.Count));
		Assert.Equal(5f, written.lines[0].points[2].y);
		Assert.Contains("Log: Egg New Points: 3", Headless.Log);
	}

	[Fact]
	public void J27_the_capture_renders_the_selected_stickman_to_a_texture_and_the_camera_writes_its_png()
	{
		SaveGameManager.instance.SaveDrawing(SceneParts.StickmanData(), 0);
		StickmanCapture capture = null;
		StickmanCamera camera = null;
		Headless.Build(() =>
		{
			capture = new GameObject("Capture").AddComponent<StickmanCapture>();
			capture.pressplay = new GameObject("PressPlay");
			capture.congration = new GameObject("Congration");
			capture.congration.SetActive(false);
			var cam = new GameObject("Camera");
			cam.transform.parent = capture.transform;
			cam.AddComponent<Camera>();
			camera = cam.AddComponent<StickmanCamera>();
			camera.texture = new RenderTexture(300, 500, 24);
		});
		Headless.Step();
		capture.captureTrigger = true;
		Headless.Step();
		var scale = capture.GetComponentInChildren<StickmanDrawing>().transform.localScale;
		Assert.Equal(1024, capture.texture.height);
		Assert.Equal((int)(1024 * scale.x / scale.y), capture.texture.width);
		Assert.Same(capture.texture, camera.GetComponent<Camera>().targetTexture);
		Headless.Step(50);
		Assert.True(capture.congration.activeSelf);
		Assert.Null(camera.GetComponent<Camera>().targetTexture);

		camera.rasterizeTrigger = true;
		Headless.Step();
		byte[] png = File.ReadAllBytes(Path.Combine(dataPath, "stickmantest.png"));
		Assert.Equal(new byte[] { 0, 0, 1, 44, 0, 0, 1, 244 }, png.Skip(16).Take(8));
	}
}
