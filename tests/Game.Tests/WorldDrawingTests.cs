using System.Linq;
using UnityEngine;
using Xunit;
using static SceneParts;

public class WorldDrawingTests : GameTest
{
	Player player;

	public override void Dispose()
	{
		var ex = string.Join("\n", Headless.Exceptions);
		base.Dispose();
		Assert.True(ex == "", ex);
	}

	// A level (SceneParts.Level) on flat ground: a terrain box whose top is y = 0, and the level's Liquids with `patches`.
	void Scene(System.Action<GameObject> patches = null)
	{
		player = Level();
		Headless.Build(() =>
		{
			var ground = new GameObject("Ground") { layer = LayerConstants.Terrain };
			ground.AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
			ground.transform.position = new Vector3(0f, -0.5f, 0f);
			var liquids = new GameObject("Liquids");
			patches?.Invoke(liquids);
			liquids.AddComponent<Liquids>();
		});
		Headless.Step();
	}

	static readonly Color Ink = new Color(0f, 1f, 0f), Lava = new Color(1f, 0.3f, 0f), Water = new Color(0f, 0.2f, 1f), Ice = new Color(0.49f, 0f, 1f);

	// A liquid patch under Liquids as levels hold one: a 24x24 quad on the ground centred at `center`; its material's mask is the
	// render texture its mask camera draws (one pixel a unit), holding `fill` in a disc of `radius` around `pool`.
	static RenderTexture Patch<T>(GameObject liquids, Vector3 center, Vector3 pool, float radius, Color fill) where T : LiquidPatch
	{
		var go = new GameObject(typeof(T).Name);
		go.transform.SetParent(liquids.transform, false);
		go.transform.position = center;
		go.transform.localScale = new Vector3(24f, 24f, 1f);
		var mask = new RenderTexture(24, 24, 0);
		for (int x = 0; x < 24; x++)
			for (int y = 0; y < 24; y++)
				if (Vector2.Distance(new Vector2(center.x - 12f + x, center.z - 12f + y), new Vector2(pool.x, pool.z)) <= radius) mask.SetPixel(x, y, fill);
		var material = new Material((Shader)null);
		material.SetTexture("_Mask", mask);
		go.AddComponent<MeshRenderer>().sharedMaterial = material;
		go.AddComponent<T>();
		return mask;
	}

	// The player's body as the game moves it (not kinematic; no gravity, as the stand-in has no ground to stand on) and the
	// pathfinder the level's player carries.
	void Walker()
	{
		player.rigidbody.isKinematic = false;
		player.rigidbody.useGravity = false;
		Headless.Build(() => player.gameObject.AddComponent<PathfindingComponent>().calculationLimit = 400);
		Headless.Step();
		player.pathfinder = player.GetComponent<PathfindingComponent>();
	}

	static void ClickGround(Vector3 point)
	{
		Headless.MousePosition = MainCamera.instance.camera.WorldToScreenPoint(point);
		Headless.PressMouse();
		Headless.Step();
		Headless.ReleaseMouse();
		Headless.Step();
	}

	// One pointer stroke through world points, one frame a point, then released.
	static void Stroke(params Vector3[] points)
	{
		foreach (var p in points)
		{
			Headless.MousePosition = MainCamera.instance.camera.WorldToScreenPoint(p);
			Headless.PressMouse();
			Headless.Step();
		}
		Headless.ReleaseMouse();
		Headless.Step();
	}

	static Vector3[] Circle(Vector3 center, float radius, int n = 16) =>
		Enumerable.Range(0, n + 1).Select(i => center + new Vector3(Mathf.Cos(i * 2 * Mathf.PI / n), Mathf.Sin(i * 2 * Mathf.PI / n), 0f) * radius).ToArray();

	// A dead tree as levels hold it: the body (tag TreeBody, DeadTree), its trunk box on the Trees layer (tag Tree, TreeBehavior,
	// animator, audio) 8 high and 4 wide, its glow patch, hidden until the tree glows, and the name of the leaves its room loads.
	static DeadTree Tree(Vector3 position, string leaves = "")
	{
		DeadTree tree = null;
		Headless.Build(() =>
		{
			var body = new GameObject("DeadTree") { tag = "TreeBody" };
			body.transform.position = position;
			tree = body.AddComponent<DeadTree>();
			tree.leavesToLoad = leaves;
			var trunk = new GameObject("Tree") { tag = "Tree", layer = LayerConstants.Trees };
			trunk.transform.SetParent(body.transform, false);
			var box = trunk.AddComponent<BoxCollider>();
			box.center = new Vector3(0f, 4f, 0f);
			box.size = new Vector3(4f, 8f, 1f);
			trunk.AddComponent<Animator>();
			trunk.AddComponent<AudioSource>();
			var behavior = trunk.AddComponent<TreeBehavior>();
			var glow = Child<TreeGlow>(body, "Glow");
			glow.gameObject.SetActive(false);
			behavior.glowComponent = glow;
		});
		return tree;
	}

	[Fact]
	public void J28_leaves_drawn_over_a_dead_tree_make_it_glow_and_its_glow_grow()
	{
		Scene();
		var tree = Tree(Vector3.zero);
		Headless.Step();
		var trunk = tree.GetComponentInChildren<TreeBehavior>();
		var glows = 0;
		Messenger.instance.Subscribe("tree", m => glows += m.message == "glow" ? 1 : 0);

		Draw(() => DrawingManager.instance.NewLeaf(), new[] { new Vector3(0f, 4f, -0.5f), new Vector3(0f, 3f, -0.5f) }.Concat(Circle(new Vector3(0f, 4f, -0.5f), 1.5f)).ToArray());
		Headless.StepSeconds(1f);

		Assert.True(trunk.leavesOnTrunk);
		Assert.True(trunk.glowing);
		Assert.Equal(1, glows);
		Assert.InRange(trunk.leafLength, 12f, 16f);
		Assert.Equal(trunk.leafLength / 4, tree.glowAmount);
		Assert.False(tree.maxLeaves);
		Assert.True(trunk.glowComponent.gameObject.activeSelf);
		Assert.Equal(new Vector3(tree.glowAmount, tree.glowAmount, 1f), trunk.glowComponent.transform.localScale);
		Assert.True(trunk.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Tree_Dead_Activate"));
		var onTree = tree.GetComponentInChildren<LeafDrawing>();
		Assert.NotNull(onTree);
		Assert.Equal(trunk.leafLength, onTree.lines.Sum(l => l.length), 3);
	}

	[Fact]
	public void J28_leaves_on_the_ground_or_on_the_crown_without_touching_the_trunk_wither_and_the_tree_stays_dead()
	{
		Scene();
		var tree = Tree(Vector3.zero);
		Headless.Step();
		var trunk = tree.GetComponentInChildren<TreeBehavior>();

		Draw(() => DrawingManager.instance.NewLeaf(), Circle(new Vector3(8f, 0f, 2f), 1.5f));
		Draw(() => DrawingManager.instance.NewLeaf(), Circle(new Vector3(0f, 5.2f, -0.5f), 0.6f));
		Assert.False(trunk.leavesOnTrunk);
		Assert.False(trunk.glowing);
		Assert.Equal(0f, trunk.leafLength);
		Assert.All(Object.FindObjectsOfType<LeafDrawing>(), d => Assert.All(d.lines, l => Assert.True(l.dying)));
		Headless.StepSeconds(2.5f);
		Assert.Empty(Object.FindObjectsOfType<LeafDrawing>());
		Assert.False(trunk.glowComponent.gameObject.activeSelf);
	}

	[Fact]
	public void J28_more_leaves_on_a_glowing_tree_zap_it_and_its_glow_grows_from_the_least_to_the_most()
	{
		Scene();
		var tree = Tree(Vector3.zero);
		Headless.Step();
		var trunk = tree.GetComponentInChildren<TreeBehavior>();
		var animator = trunk.GetComponent<Animator>();

		Draw(() => DrawingManager.instance.NewLeaf(), new Vector3(0f, 4f, -0.5f), new Vector3(0f, 3.2f, -0.5f), new Vector3(0f, 2.5f, -0.5f));
		Assert.True(trunk.glowing);
		Assert.Equal(trunk.minGlow, tree.glowAmount);
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName(trunk.activateAnimation));

		var crown = Circle(new Vector3(0f, 4f, -0.5f), 1.8f, 32);
		Draw(() => DrawingManager.instance.NewLeaf(), crown.Concat(crown).Concat(crown).ToArray());
		Headless.StepSeconds(2f);
		Assert.True(tree.maxLeaves);
		Assert.Equal(trunk.maxGlow, tree.glowAmount);
		Assert.Equal(new Vector3(6f, 6f, 1f), trunk.glowComponent.transform.localScale);
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName(trunk.zapAnimation));
	}

	[Fact]
	public void J28_a_tree_whose_leaves_its_room_loads_glows_from_the_start()
	{
		var leaves = Drawing(DrawingType.Leaf, "Leaves", EpicColors.LightGreen, Circle(Vector3.zero, 1.5f).SelectMany(p => new[] { p.x, p.y }).ToArray());
		Headless.RegisterAsset("Drawing Data/Tree2Leaves", new TextAsset(Newtonsoft.Json.JsonConvert.SerializeObject(leaves)));
		Scene();
		var tree = Tree(Vector3.zero, "Tree2Leaves");
		Headless.Step(2);

		var trunk = tree.GetComponentInChildren<TreeBehavior>();
		Assert.True(trunk.glowing);
		Assert.True(trunk.glowComponent.gameObject.activeSelf);
		var loaded = Assert.Single(tree.GetComponentsInChildren<LeafDrawing>());
		Assert.Equal(new Vector3(0f, 5f, 0f), loaded.transform.localPosition);
		Assert.Single(loaded.lines);
	}

	// Starts a world drawing as DrawingManager does, draws one stroke and completes it (the draw controls' Complete button).
	static void Draw(System.Action start, params Vector3[] points)
	{
		start();
		Headless.Step();
		Stroke(points);
		DrawingManager.instance.CompleteCurrentDrawing();
		Headless.Step(3);
	}

	static Vector3[] Path(Vector3 from, Vector3 to, int n = 12) =>
		Enumerable.Range(0, n + 1).Select(i => Vector3.Lerp(from, to, i / (float)n)).ToArray();

	static WireDrawing[] Wires => DrawingManager.instance.wires.GetComponentsInChildren<WireDrawing>();

	// A power box as levels hold one: a flat 2x0.2x2 box on the Wireable layer with its Wireable (or Dynamite).
	static T Box<T>(Vector3 position, PowerType type, bool input, System.Action<T> setup = null) where T : Wireable
	{
		T box = null;
		Headless.Build(() =>
		{
			var go = new GameObject(typeof(T).Name) { layer = LayerConstants.Wireable };
			go.transform.position = position + new Vector3(0f, 0.1f, 0f);
			go.AddComponent<BoxCollider>().size = new Vector3(2f, 0.2f, 2f);
			box = go.AddComponent<T>();
			box.powerType = type;
			box.input = input;
			setup?.Invoke(box);
		});
		return box;
	}

	// A switch the player flips by hand, powered through `powerBox`, with its red and green lights and the track switch it sets.
	static InteractSwitch Switch(Vector3 position, Wireable powerBox) => Interactable<InteractSwitch>(position, new[] { ToolType.None }, s =>
	{
		s.powerBoxes = new[] { powerBox };
		s.redLight = Child<Transform>(s.gameObject, "Red").gameObject;
		s.greenLight = Child<Transform>(s.gameObject, "Green").gameObject;
		s.track = Child<TrackSwitch>(s.gameObject, "Track");
	});

	void Flip(InteractableObject target)
	{
		Click(target.transform.position);
		Headless.StepSeconds(1f);
		Assert.True(target.targeted);
		Swing(player);
	}

	[Fact]
	public void J29_a_wire_from_a_powered_box_to_a_switchs_box_powers_the_switch_and_the_player_flips_it()
	{
		Scene();
		var source = Box<Wireable>(new Vector3(-6f, 0f, 0f), PowerType.Blue, false);
		var input = Box<Wireable>(new Vector3(6f, 0f, 0f), PowerType.Blue, true);
		var machine = Switch(new Vector3(6f, 0f, 5f), input);
		Headless.Step();
		Flip(machine);
		Assert.False(machine.position);
		Assert.True(machine.redLight.activeSelf);

		Draw(() => DrawingManager.instance.NewWire(), Path(new Vector3(-6f, 0.1f, 0f), new Vector3(6f, 0.1f, 0f)));

		var wire = Assert.Single(Wires);
		Assert.Equal(WireState.Stable, wire.wireState);
		Assert.True(wire.powerActivated);
		Assert.Equal(PowerType.Blue, wire.powerType);
		Assert.Equal(new[] { input }, wire.connectedInputs);
		Assert.Equal(new[] { source }, wire.connectedOutputs);
		Assert.Equal(Constants.GetColorFromPowerType(PowerType.Blue), wire.materialOverride.color);
		Assert.True(input.activated);
		Assert.True(machine.powered);
		Assert.True(machine.greenLight.activeSelf);
		Assert.False(machine.redLight.activeSelf);

		Flip(machine);
		Assert.True(machine.position);
		Assert.True(machine.track.switchPosition);
	}

	[Fact]
	public void J29_a_wire_that_reaches_no_machine_fizzles_and_the_launcher_launches_its_cart_only_once_wired()
	{
		Scene();
		Box<Wireable>(new Vector3(-6f, 0f, 0f), PowerType.Blue, false);
		var input = Box<Wireable>(new Vector3(6f, 0f, 0f), PowerType.Blue, true);
		DrillCart cart = null;
		Headless.Build(() =>
		{
			var tracks = new GameObject("Tracks");
			var launch = Child<TrackPiece>(tracks, "Launch");
			launch.trackType = TrackType.Launcher;
			launch.transform.position = new Vector3(12f, 0f, 5f);
			Child<TrackPiece>(tracks, "Next").transform.position = new Vector3(16f, 0f, 5f);
			var go = new GameObject("DrillCart");
			go.transform.position = new Vector3(12f, 0f, 5f);
			Child<Animator>(go, "Model");
			cart = go.AddComponent<DrillCart>();
		});
		var launcher = Interactable<InteractLauncher>(new Vector3(6f, 0f, 5f), new[] { ToolType.None }, l => l.powerBoxes = new[] { input });
		Headless.Step();
		Draw(() => DrawingManager.instance.NewWire(), Path(new Vector3(-6f, 0.1f, 0f), new Vector3(1f, 0.1f, 0f)));

		var wire = Assert.Single(Wires);
		Assert.Equal(WireState.NoInputs, wire.wireState);
		Assert.True(wire.destroying);
		Assert.False(wire.powerActivated);
		Headless.StepSeconds(1.5f);
		Assert.Empty(Wires);
		Assert.False(input.activated);
		Flip(launcher);
		Assert.False(launcher.powered);
		Assert.False(cart.moving);

		Draw(() => DrawingManager.instance.NewWire(), Path(new Vector3(-6f, 0.1f, 0f), new Vector3(6f, 0.1f, 0f)));
		Assert.True(launcher.powered);
		Flip(launcher);
		Assert.True(cart.moving);
		Headless.StepSeconds(0.5f);
		Assert.True(cart.transform.position.x > 12f);
	}

	[Fact]
	public void J29_a_wire_of_another_colour_crossing_a_live_wire_sparks_and_both_die_cutting_the_power()
	{
		Scene();
		DrawingManager.instance.wireSparksObject = Headless.MakePrefab(new GameObject("Sparks"));
		Box<Wireable>(new Vector3(-6f, 0f, 0f), PowerType.Blue, false);
		var input = Box<Wireable>(new Vector3(6f, 0f, 0f), PowerType.Blue, true);
		var red = Box<Wireable>(new Vector3(0f, 0f, -6f), PowerType.Red, false);
		var machine = Switch(new Vector3(6f, 0f, 5f), input);
		Headless.Step();
		Draw(() => DrawingManager.instance.NewWire(), Path(new Vector3(-6f, 0.1f, 0f), new Vector3(6f, 0.1f, 0f)));
		var blue = Assert.Single(Wires);
		Assert.True(machine.powered);

		Draw(() => DrawingManager.instance.NewWire(), Path(new Vector3(0f, 0.1f, -6f), new Vector3(0f, 0.1f, 4f)));
		var crossing = Wires.Single(w => w != blue);
		Assert.Equal(WireState.Crossed, crossing.wireState);
		Assert.Equal(WireState.Crossed, blue.wireState);
		Assert.Equal(new[] { blue }, crossing.connectedWires);
		Assert.Equal(new[] { red }, crossing.connectedOutputs);
		Assert.Contains(crossing.GetComponentsInChildren<Transform>(), t => t.name == "Sparks(Clone)" && Mathf.Abs(t.position.x) < 0.3f && Mathf.Abs(t.position.z) < 0.3f);
		Assert.False(input.activated);
		Assert.False(machine.powered);
		Assert.True(machine.redLight.activeSelf);
		Headless.StepSeconds(1.5f);
		Assert.Empty(Wires);
	}

	[Fact]
	public void J29_a_plunger_wired_to_dynamite_blows_the_rocks_away_and_unwired_it_only_fizzles()
	{
		Scene();
		GameObject rock = null;
		var dynamite = Box<Dynamite>(new Vector3(8f, 0f, 0f), PowerType.Yellow, true, d =>
		{
			d.rocks = new[] { rock = new GameObject("Rock") };
			d.particles = Child<Transform>(d.gameObject, "Explosion").gameObject;
			d.particles.SetActive(false);
		});
		var plunger = Interactable<DynamiteBox>(new Vector3(-4f, 0f, 0f), new[] { ToolType.None }, d =>
		{
			d.gameObject.layer = LayerConstants.Wireable;
			d.gameObject.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
			d.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			var power = d.gameObject.AddComponent<Wireable>();
			power.powerType = PowerType.Yellow;
			d.unpoweredParticles = Child<Transform>(d.gameObject, "Fizzle").gameObject;
			d.unpoweredParticles.SetActive(false);
		});
		Headless.Step();
		Flip(plunger);
		Assert.True(plunger.unpoweredParticles.activeSelf);
		Assert.False(dynamite.exploded);

		Draw(() => DrawingManager.instance.NewWire(), new[] { new Vector3(-4f, 1f, 0f) }.Concat(Path(new Vector3(-3f, 0.1f, 0f), new Vector3(8f, 0.1f, 0f))).ToArray());
		Assert.True(dynamite.activated);
		Flip(plunger);
		Headless.StepSeconds(0.5f);

		Assert.True(dynamite.exploded);
		Assert.False(rock);
		Assert.True(dynamite.particles.activeSelf);
		Assert.False(dynamite.GetComponent<Collider>().enabled);
		Assert.False(plunger.GetComponent<Rigidbody>().isKinematic);
		Assert.False(plunger.GetComponentInChildren<InteractableBounds>(true).gameObject.activeSelf);
	}

	// A creature as levels hold one, frozen through its IceableCreatureBounds, and the DrawingManager's ice cube prefab.
	static Creature Creature(Vector3 position)
	{
		var cube = new GameObject("IceCube");
		Child<Animator>(cube, "Model");
		DrawingManager.instance.iceCubeObject = Headless.MakePrefab(cube);
		Creature creature = null;
		Headless.Build(() =>
		{
			var go = new GameObject("Creature");
			go.transform.position = position;
			go.AddComponent<BoxCollider>();
			Child<Animator>(go, "Model");
			creature = go.AddComponent<Creature>();
			creature.hurtSound = new AudioClip[0];
			go.AddComponent<IceableCreatureBounds>();
		});
		return creature;
	}

	static IceableWaterfall Waterfall(Vector3 position)
	{
		IceableWaterfall fall = null;
		Headless.Build(() =>
		{
			var go = new GameObject("Waterfall");
			fall = go.AddComponent<IceableWaterfall>();
			fall.iceable = Child<IceableBounds>(go, "Iceable");
			fall.iceable.gameObject.AddComponent<BoxCollider>();
			fall.iceable.transform.position = position;
			fall.waterFallRenderer = Child<LineRenderer>(go, "Water");
			fall.iceFallRenderer = Child<LineRenderer>(go, "Ice");
			fall.waterSound = Child<AudioSource>(go, "Sound");
			fall.spring = Child<Animator>(go, "Spring");
			fall.pond = Child<Transform>(go, "Pond").gameObject;
			fall.cutsceneTrigger = Child<Transform>(go, "CutsceneTrigger").gameObject;
			fall.pond.SetActive(false);
			fall.cutsceneTrigger.SetActive(false);
		});
		return fall;
	}

	[Fact]
	public void J30_ice_drawn_over_a_pond_lays_an_ice_mask_on_the_water_and_freezes_a_creature_and_a_waterfall()
	{
		Scene(l => Patch<WaterPatch>(l, new Vector3(0f, 0f, 6f), new Vector3(0f, 0f, 4f), 2f, Water));
		var creature = Creature(new Vector3(-6f, 0.5f, 0f));
		var fall = Waterfall(new Vector3(6f, 0.5f, 0f));
		Headless.StepSeconds(1.2f);

		var ice = DrawingManager.instance.NewIce();
		Headless.Step();
		Stroke(Path(new Vector3(-4f, 0f, 4f), new Vector3(4f, 0f, 4f)));
		Stroke(Path(new Vector3(-7f, 0f, 0.8f), new Vector3(-5f, 0f, 0.8f), 4));
		Stroke(Path(new Vector3(5f, 0f, 0.8f), new Vector3(7f, 0f, 0.8f), 4));
		DrawingManager.instance.CompleteCurrentDrawing();
		Headless.Step();

		var mask = Assert.Single(ice.GetDrawingData().lines);
		Assert.Equal(8f, mask.thickness);
		Assert.InRange(mask.points.Min(p => p.x), -3.5f, -2f);
		Assert.InRange(mask.points.Max(p => p.x), 2f, 3.5f);
		Assert.All(mask.points, p => Assert.Equal(4f, p.z, 2));
		Assert.Equal(CreatureAction.Frozen, creature.currentAction);
		Assert.NotNull(creature.transform.Find("IceCube(Clone)"));
		Assert.Equal(0f, creature.animator.speed);
		Assert.True(fall.iceable.iced);

		Headless.StepSeconds(2.5f);
		Assert.Equal(Ice, ice.waterMaterial.color);
		Assert.Empty(ice.lines);
		Assert.True(ice);
		Assert.True(fall.pond.activeSelf);
		Assert.True(fall.cutsceneTrigger.activeSelf);
		Assert.False(fall.waterFallRenderer.enabled);
		Headless.StepSeconds(3f);
		Assert.Equal(CreatureAction.None, creature.currentAction);
		Assert.Equal(1f, creature.animator.speed);
	}

	[Fact]
	public void J30_ice_drawn_over_ink_steams_and_melts_away_and_ice_is_refused_on_a_no_draw_zone()
	{
		Scene(l => Patch<InkPatch>(l, Vector3.zero, new Vector3(0f, 0f, 3f), 2f, Ink));
		DrawingManager.instance.iceSteamObject = Headless.MakePrefab(new GameObject("Steam"));
		Headless.Build(() =>
		{
			var zone = new GameObject("NoDraw") { layer = LayerConstants.NoDraw };
			zone.transform.position = new Vector3(10f, 0.05f, 0f);
			zone.AddComponent<BoxCollider>().size = new Vector3(6f, 0.1f, 6f);
		});
		Headless.StepSeconds(1.2f);

		var ice = DrawingManager.instance.NewIce();
		Headless.Step();
		Stroke(Path(new Vector3(-3f, 0f, 3f), new Vector3(3f, 0f, 3f)));
		DrawingManager.instance.CompleteCurrentDrawing();
		var puffs = ice.GetComponentsInChildren<Transform>().Where(t => t.name == "Steam(Clone)").ToArray();
		Assert.InRange(puffs.Length, 2, 3);
		Assert.All(puffs, t => Assert.True(Liquids.instance.IsInk(t.position)));
		Assert.Empty(ice.GetDrawingData().lines);
		Headless.StepSeconds(2f);
		Assert.False(puffs[0]);
		Assert.False(ice);

		var refused = DrawingManager.instance.NewIce();
		Headless.Step();
		Stroke(Path(new Vector3(8f, 0.1f, 0f), new Vector3(12f, 0.1f, 0f), 4));
		Assert.Empty(refused.lines);
		DrawingManager.instance.CompleteCurrentDrawing();
		Headless.Step();
		Assert.False(refused);
	}

	// The prefabs the DrawingManager holds for rain: the cloud's particles and the falling rain's trigger box.
	static void RainPrefabs()
	{
		var particles = new GameObject("RainParticles");
		particles.AddComponent<MeshFilter>();
		particles.AddComponent<ParticleEmitter>();
		DrawingManager.instance.rainParticlesObject = Headless.MakePrefab(particles);
		var effect = new GameObject("RainEffect");
		effect.AddComponent<BoxCollider>().isTrigger = true;
		effect.AddComponent<Rigidbody>().isKinematic = true;
		effect.AddComponent<RainEffect>();
		DrawingManager.instance.rainEffectObject = Headless.MakePrefab(effect);
	}

	static T Rainable<T>(Vector3 position, bool body = false) where T : Rainable
	{
		T rainable = null;
		Headless.Build(() =>
		{
			var go = new GameObject(typeof(T).Name) { layer = LayerConstants.Rainable };
			go.transform.position = position;
			go.AddComponent<BoxCollider>();
			go.AddComponent<AudioSource>();
			Child<Animator>(go, "Model");
			if (body) go.AddComponent<Rigidbody>().isKinematic = true;
			rainable = go.AddComponent<T>();
		});
		return rainable;
	}

	static Vector3[] Cloud(Vector3 center) => Circle(center, 2f).Concat(Circle(center + new Vector3(2f, 0.5f, 0f), 1.5f)).ToArray();

	[Fact]
	public void J31_a_rain_cloud_drawn_over_a_dead_tree_rains_on_it_grows_it_and_counts_on_rainables_below()
	{
		Scene();
		RainPrefabs();
		var tree = Tree(Vector3.zero);
		var flower = Rainable<RainableAnimationTrigger>(new Vector3(3f, 0.5f, 0f));
		Headless.Step();

		Draw(() => DrawingManager.instance.DrawingForNewPencil(DrawingType.Rain), Cloud(new Vector3(0f, 12f, 0f)));
		var rain = Object.FindObjectOfType<RainDrawing>();
		Assert.True(rain.raining);
		Assert.True(rain.rainParticleEmitter.emit);
		Headless.StepSeconds(2.5f);

		Assert.True(tree.hasBeenRained);
		Assert.Equal(1.5f, tree.transform.localScale.x, 3);
		Assert.True(flower.hasBeenRained);
		Assert.True(flower.rainCount > 1);
		Headless.StepSeconds(3f);
		Assert.False(rain);
		Assert.Null(Object.FindObjectOfType<RainEffect>());
		Assert.Equal(1.5f, tree.transform.localScale.x, 3);
	}

	[Fact]
	public void J31_a_lantern_in_the_rain_drops_after_a_while_and_a_speck_of_a_cloud_never_rains()
	{
		Scene();
		RainPrefabs();
		var lantern = Rainable<DLCLantern>(new Vector3(3f, 3f, 0f), true);
		Headless.Step();

		Draw(() => DrawingManager.instance.DrawingForNewPencil(DrawingType.Rain), new Vector3(0f, 12f, 0f), new Vector3(0.1f, 12f, 0f));
		Assert.False(Object.FindObjectOfType<RainDrawing>().raining);
		Headless.StepSeconds(2f);
		Assert.Null(Object.FindObjectOfType<RainDrawing>());
		Assert.False(lantern.hasBeenRained);

		Draw(() => DrawingManager.instance.DrawingForNewPencil(DrawingType.Rain), Cloud(new Vector3(3f, 8f, 0f)));
		Headless.Step(3);
		Assert.True(lantern.hasBeenRained);
		Headless.StepSeconds(1f);
		Assert.True(lantern.rigidbody.isKinematic);
		Headless.StepSeconds(2f);
		Assert.True(lantern.rigidbody.isKinematic);
		Assert.InRange(lantern.transform.position.y, 0f, 1f);
	}

	[Fact]
	public void J31_a_dungeon_tree_once_rained_on_is_grown_again_when_its_room_comes_back()
	{
		DeadTree tree = null;
		Headless.RegisterScene("Room5", () => tree = Tree(new Vector3(4f, 0f, 2f)));
		Managers();
		Headless.LoadScene("Room5");
		Headless.Step();
		tree.OnRain();
		Assert.Contains(tree.puzzleID, SaveGameManager.instance.drawnBelowData.completedPuzzles);
		Assert.True(SaveGameManager.instance.DLCneedsToSave);

		Headless.LoadScene("Room5");
		Headless.StepSeconds(0.5f);
		Assert.True(tree.hasBeenRained);
		Assert.Equal(1.5f, tree.transform.localScale.x, 3);
	}

	// The prefabs the DrawingManager holds for eggs: the egg's trigger box and the bird that hatches.
	static void EggPrefabs()
	{
		var effect = new GameObject("EggEffect");
		effect.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
		effect.GetComponent<BoxCollider>().isTrigger = true;
		effect.AddComponent<Rigidbody>().isKinematic = true;
		effect.AddComponent<EggEffect>();
		DrawingManager.instance.eggEffectObject = Headless.MakePrefab(effect);
		var bird = new GameObject("Bird");
		bird.AddComponent<AudioSource>();
		Child<Animator>(bird, "Model");
		bird.AddComponent<Bird>().pickUpPoint = Child<Transform>(bird, "PickUp");
		DrawingManager.instance.birdPrefab = Headless.MakePrefab(bird);
	}

	static Nest MakeNest(Vector3 position, HatchType type)
	{
		Nest nest = null;
		Headless.Build(() =>
		{
			var go = new GameObject("Nest") { tag = "Nest" };
			go.transform.position = position;
			go.AddComponent<BoxCollider>().size = new Vector3(3f, 1f, 3f);
			nest = go.AddComponent<Nest>();
			nest.hatchType = type;
			nest.feather = Child<Feather>(go, "Feather");
			nest.feather.gameObject.SetActive(false);
			nest.extraFeathers = new Feather[0];
		});
		return nest;
	}

	static EggDrawing DrawEgg(Vector3 center)
	{
		Draw(() => DrawingManager.instance.DrawingForNewPencil(DrawingType.Egg), Circle(center, 1f));
		return Object.FindObjectsOfType<EggDrawing>().Last();
	}

	[Fact]
	public void J32_an_egg_drawn_into_an_empty_nest_hatches_its_bird_and_a_second_egg_there_rots()
	{
		Scene();
		EggPrefabs();
		var nest = MakeNest(new Vector3(4f, 0f, 0f), HatchType.Bird);
		Headless.Step();

		var egg = DrawEgg(new Vector3(4f, 1.5f, 0f));
		Headless.Step(2);
		Assert.True(egg.inNest);
		Assert.Same(nest, egg.nest);
		Assert.True(nest.occupied);
		Headless.StepSeconds(6f);

		Assert.Equal(EggState.HatchFinished, egg.state);
		var bird = Assert.Single(Object.FindObjectsOfType<Bird>());
		Assert.Same(bird, nest.hatchable);
		Assert.Same(nest, bird.nest);
		Assert.Equal(nest.transform.position + new Vector3(0f, 0.8f, 2.5f), bird.transform.position);
		Assert.True(nest.feather.gameObject.activeSelf);
		Assert.NotNull(GameObject.Find("EggTop"));

		var second = DrawEgg(new Vector3(4f, 1.5f, 0f));
		Headless.StepSeconds(1f);
		Assert.False(second.inNest);
		Assert.Equal(EggState.Rotting, second.state);
		Headless.StepSeconds(3f);
		Assert.False(second);
		Assert.Single(Object.FindObjectsOfType<Bird>());
	}

	[Fact]
	public void J32_an_egg_drawn_on_an_object_that_takes_eggs_runs_its_egg_instruction()
	{
		Scene();
		EggPrefabs();
		var gate = Make<MetalBarGate>("Gate", g => g.transform.position = new Vector3(10f, -11.75f, 10f));
		Make<BoxCollider>("EggSwitch", b =>
		{
			b.transform.position = new Vector3(4f, 0f, 0f);
			b.gameObject.AddComponent<GenericInteractable>().Egg = new InteractionInstruction { enabled = true, callMethods = { new EventDelegate(gate, "Raise") } };
		});
		Headless.Step();

		DrawEgg(new Vector3(4f, 1.5f, 0f));
		Headless.StepSeconds(1f);
		Assert.True(gate.transform.position.y > -11.75f);
	}

	[Fact]
	public void J32_a_rock_snake_eats_an_egg_drawn_near_it_and_its_puzzle_is_done()
	{
		Scene();
		EggPrefabs();
		RockSnake snake = null;
		Headless.Build(() =>
		{
			var root = new GameObject("RockSnake");
			root.transform.position = new Vector3(-10f, 0f, 6f);
			root.AddComponent<DestroyIfCompleted>().key = "Room7RockSnake";
			snake = root.AddComponent<RockSnake>();
			snake.realSnake = Child<Transform>(root, "Snake").gameObject;
			snake.dummySnake = Child<Transform>(root, "Dummy").gameObject;
			snake.dummySnake.SetActive(false);
			snake.neckAnchor = Child<Transform>(snake.realSnake, "Neck");
			snake.leadSegment = Child<Transform>(snake.realSnake, "Lead");
			snake.leadSegment.localPosition = new Vector3(0f, 1f, 0f);
			snake.head = Child<Animator>(snake.leadSegment.gameObject, "Head");
			snake.mouthPoint = Child<Transform>(snake.head.gameObject, "Mouth");
			snake.physicsObjects = new[] { snake.leadSegment };
		});
		Headless.Step();

		var egg = DrawEgg(new Vector3(0f, 1.5f, 0f));
		Assert.True(egg.inSnakeZone);
		Assert.Same(egg, snake.closestEgg);
		Headless.StepSeconds(3f);
		Assert.Equal(EggState.Eatting, egg.state);
		Assert.True(MainCamera.instance.inCutscene);
		Headless.StepSeconds(6f);

		Assert.False(egg);
		Assert.False(snake);
		Assert.Contains("Room7RockSnake", SaveGameManager.instance.drawnBelowData.completedPuzzles);
		Assert.False(MainCamera.instance.inCutscene);
	}

	[Fact]
	public void J33_a_stickman_in_ink_is_slowed_and_hurt_once_the_liquids_are_ready_and_in_lava_is_hurt()
	{
		Scene(l =>
		{
			Patch<InkPatch>(l, Vector3.zero, Vector3.zero, 2f, Ink);
			Patch<LavaPatch>(l, new Vector3(8f, 0f, 0f), new Vector3(8f, 0f, 0f), 2f, Lava);
		});
		Walker();
		float full = player.health;
		Headless.StepSeconds(0.5f);
		Assert.False(player.inInk);
		Assert.Equal(full, player.health);
		Headless.StepSeconds(0.7f);

		Assert.True(player.inInk);
		Assert.Equal(0.15f, player.speedMod);
		Assert.True(player.GetComponentInChildren<ParticleSystem>().isPlaying);
		Assert.True(player.health < full);
		Assert.Equal(0f, (full - player.health) % 0.5f);

		ClickGround(new Vector3(8f, 0f, 0f));
		Headless.StepSeconds(1f);
		Assert.False(player.inInk);
		Assert.Equal(1f, player.speedMod);
		float before = player.health;
		for (int i = 0; i < 300 && player.health == before; i++) Headless.Step();
		Assert.Equal(before - 1f, player.health);
		Assert.True(Liquids.instance.IsLava(player.footOffset.transform.position));
	}

	// Clicks the ground at `target` and lets the player walk for 5 s: the farthest it strayed from the straight way from where it
	// started to where it stopped, and whether it ever stood in water.
	float Walk(Vector3 target, out bool wet)
	{
		var way = new System.Collections.Generic.List<Vector3> { player.transform.position };
		ClickGround(target);
		for (int i = 0; i < 300; i++)
		{
			Headless.Step();
			way.Add(player.transform.position);
		}
		wet = way.Any(p => Liquids.instance.IsWater(p, 0.3f));
		var dir = (way.Last() - way[0]).normalized;
		return way.Max(p => Vector3.Cross(dir, p - way[0]).magnitude);
	}

	[Fact]
	public void J33_a_stickman_walks_around_water_but_straight_over_ice()
	{
		RenderTexture mask = null;
		// A pond on the straight way from the player to the click; then the mask camera renders it iced (as an ice drawing's mask lines turn it).
		Scene(l => mask = Patch<WaterPatch>(l, new Vector3(5f, 0f, 0f), new Vector3(5f, 0f, 1f), 1f, Water));
		Walker();
		Headless.StepSeconds(1.2f);
		bool wet;
		Assert.True(Liquids.instance.IsWater(new Vector3(5f, 0f, 1.25f)));
		Assert.InRange(Walk(new Vector3(10f, 0f, 0f), out wet), 3f, 12f);
		Assert.False(wet);
		Assert.Equal(10f, player.transform.position.x, 1);

		for (int x = 0; x < 24; x++)
			for (int y = 0; y < 24; y++)
				if (mask.GetPixel(x, y) == Water) mask.SetPixel(x, y, Ice);
		Liquids.instance.RequestBoundsUpdate(0f, false);
		Headless.Step(3);
		Assert.True(Liquids.instance.IsIce(new Vector3(5f, 0f, 1.25f)));
		Assert.InRange(Walk(new Vector3(0f, 0f, -2.5f), out wet), 0f, 0.1f);
		Assert.Equal(0f, player.transform.position.x, 1);
	}
}
