using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static SceneParts;

// J51 the Drawn Below dungeon (loading screen, rooms, doors, room drawings, music), J52 room puzzles, the intro room and gauntlets.
// The bundle's scenes are built by the builders registered here, as the asset bundle stand-in loads them.
public class DungeonTests : GameTest
{
	static DrawnBelowData Run => SaveGameManager.instance.drawnBelowData;
	static string ActiveScene => SceneManager.GetActiveScene().name;
	static readonly MusicQueue[] Stems = { MusicQueue.Special1, MusicQueue.Boss, MusicQueue.DLCHorrorPad, MusicQueue.DLCTechnoBass, MusicQueue.DLCXylo, MusicQueue.DLCOrgan, MusicQueue.DLCLowStrings };

	DLCLoadingScreen loading;

	// The loading screen: DLCLoadingScreen with its slider, labels, and Retry/Back buttons (shown on an error).
	void LoadingScreen()
	{
		var go = new GameObject("DLCLoadingScreen");
		loading = go.AddComponent<DLCLoadingScreen>();
		loading.slider = Child<UISlider>(go, "Slider");
		loading.bigLabel = Child<UILabel>(go, "BigLabel");
		loading.label = Child<UILabel>(go, "Label");
		loading.retryButton = Child<TweenScale>(go, "Retry");
		loading.backButton = Child<TweenScale>(go, "Back");
	}

	// DungeonCore, reloaded for every room: the level's managers and liquids, the music controller with the dungeon's stems, camera,
	// player, the HUD with the demo death menu (with its Continue) beside the full one, the black fade.
	internal static void DungeonCore()
	{
		foreach (var type in new[] { typeof(Messenger), typeof(DrawingManager), typeof(UISoundController), typeof(WalkTarget), typeof(Liquids) })
			new GameObject(type.Name).AddComponent(type);
		new GameObject("CutsceneController").AddComponent<CutsceneController>().cutscenes = new System.Collections.Generic.List<Cutscene>();
		var music = new GameObject("MusicController");
		foreach (var stem in Stems) Child<AudioSource>(music, stem.ToString()).playOnAwake = false;
		music.AddComponent<MusicController>();
		Camera();
		Player();
		var hud = Hud().gameObject;
		var tween = Child<TweenPosition>(hud, "DemoDeathMenu");
		tween.enabled = false;
		var demo = tween.gameObject.AddComponent<UIDeathMenu>();
		demo.drawnBelowFree = true;
		tween.onFinished.Add(new EventDelegate(demo, "TweenFinished"));
		demo.deathMessage = Child<UILabel>(demo.gameObject, "Message");
		demo.salesPitch = Child<UILabel>(demo.gameObject, "SalesPitch");
		Child<UIButton>(demo.gameObject, "Continue").onClick.Add(new EventDelegate(demo, "Continue"));
		new GameObject("TransitionBlack").AddComponent<UnityEngine.UI.Image>().gameObject.AddComponent<TransitionBlack>();
	}

	// A door trigger of a room: DoorTrigger on a trigger box, leading through door `target` of `room`, with its walk-in point 4 units inside.
	static DoorTrigger Door(float x, int id, string room, int target)
	{
		var go = new GameObject("Door" + id);
		go.transform.position = new Vector3(x, 0f, 0f);
		var box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(2f, 4f, 2f);
		var door = go.AddComponent<DoorTrigger>();
		door.ID = id; door.room = room; door.targetID = target;
		door.walkTo = Child<Transform>(go, "WalkTo");
		door.walkTo.localPosition = new Vector3(-4f * Mathf.Sign(x), 0f, 0f);
		return door;
	}

	static T Trigger<T>(Vector3 at, float size = 2f) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.transform.position = at;
		var box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = Vector3.one * size;
		return go.AddComponent<T>();
	}

	// Room0: a door east to Room1 and the room's ambient loop (LoadMusic); Room1: a door west back to Room0 and a spawn point.
	void Scenes(System.Action room0 = null, System.Action room1 = null)
	{
		Headless.RegisterScene("DLCLoadingScreen", LoadingScreen);
		Headless.RegisterScene("DungeonCore", DungeonCore);
		Headless.RegisterScene("Room0", () =>
		{
			Door(10f, 1, "Room1", 2);
			var drips = new GameObject("Drips");
			Child<AudioSource>(drips, "Loop").loop = true;
			drips.AddComponent<LoadMusic>().trackName = "Drips";
			room0?.Invoke();
		});
		Headless.RegisterScene("Room1", () =>
		{
			Door(-10f, 2, "Room0", 1);
			Trigger<DLCSetSpawnPoint>(new Vector3(2f, 0f, 0f));
			room1?.Invoke();
		});
	}

	static float[] Volumes() => Stems.Select(s => MusicController.instance.transform.Find(s.ToString()).GetComponent<AudioSource>().volume).ToArray();

	internal static void Enter(string room)
	{
		Run.lastRoom = room;
		DLCManager.instance.EnterDungeon();
		Headless.StepSeconds(2f);
	}

	[Fact]
	public void J51_a_free_run_loads_the_core_and_room0_and_a_door_takes_the_player_to_room1_saving_room_spawn_and_health()
	{
		Scenes();
		Managers();
		Headless.Step(2);
		var free = Make<UIDrawnBelowFreeMenu>("DrawnBelowFreeMenu", m => { m.gameObject.AddComponent<TweenPosition>(); m.text = Child<UILabel>(m.gameObject, "Text"); });
		free.Continue();
		Headless.Step();
		Assert.Equal("LOADING", loading.bigLabel.text);
		Assert.Equal("DOWNLOADING", loading.label.text);
		Assert.False(loading.retryButton.gameObject.activeSelf || loading.backButton.gameObject.activeSelf);

		Headless.StepSeconds(4f);
		Assert.Equal("Room0", ActiveScene);
		Assert.True(SceneManager.GetSceneByName("DungeonCore").isLoaded);
		Assert.True(DLCManager.instance.isDLC && DLCManager.instance.isHardcore);
		var player = Player.instance;
		Assert.Equal(Vector3.zero, player.transform.position);
		Assert.Equal(3f, player.health);
		Assert.True(GameScreen.instance.heartBar.gameObject.activeInHierarchy);
		Assert.Equal("Music/Drips", Object.FindObjectOfType<LoadMusic>().GetComponentInChildren<AudioSource>().clip.name);
		Assert.Equal(new[] { false, false, true, false, true, false, false }, Volumes().Select(v => v > 0f));

		var rock = Make<Rigidbody>("Rock", r => { r.isKinematic = true; r.gameObject.AddComponent<SphereCollider>(); r.transform.position = new Vector3(10f, 0f, 0f); });
		Headless.StepSeconds(1f);
		Assert.Equal("Room0", ActiveScene);
		Object.Destroy(rock.gameObject);

		player.Hurt(1f);
		player.transform.position = new Vector3(10f, 0f, 0f);
		Headless.StepSeconds(6f);
		Assert.Equal("Room1", ActiveScene);
		Assert.False(SceneManager.GetSceneByName("Room0").isLoaded);
		player = Player.instance;
		Assert.Equal(new Vector3(-6f, 0f, 0f), player.transform.position);
		Assert.Equal(2f, player.health);
		Assert.True(player.allowMovement);
		Assert.True(Object.FindObjectOfType<DoorTrigger>().trigger.enabled);
		Assert.Equal(new[] { false, false, false, false, true, true, true }, Volumes().Select(v => v > 0f));

		SaveGameManager.instance.LoadFromPlayerPrefs();
		Assert.Equal("Room1", Run.lastRoom);
		Assert.Equal(new Vector3(-6f, 0f, 0f), Run.lastSpawn.ToVector3());
		Assert.Equal(2f, Run.lastHealth);
		Assert.Equal(new[] { "Room0", "Room1" }, Run.roomsVisited);
		Assert.True(Run.isHardCore);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J51_drawings_are_kept_per_room_and_a_room_s_leaves_come_back_on_its_tree()
	{
		TreeBehavior tree = null;
		Scenes(room1: () =>
		{
			var body = new GameObject("DeadTree");
			body.transform.position = new Vector3(5f, 0f, 0f);
			var trunk = Child<AudioSource>(body, "Tree").gameObject;
			trunk.AddComponent<Animator>();
			tree = trunk.AddComponent<TreeBehavior>();
			tree.glowComponent = Child<TreeGlow>(body, "Glow");
		});
		Managers();
		var ring = Enumerable.Range(0, 13).SelectMany(i => new[] { 5f + 1.5f * Mathf.Cos(i * Mathf.PI / 6f), 4f + 1.5f * Mathf.Sin(i * Mathf.PI / 6f) }).ToArray();
		Run.roomDrawings["Room1"] = new System.Collections.Generic.List<DrawingData> { Drawing(DrawingType.Leaf, "leaf", Color.green, ring) };
		Enter("Room1");
		var leaf = Assert.Single(Object.FindObjectsOfType<LeafDrawing>());
		Assert.Same(tree.transform.parent, leaf.transform.parent);
		Assert.True(leaf.completed && tree.leavesOnTrunk);
		Assert.Null(DrawingManager.instance.currentDrawing);

		Player.instance.transform.position = new Vector3(-10f, 0f, 0f);
		Headless.StepSeconds(6f);
		Assert.Equal("Room0", ActiveScene);
		Assert.Empty(Object.FindObjectsOfType<LeafDrawing>());
		var saved = Assert.Single(Run.roomDrawings["Room1"]).lines[0].points;
		Assert.Equal(ring, saved.Take(13).SelectMany(p => new[] { p.x, p.y }));

		Player.instance.transform.position = new Vector3(10f, 0f, 0f);
		Headless.StepSeconds(6f);
		Assert.Equal("Room1", ActiveScene);
		Assert.Empty(Run.roomDrawings["Room0"]);
		Assert.Same(tree.transform.parent, Assert.Single(Object.FindObjectsOfType<LeafDrawing>()).transform.parent);
		Assert.Empty(Headless.Exceptions);
	}

	// Dies by fire in Room1 after crossing its spawn point, then presses Continue on the death menu the game keeps.
	static UIDeathMenu DieAndContinue()
	{
		Run.collectedHeartCrystals.Add(LevelID.Level1);
		Enter("Room1");
		Player.instance.transform.position = new Vector3(2f, 0f, 0f);
		Headless.Step(3);
		Player.instance.Hurt(10f, DamageSource.Fire);
		Headless.StepSeconds(3f);
		var menu = GameScreen.instance.deathMenu;
		Assert.True(menu.gameObject.activeSelf);
		menu.transform.Find("Continue").SendMessage("OnClick");
		Headless.StepSeconds(2f);
		Assert.False(Player.instance.isDead);
		return menu;
	}

	[Fact]
	public void J51_an_unpaid_death_erases_the_free_run_and_continue_starts_it_over_from_the_top_of_room0()
	{
		Scenes();
		Managers();
		Headless.Step(2);
		Assert.True(DieAndContinue().drawnBelowFree);
		Assert.Equal("Room0", ActiveScene);
		Assert.Equal(new Vector3(0f, 30f, 0f), Player.instance.transform.position);
		SaveGameManager.instance.LoadFromPlayerPrefs();
		Assert.Null(Run.lastRoom);
		Assert.Empty(Run.collectedHeartCrystals);
		Assert.True(Run.isHardCore);
	}

	[Fact]
	public void J51_a_paid_death_keeps_the_run_and_continue_reloads_its_room_at_the_last_spawn_point()
	{
		SteamApps.SetDlcInstalled(DLCManager.drawnBelowDLCAppID, true);
		Scenes();
		Managers();
		Headless.Step(2);
		Assert.False(DieAndContinue().drawnBelowFree);
		Assert.Equal("Room1", ActiveScene);
		Assert.Equal(new Vector3(2f, 0f, 0f), Player.instance.transform.position);
		Assert.Null(Object.FindObjectOfType<DLCSetSpawnPoint>());
		SaveGameManager.instance.LoadFromPlayerPrefs();
		Assert.Equal("Room1", Run.lastRoom);
		Assert.Equal(new Vector3(2f, 0f, 0f), Run.lastSpawn.ToVector3());
		Assert.Single(Run.collectedHeartCrystals);
		Assert.Empty(Headless.Exceptions);
	}

	const string Gauntlet = "Room1InkGauntlet";

	// An ink enemy under `parent`: a still rigidbody, its body box and animated model.
	internal static Enemy Foe(GameObject parent)
	{
		var body = Child<Rigidbody>(parent, "Enemy");
		body.isKinematic = true;
		body.useGravity = false;
		body.gameObject.AddComponent<BoxCollider>();
		Child<Animator>(body.gameObject, "Model");
		var enemy = body.gameObject.AddComponent<Enemy>();
		enemy.hurtSound = new AudioClip[0];
		return enemy;
	}

	// Room1's ink gauntlet: the controller (with DestroyIfCompleted) waiting for the sword pencil, its ink tendrils, two enemies
	// rising from ink puddles; a reward shown only once it is solved (DestroyIfNotCompleted) and a bridge with a broken and a
	// fixed version (DestroyOneChild), all under the gauntlet's key.
	static void InkGauntlet()
	{
		var go = new GameObject("InkGauntlet");
		go.AddComponent<DestroyIfCompleted>().key = Gauntlet;
		var tendrils = Child<AudioSource>(go, "Tendrils").gameObject.AddComponent<InkTendrils>();
		tendrils.tendrils = new[] { Child<Transform>(tendrils.gameObject, "Tendril") };
		tendrils.collision = new Collider[] { Child<BoxCollider>(tendrils.gameObject, "Wall") };
		var gauntlet = go.AddComponent<Room1InkGauntletController>();
		gauntlet.inkTendrils = tendrils;
		gauntlet.swordPencil = Child<MeshRenderer>(go, "SwordPencil").gameObject.AddComponent<CollectPencil>();
		gauntlet.swordPencil.type = DrawingType.Sword;
		gauntlet.spawners = new[] { -3f, 3f }.Select(x =>
		{
			var spawner = Child<SpawnFromInk>(go, "Spawner");
			spawner.transform.position = new Vector3(x, 0f, 4f);
			spawner.ink = Child<Transform>(spawner.gameObject, "Ink");
			spawner.enemy = Foe(spawner.gameObject);
			return spawner;
		}).ToArray();
		new GameObject("Reward").AddComponent<DestroyIfNotCompleted>().key = Gauntlet;
		var bridge = new GameObject("Bridge").AddComponent<DestroyOneChild>();
		bridge.key = Gauntlet;
		bridge.IncompleteVersion = Child<Transform>(bridge.gameObject, "Broken").gameObject;
		bridge.CompletedVersion = Child<Transform>(bridge.gameObject, "Fixed").gameObject;
		bridge.CompletedVersion.SetActive(false);
	}

	[Fact]
	public void J52_an_ink_gauntlet_rises_once_the_sword_is_taken_and_when_its_enemies_are_dead_the_room_stays_solved()
	{
		Scenes(room1: InkGauntlet);
		Managers();
		Run.collectedPencils.Add(DrawingType.Sword);
		Enter("Room1");
		var gauntlet = Object.FindObjectOfType<Room1InkGauntletController>();
		var enemies = gauntlet.spawners.Select(s => s.enemy).ToArray();
		Assert.Null(Object.FindObjectOfType<DestroyIfNotCompleted>());
		Assert.False(Object.FindObjectOfType<DestroyOneChild>().CompletedVersion);
		Assert.True(MainCamera.instance.inCutscene);
		Assert.True(gauntlet.inkTendrils.collision[0].gameObject.activeSelf);
		Headless.StepSeconds(4f);
		Assert.False(MainCamera.instance.inCutscene);
		Assert.All(enemies, e => Assert.True(e.gameObject.activeInHierarchy && e.transform.parent == null));
		Assert.All(gauntlet.spawners, s => Assert.InRange(s.ink.localScale.magnitude, 0f, 0.05f));

		enemies[0].Hurt(10f);
		Headless.StepSeconds(4f);
		Assert.DoesNotContain(Gauntlet, Run.completedPuzzles);
		enemies[1].Hurt(10f);
		Headless.StepSeconds(5f);
		Assert.False(gauntlet.inkTendrils.collision[0].gameObject.activeSelf);
		Headless.StepSeconds(3f);
		Assert.False(gauntlet);
		SaveGameManager.instance.LoadFromPlayerPrefs();
		Assert.Contains(Gauntlet, Run.completedPuzzles);

		Enter("Room1");
		Assert.Null(Object.FindObjectOfType<Room1InkGauntletController>());
		Assert.Null(Object.FindObjectOfType<Enemy>());
		Assert.NotNull(Object.FindObjectOfType<DestroyIfNotCompleted>());
		var bridge = Object.FindObjectOfType<DestroyOneChild>();
		Assert.True(bridge.CompletedVersion.activeSelf);
		Assert.False(bridge.IncompleteVersion);
		bridge.Complete();
		Assert.Single(Run.completedPuzzles, Gauntlet);
		Assert.Empty(Headless.Exceptions);
	}

	// Room0's intro: DLCIntroController with the falling pencil box, the pencil-snatching cutscene and the two snatched pencils.
	static void Intro()
	{
		var intro = new GameObject("DLCIntro").AddComponent<DLCIntroController>();
		intro.puzzleDropper = Child<Transform>(intro.gameObject, "PuzzleDropper").gameObject;
		intro.pencilCutscene = Child<Transform>(intro.gameObject, "PencilCutscene").gameObject;
		intro.puzzleDropper.SetActive(false);
		intro.pencilCutscene.SetActive(false);
		intro.firstSnatchedPencil = Child<Transform>(intro.gameObject, "FirstPencil");
		intro.firstSnatchedPencil.position = new Vector3(-6f, 0f, 2f);
		intro.lastSnatchedPencil = Child<Transform>(intro.gameObject, "LastPencil");
		intro.lastSnatchedPencil.position = new Vector3(-4f, 0f, 6f);
	}

	[Fact]
	public void J52_the_intro_drops_the_player_into_room0_once_and_saves_where_it_leaves_the_player()
	{
		Scenes(Intro);
		Managers();
		Enter("Room0");
		var intro = Object.FindObjectOfType<DLCIntroController>();
		Assert.True(Player.instance.transform.position.y > 20f);
		Assert.True(intro.puzzleDropper.activeSelf && MainCamera.instance.inCutscene);
		Assert.False(Player.instance.allowMovement);

		for (int i = 0; i < 600 && !intro.pencilCutscene.activeSelf; i++) Headless.Step();
		Assert.InRange(Player.instance.transform.position.y, 4.3f, 4.5f);
		Player.instance.rigidbody.isKinematic = true; // the floor it lands on: the stand-in has no collision response
		Headless.StepSeconds(20f);
		Assert.False(MainCamera.instance.inCutscene);
		Assert.True(Player.instance.allowMovement);
		var end = Player.instance.transform.position;
		Assert.Equal(end, DLCManager.instance.lastSpawn);
		SaveGameManager.instance.LoadFromPlayerPrefs();
		Assert.Contains("DLCIntro", Run.completedPuzzles);
		Assert.Equal(end, Run.lastSpawn.ToVector3());

		Enter("Room0");
		Assert.Null(Object.FindObjectOfType<DLCIntroController>());
		Assert.Equal(end, Player.instance.transform.position);
		Assert.True(Player.instance.allowMovement);
		Assert.Empty(Headless.Exceptions);
	}
}
