using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Enemies built as their prefabs hold them: a rigidbody without gravity, a body box, an animated "Model" with a renderer,
// sight/attack/damage spheres with PlayerTrigger(s), beside the player of SceneParts.
public class EnemyTests : GameTest
{
	static T Foe<T>(Vector3 at, float sight, float attack, float bite, System.Action<T> setup = null) where T : Creature
	{
		T foe = null;
		Headless.Build(() =>
		{
			var go = new GameObject(typeof(T).Name);
			go.transform.position = at;
			var body = go.AddComponent<Rigidbody>();
			body.useGravity = false;
			body.isKinematic = true;
			go.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
			SceneParts.Child<MeshRenderer>(SceneParts.Child<Animator>(go, "Model").gameObject, "Sprite");
			foe = go.AddComponent<T>();
			foe.hurtSound = new AudioClip[0];
			if (sight > 0f) foe.sightTrigger = Sphere<PlayerTrigger>(go, "Sight", sight);
			if (foe is Enemy enemy)
			{
				if (attack > 0f) enemy.attackTrigger = Sphere<PlayerTrigger>(go, "Attack", attack);
				if (bite > 0f) enemy.damageTrigger = Sphere<PlayerTriggerPersistent>(go, "Damage", bite);
			}
			setup?.Invoke(foe);
		});
		return foe;
	}

	static P Sphere<P>(GameObject parent, string name, float radius) where P : Component
	{
		var sphere = SceneParts.Child<SphereCollider>(parent, name);
		sphere.radius = radius;
		sphere.isTrigger = true;
		return sphere.gameObject.AddComponent<P>();
	}

	// What a sword click hits on a creature: SwordableCreature with its bounds on the interactable layer and its reach trigger.
	static SwordableCreature Swordable(GameObject creature)
	{
		var sword = SceneParts.Child<SwordableCreature>(creature, "Swordable");
		var bounds = SceneParts.Child<BoxCollider>(sword.gameObject, "Bounds");
		bounds.size = new Vector3(3f, 3f, 3f);
		bounds.gameObject.layer = SceneParts.InteractableLayer;
		bounds.gameObject.AddComponent<InteractableBounds>();
		Sphere<PlayerTrigger>(sword.gameObject, "Reach", 5f);
		return sword;
	}

	// FXManager with its five effect prefabs (each an FXObject over a sprite).

	static FXObject Shown(FXType type) => System.Array.Find(Object.FindObjectsOfType<FXObject>(), f => f.fxType == type && f.transform.GetChild(0).gameObject.activeSelf);

	static List<string> Heard(string key)
	{
		var heard = new List<string>();
		Messenger.instance.Subscribe(key, m => heard.Add(m.message));
		return heard;
	}

	static void StepUntil(System.Func<bool> done, float seconds = 5f)
	{
		for (int i = 0; i < seconds * 60 && !done(); i++) Headless.Step();
	}

	// The level's music (SceneParts.Music), settled on Calm.
	static void Music()
	{
		SceneParts.Music();
		Headless.StepSeconds(2.5f);
	}

	// The track a player hears loudest.
	static string Playing() => System.Array.Find(new[] { "Calm", "Combat", "Special1", "Special2" },
		n => MusicController.instance.transform.Find(n).GetComponent<AudioSource>().volume > MusicController.instance.masterVolume * 0.9f);

	static GameObject Off(Component parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		go.SetActive(false);
		return go;
	}

	// What ice reaches on a creature: IceableCreatureBounds on a box; and the ice cube prefab that DrawingManager holds.
	static void Iceable(GameObject creature)
	{
		var box = SceneParts.Child<BoxCollider>(creature, "Iceable");
		box.size = new Vector3(3f, 3f, 3f);
		box.gameObject.AddComponent<IceableCreatureBounds>();
	}

	static void IceCube()
	{
		var cube = new GameObject("IceCube");
		SceneParts.Child<Animator>(cube, "Cube");
		DrawingManager.instance.iceCubeObject = Headless.MakePrefab(cube);
	}

	// The pencil bar's pencil, a stroke through the world points (the mouse held down), then the draw controls' done.
	static void Draw(DrawingType type, params Vector3[] points)
	{
		DrawingManager.instance.DrawingForNewPencil(type);
		Headless.Step();
		Headless.PressMouse();
		foreach (var p in points)
		{
			Headless.MousePosition = MainCamera.instance.camera.WorldToScreenPoint(p);
			Headless.Step(2);
		}
		Headless.ReleaseMouse();
		Headless.Step(2);
		DrawingManager.instance.CompleteCurrentDrawing();
		Headless.Step();
	}

	[Fact]
	public void J37_a_rat_in_range_chases_lunges_and_bites_the_player()
	{
		var player = SceneParts.Level();
		SceneParts.Fx();
		Headless.StepSeconds(1f);
		GameObject lunge = null;
		var rat = Foe<EnemyRat>(new Vector3(10f, 0f, 0f), 12f, 4f, 1f, r =>
		{
			r.speed = 4f;
			r.damage = 1f;
			r.lungeTrigger = lunge = Off(r, "Lunge");
		});
		Headless.Step();
		float health = player.health;

		StepUntil(() => rat.attackTrigger.playerIsPresent);
		Assert.Equal(CreatureAction.Chasing, rat.currentAction);
		Assert.InRange(rat.transform.position.x, 3f, 9f);
		Assert.Equal(rat.transform, Shown(FXType.Alert).transform.parent);
		Assert.Equal(health, player.health);

		// The attack clip switches the lunge object on for its leap.
		lunge.SetActive(true);
		Headless.StepSeconds(0.8f);
		lunge.SetActive(false);
		Assert.InRange(rat.transform.position.x, -1f, 1.5f);
		Assert.Equal(health - 1f, player.health);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J37_a_sword_kills_a_rat_once_for_its_puzzle_and_glowing_trees_hit_tree_rats_four_times()
	{
		var player = SceneParts.Level();
		SceneParts.Tool(DrawingType.Sword);
		SceneParts.Fx();
		var killed = Heard("rat");
		EnemyRat Rat(float x, float health, bool treeRat) => Foe<EnemyRat>(new Vector3(x, 0f, 0f), 0f, 0f, 0f, r =>
		{
			r.health = r.maxHealth = health;
			r.extraVulnerableToTrees = treeRat;
			r.lungeTrigger = Off(r, "Lunge");
			r.tag = "InkEnemy";
			Swordable(r.gameObject);
		});
		var rat = Rat(6f, player.activeTool.toolPower, false);
		var treeRat = Rat(-20f, 4f, true);
		var plainRat = Rat(-40f, 4f, false);
		Headless.Build(() =>
		{
			foreach (float x in new[] { -20f, -40f })
			{
				var glow = new GameObject("TreeGlow");
				glow.transform.position = new Vector3(x, 0f, 0f);
				Sphere<InkDestroy>(glow, "Zone", 3f).damage = 1f;
			}
		});
		Headless.Step(3);
		Assert.Equal(CreatureAction.Dying, treeRat.currentAction);
		Assert.Equal(3f, plainRat.health);

		SceneParts.Click(rat.transform.position);
		Headless.StepSeconds(1f);
		SceneParts.Swing(player);
		Assert.Equal(CreatureAction.Dying, rat.currentAction);
		Assert.NotNull(Shown(FXType.Slash));
		Assert.False(rat.Hurt(1f, DamageSource.Sword));
		Assert.Equal(new[] { "killed", "killed" }, killed);

		Headless.StepSeconds(2.5f);
		Assert.False(rat);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J37_a_pit_rat_rises_when_the_player_comes_near_with_a_cinematic_and_combat_music_and_ice_misses_it_hidden()
	{
		SceneParts.Level();
		Music();
		IceCube();
		var pit = Foe<EnemyPitRat>(new Vector3(30f, 0f, 0f), 8f, 4f, 3f, r =>
		{
			r.appearStateName = "PitRat_Appear";
			r.head = SceneParts.Child<Transform>(r.gameObject, "Head");
			Swordable(r.gameObject).enableInteraction = false;
		});
		Headless.Step();
		Assert.Equal(CreatureAction.Hiding, pit.currentAction);
		pit.OnIced();
		Assert.Equal(CreatureAction.Hiding, pit.currentAction);
		Assert.Equal("Calm", Playing());

		Player.instance.transform.position = new Vector3(24f, 0f, 0f);
		Headless.Step(3);
		Assert.True(pit.animator.GetCurrentAnimatorStateInfo(0).IsName("PitRat_Appear"));
		Assert.True(MainCamera.instance.inCutscene && MainCamera.instance.preventDamage);
		Assert.Equal(pit.head.position + new Vector3(3f, 3f, 0f), MainCamera.instance.targetVector);
		Assert.True(pit.GetComponentInChildren<SwordableCreature>().enableInteraction);

		// The appear clip ends in the default state.
		pit.animator.Play("Default");
		Headless.StepSeconds(2.5f);
		Assert.True(pit.appeared);
		Assert.False(MainCamera.instance.inCutscene);
		Assert.Equal("Combat", Playing());
		Assert.Empty(Headless.Exceptions);
	}

	static EnemyBat Bat(Vector3 at) => Foe<EnemyBat>(at, 12f, 5f, 2.5f, b =>
	{
		b.speed = 2f;
		b.chargeSpeed = 3f;
		b.attackDuration = 1f;
		b.damageOnTime = 0.3f;
		SceneParts.Child<Billboard>(b.gameObject, "Billboard");
		Iceable(b.gameObject);
		Swordable(b.gameObject);
	});

	// The bat's animator goes to its attack clip once "Attacking" is set; the stand-in animator is moved there by hand.
	static void Dive(EnemyBat bat) => bat.animator.Play("InkEnemy_Bat_Attack");

	[Fact]
	public void J39_a_bat_that_sights_the_player_shows_an_alert_charges_and_dives_into_a_bite()
	{
		var player = SceneParts.Level();
		SceneParts.Fx();
		Headless.StepSeconds(1f);
		var bat = Bat(new Vector3(14f, 0f, 0f));
		Headless.Step();
		Assert.True(bat.animator.GetCurrentAnimatorStateInfo(0).IsName("InkEnemy_Bat_Hanging"));
		float health = player.health;

		StepUntil(() => bat.attackTrigger.playerIsPresent);
		Assert.Equal(3f, Shown(FXType.Alert).transform.position.y);
		Assert.Equal(bat.chargeSpeed, bat.speed);
		Headless.StepSeconds(0.5f);
		float x = bat.transform.position.x;
		Assert.InRange(x, 5f, 8f);
		Assert.Equal(health, player.health);

		Dive(bat);
		Headless.StepSeconds(0.5f);
		Assert.InRange(bat.transform.position.x, 1f, x - 2f);
		Assert.Equal(health - bat.damage, player.health);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J39_ice_drawn_over_a_diving_bat_holds_it_in_a_cube_until_it_thaws()
	{
		var player = SceneParts.Level();
		IceCube();
		var bat = Bat(new Vector3(9f, 0f, 0f));
		bat.thawTime = 3f;
		StepUntil(() => bat.attackTrigger.playerIsPresent);
		Headless.StepSeconds(0.2f);
		float health = player.health;
		var at = bat.transform.position;

		Draw(DrawingType.Ice, at + new Vector3(-2f, 5f, 0f), at + new Vector3(2f, 5f, 0f));
		Assert.Equal(CreatureAction.Frozen, bat.currentAction);
		var cube = bat.transform.Find("IceCube(Clone)");
		Assert.Equal(new Vector3(0f, -2f, -0.5f), cube.localPosition);
		Assert.True(cube.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Frozen"));
		Dive(bat);
		Headless.StepSeconds(2f);
		Assert.Equal(at, bat.transform.position);
		Assert.Equal(health, player.health);

		Headless.StepSeconds(1.5f);
		Assert.NotEqual(CreatureAction.Frozen, bat.currentAction);
		Assert.True(cube.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Melt"));
		Assert.Equal(1f, bat.animator.speed);
		Assert.Empty(Headless.Exceptions);
	}

	static EnemyFrog Frog(Vector3 at) => Foe<EnemyFrog>(at, 0f, 0f, 0f, f =>
	{
		f.damage = 1f;
		f.gameObject.AddComponent<AudioSource>();
		f.sprites = SceneParts.Child<Transform>(f.gameObject, "Sprites").gameObject;
		f.tongueTargetPivot = SceneParts.Child<Transform>(f.gameObject, "TonguePivot");
		f.tongueBackPivot = SceneParts.Child<Transform>(f.gameObject, "TongueBackPivot");
		var tip = Sphere<TongueTarget>(f.tongueTargetPivot.gameObject, "TongueTip", 1f);
		tip.enemy = f;
		tip.gameObject.AddComponent<MeshRenderer>();
		f.tongueTarget = tip.gameObject;
		f.tongueBackMesh = SceneParts.Child<MeshRenderer>(f.tongueBackPivot.gameObject, "TongueBack").gameObject;
		f.tongue = SceneParts.Child<LineRenderer>(f.gameObject, "Tongue").gameObject.AddComponent<AnchoredLineRenderer>();
		f.tongue.target = tip.transform;
		Iceable(f.gameObject);
	});

	static bool TongueOut(EnemyFrog frog) => frog.tongueTarget.GetComponent<Renderer>().enabled;

	[Fact]
	public void J40_a_frog_warns_then_its_tongue_hits_the_player_in_its_arc_and_pulls_back()
	{
		var player = SceneParts.Level();
		var frog = Frog(new Vector3(0f, 0f, 8f));
		Headless.Step();
		float health = player.health;

		Headless.StepSeconds(1.2f);
		Assert.False(TongueOut(frog));
		Assert.Equal(health, player.health);

		Headless.StepSeconds(0.4f);
		Assert.True(TongueOut(frog) && frog.tongue.GetComponent<Renderer>().enabled);
		Assert.Equal(health - 1f, player.health);
		Assert.InRange(frog.tongueTarget.transform.position.z, -10f, 3f);

		Headless.StepSeconds(1.5f);
		Assert.False(TongueOut(frog));
		Assert.Equal(8f, frog.tongueTarget.transform.position.z, 1);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J40_a_frog_spares_a_player_behind_it_and_ice_stops_its_tongue_until_it_thaws()
	{
		var player = SceneParts.Level();
		var frog = Frog(new Vector3(0f, 0f, -10f));
		frog.thawTime = 2f;
		Headless.Step();
		float health = player.health;
		Headless.StepSeconds(3f);
		Assert.False(TongueOut(frog));
		Assert.Equal(health, player.health);

		player.transform.position = new Vector3(0f, 0f, -20f);
		Headless.StepSeconds(1f);
		Draw(DrawingType.Ice, new Vector3(-2f, 0f, -10f), new Vector3(2f, 0f, -10f));
		Assert.Equal(CreatureAction.Frozen, frog.currentAction);
		Headless.StepSeconds(1.5f);
		Assert.False(TongueOut(frog));
		Assert.Equal(health, player.health);

		Headless.StepSeconds(4.5f);
		Assert.Equal(CreatureAction.None, frog.currentAction);
		Assert.Equal(health - 1f, player.health);
		Assert.Empty(Headless.Exceptions);
	}

	// The level's ground, where clicks and drawings land.
	static void Ground() => Headless.Build(() =>
	{
		var ground = new GameObject("Terrain") { tag = "Terrain", layer = LayerConstants.Terrain }.AddComponent<BoxCollider>();
		ground.size = new Vector3(400f, 1f, 400f);
		ground.transform.position = new Vector3(0f, -0.5f, 0f);
	});

	static EnemyGhost Ghost(Vector3 at, float sight = 10f) => Foe<EnemyGhost>(at, sight, 3f, 2f, g =>
	{
		g.speed = 3f;
		g.attackDuration = 1f;
		g.damageOnTime = 0.5f;
		g.lungeSpeed = 6f;
		g.appearWait = 1f;
		g.angeredTime = 1f;
		g.idleTimeBeforeHide = 2f;
		g.moodController = Off(g, "Mood").AddComponent<NPCMoodProximity>();
	});

	[Fact]
	public void J42_a_ghost_appears_as_the_player_comes_the_music_turns_to_combat_it_attacks_then_hides_when_left()
	{
		var player = SceneParts.Level();
		Music();
		var ghost = Ghost(new Vector3(7f, 0f, 0f));
		Headless.Step(3);
		float health = player.health;
		Assert.Equal(CreatureAction.Appearing, ghost.currentAction);
		Headless.StepSeconds(0.8f);
		Assert.Equal(7f, ghost.transform.position.x);
		Assert.False(ghost.moodController.gameObject.activeSelf);

		Headless.StepSeconds(3f);
		Assert.True(ghost.moodController.gameObject.activeSelf);
		Assert.InRange(ghost.transform.position.x, 0f, 6f);
		Assert.Equal(health - 1f, player.health);
		Assert.Equal("Combat", Playing());

		player.transform.position = new Vector3(-60f, 0f, 0f);
		Headless.StepSeconds(3f);
		Assert.Equal(CreatureAction.Hiding, ghost.currentAction);
		Assert.False(ghost.moodController.gameObject.activeSelf);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J42_an_appeared_ghost_creeps_only_while_the_player_moves_and_one_without_sight_is_refused()
	{
		var player = SceneParts.Level();
		var ghost = Ghost(new Vector3(11f, 0f, 0f), 13f);
		Ghost(new Vector3(-30f, 0f, 0f), 0f);
		Headless.Step();
		Assert.Contains(Headless.Exceptions, e => e.Message == "Ghosts must have a sight trigger set up!");
		Headless.Exceptions.Clear();

		Headless.StepSeconds(2.5f);
		float x = ghost.transform.position.x;
		Headless.StepSeconds(1f);
		Assert.Equal(x, ghost.transform.position.x);

		Ground();
		SceneParts.Click(new Vector3(-20f, 0f, 0f));
		Headless.StepSeconds(0.3f);
		Assert.True(player.moving);
		Assert.True(ghost.transform.position.x < x - 0.5f);
		Assert.Empty(Headless.Exceptions);
	}

	static EnemyGoblink Goblink(Vector3 at, float sight = 6f) => Foe<EnemyGoblink>(at, sight, 3f, 4f, g =>
	{
		g.sleeping = true;
		g.speed = 2f;
		g.alertTime = 0.5f;
	});

	static ChoppableWoodFence Fence(Vector3 at) => SceneParts.Interactable<ChoppableWoodFence>(at, new[] { ToolType.Pickaxe, ToolType.Sword }, f =>
	{
		f.maxHealth = 1;
		f.clickBounds = f.transform.Find("Bounds").GetComponent<Collider>();
		f.gameObject.AddComponent<Rigidbody>().useGravity = false;
	});

	[Fact]
	public void J43_chopping_the_fence_wakes_the_goblinks_the_music_follows_and_they_chase_and_hit_the_player()
	{
		var player = SceneParts.Level();
		SceneParts.Tool(DrawingType.Pickaxe);
		Music();
		var fence = Fence(new Vector3(5f, 0f, 0f));
		var goblinks = new[] { Goblink(new Vector3(16f, 0f, 4f), 10f), Goblink(new Vector3(16f, 0f, -4f), 10f) };
		Make<Level7Music>();
		Headless.Step();
		float health = player.health;

		SceneParts.Click(fence.transform.position);
		SceneParts.Swing(player);
		Assert.True(fence.isDead);
		Assert.All(goblinks, g => Assert.False(g.sleeping || g.rigidbody.isKinematic));
		Headless.StepSeconds(2.5f);
		Assert.Equal("Special1", Playing());
		Assert.All(goblinks, g => Assert.Equal(16f, g.transform.position.x));

		player.transform.position = new Vector3(6f, 0f, 0f);
		Headless.StepSeconds(3f);
		Assert.All(goblinks, g => Assert.InRange(g.transform.position.x, 8f, 14f));
		Assert.True(player.health < health);
		Assert.Equal("Combat", Playing());
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J43_a_hit_goblink_wakes_its_neighbours_within_16_and_more_than_three_awake_bring_the_second_theme()
	{
		SceneParts.Level();
		Music();
		var near = new[] { Goblink(new Vector3(40f, 0f, 0f)), Goblink(new Vector3(52f, 0f, 0f)) };
		var far = new[] { Goblink(new Vector3(80f, 0f, 0f)), Goblink(new Vector3(100f, 0f, 0f)) };
		Make<Level7Music>();
		var heard = Heard("goblink");
		Headless.Step();

		Assert.True(near[0].Hurt(1.5f));
		Headless.StepSeconds(0.2f);
		Assert.All(near, g => Assert.False(g.sleeping));
		Assert.All(far, g => Assert.True(g.sleeping && g.rigidbody.isKinematic));
		Headless.StepSeconds(2.5f);
		Assert.Equal("Special1", Playing());

		Messenger.instance.Publish("goblink", new Message(this, "wake"));
		Assert.All(far, g => Assert.False(g.sleeping));
		Headless.StepSeconds(2.5f);
		Assert.Equal("Special2", Playing());

		int count = heard.Count;
		Messenger.instance.Publish("goblink", new Message(this, "wake"));
		Assert.Equal(count + 1, heard.Count);
		Assert.Empty(Headless.Exceptions);
	}

	static EnemyInkBlob Blob(Vector3 at) => Foe<EnemyInkBlob>(at, 0f, 0f, 0f, b =>
	{
		b.colorBuddyIntimidator = true;
		SceneParts.Child<ParticleSystem>(b.gameObject, "Ink").Play();
		Iceable(b.gameObject);
		Swordable(b.gameObject);
	});

	[Fact]
	public void J44_an_ink_blob_patrols_its_ellipse_and_crosses_a_live_wire_drawn_across_its_path()
	{
		SceneParts.Level();
		Ground();
		var blob = Blob(new Vector3(20f, 0f, 0f));
		Wireable Box(float x, bool input) => Make<Wireable>(input ? "Machine" : "Battery", w =>
		{
			w.transform.position = new Vector3(x, 0f, 0f);
			w.gameObject.layer = LayerConstants.Wireable;
			w.gameObject.AddComponent<BoxCollider>();
			w.powerType = PowerType.Blue;
			w.input = input;
		});
		Box(11f, false);
		var machine = Box(29f, true);
		Headless.Step();
		var seen = new List<Vector3>();
		for (int i = 0; i < 12; i++)
		{
			Headless.StepSeconds(0.5f);
			seen.Add(blob.transform.position);
		}
		Assert.All(seen, p => Assert.Equal(1f, Mathf.Pow((p.x - 20f) / 4f, 2f) + Mathf.Pow(p.z / 5f, 2f), 2));
		Assert.InRange(seen.Max(p => p.x) - seen.Min(p => p.x), 7f, 8f);

		while (Mathf.Abs(blob.transform.position.z) < 3f) Headless.Step();
		Draw(DrawingType.Wire, new Vector3(11.5f, 0f, 0f), new Vector3(28.5f, 0f, 0f));
		Headless.Step(3);
		var wire = DrawingManager.instance.wires.GetComponentInChildren<WireDrawing>();
		Assert.Equal(WireState.Stable, wire.wireState);
		Assert.True(machine.activated);

		Headless.StepSeconds(3f);
		Assert.Equal(WireState.Crossed, wire.wireState);
		Assert.False(machine.activated);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J44_ice_stops_a_blob_and_its_ink_and_a_sword_kills_an_intimidator_where_no_level_3_puzzle_waits()
	{
		var player = SceneParts.Level();
		SceneParts.Tool(DrawingType.Sword);
		SceneParts.Fx();
		IceCube();
		var blob = Blob(new Vector3(6f, 0f, 0f));
		blob.health = 1f;
		blob.thawTime = 2f;
		var ink = blob.GetComponentInChildren<ParticleSystem>();
		Headless.StepSeconds(1f);
		void Freeze() => Draw(DrawingType.Ice, blob.transform.position + new Vector3(-2f, 0f, 0f), blob.transform.position + new Vector3(2f, 0f, 0f));

		Freeze();
		var at = blob.transform.position;
		Headless.StepSeconds(1f);
		Assert.Equal(at, blob.transform.position);
		Assert.False(ink.emission.enabled);
		Headless.StepSeconds(1.5f);
		Assert.NotEqual(at, blob.transform.position);
		Assert.True(ink.emission.enabled);

		Freeze();
		SceneParts.Click(blob.transform.position);
		StepUntil(() => player.currentAction == StickmanAction.Attacking);
		SceneParts.Swing(player);
		Assert.Equal(CreatureAction.Dying, blob.currentAction);
		Assert.False(ink.isPlaying);
		Headless.StepSeconds(2.5f);
		Assert.False(blob);
		Assert.Empty(Headless.Exceptions);
	}

	// A fire hazard as levels hold one: choppable (a pickaxe target) with the creature T beside it, its sight sphere and its flame zone.
	static T Flame<T>(Vector3 at, float damage) where T : Creature => SceneParts.Interactable<InteractableDestructable>(at, new[] { ToolType.Pickaxe }, d =>
	{
		var body = d.gameObject.AddComponent<Rigidbody>();
		body.isKinematic = true;
		var flame = d.gameObject.AddComponent<T>();
		flame.hurtSound = new AudioClip[0];
		flame.maxHealth = 1f;
		flame.attidude = CreatureAttitude.Hostile;
		flame.sightTrigger = Sphere<PlayerTrigger>(d.gameObject, "Sight", 8f);
		var zone = Sphere<FlamerockAttackTrigger>(d.gameObject, "Flames", 2f);
		if (flame is EnemyFlameRock rock)
		{
			rock.damage = damage;
			rock.attackTrigger = zone;
			zone.gameObject.SetActive(false);
		}
		else if (flame is EnemyFireColumn column)
		{
			column.damage = damage;
			column.attackTrigger = zone;
			column.flames = zone.gameObject;
			Iceable(d.gameObject);
		}
	}).GetComponent<T>();

	[Fact]
	public void J45_a_flame_rock_charges_then_burns_the_player_in_its_flames_until_it_is_chopped_out()
	{
		var player = SceneParts.Level();
		SceneParts.Tool(DrawingType.Pickaxe);
		var rock = Flame<EnemyFlameRock>(new Vector3(4f, 0f, 0f), 0.5f);
		Headless.Step();
		float health = player.health;
		Headless.StepSeconds(1.2f);
		Assert.True(rock.charging);
		Assert.Equal(health, player.health);

		Headless.StepSeconds(0.6f);
		Assert.True(rock.attacking && rock.attackTrigger.gameObject.activeSelf);
		Assert.True(rock.attackTrigger.transform.position == new Vector3(2f, 0f, 1f));
		Assert.Equal(health - 0.5f, player.health);

		SceneParts.Click(rock.transform.position);
		SceneParts.Swing(player);
		Headless.Step(2);
		Assert.Equal(CreatureAction.Dying, rock.currentAction);
		float left = player.health;
		Headless.StepSeconds(1.5f);
		Assert.Equal(left, player.health);
		Headless.StepSeconds(1f);
		Assert.False(rock);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J45_a_fire_column_burns_whoever_stands_in_it_until_ice_holds_it_and_exploding_puts_its_flames_out()
	{
		var player = SceneParts.Level();
		IceCube();
		float health = player.health;
		var column = Flame<EnemyFireColumn>(new Vector3(2f, 0f, 0f), 1f);
		Headless.StepSeconds(0.3f);
		Assert.Equal(health - 1f, player.health);
		Headless.StepSeconds(0.4f);
		Assert.Equal(health - 2f, player.health);

		Draw(DrawingType.Ice, new Vector3(0f, 0f, 0f), new Vector3(4f, 0f, 0f));
		Assert.Equal(CreatureAction.Frozen, column.currentAction);
		health = player.health;
		Headless.StepSeconds(1f);
		Assert.Equal(health, player.health);

		column.Explode();
		Assert.False(column.flames.activeSelf);
		Assert.Equal(CreatureAction.Dying, column.currentAction);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J45_a_fire_column_chopped_out_in_the_dungeon_is_saved_and_not_put_back_when_the_room_returns()
	{
		EnemyFireColumn column = null;
		Headless.RegisterScene("Room5", () => column = Flame<EnemyFireColumn>(new Vector3(5f, 0f, 2f), 1f));
		SceneParts.Managers();
		Headless.LoadScene("Room5");
		Headless.Step();
		Assert.True(DLCManager.instance.isDLC);

		column.GetComponent<InteractableDestructable>().Interact(ToolType.Pickaxe, 5f);
		Headless.Step(3);
		Assert.Equal(CreatureAction.Dying, column.currentAction);
		Assert.False(column.flames.activeSelf);
		Headless.StepSeconds(2.5f);
		Assert.Contains(column.puzzleID, SaveGameManager.instance.drawnBelowData.completedPuzzles);
		Assert.True(SaveGameManager.instance.DLCneedsToSave);

		Headless.LoadScene("Room5");
		Headless.Step(2);
		Assert.False(column);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J45_a_flame_jet_fires_after_a_second_burns_the_player_in_its_jet_then_smokes_and_ignores_a_second_fire()
	{
		var player = SceneParts.Level();
		var jet = Make<FlameJet>("FlameJet", j =>
		{
			j.gameObject.AddComponent<AudioSource>();
			j.fire = SceneParts.Child<ParticleSystem>(j.gameObject, "Fire");
			j.smoke = SceneParts.Child<ParticleSystem>(j.gameObject, "Smoke");
			var box = SceneParts.Child<BoxCollider>(j.gameObject, "Jet");
			box.isTrigger = true;
			box.size = new Vector3(3f, 3f, 3f);
			j.damageCollider = box.gameObject.AddComponent<DamageCreatureTrigger>();
			j.damageCollider.damage = 1f;
			j.damageCollider.damageSource = DamageSource.Fire;
			box.gameObject.SetActive(false);
			j.flameTime = 2f;
		});
		Headless.Step();
		float health = player.health;

		jet.Fire();
		Headless.StepSeconds(0.9f);
		Assert.True(jet.fire.isPlaying);
		Assert.Equal(health, player.health);
		jet.Fire();
		Headless.StepSeconds(0.3f);
		Assert.Equal(health - 1f, player.health);

		Headless.StepSeconds(1f);
		Assert.False(jet.damageCollider.gameObject.activeSelf);
		Assert.False(jet.fire.isPlaying);
		Assert.True(jet.smoke.isPlaying);
		Assert.Equal(health - 2f, player.health);
		Assert.Empty(Headless.Exceptions);
	}

	// A pond's piranha: a child of the water, circling the first of its two target points; the level's Liquids beside it.
	static EnemyPiranha Piranha()
	{
		EnemyPiranha fish = null;
		Make<Liquids>();
		Headless.Build(() =>
		{
			var water = new GameObject("Water");
			var a = SceneParts.Child<Transform>(water, "A");
			var b = SceneParts.Child<Transform>(water, "B");
			a.position = new Vector3(-5f, 0f, 0f);
			b.position = new Vector3(5f, 0f, 0f);
			fish = Foe<EnemyPiranha>(new Vector3(-5f, 0f, 3f), 10f, 0f, 1.5f, f =>
			{
				f.transform.SetParent(water.transform, true);
				f.targets = new[] { a, b };
				f.speed = 0.5f;
				f.jumpHeight = 1f;
				f.damage = 1f;
			});
		});
		return fish;
	}

	[Fact]
	public void J46_a_piranha_jumps_across_at_the_player_by_the_water_bites_and_holds_its_bite_for_a_moment()
	{
		var player = SceneParts.Level();
		var fish = Piranha();
		Headless.Step();
		float health = player.health;

		StepUntil(() => fish.jumping, 1f);
		Assert.True(fish.jumping);
		float top = 0f;
		for (int i = 0; i < 55; i++)
		{
			Headless.Step();
			top = Mathf.Max(top, fish.transform.position.y);
		}
		Assert.InRange(top, 0.9f, 1f);
		Assert.Equal(health - 1f, player.health);
		Assert.False(fish.damageTrigger.enabled);

		StepUntil(() => !fish.jumping, 1f);
		Assert.Equal(1, fish.point);
		Assert.True(Vector3.Distance(fish.transform.position, new Vector3(5f, 0f, 3f)) < 0.5f);
		StepUntil(() => fish.jumping, 1f);
		StepUntil(() => !fish.jumping, 2f);
		Assert.Equal(0, fish.point);
		Assert.Equal(health - 2f, player.health);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J46_the_levels_kill_message_freezes_piranhas_that_sink_and_take_their_water_with_them()
	{
		var player = SceneParts.Level();
		var fish = Piranha();
		var water = fish.transform.parent.gameObject;
		Headless.StepSeconds(0.5f);
		float health = player.health;

		Messenger.instance.Publish("piranha", new Message(this, "kill"));
		Messenger.instance.Publish("piranha", new Message(this, "kill"));
		var iced = fish.transform.position;
		Assert.False(fish.damageTrigger.enabled);
		Headless.StepSeconds(2f);
		Assert.Equal(iced.x, fish.transform.position.x);
		Assert.Equal(-2f, fish.transform.position.y, 1);
		Assert.False(fish.jumping);
		Assert.Equal(health, player.health);
		Headless.StepSeconds(2.2f);
		Assert.False(water);
		Assert.Empty(Headless.Exceptions);
	}

	static T Bush<T>(Vector3 at, float scale = 1f, System.Action<T> setup = null) where T : Bushling => Foe<T>(at, 0f, 0f, 0f, b =>
	{
		b.GetComponent<Rigidbody>().isKinematic = false;
		b.transform.localScale = Vector3.one * scale;
		b.gameObject.AddComponent<AudioSource>();
		b.isGood = b is BushlingGood;
		if (b.isGood) b.gameObject.AddComponent<Rainable>();
		setup?.Invoke(b);
	});

	// An evil bushling with its damage sphere and the good bushling prefab it turns into.
	static BushlingEvil Evil(Vector3 at, float scale, bool intimidator)
	{
		Rigidbody good = null;
		Headless.Build(() => good = Headless.MakePrefab(Bush<BushlingGood>(Vector3.zero).gameObject).GetComponent<Rigidbody>());
		return Bush<BushlingEvil>(at, scale, e =>
		{
			e.damageTrigger = Sphere<PlayerTrigger>(e.gameObject, "Damage", 2f);
			e.colorBuddyIntimidator = intimidator;
			e.prefabGoodBushling = good;
		});
	}

	// A colour buddy hidden behind its mask while evil bushlings stand within 50.
	static ColorBuddy MaskedBuddy(Vector3 at) => Foe<ColorBuddy>(at, 0f, 0f, 0f, c =>
	{
		c.id = ColorBuddyID.Level1x1;
		c.ballColor = SceneParts.Child<MeshRenderer>(c.gameObject, "Ball").gameObject;
		c.spots = new GameObject[0];
		c.maskSprite = SceneParts.Child<SpriteRenderer>(c.gameObject, "Mask").gameObject;
		c.cutsceneInfo = new SimpleCutscene { enabled = true };
	});

	[Fact]
	public void J47_a_watered_bushling_grows_beats_the_evil_one_and_its_death_unmasks_the_colour_buddy()
	{
		SceneParts.Level();
		var good = Bush<BushlingGood>(new Vector3(-3f, 0f, 8f));
		var evil = Evil(new Vector3(3f, 0f, 8f), 1f, true);
		var buddy = MaskedBuddy(new Vector3(0f, 0f, 30f));
		var grow = Heard("bushling");
		var killed = Heard("bushlingevil");
		Headless.StepSeconds(1.5f);
		Assert.True(good.hasAppeared && evil.hasAppeared);
		Assert.Equal(1, buddy.intimidators);

		Headless.Build(() =>
		{
			var rain = new GameObject("RainEffect");
			var box = rain.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(3f, 4f, 3f);
			rain.AddComponent<RainEffect>();
			rain.transform.position = good.transform.position;
		});
		Headless.StepSeconds(1f);
		Assert.Equal(new[] { "grow" }, grow);
		Assert.InRange(good.transform.localScale.y, 1.2f, 1.25f);

		StepUntil(() => evil.underAttack, 4f);
		Assert.True(good.attackingBushling);
		Headless.StepSeconds(4.5f);
		Assert.False(evil);
		Assert.Equal(new[] { "killed" }, killed);
		Assert.Contains(Object.FindObjectsOfType<BushlingGood>(), b => b != good);
		Assert.Equal(0, buddy.intimidators);
		Assert.True(MainCamera.instance.inCutscene);

		Headless.StepSeconds(2.2f);
		Assert.False(buddy.maskSprite);
		Assert.False(MainCamera.instance.inCutscene);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J47_an_evil_bushling_bigger_than_its_rival_hurts_the_player_until_a_sword_knocks_it_good_and_as_no_intimidator_masks_no_buddy()
	{
		var player = SceneParts.Level();
		SceneParts.Tool(DrawingType.Sword);
		SceneParts.Fx();
		Bush<BushlingGood>(new Vector3(-3f, 0f, 8f));
		var evil = Evil(new Vector3(3f, 0f, 8f), 1.5f, false);
		Swordable(evil.gameObject);
		var buddy = MaskedBuddy(new Vector3(0f, 0f, 30f));
		var killed = Heard("bushlingevil");
		float health = player.health;
		Headless.StepSeconds(3f);
		Assert.True(evil.attackingPlayer);
		Assert.True(Vector3.Distance(evil.transform.position, player.transform.position) < 1f);
		Assert.InRange(health - player.health, 0.5f, 1.5f);
		Assert.Equal(0f, (health - player.health) % 0.25f, 3);

		SceneParts.Click(evil.transform.position);
		SceneParts.Swing(player);
		Assert.True(evil.underAttack);
		Assert.NotNull(Shown(FXType.Slash));
		float left = player.health;
		Headless.StepSeconds(4.5f);
		Assert.False(evil);
		Assert.Equal(left, player.health);
		Assert.Equal(2, Object.FindObjectsOfType<BushlingGood>().Length);
		Assert.Empty(killed);
		Assert.Equal(0, buddy.intimidators);
		Assert.False(buddy.maskSprite);
		Assert.Empty(Headless.Exceptions);
	}
}
