using System.Linq;
using UnityEngine;
using Xunit;
using static SceneParts;

// J64 doors, keys and lockboxes, J65 plates/gates/bridges/floors/teleporters/toggles/tumbleweeds, J66 elevators and lift carts,
// J67 drill carts: the mechanisms built as levels hold them, beside SceneParts' level.
public class MechanismTests : GameTest
{
	static T Trigger<T>(Vector3 at, Vector3 size) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.transform.position = at;
		var box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = size;
		return go.AddComponent<T>();
	}

	// A key-locked door (Door on SceneParts' interactable): its lock box, the smoke it puffs when unlocked, the key frame and a lock.
	static Door LockedDoor(EpicColor color) => Interactable<Door>(new Vector3(8f, 0f, 0f), new[] { ToolType.Key }, d =>
	{
		d.interactableColor = color;
		d.lockBox = Child<Transform>(d.gameObject, "LockBox").gameObject;
		d.lockSmoke = Child<ParticleSystem>(d.gameObject, "LockSmoke").gameObject;
		d.lockSmoke.SetActive(false);
		d.keyFrame = Child<MeshRenderer>(d.gameObject, "KeyFrame");
		d.keyLocks.Add(Child<MeshRenderer>(d.gameObject, "KeyLock"));
		d.gameObject.AddComponent<AudioSource>();
	});

	static void Use(Component target)
	{
		Click(target.transform.position);
		Headless.StepSeconds(1f);
		Swing(Player.instance);
		Headless.StepSeconds(1.5f);
	}

	[Fact]
	public void J64_a_yellow_key_unlocks_a_yellow_dungeon_door_which_stays_unlocked_when_the_room_comes_back()
	{
		Door door = null;
		Headless.RegisterScene("DungeonCore", DungeonTests.DungeonCore);
		Headless.RegisterScene("Room4", () => door = LockedDoor(EpicColor.Yellow));
		Managers();
		DungeonTests.Enter("Room4");
		Tool(DrawingType.Key);
		Headless.Step();
		Assert.Equal(EpicColors.Yellow, door.keyFrame.material.color);
		Assert.Equal(EpicColors.Yellow, door.keyLocks[0].material.color);

		Click(door.transform.position);
		Headless.StepSeconds(1f);
		Assert.Equal(StickmanAction.Unlocking, Player.instance.currentAction);
		Swing(Player.instance);
		Assert.True(door.lockSmoke.activeSelf);
		Assert.False(door.lockBox);
		Assert.Equal(Color.white, door.keyFrame.material.color);
		Headless.StepSeconds(1.5f);
		Assert.True(door.open);
		Assert.Equal(ToolType.None, Assert.Single(door.supportedToolTypes));
		Assert.Equal("room4door(8.0, 0.0, 0.0)", door.puzzleID);
		Assert.Contains(door.puzzleID, SaveGameManager.instance.drawnBelowData.completedPuzzles);
		Assert.True(SaveGameManager.instance.DLCneedsToSave);

		DungeonTests.Enter("Room4");
		Assert.False(door.lockSmoke || door.lockBox || door.open);
		Assert.Equal(EpicColor.None, door.interactableColor);
		Assert.Equal(ToolType.None, Assert.Single(door.supportedToolTypes));
		Assert.Empty(Headless.Exceptions);
	}

	// A lockbox on its chain (a box, the chain, the dynamite tell and explosion of a cageless one) and, if `caged`, the cage it holds
	// up 6 units to the left: cage body 10 up with its bottom point, anchored chain, shadow, and a farmer (with his mood images) inside; ground below.
	static Lockbox Lockbox(EpicColor color, Vector3 at, bool caged)
	{
		LockboxCage cage = null;
		if (caged) Headless.Build(() =>
		{
			var ground = new GameObject("Ground").AddComponent<BoxCollider>();
			ground.center = new Vector3(0f, -0.5f, 0f);
			ground.size = new Vector3(100f, 1f, 100f);
			cage = new GameObject("Cage").AddComponent<LockboxCage>();
			cage.gameObject.AddComponent<Animator>();
			cage.gameObject.AddComponent<AudioSource>();
			cage.transform.position = at + new Vector3(-6f, 0f, 0f);
			cage.cageBody = Child<Transform>(cage.gameObject, "Body").gameObject;
			cage.cageBody.transform.localPosition = new Vector3(0f, 10f, 0f);
			cage.bottomPoint = Child<Transform>(cage.cageBody, "Bottom").gameObject;
			cage.bottomPoint.transform.localPosition = new Vector3(0f, -2f, 0f);
			cage.anchoredChain = Child<MeshRenderer>(cage.gameObject, "Chain").gameObject;
			cage.shadow = Child<Transform>(cage.gameObject, "Shadow").gameObject;
			var farmer = Npc(StickmanType.Farmer, cage.cageBody.transform.position);
			farmer.transform.SetParent(cage.cageBody.transform);
			var look = new Material(Shader.Find("Unlit/Texture")) { mainTexture = new Texture2D(64, 128) };
			farmer.variantMaterials = new[] { look, look, look, look };
		});
		return Interactable<Lockbox>(at, new[] { ToolType.Key, ToolType.Sword }, b =>
		{
			b.interactableColor = color;
			b.cage = cage;
			b.gameObject.AddComponent<BoxCollider>();
			b.boxColor = Child<MeshRenderer>(b.gameObject, "Box");
			b.chain = Child<MeshRenderer>(b.gameObject, "Chain").gameObject;
			b.dynamiteTell = Child<Transform>(b.gameObject, "Dynamite").gameObject;
			b.explosion = Child<Transform>(b.gameObject, "Explosion").gameObject;
			b.dynamiteTell.SetActive(false);
			b.explosion.SetActive(false);
		});
	}

	[Fact]
	public void J64_a_blue_key_fails_a_yellow_door_and_a_red_caged_lockbox_but_opens_a_dynamite_box_and_a_sword_frees_the_captive()
	{
		var player = Level();
		Tool(DrawingType.Key, Drawing(DrawingType.Key, "BLUE", EpicColors.Blue, new[] { -2f, 0f, 2f, 0f }, new[] { 1f, 0f, 1f, -1f }));
		var door = LockedDoor(EpicColor.Yellow);
		var box = Lockbox(EpicColor.LightRed, new Vector3(-8f, 0f, 0f), true);
		var bomb = Lockbox(EpicColor.LightRed, new Vector3(0f, 0f, 10f), false);
		var heard = new System.Collections.Generic.List<string>();
		Messenger.instance.Subscribe("npc", m => heard.Add(m.message));
		Headless.Step();
		Assert.Equal(EpicColors.LightRed, box.cage.anchoredChain.GetComponent<Renderer>().material.color);
		Assert.True(bomb.dynamiteTell.activeSelf);

		Use(door);
		Use(box);
		Assert.False(door.open || box.unlocked);
		Assert.True(door.lockBox && !door.lockSmoke.activeSelf);
		Assert.Equal(EpicColor.Yellow, door.interactableColor);
		Use(bomb);
		Assert.True(bomb.unlocked && bomb.explosion.activeSelf);
		Assert.False(bomb.dynamiteTell.activeSelf);
		Assert.Equal(player.maxHealth - 1f, player.health);

		Tool(DrawingType.Sword);
		Use(box);
		Assert.True(box.unlocked);
		Assert.False(box.GetComponent<BoxCollider>().enabled || box.cage.anchoredChain.activeSelf || box.cage.shadow.activeSelf);
		Assert.True(box.chain.transform.position.y > 1f);
		Assert.Equal(2f, box.cage.cageBody.transform.position.y, 3);
		var farmer = box.cage.npc;
		Assert.Null(farmer.transform.parent);
		Assert.Equal(3.75f, farmer.transform.position.y);
		Headless.StepSeconds(6f);
		Assert.Equal(new[] { "freed" }, heard);
		Assert.True(farmer.movingTowardTarget);
		Assert.False(box.explosion.activeSelf);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J64_a_dungeon_lockbox_drops_its_enemies_where_it_stood_and_beating_them_unhurt_solves_the_room_and_earns_the_gauntlet()
	{
		DLCLockbox box = null;
		Enemy[] foes = null;
		Headless.RegisterScene("DungeonCore", DungeonTests.DungeonCore);
		Headless.RegisterScene("Room19", () =>
		{
			var solved = new GameObject("Gauntlet").AddComponent<DestroyIfCompleted>();
			solved.key = "Room19GauntletPuzzle";
			var waves = new GameObject("LockboxEnemies").AddComponent<LockboxEnemies>();
			var group = Child<Transform>(waves.gameObject, "Group");
			foes = new[] { DungeonTests.Foe(group.gameObject), DungeonTests.Foe(group.gameObject) };
			group.gameObject.SetActive(false);
			waves.enemyGroups = new System.Collections.Generic.List<Transform> { group };
			waves.callMethods.Add(new EventDelegate(solved, "Complete"));
			box = Interactable<DLCLockbox>(new Vector3(8f, 0f, 4f), new[] { ToolType.Key, ToolType.Sword }, b =>
			{
				b.interactableColor = EpicColor.Yellow;
				b.gameObject.AddComponent<BoxCollider>();
				b.boxColor = Child<MeshRenderer>(b.gameObject, "Box");
				b.chain = Child<MeshRenderer>(b.gameObject, "Chain").gameObject;
			});
		});
		Managers();
		DungeonTests.Enter("Room19");
		Tool(DrawingType.Key);
		Headless.Step();
		Assert.Equal(EpicColors.Yellow, box.boxColor.material.color);

		Use(box);
		Assert.True(box.unlocked);
		Assert.Equal(box.transform.position, LockboxEnemies.instance.lockboxPosition);
		LockboxEnemies.instance.DropEnemyGroup(); // the lockbox's opening animation calls it
		Assert.All(foes, f => Assert.True(f.gameObject.activeInHierarchy));
		Assert.Equal(new Vector3(8f, 30f, 4f), foes[0].transform.parent.position);

		foes[0].Hurt(10f);
		Headless.StepSeconds(4f);
		Assert.Empty(SaveGameManager.instance.drawnBelowData.completedPuzzles);
		foes[1].Hurt(10f);
		Headless.StepSeconds(4f);
		SaveGameManager.instance.LoadFromPlayerPrefs();
		Assert.Contains("Room19GauntletPuzzle", SaveGameManager.instance.drawnBelowData.completedPuzzles);
		Assert.Contains("DrawnBelowGauntlet", Steamworks.SteamUserStats.Achievements);
		Assert.Empty(Headless.Exceptions);
	}

	// A pressure plate (a flat box with its audio) at `at` wired as the inspector does: pressed -> gate.Lower, released -> gate.Raise.
	static PressurePlate Plate(Vector3 at, MetalBarGate gate) => Make<PressurePlate>("PressurePlate", p =>
	{
		p.transform.position = at;
		p.gameObject.AddComponent<BoxCollider>().size = new Vector3(2f, 0.5f, 2f);
		p.gameObject.AddComponent<AudioSource>();
		p.activateMethod = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
		p.activateMethod.AddPersistentListener(gate, "Lower");
		p.deactivateMethod = new UnityEngine.EventSystems.EventTrigger.TriggerEvent();
		p.deactivateMethod.AddPersistentListener(gate, "Raise");
	});

	[Fact]
	public void J65_a_pressure_plate_sinks_and_lowers_its_gate_while_the_player_stands_on_it_and_a_raindrop_does_not_press_it()
	{
		var player = Level();
		var gate = Make<MetalBarGate>("Gate", g => g.transform.position = new Vector3(6f, 0f, 6f));
		var plate = Plate(new Vector3(6f, 0f, 0f), gate);
		Make<SphereCollider>("Raindrop", d => { d.gameObject.layer = LayerConstants.Rainable; d.transform.position = new Vector3(6f, 0.5f, 0f); });
		Headless.StepSeconds(1f);
		Assert.False(plate.activated);
		Assert.Equal(0f, gate.transform.position.y);

		player.transform.position = new Vector3(6f, 0f, 0f);
		Headless.StepSeconds(3f);
		Assert.True(plate.activated);
		Assert.InRange(plate.transform.position.y, -0.27f, -0.25f);
		Assert.InRange(gate.transform.position.y, -11.9f, -11.75f);

		player.transform.position = Vector3.zero;
		Headless.Step(3);
		Assert.False(plate.activated);
		Headless.StepSeconds(3f);
		Assert.InRange(plate.transform.position.y, 0f, 0.02f);
		Assert.InRange(gate.transform.position.y, 0f, 0.1f);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J65_a_teleporter_moves_the_player_on_a_floor_breaks_under_it_and_a_room_shows_only_while_it_is_inside()
	{
		var player = Level();
		Teleporter teleporter = null;
		DestructibleFloor floor = null;
		TriggerToggleRenderer room = null;
		Headless.Build(() =>
		{
			teleporter = Trigger<Teleporter>(new Vector3(10f, 0f, 0f), new Vector3(2f, 4f, 2f));
			Child<Transform>(teleporter.gameObject, "Exit").position = new Vector3(50f, 2f, 0f);
			teleporter.enableOnEnter = new GameObject("NextRoom");
			room = Trigger<TriggerToggleRenderer>(new Vector3(50f, 0f, 0f), new Vector3(6f, 6f, 6f));
			room.visibleOnEnter = true;
			room.toggleRenderers = new Renderer[] { Child<MeshRenderer>(room.gameObject, "Walls") };
			room.toggleGameObjects = new[] { Child<Transform>(room.gameObject, "Props").gameObject };
			room.toggleAnimators = new Animator[0];
			room.toggleNests = new Nest[0];
			floor = Trigger<DestructibleFloor>(new Vector3(70f, 0f, 0f), new Vector3(4f, 1f, 4f));
			floor.trigger = floor.GetComponent<Collider>();
			floor.gameObject.AddComponent<AudioSource>();
			floor.floorModel = Child<MeshRenderer>(floor.gameObject, "Floor").gameObject;
			floor.holeCollision = Child<BoxCollider>(floor.gameObject, "Hole").gameObject;
			floor.particles = Child<ParticleSystem>(floor.gameObject, "Dust").gameObject;
			floor.holeCollision.SetActive(false);
			floor.particles.SetActive(false);
		});
		Headless.Step();
		Assert.False(teleporter.enableOnEnter.activeSelf);
		Assert.False(room.toggleRenderers[0].enabled || room.toggleGameObjects[0].activeSelf);

		player.WalkToPoint(new Vector3(10f, 0f, 0f));
		Headless.StepSeconds(3f);
		Assert.Equal(new Vector3(50f, 2f, 0f), player.transform.position);
		Assert.True(teleporter.enableOnEnter.activeSelf);
		Assert.False(player.movingTowardTarget);
		Assert.True(room.toggleRenderers[0].enabled && room.toggleGameObjects[0].activeSelf);

		player.transform.position = new Vector3(70f, 0f, 0f);
		Headless.Step(3);
		Assert.False(room.toggleRenderers[0].enabled || room.toggleGameObjects[0].activeSelf);
		Assert.False(floor.floorModel.activeSelf || floor.trigger.enabled);
		Assert.True(floor.holeCollision.activeSelf && floor.particles.activeSelf);
		Headless.StepSeconds(5f);
		Assert.False(floor.particles);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J65_the_nearest_tumbleweed_rolls_until_it_hits_something_and_bridges_and_rib_gates_open_on_their_call()
	{
		Level();
		Tumbleweed near = null, far = null;
		MechanicalBridge bridge = null;
		RibGate ribs = null;
		Headless.Build(() =>
		{
			Tumbleweed Weed(float x)
			{
				var weed = Trigger<Tumbleweed>(new Vector3(x, 0f, 10f), Vector3.one);
				weed.gameObject.AddComponent<Rigidbody>().isKinematic = true;
				Child<Animator>(weed.gameObject, "Model");
				return weed;
			}
			near = Weed(20f);
			far = Weed(60f);
			new GameObject("Rock").AddComponent<BoxCollider>().transform.position = new Vector3(10f, 0f, 10f);
			new GameObject("TumbleweedLauncher").AddComponent<TumbleweedLauncher>();
			bridge = new GameObject("Bridge").AddComponent<MechanicalBridge>();
			Child<Animator>(bridge.gameObject, "Model");
			Child<BoxCollider>(bridge.gameObject, "Gap");
			ribs = new GameObject("RibGate").AddComponent<RibGate>();
			for (int i = 0; i < 3; i++) Child<BoxCollider>(Child<Animator>(ribs.gameObject, "Rib" + i).gameObject, "Bone");
		});
		Headless.StepSeconds(0.5f);
		Assert.True(near.tumbling);
		Assert.False(far.tumbling);
		Assert.InRange(near.transform.position.x, 14f, 16f);
		Headless.StepSeconds(1.5f);
		Assert.False(near.tumbling);
		Assert.Equal(300f, near.transform.position.x);
		Assert.Equal(60f, far.transform.position.x);

		var gap = bridge.GetComponentInChildren<Collider>().gameObject;
		bridge.On();
		Assert.False(gap.activeSelf);
		bridge.Off();
		Assert.True(gap.activeSelf);
		ribs.DestroyRibs();
		Assert.All(ribs.GetComponentsInChildren<Collider>(), c => Assert.False(c.enabled));
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J66_an_elevator_waits_for_its_gear_box_power_and_then_carries_the_player_down_on_its_platform()
	{
		var player = Level();
		Elevator elevator = null;
		Wireable power = null;
		Headless.Build(() =>
		{
			var go = new GameObject("Elevator");
			go.transform.position = new Vector3(10f, 0f, 0f);
			go.AddComponent<Animator>();
			elevator = go.AddComponent<Elevator>();
			var platform = Child<Transform>(go, "Platform").gameObject;
			var stand = Child<BoxCollider>(platform, "PlayerTrigger");
			stand.isTrigger = true;
			stand.size = new Vector3(4f, 4f, 4f);
			stand.gameObject.AddComponent<PlayerTrigger>();
			elevator.collisionWall = Child<BoxCollider>(go, "Wall").gameObject;
			elevator.EnableOnDescend = new[] { Child<Light>(go, "Lights").gameObject };
			elevator.EnableOnDescend[0].SetActive(false);
			elevator.DisableOnDescend = elevator.EnableOnAscend = elevator.DisableOnAscend = elevator.DisableOnAscendFinish = new GameObject[0];
			elevator.dequeueOnDescend = new MusicQueue[0];
			var gears = new GameObject("GearBox").AddComponent<ElevatorGearBox>();
			gears.gameObject.AddComponent<AudioSource>();
			Child<Animator>(gears.gameObject, "Gears");
			gears.elevator = elevator;
			power = Child<Wireable>(gears.gameObject, "PowerBox");
			power.input = true;
			gears.powerBoxes = new[] { power };
		});
		Headless.Step();
		player.transform.position = new Vector3(10f, 0f, 0f);
		Headless.StepSeconds(1f);
		Assert.False(elevator.Powered || elevator.HasDescended || elevator.playerAttached);

		power.activated = true;
		Headless.Step(2);
		Assert.True(elevator.Powered && elevator.HasDescended && elevator.playerAttached);
		Assert.Same(elevator.platform.transform, player.transform.parent);
		Assert.False(player.collider.enabled || player.allowMovement);
		Assert.True(elevator.EnableOnDescend[0].activeSelf);

		elevator.platform.transform.localPosition = new Vector3(0f, -20f, 0f); // the descent animation
		Assert.Equal(-20f, player.transform.position.y, 3);
		elevator.SendMessage("DetachPlayerDescending"); // its end event
		Assert.Null(player.transform.parent);
		Assert.True(player.collider.enabled && player.allowMovement);
		Assert.Equal(-20f, player.transform.position.y, 3);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J66_a_lift_cart_picks_up_the_player_standing_in_it_and_sets_it_down_at_the_next_point()
	{
		var player = Level();
		LiftCart cart = null;
		Headless.Build(() =>
		{
			var zone = new GameObject("LiftZone").AddComponent<LiftZone>();
			zone.gameObject.AddComponent<AudioSource>();
			zone.liftPoints = Enumerable.Range(0, 4).Select(i => { var t = Child<Transform>(zone.gameObject, "Point" + i); t.position = new Vector3(10f * i, 0f, 0f); return t; }).ToArray();
			zone.entranceBarriers = new GameObject[0];
			zone.pipeAnimation = Child<AudioSource>(zone.gameObject, "Pipe").gameObject.AddComponent<PipePunctureAnimation>();
			zone.pipeAnimation.soundExtend = zone.pipeAnimation.soundRetract = new AudioClip[2];
			cart = Child<LiftCart>(zone.gameObject, "Cart");
			cart.wallCollider = Child<BoxCollider>(cart.gameObject, "Wall").gameObject;
			var seat = Child<BoxCollider>(cart.gameObject, "Seat");
			seat.isTrigger = true;
			seat.size = new Vector3(2f, 4f, 2f);
			seat.gameObject.AddComponent<PlayerTrigger>();
		});
		player.transform.position = new Vector3(0f, 0f, 8f);
		Headless.StepSeconds(1f);
		Assert.Equal(5f, cart.transform.position.x, 0);
		Headless.StepSeconds(1.5f);
		Assert.False(cart.liftZone.moving);
		Assert.Equal(10f, cart.transform.position.x, 3);

		player.transform.position = new Vector3(10f, 0f, 0f);
		Headless.StepSeconds(2.5f);
		Assert.True(cart.carrying);
		Assert.Same(cart.transform, player.transform.parent);
		Headless.StepSeconds(2f);
		Assert.False(cart.carrying);
		Assert.Null(player.transform.parent);
		Assert.Equal(20f, player.transform.position.x, 0);
		Assert.Empty(Headless.Exceptions);
	}

	// Drill-cart track pieces along `points` (the first one the launcher's), and the cart, tagged "Drill", on the first
	// piece with its drilling and stuck sparks.
	static DrillCart Track(params Vector3[] points)
	{
		DrillCart cart = null;
		Headless.Build(() =>
		{
			for (int i = 0; i < points.Length; i++)
			{
				var piece = new GameObject("Track" + i).AddComponent<TrackPiece>();
				piece.transform.position = points[i];
				piece.trackType = i == 0 ? TrackType.Launcher : TrackType.Normal;
			}
			cart = new GameObject("DrillCart") { tag = "Drill" }.AddComponent<DrillCart>();
			cart.transform.position = points[0];
			cart.gameObject.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 1.5f);
			cart.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			cart.gameObject.AddComponent<AudioSource>();
			Child<Animator>(cart.gameObject, "Model");
			foreach (string fx in new[] { "DrillParticles", "StuckParticles" }) Child<ParticleSystem>(Child<Transform>(cart.gameObject, fx).gameObject, "Sparks");
		});
		return cart;
	}

	static Vector3[] Line(Vector3 from, Vector3 step, int n) => Enumerable.Range(0, n).Select(i => from + step * i).ToArray();

	static InteractLauncher Launcher(Vector3 at, params Wireable[] power) =>
		Interactable<InteractLauncher>(at, new[] { ToolType.None }, l => l.powerBoxes = power);

	[Fact]
	public void J67_a_launched_drill_cart_runs_its_track_through_a_wall_and_stops_at_the_end()
	{
		Level();
		Make<TrackPiece>("Spur", t => t.transform.position = new Vector3(0f, 0f, 12f));
		var cart = Track(Line(new Vector3(0f, 0f, 20f), new Vector3(2f, 0f, 0f), 9));
		var launcher = Launcher(new Vector3(0f, 0f, 14f));
		var gate = Make<MetalBarGate>("Gate", g => g.transform.position = new Vector3(10f, -11.75f, 30f));
		var zone = Make<DrillDestroyZone>("DestroyZone", z =>
		{
			var box = z.gameObject.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(2f, 4f, 4f);
			z.transform.position = new Vector3(10f, 0f, 20f);
			z.gameObject.AddComponent<AudioSource>();
			z.destroyTime = 1f;
			z.wall = Child<Transform>(z.gameObject, "Wall").gameObject;
			Child<MeshRenderer>(z.wall, "Intact");
			Child<MeshRenderer>(z.wall, "Broken").gameObject.SetActive(false);
			z.particleContainers = new[] { Child<ParticleSystem>(z.gameObject, "Dust").gameObject };
			z.particleContainers[0].SetActive(false);
			z.callMethods.Add(new EventDelegate(gate, "Raise"));
		});
		Headless.Step();
		Assert.Equal(TrackType.Launcher, launcher.track.trackType);

		Use(launcher);
		Assert.True(cart.moving);
		Assert.True(cart.transform.position.x > 1f);
		for (int i = 0; i < 600 && !cart.slow; i++) Headless.Step();
		Assert.InRange(cart.transform.position.x, 7.5f, 10f);
		Assert.True(zone.particleContainers[0].activeSelf);
		Headless.Step(2);
		Assert.True(cart.transform.Find("DrillParticles/Sparks").GetComponent<ParticleSystem>().isPlaying);
		Headless.StepSeconds(1.1f);
		Assert.False(cart.slow);
		Assert.False(zone.wall.transform.Find("Intact").gameObject.activeSelf);
		Assert.True(zone.wall.transform.Find("Broken").gameObject.activeSelf);
		Assert.True(gate.transform.position.y > -11.75f);

		Headless.StepSeconds(8f);
		Assert.False(cart.moving);
		Assert.Equal(new Vector3(16f, 0f, 20f), cart.transform.position);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J67_an_unpowered_launcher_does_nothing_and_a_flipped_switch_sends_the_cart_down_the_branch()
	{
		Level();
		var cart = Track(Line(Vector3.zero, Vector3.right * 2f, 7).Concat(Line(new Vector3(6f, 0f, 2f), Vector3.forward * 2f, 3)).ToArray());
		Headless.Build(() => Object.FindObjectsOfType<TrackPiece>().Single(t => t.transform.position == new Vector3(6f, 0f, 0f)).gameObject.AddComponent<TrackSwitch>());
		var power = Make<Wireable>("PowerBox");
		var launcher = Launcher(new Vector3(0f, 0f, -6f), power);
		var lever = Interactable<InteractSwitch>(new Vector3(6f, 0f, -6f), new[] { ToolType.None }, l => l.powerBoxes = new Wireable[0]);
		Headless.Step();

		Use(launcher);
		Headless.StepSeconds(1f);
		Assert.False(cart.moving);
		Assert.Equal(Vector3.zero, cart.transform.position);

		Use(lever);
		Assert.True(lever.position && lever.track.switchPosition);
		power.activated = true;
		Headless.Step();
		Assert.True(launcher.powered);
		Use(launcher);
		Headless.StepSeconds(12f);
		Assert.False(cart.moving);
		Assert.Equal(new Vector3(6f, 0f, 6f), cart.transform.position);
		Assert.Empty(Headless.Exceptions);
	}
}
