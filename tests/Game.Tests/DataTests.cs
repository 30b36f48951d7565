using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
	static LineData Line(params float[] xy)
	{
		var line = new LineData { color = new Vector4Data(1f, 0.5f, 0.25f, 1f), thickness = 0.3f, zIndex = 2 };
		for (int i = 0; i < xy.Length; i += 2) line.points.Add(new Vector3Data(xy[i], xy[i + 1], 0f));
		return line;
	}

	[Fact]
	public void J05_save_drawings_and_purchases_survive_a_json_round_trip()
	{
		var save = new SaveData { levelsUnlocked = 4, musicVolume = 0.5f, evilDefeated = true, selectedTool = ToolType.Sword };
		save.collectedPencils.Add(DrawingType.Leaf);
		save.collectedPuzzlePieces.Add(PuzzlePieceID.Level3x2);
		save.collectedColorBuddies.Add(EpicColor.Orange);
		var drawings = new DrawingSaveData();
		drawings.stickmen[3] = new DrawingData { type = DrawingType.Stickman, name = "ANN", lines = new List<LineData> { Line(0, 0, 1, 2, 3, 4) }, lastModified = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc) };

		var save2 = JsonConvert.DeserializeObject<SaveData>(JsonConvert.SerializeObject(save));
		var drawings2 = JsonConvert.DeserializeObject<DrawingSaveData>(JsonConvert.SerializeObject(drawings));
		var purchase2 = JsonConvert.DeserializeObject<PurchaseData>(JsonConvert.SerializeObject(new PurchaseData { fullGameUnlocked = false, fullDrawnBelowUnlocked = true }));

		Assert.Equal(4, save2.levelsUnlocked);
		Assert.Equal(0.5f, save2.musicVolume);
		Assert.True(save2.evilDefeated);
		Assert.Equal(ToolType.Sword, save2.selectedTool);
		Assert.Equal(DrawingType.Leaf, Assert.Single(save2.collectedPencils));
		Assert.Equal(PuzzlePieceID.Level3x2, Assert.Single(save2.collectedPuzzlePieces));
		Assert.Equal(EpicColor.Orange, Assert.Single(save2.collectedColorBuddies));
		var stickman = drawings2.stickmen[3];
		Assert.Equal("ANN", stickman.name);
		Assert.Equal(new DateTime(2020, 5, 6, 7, 8, 9), stickman.lastModified);
		var line = Assert.Single(stickman.lines);
		Assert.Equal(new[] { 0f, 1f, 3f }, line.points.ConvertAll(p => p.x));
		Assert.Equal(4f, line.points[2].y);
		Assert.Equal(0.3f, line.thickness);
		Assert.Equal(2, line.zIndex);
		Assert.Equal(0.25f, line.color.y);
		Assert.False(purchase2.fullGameUnlocked);
		Assert.True(purchase2.fullDrawnBelowUnlocked);
	}

	[Fact]
	public void J05_broken_json_gives_defaults_and_unknown_types_are_refused()
	{
		Assert.Equal(1, JsonConvert.DeserializeObject<SaveData>("{not json").lastLevel);
		Assert.Empty(JsonConvert.DeserializeObject<DrawingSaveData>("").stickmen);
		Assert.Throws<NotImplementedException>(() => JsonConvert.DeserializeObject<Vector3Data>("{}"));
	}

	[Fact]
	public void J26_simplifying_a_line_merges_points_within_two_degrees_of_straight()
	{
		var line = DrawingUtilities.SimplifyLineData(Line(0, 0, 1, 0.01f, 2, 0, 3, 0, 3, 5));

		Assert.True(line.simplified);
		Assert.Equal(new[] { 0f, 3f, 3f }, line.points.ConvertAll(p => p.x));
		Assert.Equal(5f, line.points[2].y);
	}

	[Fact]
	public void J26_hull_and_rectangle_merging_keep_the_outline()
	{
		var hull = DrawingUtilities.ConvexHull2d(new List<Vector3> { new Vector3(0, 0), new Vector3(2, 0), new Vector3(1, 1), new Vector3(2, 2), new Vector3(0, 2) });
		Assert.Equal(5, hull.Count);
		Assert.Equal(hull[0], hull[4]);
		Assert.DoesNotContain(new Vector3(1, 1), hull);

		var merged = DrawingUtilities.MergeRectangles(new List<Rect> { new Rect(0, 0, 2, 2), new Rect(1, 1, 2, 2), new Rect(10, 10, 1, 1) });
		Assert.Equal(2, merged.Count);
		Assert.Contains(new Rect(0, 0, 3, 3), merged);
	}
}
