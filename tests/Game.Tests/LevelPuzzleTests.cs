using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using static SceneParts;

// J68–J74: the story levels' puzzle controllers, each level's objects built beside SceneParts' managers, camera and player
// as its scene holds them; cutscenes are plain instructions that publish a message or call what the inspector wired.
public class LevelPuzzleTests : GameTest
{
	static Cutscene Scene(string name, params CutsceneInstruction[] steps)
	{
		Cutscene cutscene = null;
		Headless.Build(() =>
		{
			cutscene = Child<Cutscene>(CutsceneController.instance.gameObject, name);
			cutscene.instructions = new List<CutsceneInstruction>(steps);
		});
		return cutscene;
	}

	static CutsceneInstruction Do(string key = null, string message = null, params EventDelegate[] calls) => new CutsceneInstruction
	{
		queueMusic = new MusicQueue[0], dequeueMusic = new MusicQueue[0], messengerInfo = new MessengerInfo { key = key, message = message },
		cameraInfo = new CameraInstructionInfo(), animInfo = new AnimatorInstructionInfo(), stickmanInfo = new StickmanInstructionInfo(),
		callMethods = new List<EventDelegate>(calls)
	};

	// The line in a stickman's bubble (what it says when the player comes near), and the one it is showing now.
	static string Text(Stickman s) => s.speechBubble.GetComponentInChildren<UILabel>().text;
	static string Said(Stickman s) => s.speechBubble.visible ? Text(s) : null;

	// An animator parameter the game set (a trigger pulled, a bool), read from the stand-in's kept parameters.
	static bool Set(Animator a, string parameter) =>
		((IDictionary<string, object>)typeof(Animator).GetProperty("values", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(a))
			.TryGetValue("p:" + parameter, out object v) && v is bool b && b;

	static TextAsset Secret(string name) => new TextAsset(JsonConvert.SerializeObject(StickmanData(name)));

	static GameObject Thing(string name, Vector3 at = default(Vector3))
	{
		var go = new GameObject(name);
		go.transform.position = at;
		return go;
	}

	// The HUD (SceneParts.Hud) with the screen that offers a received or secret drawing.
	static UIReceiveDrawingScreen Receive()
	{
		var hud = Hud().gameObject;
		UIReceiveDrawingScreen receive = null;
		Headless.Build(() =>
		{
			var r = Child<TweenPosition>(hud, "ReceiveDrawing").gameObject;
			r.GetComponent<TweenPosition>().enabled = false;
			receive = r.AddComponent<UIReceiveDrawingScreen>();
			receive.headerLabel = Child<UILabel>(r, "Header");
			receive.confirmLabel = Child<UILabel>(r, "Confirm");
			receive.background = Child<UISprite>(r, "Background");
			receive.mainUI = new GameObject[0];
			receive.preSketchbookUI = new GameObject[0];
			Child<UIDrawing>(r, "Drawing");
		});
		return receive;
	}

	// ---- J68: the intro ----

	PuzzleControllerIntro intro;
	CollectPencil pencil;
	EvilFriend friend;

	Player Intro(System.Action<SaveData> saved = null)
	{
		Managers();
		saved?.Invoke(SaveGameManager.instance.saveData);
		DrawingManager.instance.intro = true;
		Camera();
		var player = Player();
		Ground();
		Headless.Build(() =>
		{
			Thing("PaperShreds").AddComponent<ParticleGroup>();
			Child<ParticleSystem>(GameObject.Find("PaperShreds"), "Shreds");
			Thing("InkSpillGroup").AddComponent<Animator>().enabled = false;
			var p = Thing("BluePencil", new Vector3(20f, 0f, 0f));
			Child<MeshRenderer>(p, "Pencil");
			p.AddComponent<BoxCollider>().isTrigger = true;
			pencil = p.AddComponent<CollectPencil>();
			pencil.type = DrawingType.Friend;
			pencil.cutsceneInfo = new SimpleCutscene();
			var f = Thing("Friend", new Vector3(-4f, 0f, 0f));
			f.AddComponent<Rigidbody>().useGravity = false;
			f.AddComponent<CapsuleCollider>();
			friend = f.AddComponent<EvilFriend>();
			intro = Thing("PuzzleController").AddComponent<PuzzleControllerIntro>();
			intro.bookTarget = Thing("Book", new Vector3(30f, 0f, 10f));
			intro.friendPencil = pencil;
			intro.easterEgg = Secret("Derp");
			// the canvas the stickman and the friend are drawn on, and the camera looking at it
			var eye = Thing("CanvasCamera", new Vector3(0f, 100f, -10f));
			eye.tag = "CanvasCamera";
			eye.AddComponent<Camera>();
			var canvas = Thing("Canvas", new Vector3(0f, 100f, 0f));
			canvas.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 0.1f);
			canvas.AddComponent<DrawCanvas>();
		});
		return player;
	}

	// What the intro's canvas leaves when the player finishes drawing: the drawing saved and given to the player. (The HUD,
	// whose canvas UI CanvasTests builds, is added after this.)
	static void NameStickman(string name)
	{
		var drawing = (CanvasDrawing)DrawingManager.instance.currentDrawing;
		drawing.LoadDrawing(StickmanData(name), true);
		DrawingManager.instance.CompleteCurrentDrawing();
	}

	// One stroke of the pointer through world points as `eye` sees them, one frame a point, then released.
	static void Stroke(Camera eye, params Vector3[] points)
	{
		foreach (var p in points)
		{
			Headless.MousePosition = eye.WorldToScreenPoint(p);
			Headless.PressMouse();
			Headless.Step();
		}
		Headless.ReleaseMouse();
		Headless.Step();
	}

	[Fact]
	public void J68_the_intro_names_the_stickman_then_nudges_a_player_who_stands_still_and_never_finds_the_pencil()
	{
		var player = Intro();
		Scene("IntroNameCutscene", Do(null, null, new EventDelegate(intro, "StartCheckForMovement")));
		Headless.Step();

		NameStickman("BOB");
		var receive = Receive();
		Headless.Step(3);
		Assert.Equal("BOB", SaveGameManager.instance.playerName);
		Headless.StepSeconds(2f);
		Assert.Equal("CLICK WHERE YOU WANT TO WALK", Said(player));

		Click(new Vector3(6f, 0f, 0f));
		Headless.StepSeconds(2f);
		Assert.Null(Said(player));

		var heard = new List<string>();
		string last = null;
		for (int i = 0; i < 86 * 6; i++)
		{
			Headless.Step(10);
			string said = Said(player);
			if (said != null && said != last) heard.Add(said);
			last = said;
		}
		Assert.Equal(new[] { "A BLUE PENCIL!", "PICK UP THE BLUE PENCIL AND DRAW!", "WALK OVER TO THE BLUE PENCIL", "LET'S GO!", "LET'S GO!", "SERIOUSLY, DUDE?", "FINE, TAKE THIS." }, heard);
		Assert.True(receive.visible);
		Assert.Equal("ADD DERP TO YOUR SKETCHBOOK", receive.confirmLabel.text);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J68_a_player_who_walks_at_once_is_not_nudged_and_one_who_has_derp_hears_only_of_the_blue_pencil()
	{
		var player = Intro(s => s.collectedSecretStickmen.Add("Derp"));
		Scene("IntroNameCutscene", Do(null, null, new EventDelegate(intro, "StartCheckForMovement")));
		Headless.Step();
		NameStickman("ANN");
		var receive = Receive();
		Click(new Vector3(-6f, 0f, 0f));
		Headless.StepSeconds(7.5f);
		Assert.Null(Said(player));

		Headless.StepSeconds(1f);
		Assert.Equal("A BLUE PENCIL!", Said(player));
		Headless.StepSeconds(90f);
		Assert.Equal("A BLUE PENCIL!", Said(player));
		Assert.False(receive.visible);
	}

	[Fact]
	public void J68_an_intro_without_its_blue_pencil_stops_after_the_walking_hint()
	{
		var player = Intro();
		Headless.Build(() => Object.DestroyImmediate(pencil.gameObject));
		Scene("IntroNameCutscene", Do(null, null, new EventDelegate(intro, "StartCheckForMovement")));
		Headless.Step();
		NameStickman("ANN");
		Headless.StepSeconds(2.5f);
		Assert.Equal("CLICK WHERE YOU WANT TO WALK", Said(player));
		Click(new Vector3(6f, 0f, 0f));
		Headless.StepSeconds(20f);
		Assert.Null(Said(player));
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J68_once_the_friend_is_drawn_it_jumps_the_player_leaps_shrinking_to_the_book_and_the_ink_well_spills()
	{
		var player = Intro();
		player.rigidbody.isKinematic = false;
		Scene("IntroFriendJumpCutscene", Do("friend", "jump"), Do("toggleactive", "inkwell"), Do("player", "jump2"), Do("toggleactive", "papershreds"));
		Headless.Step();
		NameStickman("ANN");
		DrawingManager.instance.DrawingForNewPencil(DrawingType.Friend);
		Headless.Step();
		var eye = GameObject.Find("CanvasCamera").GetComponent<Camera>();
		Stroke(eye, new Vector3(0f, 102f, 0f), new Vector3(1f, 103f, 0f), new Vector3(0f, 104f, 0f), new Vector3(-1f, 103f, 0f), new Vector3(0f, 102f, 0f));
		Stroke(eye, new Vector3(0f, 102f, 0f), new Vector3(0f, 99f, 0f), new Vector3(-1f, 97f, 0f));
		DrawingManager.instance.CompleteCurrentDrawing();
		Headless.Step(8);

		Assert.Equal(5f, friend.rigidbody.velocity.x, 3);
		Assert.Equal(-3.5f, friend.rigidbody.velocity.z, 3);
		Assert.InRange(friend.rigidbody.velocity.y, 15f, 20f);
		Assert.True(GameObject.Find("InkSpillGroup").GetComponent<Animator>().enabled);
		Assert.True(GameObject.Find("Shreds").GetComponent<ParticleSystem>().isPlaying);
		Headless.StepSeconds(2.6f);
		Assert.Equal(Vector3.zero, player.transform.localScale);
		Assert.True(player.transform.position.x > 20f && player.transform.position.z > 5f);
		Assert.Empty(Headless.Exceptions);
	}

	// ---- J69: level 1 ----

	static readonly Color Evil = new Color(0.3f, 0.1f, 0.3f, 1f), Good = new Color(0.4f, 0.8f, 1f, 1f);
	PuzzleControllerLevel1 level1;
	NPC scientist, chef, miner, farmer, fisherman;
	MeshRenderer ground;
	TreeBehavior tree, farmerTrunk;

	// A dead tree as levels hold it: DeadTree on the body (tag TreeBody), its trunk (TreeBehavior, animator, audio, a box 8 high
	// and 4 wide on the Trees layer) and hidden glow patch.
	static TreeBehavior Tree(Vector3 at)
	{
		var body = Thing("DeadTree", at);
		body.tag = "TreeBody";
		body.AddComponent<DeadTree>();
		var trunk = Child<TreeBehavior>(body, "Tree");
		trunk.gameObject.layer = LayerConstants.Trees;
		var box = trunk.gameObject.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, 4f, 0f);
		box.size = new Vector3(4f, 8f, 1f);
		trunk.gameObject.AddComponent<Animator>();
		trunk.gameObject.AddComponent<AudioSource>();
		trunk.glowComponent = Child<TreeGlow>(body, "Glow");
		trunk.glowComponent.gameObject.SetActive(false);
		return trunk;
	}

	// What leaves drawn on a trunk leave on it (WorldDrawingTests draw them).
	static void Leaves(TreeBehavior trunk, float length = 12f)
	{
		trunk.leavesOnTrunk = true;
		trunk.leafLength = length;
		trunk.CheckForGlow();
	}

	// Leaves drawn with the leaf pencil on a trunk: up its middle, then round its crown.
	static void DrawLeaves(TreeBehavior trunk)
	{
		DrawingManager.instance.DrawingForNewPencil(DrawingType.Leaf);
		Headless.Step();
		var at = trunk.transform.position + new Vector3(0f, 3f, -0.5f);
		Stroke(MainCamera.instance.camera, at, at + new Vector3(0f, 1f, 0f), at + new Vector3(1.5f, 1f, 0f), at + new Vector3(0f, 2.5f, 0f), at + new Vector3(-1.5f, 1f, 0f), at + new Vector3(0f, 1f, 0f));
		DrawingManager.instance.CompleteCurrentDrawing();
	}

	// A creature as its prefab holds it (EnemyTests build the full ones): kinematic body, box, animated sprite; a rat's
	// lunge; a bat's billboard and ice bounds.
	static T Critter<T>(Vector3 at) where T : Creature
	{
		var go = Thing(typeof(T).Name, at);
		go.AddComponent<Rigidbody>().isKinematic = true;
		go.AddComponent<BoxCollider>();
		Child<MeshRenderer>(Child<Animator>(go, "Model").gameObject, "Sprite");
		var foe = go.AddComponent<T>();
		foe.hurtSound = new AudioClip[0];
		foe.health = 1;
		if (foe is EnemyRat rat)
		{
			rat.lungeTrigger = Thing("Lunge");
			rat.lungeTrigger.transform.SetParent(go.transform, false);
			rat.lungeTrigger.SetActive(false);
		}
		if (foe is EnemyBat)
		{
			Child<Billboard>(go, "Billboard");
			Child<BoxCollider>(go, "Iceable").gameObject.AddComponent<IceableCreatureBounds>();
		}
		return foe;
	}

	static EnemyRat Rat(Vector3 at)
	{
		EnemyRat rat = null;
		Headless.Build(() => rat = Critter<EnemyRat>(at));
		return rat;
	}

	// Level 1's valley: the five villagers far apart, the farmer standing at his wilted tree (FarmerTree's trigger, its ink
	// zone and the spot he walks on to), another dead tree, the level's Liquids, the tinted ground, the last checkpoint (reloading the level),
	// `rats` rats, the watering can, and the puzzle controller wired to them.
	Player Level1(int rats)
	{
		Managers();
		Camera();
		var player = Player();
		scientist = Npc(StickmanType.Scientist, new Vector3(-80f, 0f, 0f));
		chef = Npc(StickmanType.Chef, new Vector3(-60f, 0f, 0f));
		miner = Npc(StickmanType.Miner, new Vector3(-40f, 0f, 0f));
		farmer = Npc(StickmanType.Farmer, new Vector3(40f, 0f, 0f));
		farmer.tag = "Farmer";
		fisherman = Npc(StickmanType.Fisherman, new Vector3(80f, 0f, 0f));
		for (int i = 0; i < rats; i++) Rat(new Vector3(-30f, 0f, 30f + i * 10f));
		Headless.Build(() =>
		{
			tree = Tree(new Vector3(20f, 0f, 20f));
			farmerTrunk = Tree(new Vector3(40f, 0f, 0f));
			var wilted = farmerTrunk.transform.parent.gameObject;
			var reach = wilted.AddComponent<BoxCollider>();
			reach.size = new Vector3(6f, 6f, 6f);
			reach.isTrigger = true;
			var farmerTree = wilted.AddComponent<FarmerTree>();
			farmerTree.farmer = farmer;
			farmerTree.farmerTarget2 = Thing("FarmerSpot", new Vector3(50f, 0f, -6f)).transform;
			farmerTree.inkDestroy = Child<InkDestroy>(wilted, "InkZone");
			var can = Thing("WateringCan", new Vector3(42f, 0f, 0f));
			Child<Animator>(can, "Model");
			can.AddComponent<WateringCan>();
			Thing("Liquids").AddComponent<Liquids>();
			ground = Thing("Ground").AddComponent<MeshRenderer>();
			var checkpoint = Thing("Checkpoint").AddComponent<Checkpoint>();
			checkpoint.levelReload = checkpoint.gameObject.AddComponent<LevelReload>();
			level1 = Thing("PuzzleController").AddComponent<PuzzleControllerLevel1>();
			level1.scientist = scientist; level1.chef = chef; level1.miner = miner; level1.farmer = farmer; level1.fisherman = fisherman;
			level1.evilGroundColor = Evil;
			level1.goodGroundColor = Good;
			level1.tintableGround = new Renderer[] { ground };
			level1.finalCheckPoint = checkpoint;
			level1.treeRewardStickman = Secret("TreeHugger");
		});
		return player;
	}

	[Fact]
	public void J69_glowing_trees_bring_the_colours_back_and_the_farmer_waters_his_tree_once_it_glows()
	{
		Level1(0);
		var receive = Receive();
		Headless.Step(3);
		Assert.Equal(Evil, MainCamera.instance.camera.backgroundColor);
		Assert.Equal(Evil, ground.material.color);

		DrawLeaves(tree);
		Color half = Color.Lerp(Evil, Good, 0.5f);
		Assert.Equal(half, MainCamera.instance.camera.backgroundColor);
		Assert.Equal(half, ground.material.color);
		Headless.StepSeconds(5f);
		Assert.Null(Said(chef));
		Assert.False(receive.visible);

		DrawLeaves(farmerTrunk);
		Assert.Equal(Good, MainCamera.instance.camera.backgroundColor);
		Headless.Step(3);
		Assert.True(receive.visible);
		Assert.Equal("ADD TREEHUGGER TO YOUR SKETCHBOOK", receive.confirmLabel.text);
		receive.Confirm();
		Assert.Contains("TreeHugger", SaveGameManager.instance.saveData.collectedSecretStickmen);
		receive.ClosePresketchbookUI();
		Headless.StepSeconds(2.5f);
		Assert.True(MainCamera.instance.inCutscene);
		Assert.True(Object.FindObjectOfType<WateringCan>().GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("WateringCan_Pour"));
		Assert.All(new[] { chef, scientist, miner, fisherman }, npc => Assert.Equal("BE CAREFUL!", Text(npc)));
		Assert.Equal("THANKS!", Text(farmer));
		Headless.StepSeconds(5f);
		Assert.Equal(farmerTrunk.glowDamage * 3f, farmerTrunk.transform.parent.GetComponentInChildren<InkDestroy>().damage);
		Assert.True(farmerTrunk.grown);
		Assert.Equal(new Vector3(50f, 0f, -6f), farmer.transform.position);
		Assert.False(MainCamera.instance.inCutscene);
		Assert.Empty(Headless.Exceptions);
	}

	// An instruction that switches on an object (hidden until then), as a cutscene's "enable" list does.
	static CutsceneInstruction Show(out GameObject shown, string name)
	{
		shown = new GameObject(name);
		shown.SetActive(false);
		var step = Do();
		step.enable.Add(shown);
		return step;
	}

	// Level 1's cutscenes: the safe valley's and the chef's heart show their props; the pit rat's own cutscenes (J38)
	// tell the level that it rose and that it was beaten.
	GameObject safe, heart;
	void Level1Cutscenes()
	{
		Scene("Level1SafeCutscene", Show(out safe, "SafeValley"));
		level1.chefHeartCutscene = Scene("ChefHeartCutscene", Show(out heart, "Heart"));
		Scene("PitRatRises", Do("pitrat", "appear"));
		Scene("PitRatDefeated", Do("pitrat", "complete"));
	}

	[Fact]
	public void J69_killing_every_rat_makes_the_valley_safe_and_beating_the_pit_rat_cheers_the_villagers()
	{
		Level1(2);
		Level1Cutscenes();
		foreach (var npc in new[] { farmer, chef, scientist, fisherman }) npc.speechTrigger.ignore = true;
		Headless.Step();
		var rats = Object.FindObjectsOfType<EnemyRat>();

		rats[0].Hurt(1f, DamageSource.InkDestroy);
		Headless.Step(3);
		Assert.True(chef.speechTrigger.ignore);
		Assert.False(safe.activeSelf);
		rats[1].Hurt(1f, DamageSource.InkDestroy);
		Headless.Step(3);
		Assert.True(safe.activeSelf);
		Assert.False(chef.speechTrigger.ignore || farmer.speechTrigger.ignore || scientist.speechTrigger.ignore || fisherman.speechTrigger.ignore);
		Assert.True(miner.speechTrigger.useIdleText && !miner.speechTrigger.showAnimation);

		CutsceneController.instance.StartCutscene("PitRatRises");
		Headless.Step(5);
		Assert.All(new[] { chef, farmer, scientist, miner, fisherman }, npc =>
		{
			Assert.Equal(StickmanVariant.Sad, npc.currentVariant);
			Assert.Equal("WATCH OUT!", Text(npc));
		});

		CutsceneController.instance.StartCutscene("PitRatDefeated");
		Headless.Step(5);
		Assert.True(heart.activeSelf);
		Assert.Null(level1.finalCheckPoint.levelReload);
		Assert.All(new[] { chef, farmer, scientist, miner, fisherman }, npc =>
		{
			Assert.Equal(StickmanVariant.Happy, npc.currentVariant);
			Assert.Equal("THANKS!", Text(npc));
		});
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J69_the_pit_rat_beaten_while_rats_remain_only_drops_the_level_reload_and_the_fog_thins_with_its_progress()
	{
		Level1(1);
		Level1Cutscenes();
		MeshRenderer fog = null;
		Headless.Build(() =>
		{
			fog = Thing("Fog").AddComponent<MeshRenderer>();
			fog.material.color = new Color(1f, 1f, 1f, 0.8f);
			fog.gameObject.AddComponent<FogLevel1>();
		});
		Headless.Step();

		CutsceneController.instance.StartCutscene("PitRatDefeated");
		Headless.Step(5);
		Assert.Null(level1.finalCheckPoint.levelReload);
		Assert.False(heart.activeSelf);
		Assert.Equal(StickmanVariant.Happy, chef.currentVariant);
		Assert.Equal("", Text(chef));

		fog.GetComponent<FogLevel1>().ChangeAlpha(0.25f);
		Assert.Equal(0.2f, fog.material.color.a, 4);
	}

	// ---- J70: level 2 ----

	static readonly ToolType[] PickaxeOnly = { ToolType.Pickaxe };
	NPC scientistL2;
	PuzzleRocks rocks;
	RockJewel[] jewels;
	PotionPuzzleController potion;

	static T Zone<T>(string name, Vector3 at, float size) where T : Component
	{
		var go = Thing(name, at);
		var box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(size, 4f, size);
		box.isTrigger = true;
		return go.AddComponent<T>();
	}

	// A stickman's speech bubble animation (the scientist's gem count, the miner's pickaxe wish) under its bubble, and
	// the bubble's pop-up tween telling the bubble when it has opened (which starts the animation).
	static SpeechBubbleAnimation BubbleAnimation(NPC npc)
	{
		npc.speechBubble.GetComponentInChildren<TweenScale>().onFinished.Add(new EventDelegate(npc.speechBubble, "OnTweenFinished"));
		var anim = Child<SpeechBubbleAnimation>(npc.speechBubble.gameObject, "Animation");
		anim.gameObject.AddComponent<Animator>();
		npc.speechBubble.speechAnimations.Add(anim);
		return anim;
	}

	// Level 2: the scientist (his gem count shown when the player is near, the potion in his hand) following the player,
	// four rocks with a gem under each, the rocks' zone with the four gem slots and a path from each gem to the potion
	// circle, the circle with its smoke, and the ground.
	Player Level2()
	{
		Managers();
		Camera();
		var player = Player();
		Ground();
		scientistL2 = Npc(StickmanType.Scientist, new Vector3(4f, 0f, 0f));
		var x = new[] { 12f, 20f, -12f, -20f };
		var choppable = new ChoppableRock[4];
		for (int i = 0; i < 4; i++) choppable[i] = Interactable<ChoppableRock>(new Vector3(x[i], 0f, 0f), PickaxeOnly);
		Headless.Build(() =>
		{
			scientistL2.tag = "Scientist";
			scientistL2.followPlayer = true;
			scientistL2.speechTrigger.showAnimation = true;
			BubbleAnimation(scientistL2);
			Child<Animator>(Child<CarriedObject>(scientistL2.gameObject, "Potion").gameObject, "Model");
			potion = Zone<PotionPuzzleController>("PotionCircle", new Vector3(0f, 0f, -30f), 6f);
			potion.smoke = Child<ParticleSystem>(potion.gameObject, "Smoke");
			potion.scientist = scientistL2;
			rocks = Zone<PuzzleRocks>("GemRocks", new Vector3(-40f, 0f, 30f), 24f);
			rocks.scientist = scientistL2;
			rocks.grayBrownRocks = new ChoppableRock[0];
			rocks.scientistSounds = new AudioClip[1];
			rocks.gems = new MeshRenderer[4];
			var paths = new List<Transform>[4];
			jewels = new RockJewel[4];
			for (int i = 0; i < 4; i++)
			{
				rocks.gems[i] = Child<MeshRenderer>(rocks.gameObject, "Gem" + (i + 1));
				paths[i] = new List<Transform> { Thing("Path" + i, new Vector3(x[i], 0f, -10f)).transform, Thing("Circle", potion.transform.position).transform };
				jewels[i] = Zone<RockJewel>("Jewel" + (i + 1), choppable[i].transform.position, 2f);
				jewels[i].gameObject.AddComponent<AudioSource>();
				jewels[i].id = i + 1;
				jewels[i].rock = choppable[i];
				jewels[i].scientist = scientistL2;
				jewels[i].image = Thing("Image");
				jewels[i].image.transform.SetParent(jewels[i].transform, false);
			}
			rocks.pathJewel1 = paths[0]; rocks.pathJewel2 = paths[1]; rocks.pathJewel3 = paths[2]; rocks.pathJewel4 = paths[3];
			potion.rocks = rocks;
		});
		return player;
	}

	static void StepUntil(System.Func<bool> done, float seconds = 10f)
	{
		for (float t = 0f; t < seconds && !done(); t += 0.1f) Headless.StepSeconds(0.1f);
	}

	[Fact]
	public void J70_each_broken_rock_gives_a_gem_the_scientist_fetches_and_with_four_he_brews_the_potion()
	{
		var player = Level2();
		Headless.Step(3);
		Assert.All(rocks.gems, g => Assert.Equal(Color.black, g.material.color));

		for (int i = 0; i < 4; i++)
		{
			Click(jewels[i].transform.position + new Vector3(0f, 0f, -5f));
			Headless.StepSeconds(2f);
			jewels[i].rock.Interact(ToolType.Pickaxe, 10f);
			StepUntil(() => rocks.gemsCollected.Count > i);
			Assert.Equal(i + 1, rocks.gemsCollected.Count);
			Assert.Equal(Color.white, rocks.gems[jewels[i].id - 1].material.color);
			Headless.StepSeconds(2.1f);
			Assert.False(jewels[i]);
		}
		Assert.Equal(new List<int> { 1, 2, 3, 4 }, rocks.gemsCollected);
		Assert.Equal(StickmanVariant.Happy, scientistL2.currentVariant);
		Assert.Equal("FOLLOW ME!", Said(scientistL2));

		StepUntil(() => potion.smoke.isPlaying);
		Assert.InRange(Vector3.Distance(potion.transform.position + new Vector3(4f, 0f, -9f), scientistL2.transform.position), 0f, 0.1f);
		var appear = scientistL2.GetComponentInChildren<CarriedObject>().animator;
		Headless.StepSeconds(3f);
		Assert.True(potion.smoke.isPlaying);
		player.WalkToPoint(new Vector3(6f, 0f, -44f));
		StepUntil(() => Said(scientistL2) == "LET'S GO!");
		Assert.True(Set(appear, "Appear"));
		Assert.False(potion.smoke.isPlaying);
		Assert.True(scientistL2.followPlayer);
		Assert.False(potion.collider.enabled);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J70_the_rocks_transform_only_with_player_scientist_and_four_gems_and_an_empty_handed_scientist_brews_nothing()
	{
		var player = Level2();
		Scene("TransformRocks", Show(out GameObject transformed, "Transformed"));
		Headless.Step(3);

		scientistL2.followPlayer = false;
		scientistL2.WalkToPoint(potion.transform.position);
		Headless.StepSeconds(3f);
		Assert.True(potion.collider.enabled);
		Assert.False(potion.smoke.isPlaying);

		Messenger.instance.Publish("level2", new Message(player, "hole"));
		Assert.False(scientistL2.followPlayer);
		scientistL2.followPlayer = true;
		Messenger.instance.Publish("level2", new Message(player, "hole"));
		Assert.False(scientistL2.followPlayer);
		rocks.CheckForFollow();
		Assert.True(scientistL2.followPlayer);

		player.WalkToPoint(rocks.transform.position);
		StepUntil(() => rocks.playerPresent && rocks.scientistPresent);
		Headless.Step();
		Assert.False(transformed.activeSelf);
		for (int id = 1; id <= 4; id++) rocks.CollectGem(id);
		Headless.Step(3);
		Assert.True(transformed.activeSelf && rocks.finalCutsceneTriggered);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J70_a_miner_handed_a_pickaxe_cheers_walks_to_his_wall_and_breaks_it_which_the_players_pickaxe_cannot()
	{
		Managers();
		Camera();
		var player = Player();
		var miner = Npc(StickmanType.Miner, new Vector3(30f, 0f, 0f));
		var wall = Interactable<InteractableMiner>(new Vector3(40f, 0f, 0f), PickaxeOnly);
		SpeechBubbleAnimation wish = null;
		Headless.Build(() =>
		{
			wish = BubbleAnimation(miner);
			miner.speechTrigger.showAnimation = true;
			miner.gameObject.AddComponent<NPCCheckForPickaxe>();
			var puzzle = miner.gameObject.AddComponent<MinerPuzzleLevel2>();
			puzzle.wall = wall;
			puzzle.walkDestination = Thing("AtTheWall", new Vector3(36f, 0f, 0f)).transform;
		});
		Headless.Step(3);
		SceneParts.Tool(DrawingType.Pickaxe);
		wall.Interact(ToolType.Pickaxe, 10f, EpicColor.None, player);
		Assert.Equal(wall.maxHealth, wall.hp);

		// The player comes to the miner, who shows what he asks for, and hands him a pickaxe.
		player.WalkToPoint(new Vector3(27f, 0f, 0f));
		Headless.StepSeconds(3f);
		Assert.Same(wish, miner.speechBubble.currentSpeechAnimation);
		var pickaxe = new GameObject("Pickaxe").AddComponent<PickaxeDrawing>();
		pickaxe.LoadDrawing(ToolData(DrawingType.Pickaxe));
		miner.Equip(pickaxe, true);
		Headless.StepSeconds(2f);
		Assert.Equal(StickmanVariant.Happy, miner.currentVariant);
		Assert.True(Set(wish.animator, "HasPickaxe"));
		Assert.True(miner.speechTrigger.ignore);
		Assert.InRange(miner.transform.position.x, 35.8f, 36.2f);
		Assert.Equal(StickmanAction.Chopping, miner.currentAction);

		for (int i = 0; i < 10 && !wall.dead; i++) Swing(miner);
		Headless.Step(2);
		Assert.True(wall.dead);
		Assert.Equal("THANKS!", Text(miner));
		Assert.False(miner.speechTrigger.ignore);
		Assert.Equal(HorizontalAlignment.Center, miner.speechBubble.bubbleAlignment);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J70_a_miner_whose_pickaxe_is_taken_back_stops_saddened()
	{
		Managers();
		Camera();
		Player();
		var miner = Npc(StickmanType.Miner, new Vector3(30f, 0f, 0f));
		var wall = Interactable<InteractableMiner>(new Vector3(40f, 0f, 0f), PickaxeOnly);
		Headless.Build(() =>
		{
			var puzzle = miner.gameObject.AddComponent<MinerPuzzleLevel2>();
			puzzle.wall = wall;
			puzzle.walkDestination = Thing("AtTheWall", new Vector3(36f, 0f, 0f)).transform;
		});
		Headless.Step(3);
		var pickaxe = new GameObject("Pickaxe").AddComponent<PickaxeDrawing>();
		pickaxe.LoadDrawing(ToolData(DrawingType.Pickaxe));
		miner.Equip(pickaxe, true);
		Headless.StepSeconds(2f);
		miner.Unequip(true);
		Headless.Step(2);
		Assert.Equal(StickmanVariant.Sad, miner.currentVariant);
		Assert.Equal(StickmanAction.Idle, miner.currentAction);
		Assert.False(wall.dead);
	}

	// ---- J71: level 3 ----

	// The friend the player drew, as the save holds it.
	static void SavedFriend()
	{
		var drawn = StickmanData("FRED");
		drawn.type = DrawingType.Friend;
		SaveGameManager.instance.SaveDrawing(drawn, 0);
	}

	// The mine's bottom floor: the evil friend (the saved drawing) at the control panel (its animator, levers and button as walk spots), the ink
	// hand and monitors, the vat with its bat and rat prefabs, and the elevator (platform, player trigger).
	PuzzleControllerLevel3Bottom Level3Bottom(out Elevator elevator)
	{
		Managers();
		SavedFriend();
		Camera();
		Player(new Vector3(-60f, 0f, 0f));
		PuzzleControllerLevel3Bottom bottom = null;
		Elevator lift = null;
		Headless.Build(() =>
		{
			var floor = Thing("Bottom");
			lift = Thing("Elevator", new Vector3(20f, 0f, 0f)).AddComponent<Elevator>();
			lift.gameObject.AddComponent<Animator>();
			Child<Transform>(lift.gameObject, "Platform");
			var reach = Child<BoxCollider>(lift.gameObject, "Reach");
			reach.isTrigger = true;
			reach.gameObject.AddComponent<PlayerTrigger>();
			var f = Thing("Friend");
			f.AddComponent<Rigidbody>().isKinematic = true;
			f.AddComponent<CapsuleCollider>();
			bottom = Child<PuzzleControllerLevel3Bottom>(floor, "PuzzleController");
			bottom.evilFriend = f.AddComponent<EvilFriend>();
			bottom.controlPanel = Child<Animator>(floor, "ControlPanel");
			bottom.inkHand = Child<Animator>(floor, "InkHand");
			bottom.monitors = Child<Animator>(floor, "Monitors");
			bottom.elevator = lift;
			bottom.friendWalkDefault = Thing("Default").transform;
			bottom.friendWalkLever1 = Thing("Lever1", new Vector3(-4f, 0f, 4f)).transform;
			bottom.friendWalkButton = Thing("Button", new Vector3(0f, 0f, 4f)).transform;
			bottom.friendWalkLever2 = Thing("Lever2", new Vector3(4f, 0f, 4f)).transform;
			bottom.vat = Thing("Vat", new Vector3(10f, 0f, 10f)).transform;
			bottom.vatBat = Headless.MakePrefab(Critter<EnemyVatBat>(Vector3.zero).gameObject).transform;
			bottom.vatRat = Headless.MakePrefab(Critter<EnemyVatRat>(Vector3.zero).gameObject).transform;
		});
		elevator = lift;
		return bottom;
	}

	[Fact]
	public void J71_the_evil_friend_pulls_lever_two_for_bats_until_two_fly_then_lever_one_for_a_rat_that_rides_the_elevator_up()
	{
		var bottom = Level3Bottom(out Elevator elevator);
		var friend = bottom.evilFriend;
		Headless.Step();
		Assert.True(friend.rigidbody.useGravity);

		StepUntil(() => bottom.currentTarget == ControlPanelTarget.Lever2, 3f);
		StepUntil(() => Set(bottom.controlPanel, "Lever2"), 3f);
		Assert.InRange(Vector3.Distance(friend.transform.position, bottom.friendWalkLever2.position), 0f, 0.2f);
		Assert.Equal(StickmanAction.Interacting, friend.currentAction);
		Assert.True(Set(bottom.monitors, "Bat"));
		Assert.True(Set(bottom.inkHand, "Drip1") || Set(bottom.inkHand, "Drip2"));
		Headless.StepSeconds(3f);
		var bat = Assert.Single(Object.FindObjectsOfType<EnemyBat>());
		Assert.Equal(bottom.vat.position + new Vector3(0f, 7f, 0f), bat.transform.position);
		Assert.Same(bottom.transform.parent, bat.transform.parent);
		Assert.Equal(ControlPanelTarget.None, bottom.currentTarget);

		StepUntil(() => Object.FindObjectsOfType<EnemyBat>().Length == 2, 12f);
		StepUntil(() => Object.FindObjectOfType<EnemyVatRat>(), 12f);
		Assert.True(Set(bottom.controlPanel, "Lever1") && Set(bottom.monitors, "Rat"));
		var rat = Object.FindObjectOfType<EnemyVatRat>();
		Assert.Same(elevator, rat.elevator);
		StepUntil(() => rat.transform.parent == elevator.platform.transform, 15f);
		Assert.Null(elevator.newCarriedEnemy);
		Assert.True(Set(bottom.controlPanel, "Button"));
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J71_three_intimidators_killed_before_the_metal_tree_is_lit_give_the_secret_stickman_and_lit_first_give_none()
	{
		Managers();
		Camera();
		Player();
		var receive = Receive();
		PuzzleControllerLevel3Middle Middle() => Make<PuzzleControllerLevel3Middle>("Middle", m => m.easterEgg = Secret("Intimidator"));
		var middle = Middle();
		Headless.Step();
		middle.IntimidatorKilled();
		middle.IntimidatorKilled();
		Assert.False(receive.visible);
		middle.IntimidatorKilled();
		Assert.True(receive.visible);
		Assert.Equal("ADD INTIMIDATOR TO YOUR SKETCHBOOK", receive.confirmLabel.text);
		receive.Decline();
		Object.Destroy(middle.gameObject);

		var lit = Middle();
		Headless.Step(2);
		Messenger.instance.Publish("metaltree", new Message(lit, "glow"));
		for (int i = 0; i < 3; i++) lit.IntimidatorKilled();
		Headless.Step();
		Assert.False(receive.visible);
	}

	[Fact]
	public void J71_the_top_floor_puts_the_lower_floors_away_after_sixty_frames_and_the_cave_in_raises_its_floor_to_fifteen()
	{
		Managers();
		Camera();
		Player();
		Level3Top top = null;
		CaveIn cave = null;
		Headless.Build(() =>
		{
			top = Thing("Top").AddComponent<Level3Top>();
			top.middle = Thing("Middle");
			top.bottom = Thing("Bottom");
			var rubble = Thing("CaveIn");
			rubble.AddComponent<AudioSource>().mute = true;
			rubble.AddComponent<BoxCollider>();
			cave = rubble.AddComponent<CaveIn>();
			cave.collisionPlane = Thing("Plane", new Vector3(0f, -10f, 0f));
			cave.particleSystems = new[] { Child<ParticleSystem>(rubble, "Dust"), Child<ParticleSystem>(rubble, "Rocks") };
		});
		Headless.Step(60);
		Assert.True(top.middle.activeSelf && top.bottom.activeSelf);
		Headless.Step();
		Assert.False(top.middle.activeSelf || top.bottom.activeSelf);
		Assert.False(cave.GetComponent<BoxCollider>().enabled);

		Messenger.instance.Publish("cavein", new Message(top, "start"));
		Assert.True(cave.GetComponent<BoxCollider>().enabled);
		Assert.False(cave.GetComponent<AudioSource>().mute);
		Assert.All(cave.particleSystems, p => Assert.True(p.isPlaying));
		Headless.StepSeconds(0.45f);
		Assert.Equal(-10f, cave.collisionPlane.transform.position.y);
		Headless.StepSeconds(2f);
		Assert.InRange(cave.collisionPlane.transform.position.y, -0.5f, 4f);
		Headless.StepSeconds(3f);
		Assert.InRange(cave.collisionPlane.transform.position.y, 15f, 15.2f);
		Assert.False(cave.cavingIn);
		Assert.All(cave.particleSystems, p => Assert.False(p.isPlaying));
	}

	[Fact]
	public void J71_the_final_elevator_fades_to_black_only_once_the_boss_has_fled()
	{
		var bottom = Level3Bottom(out Elevator elevator);
		UISprite black = null;
		Headless.Build(() =>
		{
			elevator.finalElevator = true;
			var box = Thing("Letterbox").AddComponent<Letterbox>();
			box.black = black = Child<UISprite>(box.gameObject, "Black");
		});
		Headless.Step(2);

		elevator.FadeToBlackFinal();
		Headless.StepSeconds(1f);
		Assert.Equal(0f, black.alpha);
		Scene("BossFlees", Do(null, null, new EventDelegate(bottom, "SetBossFled")));
		CutsceneController.instance.StartCutscene("BossFlees");
		Headless.Step(3);
		elevator.FadeToBlackFinal();
		Headless.StepSeconds(1f);
		Assert.Equal(1f, black.alpha);
	}

	// ---- J72: level 4 ----

	static readonly Color StewBrown = new Color(0.5f, 0.3f, 0.1f, 1f);
	Level4Stew stew;
	FarmerPuzzleLevel4 farmerL4;
	MinerPuzzleLevel4 minerL4;
	FlavorNugget nugget;

	static ParticleSystem[] Fx(GameObject parent, string name) => new[] { Child<ParticleSystem>(parent, name) };

	// Level 4's village: the five townsfolk, the stew pot (rainable, its animator, broth, bubbles, salt, sparkles, the
	// carrot float and the coal in it), the farmer with his carrot and rain-grown garden, the miner with his coal pile, the
	// tree to grow and the coal rock, the scientist's flavour nugget, and the chef's and the birds' cutscenes.
	void Level4()
	{
		Managers();
		Camera();
		Player();
		chef = Npc(StickmanType.Chef, new Vector3(-40f, 0f, 0f));
		miner = Npc(StickmanType.Miner, new Vector3(-20f, 0f, 30f));
		farmer = Npc(StickmanType.Farmer, new Vector3(20f, 0f, 30f));
		fisherman = Npc(StickmanType.Fisherman, new Vector3(40f, 0f, 0f));
		scientist = Npc(StickmanType.Scientist, new Vector3(0f, 0f, 50f));
		scientist.tag = "Scientist";
		var coalRock = Interactable<InteractableMiner>(new Vector3(-30f, 0f, 40f), PickaxeOnly);
		Headless.Build(() =>
		{
			var pot = Thing("Stew", new Vector3(0f, 0f, -20f));
			pot.AddComponent<Rainable>();
			Child<Animator>(pot, "Pot");
			stew = pot.AddComponent<Level4Stew>();
			stew.targetColor = StewBrown;
			stew.coloredRenderers = new Renderer[] { Child<MeshRenderer>(pot, "Broth") };
			stew.coloredParticles = new ParticleSystem[0];
			stew.coloredParticleRenderers = new List<Renderer>();
			stew.bubbleParticles = Fx(pot, "Bubbles");
			stew.saltParticles = Fx(pot, "Salt");
			stew.sparkleParticles = Fx(pot, "Sparkles");
			stew.carrotFloater = Child<Animator>(pot, "CarrotFloat");
			stew.coalPile = Thing("CoalInPot");
			stew.coalPile.transform.SetParent(pot.transform, false);
			stew.coalPile.SetActive(false);

			Child<CarriedObject>(farmer.gameObject, "Carrot");
			farmerL4 = farmer.gameObject.AddComponent<FarmerPuzzleLevel4>();
			farmerL4.fakecarrot = Thing("FakeCarrot");
			farmerL4.fakecarrot.SetActive(false);
			farmerL4.garden = Thing("Garden").AddComponent<RainableAnimationTrigger>();
			Child<Animator>(farmerL4.garden.gameObject, "Sprouts");
			farmerL4.stew = stew;

			minerL4 = miner.gameObject.AddComponent<MinerPuzzleLevel4>();
			minerL4.coalPile = Child<CarriedObject>(miner.gameObject, "Coal");
			minerL4.tree = Tree(new Vector3(-20f, 0f, 60f)).GetComponentInParent<DeadTree>();
			minerL4.coalRock = coalRock;
			minerL4.stew = stew;

			var n = Thing("FlavorNugget", new Vector3(0f, 0f, 45f));
			n.AddComponent<Rigidbody>().isKinematic = true;
			n.AddComponent<BoxCollider>();
			n.AddComponent<AudioSource>();
			Child<Animator>(n, "Sprite");
			nugget = n.AddComponent<FlavorNugget>();
			nugget.scientist = scientist;
			nugget.flavorContainerPoint = Thing("Container", new Vector3(0f, 3f, -20f)).transform;
			nugget.flavorDroppedPoint = Thing("Dropped", new Vector3(0f, 0f, -20f)).transform;
			Thing("Liquids").AddComponent<Liquids>();
		});
	}

	static void Toggle(string what) => Messenger.instance.Publish("toggleactive", new Message(Messenger.instance, what));

	[Fact]
	public void J72_each_ingredient_silences_its_helper_and_changes_the_pot_and_all_five_bring_the_birds()
	{
		Level4();
		stew.chefCutscene = Scene("ChefTastes", Show(out GameObject tasting, "Tasting"));
		stew.birdCutscene = Scene("Birds", Show(out GameObject birds, "Birds"));
		Scene("FishermanSalts", Do(null, null, new EventDelegate(stew, "AddSalt"), new EventDelegate(stew, "CheckForFinished")));
		Headless.Step(2);

		stew.GetComponent<Rainable>().OnRain();
		Headless.Step(3);
		Assert.True(stew.waterAdded && tasting.activeSelf);
		Assert.True(Set(stew.GetComponentInChildren<Animator>(), "Rain"));
		Assert.False(chef.speechTrigger.enabled);

		Toggle("coal");
		Assert.True(minerL4.coalPile.gameObject.activeSelf);
		Toggle("coal");
		Assert.False(minerL4.coalPile.gameObject.activeSelf);
		Assert.True(stew.coalPile.activeSelf);
		Assert.False(miner.speechTrigger.enabled);

		Toggle("carrot");
		Assert.True(farmerL4.carrot.gameObject.activeSelf);
		Toggle("carrot");
		Assert.True(farmerL4.fakecarrot.activeSelf && !farmerL4.carrot.gameObject.activeSelf);
		Assert.False(farmer.speechTrigger.enabled);

		Toggle("flavor");
		Assert.True(stew.flavorAdded && nugget.isToss);
		Assert.False(scientist.speechTrigger.enabled);
		Headless.StepSeconds(2.2f);
		Assert.Equal(StewBrown.ToString(), stew.coloredRenderers[0].material.color.ToString());
		Assert.True(stew.bubbleParticles[0].isPlaying && stew.sparkleParticles[0].isPlaying && !stew.saltParticles[0].isPlaying);
		Assert.True(Set(stew.carrotFloater, "Float"));
		Assert.False(birds.activeSelf);

		CutsceneController.instance.StartCutscene("FishermanSalts");
		Headless.Step(3);
		Assert.False(fisherman.speechTrigger.enabled);
		Assert.True(birds.activeSelf);
		Headless.StepSeconds(2.2f);
		Assert.True(stew.saltParticles[0].isPlaying);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J72_ingredients_before_the_water_wait_for_it_and_an_unfinished_stew_brings_no_birds()
	{
		Level4();
		stew.birdCutscene = Scene("Birds", Show(out GameObject birds, "Birds"));
		Headless.Step(2);
		Toggle("coal");
		Toggle("coal");
		stew.CheckForFinished();
		Headless.StepSeconds(3f);
		Assert.True(stew.coalAdded && stew.coalPile.activeSelf);
		Assert.False(stew.bubbleParticles[0].isPlaying);

		stew.AddWater();
		Headless.StepSeconds(2.2f);
		Assert.True(stew.bubbleParticles[0].isPlaying);
		stew.CheckForFinished();
		Headless.Step(3);
		Assert.False(birds.activeSelf);
	}

	[Fact]
	public void J72_rain_on_the_garden_and_a_full_grown_tree_send_farmer_and_miner_off_and_the_landed_nugget_waits_for_the_scientist()
	{
		Level4();
		Ground();
		farmerL4.carrotCutscene = Scene("CarrotPicking", Show(out GameObject picking, "Picking"));
		minerL4.walkToCoalCutscene = Scene("WalkToCoal", Do(null, null, new EventDelegate(minerL4, "WalkToCoalFinished")));
		minerL4.walkToCauldronCutscene = Scene("WalkToCauldron", Show(out GameObject toCauldron, "ToCauldron"));
		nugget.flavorCutscene = Scene("Flavor", Show(out GameObject flavor, "Flavor"));
		Headless.Build(() =>
		{
			nugget.GetComponent<BoxCollider>().isTrigger = true;
			var reach = nugget.gameObject.AddComponent<SphereCollider>();
			reach.isTrigger = true;
			reach.radius = 2f;
		});
		Headless.Step(2);

		farmerL4.garden.OnRain();
		Assert.True(Set(farmerL4.garden.GetComponentInChildren<Animator>(), "Trigger"));
		Headless.StepSeconds(2.9f);
		Assert.False(picking.activeSelf);
		Headless.StepSeconds(0.2f);
		Assert.True(picking.activeSelf);

		var trunk = minerL4.tree.GetComponentInChildren<TreeBehavior>();
		Leaves(trunk);
		minerL4.tree.OnRain();
		Headless.StepSeconds(2.5f);
		Assert.False(minerL4.treeHasBeenGrown);
		Leaves(trunk, 24f);
		Headless.StepSeconds(2.5f);
		Assert.Equal(StickmanAction.Chopping, miner.currentAction);
		Assert.True(miner.speechTrigger.ignore);
		Assert.True(Set(minerL4.coalRock.GetComponentInChildren<Animator>(), "Hit"));
		minerL4.coalRock.Interact(ToolType.Pickaxe, 10f, EpicColor.None, miner);
		Headless.Step(3);
		Assert.True(toCauldron.activeSelf);

		Assert.True(nugget.landed);
		Assert.True(nugget.rigidbody.isKinematic);
		Assert.True(flavor.activeSelf);
		Assert.False(scientist.wanderToStart);
		scientist.WalkToPoint(nugget.transform.position);
		StepUntil(() => nugget.carried, 5f);
		Assert.True(nugget.wasPickedUp);
		Assert.Same(scientist, nugget.GetComponentInParent<NPC>());
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J72_the_lake_rock_drains_the_pond_the_fish_leaps_to_the_fisherman_the_pond_rock_frees_a_puzzle_piece_and_rain_fills_the_bucket()
	{
		Managers();
		Camera();
		Player();
		fisherman = Npc(StickmanType.Fisherman, new Vector3(30f, 0f, 10f));
		var lakeRock = Interactable<LakeRock>(new Vector3(-20f, 0f, 0f), PickaxeOnly);
		var pondRock = Interactable<PondRock>(new Vector3(-30f, 0f, 0f), PickaxeOnly);
		PondFish fish = null;
		Level4Bucket bucket = null;
		Headless.Build(() =>
		{
			Thing("Liquids").AddComponent<Liquids>();
			var go = Thing("PondFish", new Vector3(10f, -1f, 0f));
			go.AddComponent<AudioSource>();
			fish = go.AddComponent<PondFish>();
			fish.fisherman = fisherman;
			fish.fishSwim = new AudioClip[2];
			fish.sprites = Thing("Sprites");
			fish.sprites.transform.SetParent(go.transform, false);
			fish.spritesAnim = fish.sprites.AddComponent<Animator>();
			fish.actorAnim = go.AddComponent<Animator>();
			fish.trail = Thing("Trail");
			fish.mouth = Thing("Mouth").transform;
			var line = Thing("FishingLine");
			line.AddComponent<LineRenderer>();
			fish.fishingLine = line.AddComponent<AnchoredLineRenderer>();
			fish.swimPoints = new[] { Thing("Swim0", new Vector3(6f, 0f, 0f)).transform, Thing("Swim1", new Vector3(14f, 0f, 4f)).transform };
			fish.drainPoints = new[] { Thing("Drain0", new Vector3(12f, 0f, 8f)).transform, Thing("Drain1", new Vector3(16f, 0f, 12f)).transform };
			var trigger = Thing("FishermanCutsceneTrigger");
			trigger.SetActive(false);
			fish.fishermanCutsceneTrigger = trigger.AddComponent<CutsceneTrigger>();

			var piece = Thing("PuzzlePiece", new Vector3(-30f, 0f, 20f));
			piece.AddComponent<BoxCollider>().isTrigger = true;
			Child<Animator>(piece, "Float");
			var pp = piece.AddComponent<PuzzlePiece>();
			pp.puzzleRenderer = Child<SpriteRenderer>(piece, "Piece");
			pp.cutsceneInfo = new SimpleCutscene();
			var b = Thing("Bucket");
			b.AddComponent<Wireable>();
			Child<Animator>(b, "Sprite");
			bucket = b.AddComponent<Level4Bucket>();
		});
		pondRock.piece = Object.FindObjectOfType<PuzzlePiece>();
		Scene("FishermanPuzzle", Show(out GameObject fishing, "Fishing"));
		Headless.Step(2);

		Headless.StepSeconds(4.5f);
		Assert.True(Set(fish.spritesAnim, "Moving"));
		lakeRock.Interact(ToolType.Pickaxe, 10f);
		StepUntil(() => fish.fishermanCutsceneTrigger.gameObject.activeSelf, 8f);
		Assert.Equal(16f, fish.transform.position.x, 2);
		Assert.Equal(12f, fish.transform.position.z, 2);

		fish.StartJump();
		Headless.StepSeconds(1f);
		Assert.True(fish.carried);
		Assert.Same(fisherman, fish.GetComponentInParent<NPC>());
		fish.StartThrow();
		Headless.StepSeconds(1f);
		Assert.Null(fish.transform.parent);
		Assert.Null(fisherman.activeTool);
		Assert.Equal(-0.52f, fish.transform.position.y, 2);

		pondRock.Interact(ToolType.Pickaxe, 10f);
		Headless.Step(3);
		Assert.True(fishing.activeSelf);
		Assert.False(fisherman.speechTrigger.showAnimation);
		Headless.StepSeconds(1.6f);
		Assert.True(Set(pondRock.piece.GetComponentInChildren<Animator>(), "Float"));

		Assert.False(bucket.GetComponent<Wireable>().enabled);
		bucket.OnRain();
		Assert.True(bucket.GetComponent<Wireable>().enabled && bucket.hasBeenRained);
		Assert.True(Set(bucket.GetComponentInChildren<Animator>(), "Rain"));
		Assert.Empty(Headless.Exceptions);
	}

	// ---- J73: level 7 ----

	[Fact]
	public void J73_with_every_goblink_dead_the_safe_cutscene_walks_the_townspeople_to_their_places_and_then_they_greet()
	{
		Managers();
		Camera();
		Player();
		var folk = new[] { Npc(StickmanType.Miner, new Vector3(-30f, 0f, 0f)), Npc(StickmanType.Chef, new Vector3(-34f, 0f, 0f)) };
		Level7TownsPeopleController town = null;
		Headless.Build(() =>
		{
			foreach (var npc in folk)
			{
				npc.soundsGreet = new AudioClip[1];
				npc.speechBubble.bubbleAlignment = HorizontalAlignment.Left;
				npc.speechTrigger.showAnimation = true;
				npc.speechTrigger.animationIndex = 2;
				npc.speechTrigger.gameObject.SetActive(false);
			}
			town = Thing("TownsPeople").AddComponent<Level7TownsPeopleController>();
			town.goblinks = new List<EnemyGoblink> { Critter<EnemyGoblink>(new Vector3(20f, 0f, 20f)), Critter<EnemyGoblink>(new Vector3(30f, 0f, 20f)) };
			town.npcs = folk;
			town.npcPositions = new[] { Thing("MinerSpot", new Vector3(5f, 0f, 10f)).transform, Thing("ChefSpot", new Vector3(10f, 0f, 10f)).transform };
		});
		var wait = Do();
		wait.time = 4f;
		town.safeCutscene = Scene("TownSafe", Do(null, null, new EventDelegate(town, "SetNPCPositions")), wait);
		Headless.Step(2);

		town.goblinks[0].Hurt(1f, DamageSource.InkDestroy);
		Headless.StepSeconds(1f);
		Assert.False(CutsceneController.instance.cutsceneIsActive);
		Assert.Equal(new Vector3(-30f, 0f, 0f), folk[0].transform.position);
		town.goblinks[1].Hurt(1f, DamageSource.InkDestroy);
		StepUntil(() => CutsceneController.instance.cutsceneIsActive, 4f);
		Headless.StepSeconds(3f);
		Assert.All(folk, npc => Assert.False(npc.speechTrigger.gameObject.activeSelf));
		Assert.InRange(Vector3.Distance(folk[0].transform.position, town.npcPositions[0].position), 0f, 0.2f);
		Assert.InRange(Vector3.Distance(folk[1].transform.position, town.npcPositions[1].position), 0f, 0.2f);

		StepUntil(() => !CutsceneController.instance.cutsceneIsActive, 3f);
		Headless.Step(2);
		Assert.All(folk, npc =>
		{
			Assert.True(npc.speechTrigger.gameObject.activeSelf);
			Assert.Equal(HorizontalAlignment.Center, npc.speechBubble.bubbleAlignment);
			Assert.True(npc.rigidbody.useGravity);
		});
		Assert.Equal(0, folk[0].speechTrigger.animationIndex);
		Assert.True(folk[0].speechTrigger.showAnimation);
		Assert.True(folk[1].speechTrigger.useIdleText && !folk[1].speechTrigger.showAnimation);
		folk[0].transform.position = new Vector3(0f, 0f, -5f);
		town.SetNPCPositions();
		Headless.StepSeconds(1f);
		Assert.Equal(new Vector3(0f, 0f, -5f), folk[0].transform.position);
		Assert.Empty(Headless.Exceptions);
	}

	// The goblin king in the background: his animator and an arm each side, each a hand (locking in place, closed and open
	// sprites, claw particles) that rests at its default point.
	static GoblinKingArmController GoblinKing()
	{
		GoblinKingArmController king = null;
		Headless.Build(() =>
		{
			var go = Thing("GoblinKing", new Vector3(0f, 20f, 50f));
			king = go.AddComponent<GoblinKingArmController>();
			king.anim = go.AddComponent<Animator>();
			GoblinKingArm Arm(string name, float x)
			{
				var arm = Child<GoblinKingArm>(go, name);
				arm.gameObject.AddComponent<AudioSource>();
				arm.hand = Thing(name + "Hand", new Vector3(x, 20f, 50f));
				arm.hand.transform.SetParent(arm.transform, true);
				arm.hand.AddComponent<LockPosition>();
				arm.closedHandSprite = Thing("Closed");
				arm.openHandSprite = Thing("Open");
				arm.openHandSprite.SetActive(false);
				arm.clawParticles = Thing("Claw");
				return arm;
			}
			king.left = Arm("Left", -15f);
			king.right = Arm("Right", 15f);
		});
		return king;
	}

	[Fact]
	public void J73_the_goblin_king_slams_left_then_right_and_his_open_last_hand_claws_and_sticks_until_the_arms_reset()
	{
		Managers();
		var cam = Camera();
		Player();
		var king = GoblinKing();
		Headless.Step(2);
		Vector3 rest = cam.transform.position;

		king.Hit(1f, true, new Vector3(-8f, 0f, 40f), new Vector3(6f, 0f, 44f));
		Assert.True(Set(king.anim, "HitLeft"));
		Assert.Equal(GoblinKingArmState.MovingUp, king.left.currentState);
		Assert.Equal(new Vector3(-8f, 20f, 40f), king.left.hitPosition);
		Headless.StepSeconds(0.7f);
		Assert.Equal(GoblinKingArmState.IdleLong, king.left.currentState);
		Assert.Equal(new Vector3(-8f, 20f, 40f), king.left.hand.transform.position);
		Assert.NotEqual(rest, cam.transform.position);

		Headless.StepSeconds(0.4f);
		Assert.True(Set(king.anim, "HitRight"));
		Assert.False(king.isHitting);
		Assert.True(king.right.handIsOpen && king.right.openHandSprite.activeSelf && !king.right.closedHandSprite.activeSelf);
		Headless.StepSeconds(2.2f);
		Assert.Equal(GoblinKingArmState.Stuck, king.right.currentState);
		Assert.Equal(new Vector3(16f, 20f, 44f), king.right.hand.transform.position);
		Assert.True(king.right.handLock.locked && Set(king.anim, "StuckRight"));
		Assert.Equal(GoblinKingArmState.None, king.left.currentState);
		Assert.Equal(new Vector3(-15f, 20f, 50f), king.left.hand.transform.position);

		king.ResetArms();
		Assert.Equal(GoblinKingArmState.Resetting, king.right.currentState);
		Assert.False(king.right.handLock.locked);
		Headless.StepSeconds(0.6f);
		Assert.Equal(GoblinKingArmState.None, king.right.currentState);
		Assert.Equal(new Vector3(15f, 20f, 50f), king.right.hand.transform.position);
		Assert.False(king.right.handIsOpen);
		Assert.Empty(Headless.Exceptions);
	}

	// ---- J74: level 8 ----

	// A lockbox cage hanging 10 above the ground with a villager inside: body (its bottom point), chain, shadow, animator.
	static LockboxCage Cage(NPC npc)
	{
		var go = Thing("Cage", npc.transform.position + new Vector3(0f, 10f, 0f));
		Child<Animator>(go, "Model");
		go.AddComponent<AudioSource>();
		var cage = go.AddComponent<LockboxCage>();
		cage.cageBody = Thing("Body", go.transform.position);
		cage.cageBody.transform.SetParent(go.transform, true);
		cage.bottomPoint = Thing("Bottom", go.transform.position + new Vector3(0f, -2f, 0f));
		cage.bottomPoint.transform.SetParent(cage.cageBody.transform, true);
		cage.anchoredChain = Thing("Chain");
		cage.shadow = Thing("Shadow");
		npc.transform.position = go.transform.position;
		npc.transform.SetParent(cage.cageBody.transform, true);
		npc.speechTrigger.gameObject.SetActive(false);
		cage.npc = npc;
		return cage;
	}

	[Fact]
	public void J74_freeing_every_caged_villager_freezes_the_piranhas_and_brings_down_the_dragons_whose_defeat_ends_the_fight()
	{
		Managers();
		Camera();
		var player = Player();
		Ground();
		var folk = new[] { Npc(StickmanType.Farmer, new Vector3(-20f, 0f, 10f)), Npc(StickmanType.Chef, new Vector3(20f, 0f, 10f)) };
		Level8PuzzleController level8 = null;
		EnemyPiranha piranha = null;
		Headless.Build(() =>
		{
			Thing("Liquids").AddComponent<Liquids>();
			var water = Thing("Water");
			var a = Thing("A", new Vector3(-5f, 0f, -30f)).transform;
			var b = Thing("B", new Vector3(5f, 0f, -30f)).transform;
			piranha = Critter<EnemyPiranha>(new Vector3(-5f, 0f, -27f));
			piranha.transform.SetParent(water.transform, true);
			piranha.targets = new[] { a, b };
			var bite = Child<SphereCollider>(piranha.gameObject, "Damage");
			bite.isTrigger = true;
			piranha.damageTrigger = bite.gameObject.AddComponent<PlayerTriggerPersistent>();
			level8 = Thing("Level8").AddComponent<Level8PuzzleController>();
			level8.NPCsCaptive = 2;
			level8.cages = new[] { Cage(folk[0]), Cage(folk[1]) };
			level8.dragonsAlive = 2;
			level8.dragons = new[] { Critter<EnemyRedDragon>(new Vector3(-10f, 0f, 40f)), Critter<EnemyRedDragon>(new Vector3(10f, 0f, 40f)) };
			foreach (var d in level8.dragons) d.gameObject.SetActive(false);
		});
		level8.dragonsEnterCutscene = Scene("DragonsEnter", Do(null, null, new EventDelegate(level8, "DragonsDescend")));
		level8.dragonsDefeatedCutscene = Scene("DragonsDefeated", Show(out GameObject victory, "Victory"));
		Headless.Step(2);
		Assert.NotNull(player.GetComponent<Billboard>());
		Assert.True(player.stickman.forceDraw);

		level8.cages[0].Fall();
		Headless.StepSeconds(2.5f);
		Assert.Null(folk[0].transform.parent);
		Assert.Equal(3.75f, folk[0].transform.position.y);
		Headless.StepSeconds(5f);
		Assert.Equal(StickmanVariant.Happy, folk[0].currentVariant);
		Assert.Equal(1, level8.NPCsCaptive);
		Assert.True(piranha.damageTrigger.enabled);

		level8.cages[1].Fall();
		StepUntil(() => level8.NPCsCaptive == 0, 10f);
		Headless.Step(3);
		Assert.False(piranha.damageTrigger.enabled);
		Assert.All(level8.dragons, d => Assert.True(d.gameObject.activeSelf));
		Assert.InRange(level8.dragons[0].transform.position.y, 27f, 30f);
		Headless.StepSeconds(2.5f);
		Assert.Equal(0f, level8.dragons[0].transform.position.y, 3);
		Assert.InRange(piranha.transform.position.y, -3f, -2f);

		level8.dragons[0].Hurt(1f, DamageSource.InkDestroy);
		Headless.Step(2);
		Assert.False(victory.activeSelf);
		level8.dragons[1].Hurt(1f, DamageSource.InkDestroy);
		Headless.Step(3);
		Assert.True(victory.activeSelf);
		Headless.StepSeconds(1.6f);
		Assert.False(piranha);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J74_hatched_dragons_take_the_attack_spots_in_turn_the_dragon_puzzle_corrupts_them_and_the_villagers_are_placed_and_advanced()
	{
		Managers();
		Camera();
		Player();
		var folk = new[] { Npc(StickmanType.Miner, new Vector3(-20f, 0f, 0f)), Npc(StickmanType.Chef, new Vector3(20f, 0f, 0f)) };
		DragonAttackAssigner assigner = null;
		DragonPuzzleController puzzle = null;
		DragonFollower follower = null;
		Level8PuzzleController level8 = null;
		CarriedObject basket = null;
		Headless.Build(() =>
		{
			assigner = Thing("DragonAttacks").AddComponent<DragonAttackAssigner>();
			for (int i = 1; i <= 6; i++) assigner.transforms.Add(Thing("DragonAttack" + i, new Vector3(i * 10f, 30f, 60f)).transform);
			puzzle = Thing("DragonPuzzle").AddComponent<DragonPuzzleController>();
			puzzle.dragonStartLandmarks = new Transform[5];
			for (int i = 0; i < 5; i++) puzzle.dragonStartLandmarks[i] = Thing("Start" + i, new Vector3(i * 5f, 20f, 0f)).transform;
			follower = Thing("CameraTarget").AddComponent<DragonFollower>();
			follower.followDragons = new[] { true, true, false, false, false, false };
			level8 = Thing("Level8").AddComponent<Level8PuzzleController>();
			level8.NPCs = folk;
			basket = Thing("Basket", new Vector3(0f, 5f, 0f)).AddComponent<CarriedObject>();
			basket.transform.localScale = new Vector3(2f, 2f, 2f);
			level8.NPCCarriedObjects = new[] { basket };
			level8.NPCSpawnPoints = new[] { Thing("Spawn0", new Vector3(-5f, 9f, 30f)).transform, Thing("Spawn1", new Vector3(5f, 9f, 30f)).transform };
			level8.NPCEnterPoints = new[] { Thing("Enter0", new Vector3(-5f, 0f, 20f)).transform, Thing("Enter1", new Vector3(5f, 0f, 20f)).transform };
			level8.NPCIdlePoints = new[] { Thing("Idle0", new Vector3(-8f, 0f, 10f)).transform, Thing("Idle1", new Vector3(8f, 0f, 10f)).transform };
		});
		Headless.Step(2);

		// Each dragon hatched from an egg announces itself (Dragon.Start); these stay still, their behaviour off.
		var dragons = new List<Dragon>();
		for (int i = 0; i < 6; i++)
			Headless.Build(() =>
			{
				var go = Thing("Dragon" + dragons.Count, new Vector3(dragons.Count * 4f, 10f, 40f));
				var dragon = go.AddComponent<Dragon>();
				dragon.enabled = false;
				dragon.animator = Child<Animator>(go, "Sprite");
				dragons.Add(dragon);
			});
		foreach (var dragon in dragons) Messenger.instance.Publish("dragon", new Message(dragon, "start"));
		Headless.Step();
		Assert.Equal(new[] { "DragonAttack1", "DragonAttack2", "DragonAttack3", "DragonAttack4", "DragonAttack5", "DragonAttack6" }, dragons.ConvertAll(d => d.attackTarget.name));
		Assert.Empty(assigner.transforms);
		Assert.Equal(dragons, puzzle.dragons);
		Assert.Equal(new Vector3(2f, 10f, 40f), follower.transform.position);

		puzzle.Advance();
		Assert.All(dragons.GetRange(0, 5), d => Assert.True(Set(d.animator, "Corrupt")));
		Assert.False(Set(dragons[5].animator, "Corrupt"));
		puzzle.Advance();
		Assert.Equal(new Vector3(15f, 20f, 0f), dragons[3].flyPoint);

		level8.PositionNPCsAtSpawn();
		Assert.Equal(new Vector3(-5f, 0f, 30f), folk[0].transform.position);
		Assert.Equal(new Vector3(5f, 0f, 30f), folk[1].transform.position);
		Assert.True(basket.carried);
		Assert.Same(folk[0], basket.GetComponentInParent<NPC>());
		Assert.Equal(2f, basket.transform.lossyScale.x, 3);
		level8.AdvanceNPCs();
		Headless.StepSeconds(2f);
		Assert.InRange(Vector3.Distance(folk[1].transform.position, new Vector3(5f, 0f, 20f)), 0f, 0.2f);
		level8.AdvanceNPCs();
		Headless.StepSeconds(2f);
		Assert.InRange(Vector3.Distance(folk[0].transform.position, new Vector3(-8f, 0f, 10f)), 0f, 0.2f);
		Assert.Empty(Headless.Exceptions);
	}
}
