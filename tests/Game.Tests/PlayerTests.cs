using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
	[Fact]
	public void J34_a_click_on_the_ground_walks_the_player_there()
	{
		var player = SceneParts.Level();
		SceneParts.Ground();
		Headless.Step();

		// Above the horizon there is no ground to walk to.
		Headless.MousePosition = new Vector3(960f, 1070f, 0f);
		Headless.PressMouse();
		Headless.Step(3);
		Headless.ReleaseMouse();
		Headless.Step(3);
		Assert.Equal(Vector3.zero, player.transform.position);
		Assert.False(WalkTarget.instance.gameObject.activeSelf);

		SceneParts.Click(new Vector3(8f, 0f, -4f));
		Assert.Equal(StickmanAction.Walking, player.currentAction);
		Assert.True(WalkTarget.instance.gameObject.activeSelf);
		Assert.Equal(8f, WalkTarget.instance.transform.position.x, 1);
		Headless.StepSeconds(2f);

		// The game puts the stickman's target 2.5 units behind the clicked spot.
		Assert.Equal(8f, player.transform.position.x, 1);
		Assert.Equal(-1.5f, player.transform.position.z, 1);
		Assert.Equal(StickmanAction.Idle, player.currentAction);
		Assert.False(WalkTarget.instance.gameObject.activeSelf);
		Assert.Empty(Headless.Exceptions);
	}

	// The physics solver's part, which the stand-in leaves out: a solid wall pushes a body that walks into it back out.
	class Solid : MonoBehaviour
	{
		void OnCollisionStay(Collision c)
		{
			Bounds w = GetComponent<Collider>().bounds, o = c.collider.bounds;
			float[] depth = { o.max.x - w.min.x, w.max.x - o.min.x, o.max.z - w.min.z, w.max.z - o.min.z };
			int axis = 0;
			for (int i = 1; i < 4; i++) if (depth[i] < depth[axis]) axis = i;
			var push = new Vector3(axis == 0 ? -1f : axis == 1 ? 1f : 0f, 0f, axis == 2 ? -1f : axis == 3 ? 1f : 0f);
			c.transform.position += push * depth[axis];
		}
	}

	[Fact]
	public void J34_a_player_stuck_at_a_wall_finds_a_path_around_it()
	{
		SceneParts.Managers();
		SceneParts.Camera();
		var player = SceneParts.Player();
		SceneParts.Ground();
		Headless.Build(() =>
		{
			player.gameObject.AddComponent<PathfindingComponent>().collisionMask = LayerMaskConstants.Default;
			var wall = new GameObject("Wall").AddComponent<BoxCollider>();
			wall.transform.position = new Vector3(6f, 2f, 0f);
			wall.size = new Vector3(2f, 4f, 2f);
			wall.gameObject.AddComponent<Solid>();
		});
		Headless.Step();
		// In the game the player's body is moved by physics, held up by the ground (which the stand-in doesn't do).
		player.rigidbody.isKinematic = false;
		player.rigidbody.useGravity = false;

		SceneParts.Click(new Vector3(12f, 0f, -2.5f));
		float widest = 0f;
		bool pathed = false;
		for (int i = 0; i < 600 && player.currentAction == StickmanAction.Walking; i++)
		{
			Headless.Step();
			widest = Mathf.Max(widest, Mathf.Abs(player.transform.position.z));
			pathed |= player.pathWalking;
		}

		Assert.True(pathed);
		Assert.True(widest > 3f, "went round the wall's end: " + widest);
		Assert.Equal(12f, player.transform.position.x, 1);
		Assert.Equal(0f, player.transform.position.z, 1);
		Assert.Equal(StickmanAction.Idle, player.currentAction);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J34_the_saved_sword_goes_to_the_hand_that_faces_a_clicked_target_and_strikes_it()
	{
		var player = SceneParts.Level(saved: save =>
		{
			SaveGameManager.instance.SaveDrawing(SceneParts.ToolData(DrawingType.Sword), 0);
			save.selectedSword = 0;
			save.selectedTool = ToolType.Sword;
		});
		var sword = Assert.IsType<SwordDrawing>(player.activeTool);
		Assert.Same(player.stickman.rightHandWorld, sword.transform.parent);
		var target = SceneParts.Interactable<InteractableObject>(new Vector3(-10f, 0f, 0f), new[] { ToolType.Sword });
		Headless.Step();

		SceneParts.Click(target.transform.position);
		Headless.StepSeconds(1f);
		Assert.True(player.transform.position.x < -3f);
		Assert.Equal(StickmanAction.Attacking, player.currentAction);
		Assert.Equal(Hand.Left, player.activeHand);
		Assert.Same(player.stickman.leftHandWorld, sword.transform.parent);
		Assert.True(sword.transform.localScale.x < 0f);

		SceneParts.Swing(player);
		Assert.False(target.enableInteraction);
		Assert.Equal(StickmanAction.Idle, player.currentAction);
		Assert.Equal(ToolType.Sword, SaveGameManager.instance.saveData.selectedTool);
		Assert.Empty(Headless.Exceptions);
	}

	static T Zone<T>(string name, Vector3 position, float size, System.Action<T> setup = null) where T : Component
	{
		T zone = null;
		Headless.Build(() =>
		{
			var box = new GameObject(name).AddComponent<BoxCollider>();
			box.transform.position = position;
			box.size = Vector3.one * size;
			box.isTrigger = true;
			zone = box.gameObject.AddComponent<T>();
			setup?.Invoke(zone);
		});
		return zone;
	}

	[Fact]
	public void J35_fire_hurts_once_per_invincibility_until_the_player_dies_of_it()
	{
		var player = SceneParts.Level(hud: true);
		var deaths = 0;
		player.OnDeath += () => deaths++;
		Assert.Equal(3, player.maxHealth);
		MainCamera.instance.StartCinematic(Vector3.zero, 1f);
		Zone<DamagePlayerTrigger>("Fire", Vector3.zero, 4f, f => { f.damage = 1f; f.damageSource = DamageSource.Fire; });
		Headless.StepSeconds(0.5f);
		Assert.Equal(3f, player.health);

		MainCamera.instance.EndCinematic();
		Headless.StepSeconds(0.1f);
		Assert.Equal(2f, player.health);
		Assert.Equal(EpicColors.DamageRed, player.stickman.materialOverride.color);
		Headless.StepSeconds(0.3f);
		Assert.Equal(2f, player.health);
		Headless.StepSeconds(0.3f);
		Assert.Equal(1f, player.health);
		Headless.StepSeconds(0.6f);

		Assert.Equal(0f, player.health);
		Assert.True(player.isDead);
		Assert.Equal(1, deaths);
		Headless.StepSeconds(3f);
		Assert.Equal("YOU GOT BURNED!", GameScreen.instance.deathMenu.deathMessage.text);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J35_hearts_picked_up_on_the_way_heal_up_to_the_maximum()
	{
		var player = SceneParts.Level();
		SceneParts.Ground();
		for (int i = 1; i <= 3; i++)
			Zone<HeartCollect>("HeartCollect", new Vector3(4f * i, 0f, 0f), 1f, h => h.gameObject.AddComponent<Rigidbody>().isKinematic = true);
		player.Hurt(2f);
		Headless.Step();
		Assert.Equal(1f, player.health);

		SceneParts.Click(new Vector3(16f, 0f, -2.5f));
		Headless.StepSeconds(2f);

		Assert.True(player.transform.position.x > 15f);
		Assert.Equal(3f, player.health);
		Assert.Null(Object.FindObjectOfType<HeartCollect>());
		Assert.Empty(Headless.Exceptions);
	}

	// What a creature's scene holds besides it: the hit effects and the ice cube a frozen creature sits in.
	static void CreatureScene()
	{
		Headless.Build(() =>
		{
			var fx = new GameObject("FXManager").AddComponent<FXManager>();
			Transform Fx(FXType type)
			{
				var o = new GameObject(type.ToString()).AddComponent<FXObject>();
				o.fxType = type;
				SceneParts.Child<SpriteRenderer>(o.gameObject, "Sprite");
				return Headless.MakePrefab(o.gameObject).transform;
			}
			fx.alert = Fx(FXType.Alert); fx.bite = Fx(FXType.Bite); fx.claw = Fx(FXType.Claw); fx.hit = Fx(FXType.Hit); fx.slash = Fx(FXType.Slash);
			var ice = new GameObject("IceCube");
			ice.AddComponent<Animator>();
			DrawingManager.instance.iceCubeObject = Headless.MakePrefab(ice);
		});
	}

	// A rat as its prefab holds it: body, model, a sight sphere, attack and damage reaches, the part a sword hits,
	// a heart spawner and a death message.
	static Enemy Rat(Vector3 position)
	{
		Enemy rat = null;
		Headless.Build(() =>
		{
			var go = new GameObject("Rat");
			go.transform.position = position;
			go.AddComponent<Rigidbody>().isKinematic = true;
			go.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
			SceneParts.Child<Animator>(go, "Model").gameObject.AddComponent<MeshRenderer>();
			T Reach<T>(string name, float size) where T : PlayerTrigger
			{
				var trigger = SceneParts.Child<BoxCollider>(go, name);
				trigger.size = Vector3.one * size;
				trigger.isTrigger = true;
				return trigger.gameObject.AddComponent<T>();
			}
			rat = go.AddComponent<Enemy>();
			var sight = SceneParts.Child<SphereCollider>(go, "Sight");
			sight.radius = 12f;
			sight.isTrigger = true;
			rat.sightTrigger = sight.gameObject.AddComponent<PlayerTrigger>();
			rat.sightedMod = 1.5f;
			rat.attackTrigger = Reach<PlayerTrigger>("Attack", 6f);
			rat.damageTrigger = Reach<PlayerTriggerPersistent>("Damage", 6f);
			rat.health = rat.maxHealth = 10f;
			rat.hurtSound = new AudioClip[0];
			rat.damageSource = DamageSource.Rat;
			rat.knockBack = new KnockBack { active = true, force = 1f, useVectorToTarget = true };
			var bounds = SceneParts.Child<BoxCollider>(go, "Swordable");
			bounds.size = new Vector3(3f, 3f, 3f);
			bounds.gameObject.layer = SceneParts.InteractableLayer;
			bounds.gameObject.AddComponent<SwordableCreature>().playerTrigger = rat.attackTrigger;
			bounds.gameObject.AddComponent<InteractableBounds>();
			go.AddComponent<HeartSpawner>();
			var message = go.AddComponent<CreatureMessageOnDeath>();
			message.key = "rat";
			message.message = "killed";
		});
		return rat;
	}

	[Fact]
	public void J36_a_rat_sights_the_player_bites_in_reach_and_dies_by_the_sword_with_its_effects()
	{
		var player = SceneParts.Level();
		var sword = SceneParts.Tool(DrawingType.Sword);
		SceneParts.Ground();
		CreatureScene();
		var rat = Rat(new Vector3(12f, 0f, 0f));
		var heard = new System.Collections.Generic.List<string>();
		Messenger.instance.Subscribe("rat", m => heard.Add(m.message));
		Headless.Step(2);
		Assert.Equal(18f, ((SphereCollider)rat.sightTrigger.collider).radius);
		Assert.Equal(3f, player.health);

		SceneParts.Click(new Vector3(7f, 0f, -2.5f));
		Headless.StepSeconds(1.5f);
		Assert.Equal(2f, player.health);

		Headless.StepSeconds(1f);
		SceneParts.Click(rat.transform.position);
		Assert.Equal(StickmanAction.Attacking, player.currentAction);
		float x = rat.transform.position.x;
		SceneParts.Swing(player);
		Assert.Equal(10f - sword.toolPower, rat.health, 3);
		Assert.True(rat.transform.position.x > x + 0.5f, "knocked back away from the player");
		var slash = GameObject.Find("Slash");
		Assert.True(slash.transform.GetChild(0).gameObject.activeSelf);
		Assert.Equal(x, slash.transform.position.x, 1);

		for (int i = 0; i < 10 && rat.health > 0f; i++)
		{
			Headless.StepSeconds(0.5f);
			SceneParts.Click(rat.transform.position);
			SceneParts.Swing(player);
		}
		Assert.Equal(CreatureAction.Dying, rat.currentAction);
		Assert.Equal(new[] { "killed" }, heard);
		Assert.NotNull(Object.FindObjectOfType<HeartCollect>());
		Assert.False(rat.sightTrigger);
		Headless.StepSeconds(2.5f);
		Assert.False(rat);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J36_a_frozen_rat_is_not_knocked_back_thaws_to_what_it_did_and_a_dying_one_takes_no_more_hits()
	{
		SceneParts.Level();
		CreatureScene();
		var rat = Rat(new Vector3(40f, 0f, 0f));
		rat.thawTime = 1f;
		Headless.Step();
		rat.currentAction = CreatureAction.Wandering;
		var push = new KnockBack { active = true, force = 10f, useVectorToTarget = true };

		rat.OnIced();
		Assert.Equal(CreatureAction.Frozen, rat.currentAction);
		var cube = rat.transform.Find("IceCube(Clone)");
		Assert.Equal(new Vector3(2f, 2f, 1f), cube.localScale);
		Assert.Equal(0f, rat.animator.speed);
		Assert.True(rat.Hurt(1f, DamageSource.Rat, push));
		Assert.False(rat.Hurt(1f, DamageSource.Rat, push));
		Headless.StepSeconds(0.5f);
		Assert.Equal(40f, rat.transform.position.x);
		Assert.Equal(9f, rat.health);
		Assert.Equal(CreatureAction.Frozen, rat.currentAction);

		Headless.StepSeconds(0.6f);
		Assert.Equal(CreatureAction.Wandering, rat.currentAction);
		Assert.Equal(1f, rat.animator.speed);
		Assert.True(cube.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Melt"));
		Assert.True(rat.Hurt(1f, DamageSource.Rat, push));
		Headless.StepSeconds(0.5f);
		Assert.True(rat.transform.position.x > 41f);

		Assert.True(rat.Hurt(20f));
		Assert.Equal(CreatureAction.Dying, rat.currentAction);
		Headless.StepSeconds(0.6f);
		Assert.False(rat.Hurt(1f));
		Assert.False(rat.Die());
		Assert.Empty(Headless.Exceptions);
	}
}
