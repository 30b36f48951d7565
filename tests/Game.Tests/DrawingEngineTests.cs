using System.Linq;
using UnityEngine;
using Xunit;

public class DrawingEngineTests : GameTest
{
	static readonly float[] A = { 0f, 0f, 4f, 2f }, B = { 0f, 2f, 4f, 0f }, Far = { 20f, 0f, 22f, 0f };

	// The level's drawing parts: the main camera looking straight ahead, the managers and a drawing being drawn.
	static Drawing Scene(System.Action<Drawing> setup = null)
	{
		SceneParts.Managers();
		SceneParts.Camera(0f);
		var drawing = Make<Drawing>("drawing", setup);
		DrawingManager.instance.currentDrawing = drawing;
		Headless.Step();
		return drawing;
	}

	static DrawingData Data(params float[][] lines) => SceneParts.Drawing(DrawingType.Leaf, "LEAF", EpicColors.Green, lines);

	[Fact]
	public void J24_pointer_strokes_become_a_line_whose_points_the_drawing_data_carries()
	{
		var drawing = Scene();

		// From the screen's centre, right and up; the 1-pixel move is under the 3-pixel step that adds a point.
		Headless.MousePosition = new Vector3(960f, 540f);
		Headless.PressMouse();
		foreach (var move in new[] { 100f, 1f, 99f, 100f, 100f })
		{
			Headless.Step();
			Headless.MousePosition += new Vector3(move, move / 5f);
		}
		Headless.Step();
		Headless.ReleaseMouse();
		Headless.Step();

		var line = Assert.Single(drawing.lines);
		Assert.True(line.complete);
		Assert.NotEmpty(line.mesh.vertices);
		Assert.False(DrawingManager.instance.drawingNoise.isPlaying);
		var data = Assert.Single(drawing.GetDrawingData().lines);
		var points = data.points.Select(p => p.ToVector3()).ToList();
		Assert.Equal(Vector2.zero, (Vector2)points[0]);
		Assert.Equal(5, points.Distinct().Count());
		for (int i = 1; i < 5; i++)
		{
			Assert.Equal(points[1].x, points[i].x - points[i - 1].x, 3);
			Assert.Equal(points[1].y, points[i].y - points[i - 1].y, 3);
		}
		Assert.True(points[1].x > 0f && points[1].y > 0f);
		Assert.Equal(EpicColors.DarkGray.r, data.color.w);
		Assert.Equal(0.2f, data.thickness);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J24_loaded_data_comes_back_and_the_completed_drawing_knows_its_extents()
	{
		var drawing = Scene();
		var data = Data(A, B);

		Assert.True(drawing.LoadDrawing(data));
		var back = drawing.GetDrawingData();

		Assert.True(drawing.completed);
		Assert.Equal("LEAF", back.name);
		for (int i = 0; i < 2; i++)
		{
			// The points come back in order, then the point of the line's end cap.
			Assert.Equal(data.lines[i].points, back.lines[i].points.Take(2));
			Assert.Equal(data.lines[i].color, back.lines[i].color);
			Assert.Equal(data.lines[i].thickness, back.lines[i].thickness);
			Assert.Equal(data.lines[i].zIndex, back.lines[i].zIndex);
		}
		Assert.Equal(-0.1f, drawing.xMin, 3);
		Assert.Equal(4.1f, drawing.xMax, 3);
		Assert.Equal(2.2f, drawing.height, 3);
		Assert.True((drawing.center - new Vector3(2f, 1f, 0f)).magnitude < 0.001f);
	}

	[Fact]
	public void J24_empty_drawing_data_is_refused_with_a_warning()
	{
		var drawing = Scene();

		Assert.False(drawing.LoadDrawing(Data()));

		Assert.True(drawing.completed);
		Assert.Empty(drawing.lines);
		Assert.Contains(Headless.Log, l => l.StartsWith("Warning") && l.EndsWith("attempted to load drawingData with no lines"));
	}

	[Fact]
	public void J24_completing_splits_a_drawing_per_line_by_bounds_or_by_crossings_on_the_ground()
	{
		// A and B cross inside the same bounds; Far is alone. Crossings are looked for on the ground (x, z), as wires lie.
		int[] Split(DrawingSplitMode mode, params float[][] lines)
		{
			foreach (var old in Object.FindObjectsOfType<Drawing>()) Object.DestroyImmediate(old.gameObject);
			var data = Data(lines);
			if (mode == DrawingSplitMode.ByIntersection)
				foreach (var line in data.lines) line.points = line.points.ConvertAll(p => new Vector3Data(p.x, 0f, p.y));
			Make<Drawing>("drawing", d => { d.splitMode = mode; d._lineMeshType = LineMeshType.XYZ; }).LoadDrawing(data);
			Headless.Step();
			var parts = Object.FindObjectsOfType<Drawing>();
			Assert.All(parts, d => Assert.True(d.completed && d.wasSplit));
			return parts.Select(d => d.lines.Count).OrderByDescending(n => n).ToArray();
		}
		Scene();

		Assert.Equal(new[] { 1, 1, 1 }, Split(DrawingSplitMode.PerLine, A, B, Far));
		Assert.Equal(new[] { 2, 1 }, Split(DrawingSplitMode.LineAABB, A, Far, B));
		Assert.Equal(new[] { 2, 1 }, Split(DrawingSplitMode.ByIntersection, A, Far, B));
		Assert.Equal(new[] { 1, 1 }, Split(DrawingSplitMode.ByIntersection, A, Far));
	}

	[Fact]
	public void J24_a_combined_mesh_holds_every_line_in_its_own_colour()
	{
		var drawing = Scene(d => d.useCombinedMesh = true);
		var data = Data(A, B);
		data.lines[1].color = new Vector4Data(1f, 1f, 0f, 1f);

		drawing.LoadDrawing(data);

		var mesh = drawing.combinedMesh.mesh;
		Assert.Equal(drawing.lines.SelectMany(l => l.mesh.vertices), mesh.vertices);
		Assert.Equal(new[] { (Color32)EpicColors.Green, (Color32)EpicColors.Yellow }, mesh.colors32.Distinct());
	}

	[Fact]
	public void J24_undo_takes_back_lines_until_none_is_left()
	{
		var drawing = Scene();
		drawing.LoadDrawing(Data(A, B), true);

		DrawingManager.instance.UndoCurrentDrawing();
		Assert.Single(drawing.lines);
		Assert.Equal(UndoResult.FinalLineRemoved, drawing.Undo());
		Assert.Equal(UndoResult.UndoFailed, drawing.Undo());
		Assert.Empty(drawing.lines);
	}
}
