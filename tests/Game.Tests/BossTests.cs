using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BossTests : GameTest
{
	static SaveData Save => SaveGameManager.instance.saveData;
	static List<string> Completed => SaveGameManager.instance.drawnBelowData.completedPuzzles;

	static void StepUntil(System.Func<bool> done, float seconds)
	{
		for (int i = 0; i < seconds * 60 && !done(); i++) Headless.Step();
		Assert.True(done());
	}

	static float Volume(MusicQueue q) => MusicController.instance.transform.Find(q.ToString()).GetComponent<AudioSource>().volume;

	static Player Level(string room = null, bool hud = false)
	{
		if (room != null)
		{
			Headless.RegisterScene(room, () => { });
			Headless.LoadScene(room);
		}
		SceneParts.Managers();
		SceneParts.Music();
		SceneParts.Camera();
		var player = SceneParts.Player();
		if (hud) SceneParts.Hud();
		SceneParts.Fx();
		Headless.Build(() => new GameObject("Liquids").AddComponent<Liquids>());
		Headless.StepSeconds(room != null ? 1.1f : 0f); // DLCManager sets the room's music layers once a MusicController is there
		Headless.Step();
		return player;
	}

	// A cutscene as the inspector leaves one: a single instruction that shows `shown`.
	static Cutscene Scene(string name, GameObject shown)
	{
		Cutscene cutscene = null;
		Headless.Build(() =>
		{
			cutscene = new GameObject(name).AddComponent<Cutscene>();
			cutscene.instructions = new List<CutsceneInstruction> { new CutsceneInstruction {
				queueMusic = new MusicQueue[0], dequeueMusic = new MusicQueue[0], messengerInfo = new MessengerInfo(),
				enable = new List<GameObject> { shown } } };
		});
		return cutscene;
	}

	static GameObject Prop(string name, bool active = false)
	{
		var go = new GameObject(name);
		go.SetActive(active);
		return go;
	}

	static GameObject SpikePrefab()
	{
		var spike = new GameObject("InkSpike");
		spike.AddComponent<Animator>();
		return Headless.MakePrefab(spike);
	}

	static InkSpikeRing Ring(GameObject parent)
	{
		var ring = SceneParts.Child<SphereCollider>(parent, "InkRing");
		ring.isTrigger = true;
		ring.gameObject.AddComponent<AudioSource>();
		var r = ring.gameObject.AddComponent<InkSpikeRing>();
		r.inkSpike = SceneParts.Child<Animator>(ring.gameObject, "InkSpike").gameObject;
		return r;
	}

	static InkSpikeBolt Bolt(GameObject parent, string name = "InkBolt")
	{
		var bolt = SceneParts.Child<AudioSource>(parent, name).gameObject.AddComponent<InkSpikeBolt>();
		bolt.inkSpike = SpikePrefab();
		return bolt;
	}

	static Transform Point(GameObject parent, string name, float x)
	{
		var t = SceneParts.Child<Transform>(parent, name);
		t.localPosition = new Vector3(x, 0f, 0f);
		return t;
	}

	static T Enemy<T>(Vector3 at, float health, System.Action<T, GameObject> setup = null) where T : Creature
	{
		T enemy = null;
		Headless.Build(() =>
		{
			var go = new GameObject(typeof(T).Name) { tag = "InkEnemy" };
			go.transform.position = at;
			SceneParts.Child<Animator>(go, "Model").gameObject.AddComponent<SpriteRenderer>();
			go.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
			go.AddComponent<Rigidbody>().isKinematic = true;
			enemy = go.AddComponent<T>();
			enemy.health = enemy.maxHealth = health;
			enemy.hurtSound = new AudioClip[0];
			setup?.Invoke(enemy, go);
		});
		return enemy;
	}

	// A fire or ink-tree patch (DamageCreatureTrigger) laid over `target` for a moment.
	static void Burn(Component target, DamageSource source, float damage)
	{
		DamageCreatureTrigger fire = null;
		Headless.Build(() =>
		{
			var go = new GameObject("Fire");
			go.transform.position = target.transform.position;
			go.AddComponent<BoxCollider>().isTrigger = true;
			fire = go.AddComponent<DamageCreatureTrigger>();
			fire.damage = damage;
			fire.damageSource = source;
		});
		Headless.Step(4);
		Object.DestroyImmediate(fire.gameObject);
		Headless.Step();
	}

	// What is on disk: the game's own load of the save files.
	static SaveGameManager Reloaded()
	{
		SaveGameManager.instance.LoadFromPlayerPrefs();
		return SaveGameManager.instance;
	}

	static GameObject IceCube()
	{
		var ice = new GameObject("IceCube");
		SceneParts.Child<Animator>(ice, "Model");
		return Headless.MakePrefab(ice);
	}

	static InkTendrils Tendrils()
	{
		var go = new GameObject("InkTendrils");
		go.AddComponent<AudioSource>();
		var t = go.AddComponent<InkTendrils>();
		t.tendrils = new[] { SceneParts.Child<Transform>(go, "Tendril") };
		t.collision = new Collider[] { SceneParts.Child<BoxCollider>(go, "Block") };
		return t;
	}

	static Door Door(Vector3 at)
	{
		var door = Prop("FinalDoor", true).AddComponent<Door>();
		door.transform.position = at;
		door.supportedToolTypes = new List<ToolType> { ToolType.None };
		SceneParts.Child<Animator>(door.gameObject, "Model");
		SceneParts.Child<InteractableBounds>(door.gameObject, "Bounds");
		return door;
	}

	static P Sphere<P>(GameObject parent, string name, float radius, bool active = true) where P : Component
	{
		var sphere = SceneParts.Child<SphereCollider>(parent, name);
		sphere.radius = radius;
		sphere.isTrigger = true;
		sphere.gameObject.SetActive(active);
		return sphere.gameObject.AddComponent<P>();
	}

	// What a sword hit on a creature reaches: SwordableCreature with its click bounds.
	static SwordableCreature Swordable(GameObject creature)
	{
		var sword = SceneParts.Child<SwordableCreature>(creature, "Swordable");
		SceneParts.Child<BoxCollider>(sword.gameObject, "Bounds").gameObject.AddComponent<InteractableBounds>();
		return sword;
	}

	// A sword swing's hit (the tool's Interact call), taken on the next Update.
	static void Hit(InteractableObject target, float power)
	{
		target.Interact(ToolType.Sword, power);
		Headless.Step(2);
	}

	static bool Shaking(Vector3 rest) => (MainCamera.instance.transform.position - rest).sqrMagnitude > 1e-6f;

	// The ink pit rat (8 health) facing +x with its fist, ink ring and ink bolt, hiding until it appears.
	static EnemyPitRat2 PitRat(Cutscene defeat) => Enemy<EnemyPitRat2>(new Vector3(20f, 0f, 0f), 8f, (r, go) =>
	{
		r.currentAction = CreatureAction.Hiding;
		r.speed = 4f;
		r.fistSlamDamage = 1f;
		r.aegisTime = 1f;
		r.fistSlamPoint = Point(go, "FistSlam", 6f);
		r.inkRing = Ring(go);
		r.inkRingSpawn = Point(go, "RingSpawn", 6f);
		r.inkBolt = Bolt(go);
		r.inkBoltSpawn = Point(go, "BoltSpawn", 3f);
		r.defeatCutscene = defeat;
	});

	[Fact]
	public void J38_the_pit_rat_boss_chases_with_the_camera_shaking_slams_the_player_and_its_defeat_plays_its_cutscene()
	{
		var player = Level();
		var trophy = Prop("Trophy");
		var cutscene = Scene("PitRatDefeat", trophy);
		var rat = PitRat(cutscene);
		Vector3 rest = MainCamera.instance.transform.position;
		Headless.StepSeconds(2f);
		Assert.Equal(20f, rat.transform.position.x, 3);

		rat.Appear();
		Headless.StepSeconds(8.4f);
		Assert.Equal(CreatureAction.Chasing, rat.currentAction);
		Headless.Step();
		Assert.True(Shaking(rest));
		Assert.True(rat.transform.position.x < 20f);
		Assert.Equal(-1f, rat.transform.localScale.x);

		float health = player.health;
		Headless.StepSeconds(5f);
		Assert.Equal(health - 1f, player.health);
		Assert.True(rat.transform.position.x < 7f);

		Burn(rat, DamageSource.InkDestroy, 4f);
		Assert.Equal(4f, rat.health);
		Headless.StepSeconds(1.2f);
		Burn(rat, DamageSource.InkDestroy, 4f);
		Assert.Equal(CreatureAction.Dying, rat.currentAction);
		Assert.Contains(GameAchievement.BeatFirstBoss, Save.collectedAchievements);
		Headless.StepSeconds(3f);
		Assert.True(trophy.activeSelf);
		Assert.False(rat);
		Assert.Empty(Headless.Exceptions);
	}

	// Level 6's frog pond: the controller's trigger (PlayerTrigger), its weather pole (freezable, with a lick target) and `count` boss frogs.
	static BossFrogController Frogs(int count, NPC scientist, out WeatherPole weatherPole)
	{
		BossFrogController boss = null;
		WeatherPole pole = null;
		Headless.Build(() =>
		{
			var go = new GameObject("BossFrogs");
			go.transform.position = new Vector3(0f, 0f, 20f);
			go.AddComponent<BoxCollider>().size = new Vector3(20f, 10f, 20f);
			go.GetComponent<BoxCollider>().isTrigger = true;
			go.AddComponent<PlayerTrigger>();
			boss = go.AddComponent<BossFrogController>();
			boss.currentAction = CreatureAction.Hiding;
			boss.scientist = scientist;
			boss.fleePoint = Point(go, "FleePoint", 25f);
			pole = SceneParts.Child<WeatherPole>(go, "WeatherPole");
			pole.lickTarget = SceneParts.Child<Transform>(pole.gameObject, "LickTarget");
			pole.lickTarget.localPosition = new Vector3(0f, 2f, 0f);
			pole.poleAnimator = pole.gameObject.AddComponent<Animator>();
			SceneParts.Child<IceableBounds>(pole.gameObject, "Ice");
			for (int i = 0; i < count; i++)
			{
				var f = Point(go, "Frog", 12f + 5f * i).gameObject;
				f.AddComponent<BoxCollider>().size = new Vector3(3f, 3f, 3f);
				f.AddComponent<AudioSource>();
				SceneParts.Child<Animator>(f, "Model");
				Swordable(f);
				var frog = f.AddComponent<EnemyBossFrog>();
				frog.health = frog.maxHealth = 3f;
				frog.hurtSound = new AudioClip[0];
				frog.speed = 2f;
				frog.weatherPole = pole;
				frog.shadow = SceneParts.Child<SpriteRenderer>(f, "Shadow");
				frog.tongueTip = SceneParts.Child<SpriteRenderer>(f, "TongueTip");
				frog.tongueTip.transform.localPosition = new Vector3(0f, 1f, 0f);
				frog.tongueAnchor = SceneParts.Child<SpriteRenderer>(f, "TongueAnchor");
				frog.tongueAnchorPos = frog.tongueAnchor.transform;
			}
		});
		weatherPole = pole;
		return boss;
	}

	[Fact]
	public void J41_the_frog_boss_fight_starts_with_its_cinematic_and_music_and_ends_calm_with_the_scientist_happy()
	{
		var player = Level();
		player.transform.position = new Vector3(-30f, 0f, 20f);
		var scientist = SceneParts.Npc(StickmanType.Scientist, new Vector3(4f, 0f, 26f));
		var boss = Frogs(1, scientist, out var pole);
		var frog = boss.GetComponentInChildren<EnemyBossFrog>(true);
		Headless.StepSeconds(3f);
		Assert.False(frog.gameObject.activeSelf);
		Assert.True(Volume(MusicQueue.Calm) > 0.5f);

		player.transform.position = new Vector3(-4f, 0f, 20f);
		Headless.StepSeconds(0.5f);
		Assert.True(MainCamera.instance.inCutscene);
		Assert.True(frog.gameObject.activeSelf);
		Assert.Equal(StickmanVariant.Scared, scientist.currentVariant);
		Headless.StepSeconds(4f);
		Assert.True(Volume(MusicQueue.Boss) > 0.5f);
		Assert.Equal(0f, Volume(MusicQueue.Calm), 2);
		Assert.Equal(12f, frog.transform.position.x, 1);
		Assert.True(scientist.transform.position.x > 4.5f);
		StepUntil(() => !MainCamera.instance.inCutscene, 3f);

		pole.GetComponentInChildren<IceableBounds>().OnIced();
		StepUntil(() => frog.currentAction == CreatureAction.Special3, 25f);
		StepUntil(() => !frog, 5f);
		Assert.Equal(1, pole.hitCount);
		Assert.False(boss.enabled);
		Assert.Equal(StickmanVariant.Happy, scientist.currentVariant);
		Assert.Equal(Localization.Get("Level6Scientist").ToUpperInvariant(), scientist.speechBubble.GetComponentInChildren<UILabel>().text);
		Headless.StepSeconds(2.5f);
		Assert.True(Volume(MusicQueue.Calm) > 0.5f);
		Assert.Equal(0f, Volume(MusicQueue.Boss), 2);
		Assert.Empty(Headless.Exceptions);
	}

	// The giant snake heading to -x with its swaying body (rigidbody, box, SnakeBossBody), kill zone and the two NPCs it scares.
	static SnakeBoss Snake(Vector3 at, out NPC farmer, out NPC scientist)
	{
		var f = farmer = SceneParts.Npc(StickmanType.Farmer, new Vector3(-60f, 0f, 30f));
		var s = scientist = SceneParts.Npc(StickmanType.Scientist, new Vector3(-64f, 0f, 30f));
		SnakeBoss snake = null;
		Headless.Build(() =>
		{
			var go = new GameObject("SnakeBoss") { tag = "SnakeBoss" };
			go.transform.position = at;
			go.AddComponent<AudioSource>();
			SceneParts.Child<Animator>(go, "Model");
			snake = go.AddComponent<SnakeBoss>();
			snake.hurtSound = new AudioClip[0];
			snake.farmer = f; snake.scientist = s;
			snake.target = Point(go, "Target", -300f);
			snake.triggers = new GameObject[0];
			snake.evilBushlings = new[] { Prop("EvilBushling", true) };
			snake.snakeParts = new MovingTileLineRenderer[0];
			snake.snakeSection = SceneParts.Child<SnakeSection>(go, "Section");
			SceneParts.Child<Animator>(snake.snakeSection.gameObject, "Model");
			snake.snakeBody = SceneParts.Child<BoxCollider>(go, "Body").gameObject;
			snake.snakeBody.GetComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
			snake.snakeBody.AddComponent<Rigidbody>().useGravity = false;
			snake.snakeBody.AddComponent<AudioSource>();
			var body = snake.snakeBody.AddComponent<SnakeBossBody>();
			body.snakeBoss = snake;
			body.impactRock = body.impactFence = new AudioClip[2];
			snake.killZone = SceneParts.Child<BoxCollider>(go, "KillZone").gameObject.AddComponent<SnakeBossKillZone>();
			snake.killZone.GetComponent<Collider>().isTrigger = true;
		});
		return snake;
	}

	static T Trigger<T>(Vector3 at, float size) where T : Component
	{
		T made = null;
		Headless.Build(() =>
		{
			var go = new GameObject(typeof(T).Name);
			go.transform.position = at;
			var box = go.AddComponent<BoxCollider>();
			box.size = Vector3.one * size;
			box.isTrigger = true;
			made = go.AddComponent<T>();
		});
		return made;
	}

	[Fact]
	public void J48_the_giant_snake_sways_after_the_player_breaks_rocks_and_fences_and_charges_from_its_trigger()
	{
		var player = Level();
		player.transform.position = new Vector3(0f, 0f, 6f);
		var snake = Snake(new Vector3(40f, 0f, 0f), out var farmer, out var scientist);
		var bushling = snake.evilBushlings[0];
		SnakeBossRocks rocks = null;
		SnakeBossFence fence = null;
		GameObject notRocks = null;
		Headless.Build(() =>
		{
			rocks = SceneParts.Child<BoxCollider>(Prop("Rocks", true), "Pile").gameObject.AddComponent<SnakeBossRocks>();
			rocks.transform.parent.position = new Vector3(30f, 0f, 2f);
			rocks.tag = "SnakeRock";
			rocks.GetComponent<BoxCollider>().size = new Vector3(2f, 4f, 8f);
			rocks.rocks = new[] { SceneParts.Child<Transform>(rocks.transform.parent.gameObject, "Rock").gameObject };
			rocks.particleSmoke = SceneParts.Child<ParticleSystem>(rocks.gameObject, "Smoke").gameObject;
			rocks.particleRocks1 = SceneParts.Child<ParticleSystem>(rocks.gameObject, "Rocks1").gameObject;
			rocks.particleRocks2 = SceneParts.Child<ParticleSystem>(rocks.gameObject, "Rocks2").gameObject;
			fence = Prop("Fence", true).AddComponent<SnakeBossFence>();
			fence.transform.position = new Vector3(22f, 0f, 4f);
			fence.gameObject.AddComponent<BoxCollider>();
			fence.tag = "SnakeFence";
			fence.fences = new[] { SceneParts.Child<Rigidbody>(fence.gameObject, "Plank").gameObject };
			fence.fences[0].GetComponent<Rigidbody>().isKinematic = true;
			notRocks = Prop("LooksLikeRocks", true);
			notRocks.transform.position = new Vector3(14f, 0f, 6f);
			notRocks.AddComponent<BoxCollider>();
			notRocks.tag = "SnakeRock";
		});
		var charge = Trigger<SnakeBossCharge>(new Vector3(6f, 0f, -6f), 4f);
		charge.snakeBoss = snake;
		Headless.Step();

		snake.StartWakeUp();
		snake.StartMoving();
		Headless.Step();
		Assert.Equal(StickmanVariant.Scared, farmer.currentVariant);
		Assert.False(bushling);
		float seconds = 0.2f;
		for (; fence.collider.enabled; seconds += Headless.FrameTime)
			Headless.Step();
		Headless.StepSeconds(0.2f);
		Assert.True(fence.fences[0]);
		Headless.StepSeconds(9f - seconds);
		Assert.Equal(22f, snake.transform.position.x, 0);
		Assert.Equal(6f, snake.snakeBody.transform.position.z, 0);
		Assert.False(rocks.rocks[0]);
		Assert.False(rocks.GetComponent<Collider>().enabled);
		Assert.False(fence.fences[0]);
		Assert.True(notRocks);

		player.transform.position = new Vector3(0f, 0f, -6f);
		Headless.StepSeconds(4f);
		Assert.Equal(-6f, snake.snakeBody.transform.position.z, 0);
		Assert.False(player.isDead);

		player.transform.position = charge.transform.position;
		Headless.StepSeconds(1f);
		Assert.True(snake.isHissCharge);
		StepUntil(() => snake.isCharge, 1f);
		StepUntil(() => player.isDead, 0.4f);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J48_the_snake_s_final_charge_at_the_barrel_kills_it_and_frees_the_farmer_and_the_scientist()
	{
		var player = Level();
		var snake = Snake(new Vector3(30f, 0f, 0f), out var farmer, out var scientist);
		var barrel = Trigger<PlayerTrigger>(new Vector3(0f, 0f, 0f), 6f);
		var final = Trigger<SnakeBossTrigger>(new Vector3(0f, 0f, 0f), 6f);
		final.snakeBoss = snake;
		snake.barrel = barrel;
		farmer.speechTrigger.ignore = scientist.speechTrigger.ignore = true;
		MusicController.instance.QueueMusic(MusicQueue.Boss); // the chase's cutscene
		snake.StartWakeUp();
		snake.StartMoving();
		Headless.StepSeconds(2f);
		Assert.True(snake.isFinalCharge);
		Assert.True(snake.isDead);
		Assert.Equal(StickmanVariant.Scared, scientist.currentVariant);

		Object.Destroy(barrel.gameObject); // what the snake's "Eat" clip does to the barrel
		Headless.StepSeconds(1f);
		Assert.Equal(StickmanVariant.Angry, farmer.currentVariant);
		Assert.True(farmer.speechTrigger.ignore);
		Headless.StepSeconds(3f);
		Assert.All(new[] { farmer, scientist }, npc => Assert.False(npc.speechTrigger.ignore));
		Assert.All(new[] { farmer, scientist }, npc => Assert.Equal(StickmanVariant.Happy, npc.currentVariant));
		Assert.True(snake.snakeBody.GetComponent<Rigidbody>().isKinematic);
		Headless.StepSeconds(2f);
		Assert.True(Volume(MusicQueue.Town) > 0.5f);
		Assert.Equal(0f, Volume(MusicQueue.Boss), 2);
		Assert.False(player.isDead);
		Assert.Empty(Headless.Exceptions);
	}

	// The ink spider of a Drawn Below room, hidden until Appear, over three pressure plates, with its ink balls and droppings.
	static InkSpiderBoss Spider()
	{
		InkSpiderBoss spider = null;
		Headless.Build(() =>
		{
			var plates = new List<PressurePlate>();
			foreach (float x in new[] { -10f, 0f, 10f })
			{
				var plate = Prop("Plate", true);
				plate.transform.position = new Vector3(x, 0f, 14f);
				plate.AddComponent<BoxCollider>().size = new Vector3(2f, 0.2f, 2f);
				plates.Add(plate.AddComponent<PressurePlate>());
			}
			var ball = Prop("InkBall", true);
			var sprites = SceneParts.Child<Transform>(ball, "Ball").gameObject;
			SceneParts.Child<Animator>(sprites, "Model");
			var inkBall = ball.AddComponent<InkBall>();
			inkBall.ballSprites = sprites;
			inkBall.spikeRing = Ring(ball);
			inkBall.shadow = SceneParts.Child<SpriteRenderer>(ball, "Shadow").gameObject;
			var poo = Prop("BossPoo", true);
			poo.AddComponent<BoxCollider>().isTrigger = true;
			var go = new GameObject("InkSpiderBoss") { tag = "InkEnemy" };
			go.SetActive(false);
			go.transform.position = new Vector3(0f, 20f, 14f);
			go.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
			go.AddComponent<Rigidbody>().isKinematic = true;
			spider = go.AddComponent<InkSpiderBoss>();
			spider.spriteObjects = SceneParts.Child<Transform>(go, "Sprites").gameObject;
			SceneParts.Child<Animator>(spider.spriteObjects, "Model").gameObject.AddComponent<SpriteRenderer>();
			SceneParts.Child<BoxCollider>(go, "Iceable").gameObject.AddComponent<IceableCreatureBounds>();
			spider.health = spider.maxHealth = 20f;
			spider.hurtSound = new AudioClip[0];
			spider.pressurePlates = plates.ToArray();
			spider.inkBallPrefab = Headless.MakePrefab(ball).GetComponent<InkBall>();
			spider.bossPooPrefab = Headless.MakePrefab(poo).AddComponent<BossPoo>();
			spider.inkTendrils = Tendrils();
			spider.finalDoor = Door(new Vector3(0f, 0f, 30f));
			spider.destroyIfCompleted = Prop("SpiderPuzzle", true).AddComponent<DestroyIfCompleted>();
			spider.destroyIfCompleted.key = "Room20Spider";
		});
		return spider;
	}

	static void Dropped(InkSpiderBoss spider) => StepUntil(() => spider.spriteObjects.activeSelf && spider.collider.enabled, 6f);

	[Fact]
	public void J49_the_ink_spider_rises_from_fire_while_frozen_and_dies_on_the_sixth_burn_saving_its_puzzle()
	{
		Level("Room20");
		DrawingManager.instance.iceCubeObject = IceCube();
		var spider = Spider();
		var ice = spider.GetComponentInChildren<IceableCreatureBounds>(true);
		spider.Appear();
		Headless.StepSeconds(0.5f);
		Assert.True(MainCamera.instance.inCutscene);
		Headless.StepSeconds(4f);
		Dropped(spider);
		Assert.Equal(10f, spider.transform.position.y);
		Assert.Contains(spider.transform.position.x, new[] { -10f, 0f, 10f });
		Assert.True(Volume(MusicQueue.Boss) > 0.5f);

		Burn(spider, DamageSource.Fire, 1f);
		Headless.StepSeconds(0.6f);
		Assert.False(spider.spriteObjects.activeSelf);
		Assert.Equal(20f, spider.health);

		for (int burns = 1; burns <= 6; burns++)
		{
			Dropped(spider);
			ice.OnIced();
			Assert.Equal(CreatureAction.Frozen, spider.currentAction);
			Burn(spider, DamageSource.Fire, 1f);
			Assert.Equal(burns < 6 ? 20f - burns : 0f, spider.health);
			if (burns < 6)
			{
				Headless.StepSeconds(1.3f);
				Assert.False(spider.spriteObjects.activeSelf);
			}
		}
		Assert.Equal(CreatureAction.Dying, spider.currentAction);
		Assert.Contains("Room20Spider", Completed);
		Headless.StepSeconds(8.5f);
		Assert.True(spider.finalDoor.open);
		Assert.Equal(0f, spider.inkTendrils.tendrils[0].localScale.y);
		Assert.False(MainCamera.instance.inCutscene);
		Assert.Equal(0f, Volume(MusicQueue.Boss), 2);
		Assert.Contains("Room20Spider", Reloaded().drawnBelowData.completedPuzzles);
		Assert.Empty(Headless.Exceptions);
	}

	// The possessed friend of the last level, drawn from the saved Friend drawing, with its evil eyes, hands, back and wings.
	static void SaveFriend()
	{
		var drawing = SceneParts.StickmanData("BUDDY");
		drawing.type = DrawingType.Friend;
		SaveGameManager.instance.SaveDrawing(drawing, 0);
		Save.selectedFriend = 0;
	}

	static EvilFriend Friend(Vector3 at)
	{
		SaveFriend();
		EvilFriend friend = null;
		Headless.Build(() =>
		{
			var go = new GameObject("EvilFriend");
			go.transform.position = at;
			go.AddComponent<Rigidbody>().isKinematic = true;
			go.AddComponent<CapsuleCollider>();
			friend = go.AddComponent<EvilFriend>();
			friend.evilEyeLeft = SceneParts.Child<Transform>(go, "EyeL"); friend.evilEyeRight = SceneParts.Child<Transform>(go, "EyeR");
			friend.evilHandLeft = SceneParts.Child<Transform>(go, "HandL"); friend.evilHandRight = SceneParts.Child<Transform>(go, "HandR");
			friend.evilBodyBack = SceneParts.Child<Transform>(go, "Back");
			friend.wings = SceneParts.Child<Animator>(go, "Wings").gameObject;
			friend.possessionSound = SceneParts.Child<AudioSource>(go, "Possession");
			friend.possessionSound.gameObject.SetActive(false);
		});
		return friend;
	}

	[Fact]
	public void J50_the_evil_friend_drains_the_possessed_player_and_its_defeat_saves_the_ending_and_rolls_the_credits()
	{
		var player = Level(hud: true);
		var returned = Prop("FriendsReturn");
		Scene("FriendsReturnCutscene", returned);
		var friend = Friend(new Vector3(8f, 0f, 0f));
		Headless.Step();
		Assert.Equal("BUDDY", friend.stickman.name);
		float max = player.maxHealth;

		friend.PossessPlayer();
		Headless.StepSeconds(2f);
		Assert.True(friend.possessPlayerReached);
		Assert.Equal(player.transform.position, friend.transform.position);
		Assert.InRange(player.health, max - 2f * (max - 0.5f) / 5f - 0.1f, max - 0.5f);
		StepUntil(() => player.evil, 4f);
		Headless.StepSeconds(0.5f);
		Assert.True(returned.activeSelf);
		float low = player.health;
		Headless.StepSeconds(1f);
		Assert.True(player.health > low);

		friend.endPossessionTrigger = true;
		Headless.Step(2);
		Assert.False(player.evil);
		Assert.Equal(0.5f, player.health);
		Assert.True(MainCamera.instance.inCutscene);
		Assert.Equal(9, Save.lastLevel);
		Assert.True(Save.evilDefeated);
		Assert.False(Save.friendSaved);
		Assert.Contains(GameAchievement.DefeatEvilInk, Save.collectedAchievements);
		Assert.DoesNotContain(GameAchievement.SaveFriend, Save.collectedAchievements);
		StepUntil(() => SceneLoader.levelName == "Credits", 9f);
		Assert.Equal("LoadingScreen", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.False(player);
		var saved = Reloaded().saveData;
		Assert.True(saved.evilDefeated && saved.lastLevel == 9 && !saved.friendSaved);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J53_the_dragon_rises_from_the_ink_bites_for_half_a_heart_dodges_idle_swords_and_its_death_saves_Room9Boss()
	{
		var player = Level("Room9");
		SpawnFromInk spawner = null;
		var dragon = Enemy<DragonBoss>(new Vector3(14f, 0f, 0f), 2f, (d, go) =>
		{
			d.head = Point(go, "Head", 2f);
			d.tendrils = Tendrils();
			d.attackTrigger = Sphere<PlayerTrigger>(go, "Attack", 5f, false);
			d.damageTrigger = Sphere<PlayerTriggerPersistent>(go, "Damage", 3f, false);
			go.transform.Find("Model").gameObject.AddComponent<Billboard>();
			Swordable(go);
			spawner = Prop("Spawner", true).AddComponent<SpawnFromInk>();
			spawner.enemy = d;
			spawner.ink = Point(spawner.gameObject, "Ink", 0f);
		});
		var sword = dragon.GetComponentInChildren<SwordableCreature>();
		Headless.Step();
		Assert.False(dragon.gameObject.activeSelf);

		spawner.Spawn();
		Headless.Step();
		Assert.True(MainCamera.instance.inCutscene);
		StepUntil(() => dragon.hasSpawned, 3.5f);
		Assert.False(MainCamera.instance.inCutscene);
		Assert.True(Volume(MusicQueue.Boss) > 0.5f);

		Hit(sword, 2f);
		Assert.Equal(CreatureAction.Fleeing, dragon.currentAction);
		Assert.Equal(2f, dragon.health);
		float max = player.health;
		StepUntil(() => player.health < max, 6f);
		Assert.Equal(max - 0.5f, player.health);
		StepUntil(() => dragon.currentAction == CreatureAction.Chasing, 3f);
		StepUntil(() => dragon.currentAction == CreatureAction.Attack1, 6f);
		Headless.StepSeconds(0.2f);
		Hit(sword, 2f);
		Assert.Equal(CreatureAction.Dying, dragon.currentAction);
		Assert.Contains("Room9Boss", Completed);
		Assert.True(MainCamera.instance.inCutscene);
		Headless.StepSeconds(3.5f);
		Assert.False(dragon);
		Assert.False(MainCamera.instance.inCutscene);
		Assert.Equal(0f, Volume(MusicQueue.Boss), 2);
		Assert.True(Volume(MusicQueue.DLCXylo) > 0.3f);
		Assert.DoesNotContain(GameAchievement.DrawnBelowDragonBossNoDamage, Save.collectedAchievements);
		Assert.Contains("Room9Boss", Reloaded().drawnBelowData.completedPuzzles);
		Assert.Empty(Headless.Exceptions);
	}

	// The giant bushling in its room's puzzle (DestroyOneChild), hiding until the player is in sight, and three rainable bushlings by it.
	static EnemyBushlingBoss BushBoss(Vector3 at, out List<Rainable> bushlings)
	{
		DestroyOneChild puzzle = null;
		Headless.Build(() =>
		{
			puzzle = Prop("BushBossPuzzle", true).AddComponent<DestroyOneChild>();
			puzzle.key = "Room14BushBoss";
			puzzle.IncompleteVersion = Prop("Overgrown", true);
			puzzle.CompletedVersion = Prop("Cleared");
		});
		var boss = Enemy<EnemyBushlingBoss>(at, 10f, (b, go) =>
		{
			go.transform.SetParent(puzzle.transform);
			b.currentAction = CreatureAction.Hiding;
			b.fistSlamDamage = 0.5f;
			b.destroyOnDeath = false;
			b.sightTrigger = Sphere<PlayerTrigger>(go, "Sight", 25f, false);
			b.damagePlayerTrigger = Sphere<DamagePlayerTrigger>(go, "Damage", 1f, false);
			b.fistSlamPoint = Point(go, "FistSlam", 5f);
			b.inkBoltPoint = Point(go, "BoltPoint", 3f);
			b.inkRing = Ring(go);
			b.inkBolt1 = Bolt(go, "Bolt1"); b.inkBolt2 = Bolt(go, "Bolt2"); b.inkBolt3 = Bolt(go, "Bolt3");
			b.inkTendrils = Tendrils();
			b.bushling1 = Point(go, "Cling1", -2f); b.bushling2 = Point(go, "Cling2", 0f); b.bushling3 = Point(go, "Cling3", 2f);
			go.transform.Find("Model").gameObject.AddComponent<Billboard>();
		});
		var rainables = bushlings = new List<Rainable>();
		Headless.Build(() =>
		{
			foreach (float x in new[] { -4f, 0f, 4f })
			{
				var go = Prop("Bushling", true);
				go.transform.position = new Vector3(x, 0f, 6f);
				SceneParts.Child<Animator>(go, "Model");
				rainables.Add(go.AddComponent<Rainable>());
				go.AddComponent<DLCBushling>().hurtSound = new AudioClip[0];
			}
		});
		return boss;
	}

	static void Rain(List<Rainable> bushlings) => bushlings.ForEach(b => b.SendMessage("OnRain"));

	[Fact]
	public void J54_rained_bushlings_bring_down_the_bush_boss_with_no_damage_taken_resetting_the_music_and_saving_its_puzzle()
	{
		var player = Level("Room14");
		var boss = BushBoss(new Vector3(0f, 0f, 14f), out var bushlings);
		Headless.StepSeconds(1.5f);
		Assert.Equal(CreatureAction.Appearing, boss.currentAction);
		Assert.True(MainCamera.instance.inCutscene);
		Rain(bushlings);
		StepUntil(() => boss.currentAction == CreatureAction.Dying, 10f);
		Assert.True(Volume(MusicQueue.Boss) > 0.5f);
		Assert.All(bushlings, b => Assert.False(b.gameObject.activeSelf));
		Assert.Equal(1f, boss.animator.GetLayerWeight(3));
		StepUntil(() => bushlings[2].gameObject.activeSelf, 8f);
		Assert.Equal(new Vector3(0f, 0f, 14f), boss.transform.position);
		Assert.All(bushlings, b => Assert.True(b.gameObject.activeSelf));
		Headless.StepSeconds(1.5f);
		Assert.Equal(0f, Volume(MusicQueue.Boss), 2);
		Assert.True(Volume(MusicQueue.DLCXylo) > 0.3f);
		Assert.Contains(GameAchievement.DrawnBelowBushBossNoDamage, Save.collectedAchievements);
		Assert.False(MainCamera.instance.inCutscene);
		Assert.Equal(player.maxHealth, player.health);
		Assert.Contains("Room14BushBoss", Reloaded().drawnBelowData.completedPuzzles);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J54_the_bush_boss_slams_the_player_in_reach_and_then_its_defeat_earns_no_no_damage_achievement()
	{
		var player = Level("Room14");
		var boss = BushBoss(new Vector3(20f, 0f, 0f), out var bushlings);
		float max = player.health;
		StepUntil(() => player.health < max, 15f);
		Assert.Equal(max - 0.5f, player.health);
		Assert.InRange(boss.transform.position.x, 4f, 5f);
		Assert.Equal(-1f, boss.transform.localScale.x);
		Rain(bushlings);
		StepUntil(() => boss.defeated, 10f);
		StepUntil(() => bushlings[2].gameObject.activeSelf, 8f);
		Headless.StepSeconds(1.5f);
		Assert.Contains("Room14BushBoss", Completed);
		Assert.DoesNotContain(GameAchievement.DrawnBelowBushBossNoDamage, Save.collectedAchievements);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J55_tentacles_hurt_and_push_the_player_until_the_drill_cart_rams_the_tentacle_boss_and_opens_the_way()
	{
		var player = Level("Room22");
		player.rigidbody.isKinematic = false;
		player.rigidbody.useGravity = false;
		TentacleBoss boss = null;
		DrillCart cart = null;
		Headless.Build(() =>
		{
			var go = Prop("TentacleBoss", true);
			go.transform.position = new Vector3(30f, 0f, 24f);
			go.AddComponent<BoxCollider>().size = new Vector3(6f, 6f, 6f);
			go.GetComponent<BoxCollider>().isTrigger = true;
			SceneParts.Child<Animator>(go, "Model");
			boss = go.AddComponent<TentacleBoss>();
			boss.puke = SceneParts.Child<Animator>(go, "Puke");
			boss.puke.gameObject.SetActive(false);
			boss.deathParticles = SceneParts.Child<ParticleSystem>(go, "Death");
			boss.cartSmokeParticles = SceneParts.Child<ParticleSystem>(go, "CartSmoke");
			boss.deathParticles.gameObject.SetActive(false);
			boss.cartSmokeParticles.gameObject.SetActive(false);
			boss.revealFinalBossPath = Prop("FinalBossPath");
			boss.puzzle = Prop("TentaclePuzzle", true).AddComponent<DestroyOneChild>();
			boss.puzzle.key = "Room22Tentacles";
			boss.puzzle.IncompleteVersion = Prop("Blocked", true);
			boss.puzzle.CompletedVersion = Prop("Open");
			boss.tentacles = new TentacleBossTentacle[4];
			for (int i = 0; i < 4; i++)
			{
				var t = Prop("Tentacle", true);
				t.AddComponent<BoxCollider>().size = new Vector3(3f, 6f, 3f);
				t.AddComponent<AudioSource>();
				SceneParts.Child<Animator>(t, "Model");
				boss.tentacles[i] = t.AddComponent<TentacleBossTentacle>();
			}
			for (float z = -20f; z <= 20f; z += 4f) Prop("Track", true).AddComponent<TrackPiece>().transform.position = new Vector3(30f, 0f, z);
			var c = Prop("DrillCart", true);
			c.tag = "Drill";
			c.transform.position = new Vector3(30f, 0f, -20f);
			c.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
			c.AddComponent<Rigidbody>().isKinematic = true;
			SceneParts.Child<Animator>(c, "Model");
			cart = c.AddComponent<DrillCart>();
		});
		TentacleBossTentacle up = null;
		Headless.Step();
		StepUntil(() => (up = System.Array.Find(boss.tentacles, t => t.gameObject.activeSelf && t.GetComponent<Collider>().enabled)), 40f);
		float max = player.health;
		player.transform.position = up.transform.position + Vector3.right;
		Headless.Step(2);
		Assert.Equal(max - 1f, player.health);
		Assert.True(player.rigidbody.velocity.x > 40f);
		Headless.StepSeconds(1.5f);
		Assert.All(boss.tentacles, t => Assert.False(t.gameObject.activeSelf));
		player.rigidbody.velocity = Vector3.zero;
		player.transform.position = boss.transform.position;
		Headless.Step(3);
		Assert.False(boss.deathParticles.gameObject.activeSelf);

		cart.moveTrigger = true;
		StepUntil(() => cart.destroying, 15f);
		Assert.True(cart.stuck);
		Assert.False(cart.enabled);
		Assert.True(MainCamera.instance.inCutscene);
		Headless.StepSeconds(5.2f);
		Assert.True(boss.revealFinalBossPath.activeSelf);
		Assert.Contains(GameAchievement.DrawnBelowFinalBoss, Save.collectedAchievements);
		Assert.Contains("Room22Tentacles", Completed);
		Headless.StepSeconds(3.2f);
		Assert.False(boss);
		Assert.False(MainCamera.instance.inCutscene);
		Assert.Contains("Room22Tentacles", Reloaded().drawnBelowData.completedPuzzles);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J57_a_key_wakes_the_mimic_chest_which_chases_the_player_until_sword_hits_kill_it()
	{
		var player = Level("Room5");
		var mimic = Enemy<EnemyMimicChest>(new Vector3(12f, 0f, 0f), 4f, (m, go) =>
		{
			m.speed = 2f;
			m.sightTrigger = Sphere<PlayerTrigger>(go, "Sight", 20f);
			m.attackTrigger = Sphere<PlayerTrigger>(go, "Attack", 2f);
			m.damageTrigger = Sphere<PlayerTriggerPersistent>(go, "Bite", 2.5f);
			m.damagePlayerTrigger = Sphere<DamagePlayerTrigger>(go, "Touch", 1f, false);
			SceneParts.Child<BoxCollider>(go, "Bounds").gameObject.AddComponent<InteractableBounds>();
			go.AddComponent<EnemyMimicChestInteractable>();
		});
		var chest = mimic.GetComponent<EnemyMimicChestInteractable>();
		Headless.StepSeconds(1f);
		chest.Interact(ToolType.Pickaxe, 3f);
		Headless.StepSeconds(1f);
		Assert.False(mimic.unlocked);
		Assert.Equal(12f, mimic.transform.position.x);

		chest.Interact(ToolType.Key);
		Headless.Step(2);
		Assert.True(mimic.unlocked);
		Headless.StepSeconds(1.1f);
		Assert.True(mimic.damagePlayerTrigger.gameObject.activeSelf);
		Headless.StepSeconds(1f);
		Assert.True(mimic.transform.position.x < 9f);

		Hit(chest, 2f);
		Assert.Equal(2f, mimic.health);
		Assert.True(mimic.transform.position.x > 8f);
		Headless.StepSeconds(0.6f);
		Hit(chest, 2f);
		Assert.Equal(CreatureAction.Dying, mimic.currentAction);
		Assert.False(mimic.damagePlayerTrigger.gameObject.activeSelf);
		Headless.StepSeconds(2.5f);
		Assert.False(mimic);
		Assert.Equal(player.maxHealth, player.health);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J57_the_mimic_door_s_tendrils_hurt_the_player_in_the_doorway_and_close_it_again_once_the_player_has_left()
	{
		var player = Level("Room6");
		player.transform.position = new Vector3(0f, 0f, 4f);
		MimicDoor door = null;
		Headless.Build(() =>
		{
			var go = Prop("MimicDoor", true);
			go.transform.position = new Vector3(0f, 0f, 6f);
			go.AddComponent<AudioSource>();
			SceneParts.Child<Animator>(go, "Model");
			SceneParts.Child<BoxCollider>(go, "Bounds").gameObject.AddComponent<InteractableBounds>();
			door = go.AddComponent<MimicDoor>();
			door.supportedToolTypes = new List<ToolType> { ToolType.None };
			door.mimicTendrils = SceneParts.Child<Animator>(go, "Tendrils");
			door.mimicTendrils.gameObject.SetActive(false);
			door.tendrilTrigger = Sphere<PlayerTrigger>(go, "TendrilReach", 5f, false);
			door.tendrilDamage = Sphere<DamagePlayerTrigger>(go, "TendrilGrab", 4f, false);
			door.tendrilDamage.damage = 0.5f;
		});
		Headless.Step();
		float max = player.health;
		door.Interact(ToolType.None);
		Headless.Step(3);
		Assert.True(door.open);
		Assert.True(door.mimicTendrils.gameObject.activeSelf);
		Assert.Equal(max - 0.5f, player.health);
		Assert.False(door.enableInteraction);

		player.transform.position = new Vector3(0f, 0f, -12f);
		Headless.StepSeconds(5f);
		Assert.True(door.open);
		Headless.StepSeconds(2f);
		Assert.False(door.open);
		Assert.False(door.mimicTendrils.gameObject.activeSelf);
		Assert.False(door.tendrilDamage.gameObject.activeSelf);
		Assert.True(door.enableInteraction);
		Assert.Equal(max - 0.5f, player.health);
		Assert.Empty(Headless.Exceptions);
	}

	// The last fight's room: the ink well with its ending cutscene and trigger, and the final boss (over the player) with its clone prefab.
	static DLCFinalBoss FinalBoss(out FinalBossInkWell well)
	{
		SaveFriend();
		Headless.RegisterAsset("Drawing Data/Zarp", new TextAsset(Newtonsoft.Json.JsonConvert.SerializeObject(SceneParts.StickmanData("ZARP"))));
		DrawingManager.instance.iceCubeObject = IceCube();
		FinalBossInkWell w = null;
		DLCFinalBoss boss = null;
		Headless.Build(() =>
		{
			var ending = Prop("Ending");
			var go = Prop("InkWell", true);
			go.transform.position = new Vector3(0f, 0f, 60f);
			go.AddComponent<Animator>();
			go.AddComponent<AudioSource>();
			w = go.AddComponent<FinalBossInkWell>();
			w.endingCutscene = Scene("DLCEndingCutscene", ending);
			w.endingTrigger = Sphere<PlayerTrigger>(go, "Reach", 4f);
			var clone = Prop("EvilClone", true);
			clone.AddComponent<Rigidbody>().isKinematic = true;
			clone.AddComponent<CapsuleCollider>();
			var c = clone.AddComponent<EvilStickmanClone>();
			c.damagePlayerTrigger = SceneParts.Child<CapsuleCollider>(clone, "Touch");
			c.damagePlayerTrigger.isTrigger = true;
			c.damagePlayerTrigger.gameObject.AddComponent<DamagePlayerTrigger>().damage = 0.5f;
			clone.AddComponent<SwordableStickman>();
			var b = Prop("FinalBoss", true);
			b.AddComponent<AudioSource>();
			boss = b.AddComponent<DLCFinalBoss>();
			boss.renderersParent = SceneParts.Child<Transform>(b, "Renderers").gameObject;
			SceneParts.Child<Animator>(boss.renderersParent, "Model");
			boss.supportedToolTypes = new List<ToolType> { ToolType.Sword };
			boss.shadow = SceneParts.Child<SpriteRenderer>(b, "Shadow");
			boss.suckerTrigger = Sphere<PlayerTriggerPersistent>(b, "Sucker", 3f);
			boss.damageTrigger = Sphere<DamagePlayerTrigger>(b, "Damage", 1f, false);
			SceneParts.Child<BoxCollider>(b, "Iceable").gameObject.AddComponent<IceableBounds>();
			boss.gibbering = SceneParts.Child<AudioSource>(b, "Gibbering");
			boss.deathParticles = SceneParts.Child<ParticleSystem>(b, "Death");
			boss.deathParticles.gameObject.SetActive(false);
			boss.stickmanClonePrefab = Headless.MakePrefab(clone).GetComponent<EvilStickmanClone>();
		});
		well = w;
		return boss;
	}

	// The player steps aside while the boss drops at it: the boss lands where the player stood, and can be struck.
	static void Dodge(DLCFinalBoss boss, Player player)
	{
		StepUntil(() => !boss.renderersParent.activeSelf, 8f);
		StepUntil(() => boss.renderersParent.activeSelf, 5f);
		player.transform.position += new Vector3(8f, 0f, 0f);
		StepUntil(() => boss.enableInteraction, 3f);
	}

	// Two sword hits kill the new clone (it then sinks into the ink well, which fills).
	static void KillClone()
	{
		EvilStickmanClone clone = null;
		StepUntil(() => clone = Object.FindObjectOfType<EvilStickmanClone>(), 1f);
		Headless.Step(3);
		var sword = clone.GetComponent<SwordableStickman>();
		Hit(sword, 4f);
		Headless.StepSeconds(0.6f);
		Hit(sword, 4f);
		Assert.True(clone.isDead);
	}

	[Fact]
	public void J56_the_final_boss_sucks_the_player_takes_sword_and_frozen_hits_spawns_three_clones_and_the_filled_well_loads_the_ending()
	{
		var player = Level("Room30", hud: true);
		var boss = FinalBoss(out var well);
		float max = player.health;
		Headless.StepSeconds(1.5f);
		Assert.InRange(player.transform.position.z, 3.5f, 4f);
		Assert.False(player.allowMovement);
		StepUntil(() => player.health == max - 1.5f, 4f);
		Headless.StepSeconds(0.5f);
		Assert.InRange(player.transform.position.z, 0f, 0.5f);
		Assert.True(player.allowMovement);

		StepUntil(() => !boss.renderersParent.activeSelf, 8f);
		player.transform.position = new Vector3(0f, 0f, 35f);
		Dodge(boss, player);
		Assert.Equal(27f, boss.transform.position.z);
		Hit(boss, 4f);
		Assert.Equal(9f, boss.hp);
		var ice = boss.GetComponentInChildren<IceableBounds>();
		foreach (float hp in new[] { 6f, 3f, 0f })
		{
			Dodge(boss, player);
			ice.OnIced();
			Headless.Step(2);
			Hit(boss, 4f);
			Assert.Equal(hp, boss.hp);
			KillClone();
		}
		StepUntil(() => !boss, 8f);
		Assert.Equal(max - 1.5f, player.health);

		player.transform.position = well.transform.position;
		StepUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "DLCEnding", 6f);
		Assert.Contains(GameAchievement.DrawnBelowFinalFinalBoss, Save.collectedAchievements);
		Assert.Contains(GameAchievement.DrawnBelowNoHearts, Save.collectedAchievements);
		Assert.DoesNotContain(GameAchievement.DrawnBelowHardcore, Save.collectedAchievements);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J41_without_a_scientist_frogs_killed_by_the_sword_leave_the_others_hopping_faster()
	{
		var player = Level();
		player.transform.position = new Vector3(-4f, 0f, 20f);
		var boss = Frogs(3, null, out var pole);
		var frogs = new List<EnemyBossFrog>(boss.GetComponentsInChildren<EnemyBossFrog>(true));
		Headless.StepSeconds(5f);
		Assert.True(frogs.TrueForAll(f => f.gameObject.activeSelf));

		Hit(frogs[0].GetComponentInChildren<SwordableCreature>(), 4f);
		Assert.Equal(CreatureAction.Dying, frogs[0].currentAction);
		Headless.StepSeconds(2.2f);
		Assert.False(frogs[0]);
		Assert.Equal(15f, boss.cycleTime);
		Assert.All(frogs.GetRange(1, 2), f => Assert.Equal(2f, f.hopCycleTime));
		Assert.All(frogs.GetRange(1, 2), f => Assert.Equal(2.5f, f.speed));

		Hit(frogs[1].GetComponentInChildren<SwordableCreature>(), 4f);
		Headless.StepSeconds(2.2f);
		Assert.Equal(10f, boss.cycleTime);
		Assert.Equal(1f, frogs[2].hopCycleTime);
		Assert.Equal(3.125f, frogs[2].speed);
		Assert.True(boss.enabled);
		Assert.Equal(0, pole.hitCount);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J38_a_slam_misses_a_player_who_stepped_away_and_a_pit_rat_without_a_defeat_cutscene_still_counts_as_beaten()
	{
		var player = Level();
		var rat = PitRat(null);
		rat.Appear();
		StepUntil(() => rat.currentAction == CreatureAction.Attack1, 14f);
		float health = player.health;
		player.transform.position = new Vector3(0f, 0f, 12f);
		Headless.StepSeconds(1.2f);
		Assert.Equal(health, player.health);

		Burn(rat, DamageSource.InkDestroy, 8f);
		Assert.Equal(CreatureAction.Dying, rat.currentAction);
		Assert.False(CutsceneController.instance.cutsceneIsActive);
		Assert.Contains(GameAchievement.BeatFirstBoss, Save.collectedAchievements);
		Assert.Contains("BeatFirstBoss", Steamworks.SteamUserStats.Achievements);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J50_ending_a_possession_that_never_began_does_nothing_and_with_every_puzzle_piece_the_friend_is_saved()
	{
		var player = Level(hud: true);
		var friend = Friend(new Vector3(3f, 0f, 0f));
		Headless.Step();
		friend.endPossessionTrigger = true;
		Headless.Step(2);
		Assert.False(Save.evilDefeated);
		Assert.NotEqual(9, Save.lastLevel);
		Assert.Equal(player.maxHealth, player.health);

		Save.collectedPuzzlePieces.AddRange((PuzzlePieceID[])System.Enum.GetValues(typeof(PuzzlePieceID)));
		friend.PossessPlayer();
		Headless.StepSeconds(0.5f);
		friend.EndPossession();
		Assert.True(Save.friendSaved);
		Assert.Contains(GameAchievement.SaveFriend, Save.collectedAchievements);
		Assert.True(Reloaded().saveData.friendSaved);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J48_away_from_the_barrel_the_snake_s_final_charge_rears_up_and_crushes_the_player()
	{
		var player = Level();
		var snake = Snake(new Vector3(30f, 0f, 0f), out _, out _);
		snake.barrel = Trigger<PlayerTrigger>(new Vector3(-40f, 0f, 0f), 6f);
		Trigger<SnakeBossTrigger>(Vector3.zero, 6f).snakeBoss = snake;
		snake.StartWakeUp();
		snake.StartMoving();
		StepUntil(() => snake.isRearup, 3f);
		StepUntil(() => player.isDead, 3f);
		Assert.False(player.allowMovement);
		Assert.False(snake.isDead);
		Assert.Empty(Headless.Exceptions);
	}
}
