using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CollectibleTests : GameTest
{
	static SaveData Save => SaveGameManager.instance.saveData;

	// A pickup as levels hold one: a trigger box with T on it, an animated model with its renderer, and its collect cinematic on.
	static T Pickup<T>(Vector3 position, System.Action<T> setup = null) where T : Collectible
	{
		T pickup = null;
		Headless.Build(() =>
		{
			var go = new GameObject(typeof(T).Name);
			go.transform.position = position;
			var box = go.AddComponent<BoxCollider>();
			box.size = new Vector3(2f, 2f, 2f);
			box.isTrigger = true;
			SceneParts.Child<Animator>(go, "Model").gameObject.AddComponent<MeshRenderer>();
			pickup = go.AddComponent<T>();
			pickup.cutsceneInfo = new SimpleCutscene { enabled = true };
			setup?.Invoke(pickup);
		});
		return pickup;
	}

	// A click on the ground that walks the player's feet to x, z = 0 (the game walks 2.5 units behind the clicked spot).
	static void WalkTo(float x)
	{
		SceneParts.Click(new Vector3(x, 0f, -2.5f));
		Headless.StepSeconds(1f);
	}

	static Player Level(System.Action<SaveData> saved = null)
	{
		var player = SceneParts.Level(true, saved);
		SceneParts.Ground();
		return player;
	}

	[Fact]
	public void J58_a_touched_pencil_is_saved_unlocks_its_drawing_and_takes_its_copies_away()
	{
		Level();
		var pencil = Pickup<CollectPencil>(new Vector3(6f, 0f, 0f), p => p.type = DrawingType.Wire);
		var copy = Pickup<CollectPencil>(new Vector3(-30f, 0f, 0f), p => p.type = DrawingType.Wire);
		var other = Pickup<CollectPencil>(new Vector3(30f, 0f, 0f), p => p.type = DrawingType.Leaf);
		var wireButton = GameScreen.instance.transform.Find("PencilBar/Wire").gameObject;
		Headless.Step();
		Assert.Equal("Materials/pencil_wire", pencil.GetComponentInChildren<MeshRenderer>().material.name);
		GameScreen.instance.RefreshGameUI();
		Assert.False(wireButton.activeSelf);

		WalkTo(6f);
		Assert.True(pencil.pickedUp);
		Assert.True(MainCamera.instance.inCutscene);
		Assert.DoesNotContain(DrawingType.Wire, Save.collectedPencils);
		Headless.StepSeconds(3f);

		Assert.False(MainCamera.instance.inCutscene);
		Assert.Contains(DrawingType.Wire, Save.collectedPencils);
		Assert.True(wireButton.activeSelf);
		Assert.IsType<WireDrawing>(DrawingManager.instance.currentDrawing);
		Assert.False(pencil);
		Assert.False(copy);
		Assert.True(other);
		SaveGameManager.instance.LoadFromPlayerPrefs();
		Assert.Equal(new List<DrawingType> { DrawingType.Wire }, Save.collectedPencils);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J58_in_the_drawn_below_a_pencil_goes_to_its_own_list_and_pencils_already_had_are_gone_on_load()
	{
		CollectPencil ice = null, egg = null;
		DestroyIfPencilCollected wall = null;
		Headless.RegisterScene("Room2", () =>
		{
			// The room's level managers (Startup, DLCManager and the music carry over from the start).
			Headless.Build(() =>
			{
				new GameObject("Messenger").AddComponent<Messenger>();
				new GameObject("DrawingManager").AddComponent<DrawingManager>();
				new GameObject("CutsceneController").AddComponent<CutsceneController>().cutscenes = new List<Cutscene>();
				new GameObject("UISoundController").AddComponent<UISoundController>();
				new GameObject("WalkTarget").AddComponent<WalkTarget>();
			});
			SceneParts.Camera();
			SceneParts.Player();
			SceneParts.Hud();
			ice = Pickup<CollectPencil>(Vector3.zero, p => p.type = DrawingType.Ice);
			egg = Pickup<CollectPencil>(new Vector3(20f, 0f, 0f), p => p.type = DrawingType.Egg);
			wall = Make<DestroyIfPencilCollected>("IceWall", w => w.type = DrawingType.Egg);
		});
		SceneParts.Managers();
		SaveGameManager.instance.drawnBelowData.collectedPencils.Add(DrawingType.Egg);
		Headless.LoadScene("Room2");
		Headless.Step();
		Assert.True(DLCManager.instance.isDLC);
		Assert.False(egg);
		Assert.False(wall);

		Headless.StepSeconds(3.2f);
		Assert.False(ice);
		Assert.Contains(DrawingType.Ice, SaveGameManager.instance.drawnBelowData.collectedPencils);
		Assert.Empty(Save.collectedPencils);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J59_a_heart_crystal_raises_and_refills_health_once_and_is_saved()
	{
		var player = Level();
		HeartCrystal Crystal(LevelID id, float x) => Pickup<HeartCrystal>(new Vector3(x, 0f, 0f), c =>
		{
			c.id = id;
			c.heartRenderer = c.GetComponentInChildren<MeshRenderer>();
		});
		var crystal = Crystal(LevelID.Level1, 6f);
		player.Hurt(2f);
		Headless.Step();

		WalkTo(6f);
		Headless.StepSeconds(3f);
		Assert.False(crystal);
		Assert.Equal(4, player.maxHealth);
		Assert.Equal(4f, player.health);
		Assert.Contains(GameAchievement.FirstHeartContainer, Save.collectedAchievements);
		SaveGameManager.instance.LoadFromPlayerPrefs();
		Assert.Equal(new List<LevelID> { LevelID.Level1 }, Save.collectedHeartCrystals);
		Assert.Equal(4, SaveGameManager.instance.GetPlayerMaxHealth());

		// Back in the level, the collected crystal is a faded ghost that can't be taken again.
		var ghost = Crystal(LevelID.Level1, 12f);
		Headless.Step();
		Assert.False(ghost.enabled);
		Assert.Equal(new Color(0f, 0f, 0f, 0.3f), ghost.heartRenderer.material.color);
		WalkTo(12f);
		Headless.StepSeconds(3f);
		Assert.True(ghost);
		Assert.Equal(4, player.maxHealth);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J59_a_chopped_heart_fountain_raises_its_crystal_and_is_saved_as_done()
	{
		var player = SceneParts.Level();
		SceneParts.Tool(DrawingType.Pickaxe);
		GameObject crystal = null;
		var fountain = SceneParts.Interactable<HeartFountain>(new Vector3(8f, 0f, 0f), new[] { ToolType.Pickaxe }, f =>
		{
			f.maxHealth = 1;
			SceneParts.Child<DestroyIfCompleted>(f.gameObject, "Done").key = "heartfountain1";
			f.statueBaseCollider = SceneParts.Child<BoxCollider>(f.gameObject, "Base");
			crystal = SceneParts.Child<Transform>(f.gameObject, "HeartCrystal").gameObject;
			crystal.SetActive(false);
			f.heartCrystal = crystal;
		});
		Headless.Step();

		SceneParts.Click(fountain.transform.position);
		Headless.StepSeconds(1f);
		SceneParts.Swing(player);
		Headless.StepSeconds(1f);

		Assert.True(fountain.dead);
		Assert.True(crystal.activeSelf);
		Assert.Equal(4.44f, crystal.transform.localPosition.y, 2);
		Assert.True(fountain.statueBaseCollider.enabled);
		Assert.False(fountain.transform.Find("Bounds").GetComponent<Collider>().enabled);
		Assert.Contains("heartfountain1", SaveGameManager.instance.drawnBelowData.completedPuzzles);
		Assert.Empty(Headless.Exceptions);
	}

	static PuzzlePiece Piece(PuzzlePieceID id, float x) => Pickup<PuzzlePiece>(new Vector3(x, 0f, 0f), p =>
	{
		p.id = id;
		p.puzzleRenderer = SceneParts.Child<SpriteRenderer>(p.gameObject, "Piece");
	});

	[Fact]
	public void J60_a_puzzle_piece_shows_its_sprite_and_collecting_it_saves_it_with_its_achievements()
	{
		Level();
		var piece = Piece(Constants.backTrackPuzzlePieces[0], 6f);
		Headless.Step();
		Assert.Equal("Art/puzzlepiece_" + PuzzlePiece.pieceNumbers[piece.id], piece.puzzleRenderer.sprite.name);

		WalkTo(6f);
		Headless.StepSeconds(3f);
		Assert.False(piece);
		Assert.Equal(new List<PuzzlePieceID> { Constants.backTrackPuzzlePieces[0] }, Save.collectedPuzzlePieces);
		Assert.Contains(GameAchievement.FirstPuzzlePiece, Save.collectedAchievements);
		Assert.Contains(GameAchievement.BacktrackForItem, Save.collectedAchievements);
		SaveGameManager.instance.LoadFromPlayerPrefs();
		Assert.Contains(Constants.backTrackPuzzlePieces[0], Save.collectedPuzzlePieces);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J60_a_collected_piece_shows_dark_and_stays_and_a_second_piece_earns_no_first_piece_achievement()
	{
		var first = PuzzlePieceID.Level1x1;
		var second = PuzzlePieceID.Level2x2;
		Assert.DoesNotContain(second, Constants.backTrackPuzzlePieces);
		Level(save => save.collectedPuzzlePieces.Add(first));
		var had = Piece(first, -8f);
		var piece = Piece(second, 6f);
		Headless.Step();
		Assert.False(had.enabled);
		Assert.True(had.puzzleRenderer.enabled);
		Assert.Equal(new Color(0f, 0f, 0f, 0.5f), had.puzzleRenderer.material.color);

		WalkTo(6f);
		Headless.StepSeconds(3f);
		WalkTo(-8f);
		Headless.StepSeconds(3f);
		Assert.False(piece);
		Assert.True(had);
		Assert.Equal(new List<PuzzlePieceID> { first, second }, Save.collectedPuzzlePieces);
		Assert.DoesNotContain(GameAchievement.FirstPuzzlePiece, Save.collectedAchievements);
		Assert.DoesNotContain(GameAchievement.BacktrackForItem, Save.collectedAchievements);
	}

	// A colour buddy as levels hold one: a standing creature (the ground holds up its body) with its coloured ball and model.
	static ColorBuddy Buddy(ColorBuddyID id, Vector3 position)
	{
		ColorBuddy buddy = null;
		Headless.Build(() =>
		{
			var go = new GameObject("ColorBuddy");
			go.transform.position = position;
			go.AddComponent<Rigidbody>().useGravity = false;
			go.AddComponent<SphereCollider>().radius = 1f;
			SceneParts.Child<Animator>(go, "Model");
			buddy = go.AddComponent<ColorBuddy>();
			buddy.id = id;
			buddy.wanderFrequency = 0;
			buddy.hurtSound = new AudioClip[0];
			buddy.ballColor = SceneParts.Child<MeshRenderer>(go, "Ball").gameObject;
			buddy.spots = new GameObject[0];
			buddy.cutsceneInfo = new SimpleCutscene { enabled = true };
		});
		return buddy;
	}

	// The drawing palette's colour picker, as the canvas screen holds it.
	static ColorPicker Palette()
	{
		ColorPicker picker = null;
		Headless.Build(() =>
		{
			var button = new GameObject("ColorButton");
			button.AddComponent<UIWidget>();
			button.AddComponent<UIButton>();
			var cb = button.AddComponent<UIColorButton>();
			cb.colorSprite = SceneParts.Child<UISprite>(button, "Color");
			cb.buddySprite = SceneParts.Child<UISprite>(button, "Buddy");
			picker = new GameObject("ColorPicker").AddComponent<ColorPicker>();
			picker.gameObject.AddComponent<UIWrapContent>();
			picker.gameObject.AddComponent<UICenterOnChild>();
			picker.colorButtonPrefab = Headless.MakePrefab(button);
			picker.center = picker.transform;
		});
		return picker;
	}

	[Fact]
	public void J61_bumping_into_a_colour_buddy_saves_its_colour_and_adds_it_to_the_palette()
	{
		Level();
		var palette = Palette();
		var id = Constants.backTrackColorBuddies[0];
		var color = Constants.GetColorBuddyFromID(id);
		var buddy = Buddy(id, new Vector3(8f, 0f, 0f));
		Headless.Step();
		UIColorButton Button() => System.Array.Find(palette.GetComponentsInChildren<UIColorButton>(), b => b.epicColor == color);
		Assert.False(Button().collected);
		Assert.Equal(EpicColors.GetColorFromEnum(color), buddy.ballColor.GetComponent<MeshRenderer>().material.GetColor("_Color"));

		WalkTo(8f);
		Assert.Equal(CreatureAction.Dying, buddy.currentAction);
		Assert.True(MainCamera.instance.inCutscene);
		Assert.True(Button().collected);
		Assert.Contains(GameAchievement.FirstColorBuddy, Save.collectedAchievements);
		Assert.Contains(GameAchievement.BacktrackForItem, Save.collectedAchievements);
		Headless.StepSeconds(2f);
		Assert.False(buddy);
		Assert.False(MainCamera.instance.inCutscene);
		SaveGameManager.instance.LoadFromPlayerPrefs();
		Assert.Equal(new List<EpicColor> { color }, Save.collectedColorBuddies);

		// A buddy already caught, and the stand-in that shows it, are gone when the level loads again.
		var again = Buddy(id, new Vector3(-8f, 0f, 0f));
		var fake = Make<FakeColorBuddy>("FakeColorBuddy", f =>
		{
			f.id = id;
			SceneParts.Child<Animator>(f.gameObject, "Model");
			f.realColorBuddy = again;
		});
		Headless.Step(2);
		Assert.False(again);
		Assert.False(fake);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J61_a_buddy_bumped_in_slow_motion_waits_for_normal_time()
	{
		Level();
		Palette();
		var buddy = Buddy(ColorBuddyID.Level1x1, new Vector3(8f, 0f, 0f));
		Headless.Step();
		// Time runs slow while a wire is drawn; the buddy wanders into the player meanwhile.
		DrawingManager.instance.DrawingForNewPencil(DrawingType.Wire);
		Headless.StepSeconds(1f);
		Assert.True(Time.timeScale < 1f);
		buddy.transform.position = Player.instance.transform.position;
		Headless.Step(3);
		Assert.Equal(CreatureAction.Guarding, buddy.currentAction);
		Assert.Empty(Save.collectedColorBuddies);

		DrawingManager.instance.CancelCurrentDrawing(null);
		Headless.StepSeconds(0.6f);
		Assert.Equal(CreatureAction.Dying, buddy.currentAction);
		Assert.Single(Save.collectedColorBuddies);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J62_picking_up_the_sketchbook_saves_it_and_starts_its_cutscene()
	{
		Level();
		Headless.Build(() =>
		{
			var cutscene = new GameObject("SketchbookCutscene").AddComponent<Cutscene>();
			cutscene.skippable = true;
			cutscene.instructions = new List<CutsceneInstruction> { new CutsceneInstruction { time = 60f } };
		});
		var book = Pickup<SketchbookCollectible>(new Vector3(6f, 0f, 0f));
		Headless.Step();
		Assert.False(Save.sketchbookCollected);

		WalkTo(6f);
		Assert.True(Save.sketchbookCollected);
		Assert.True(MainCamera.instance.inCutscene);
		Assert.False(CutsceneController.instance.cutsceneIsActive);
		Headless.StepSeconds(2.5f);

		Assert.True(CutsceneController.instance.cutsceneIsActive);
		Assert.Contains("SketchbookCutscene", Save.cutscenesSeen);
		Assert.False(book);
		SaveGameManager.instance.LoadFromPlayerPrefs();
		Assert.True(Save.sketchbookCollected);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J62_a_level_without_the_sketchbook_cutscene_still_saves_the_sketchbook()
	{
		Level();
		var book = Pickup<SketchbookCollectible>(new Vector3(6f, 0f, 0f));
		Headless.Step();

		WalkTo(6f);
		Headless.StepSeconds(2.5f);
		Assert.False(book);
		Assert.False(CutsceneController.instance.cutsceneIsActive);
		Assert.Contains("Error: You dummy! There isn't a cutscene named SketchbookCutscene!", Headless.Log);
		SaveGameManager.instance.LoadFromPlayerPrefs();
		Assert.True(Save.sketchbookCollected);
		Assert.Empty(Headless.Exceptions);
	}
}
