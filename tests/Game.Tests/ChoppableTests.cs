using UnityEngine;
using Xunit;

public class ChoppableTests : GameTest
{
	static readonly ToolType[] PickaxeOnly = { ToolType.Pickaxe }, Both = { ToolType.Sword, ToolType.Pickaxe };

	static Player Level(DrawingType tool)
	{
		var player = SceneParts.Level();
		SceneParts.Tool(tool);
		return player;
	}

	[Fact]
	public void J63_a_stickman_holding_a_pickaxe_chops_a_rock_until_it_breaks()
	{
		var player = Level(DrawingType.Pickaxe);
		var rock = SceneParts.Interactable<ChoppableRock>(new Vector3(10f, 0f, 0f), PickaxeOnly);
		Headless.Step();

		SceneParts.Click(rock.transform.position);
		Headless.StepSeconds(1f);
		Assert.True(player.transform.position.x > 3f);
		Assert.Equal(StickmanAction.Chopping, player.currentAction);
		Assert.True(player.stickman.distortion.animator.GetCurrentAnimatorStateInfo(0).IsName("player_chop_right"));
		Assert.True(rock.targeted);

		float power = player.activeTool.toolPower;
		SceneParts.Swing(player);
		Assert.Equal(rock.maxHealth - power, rock.hp, 3);
		for (int i = 0; i < 5 && !rock.dead; i++)
		{
			SceneParts.Click(rock.transform.position);
			SceneParts.Swing(player);
		}

		Assert.True(rock.dead);
		Assert.Equal(0f, rock.hp);
		Assert.All(rock.GetComponentsInChildren<Collider>(), c => Assert.False(c.enabled));
		Assert.Equal(StickmanAction.Idle, player.currentAction);
		SceneParts.Click(rock.transform.position);
		Assert.NotEqual(StickmanAction.Chopping, player.currentAction);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J63_a_sword_does_nothing_to_a_rock_but_cuts_a_sign_that_a_pickaxe_fells()
	{
		var player = Level(DrawingType.Sword);
		var rock = SceneParts.Interactable<ChoppableRock>(new Vector3(4f, 0f, 0f), PickaxeOnly);
		ChoppableSign Sign(float x) => SceneParts.Interactable<ChoppableSign>(new Vector3(x, 0f, 0f), Both, s =>
		{
			s.maxHealth = 1;
			s.clickBounds = s.transform.Find("Bounds").GetComponent<Collider>();
			s.transform.rotation = Quaternion.Euler(20f, 0f, 0f);
		});
		var cut = Sign(-4f);
		var felled = Sign(40f);
		Headless.Step();

		SceneParts.Click(rock.transform.position);
		SceneParts.Swing(player);
		Assert.False(rock.targeted);
		Assert.NotEqual(StickmanAction.Chopping, player.currentAction);
		Assert.Equal(rock.maxHealth, rock.hp);

		SceneParts.Click(cut.transform.position);
		Assert.Equal(StickmanAction.Attacking, player.currentAction);
		SceneParts.Swing(player);
		felled.Interact(ToolType.Pickaxe, 1f);
		Headless.StepSeconds(1f);

		Assert.True(cut.isDead && felled.isDead);
		Assert.False(cut.clickBounds.enabled);
		Assert.Equal(20f, cut.transform.rotation.eulerAngles.x, 1);
		Assert.Equal(0f, felled.transform.rotation.eulerAngles.x, 1);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J63_grey_rocks_wait_to_turn_brown_and_a_rock_below_15_percent_crumbles()
	{
		SceneParts.Managers();
		var grey = SceneParts.Interactable<ChoppableRock>(Vector3.zero, PickaxeOnly, r => r.isGrey = true);
		var brown = SceneParts.Interactable<ChoppableRock>(new Vector3(10f, 0f, 0f), PickaxeOnly);
		Headless.Step();

		grey.Interact(ToolType.Pickaxe, 3f);
		brown.Interact(ToolType.Pickaxe, 8.6f);
		Headless.Step(2);
		Assert.Equal(10f, grey.hp);
		Assert.True(brown.dead);

		Assert.True(grey.TurnBrown(0.5f));
		Headless.StepSeconds(0.6f);
		grey.Interact(ToolType.Pickaxe, 3f);
		Headless.Step(2);
		Assert.Equal(7f, grey.hp);
		Assert.False(brown.TurnBrown(0.5f));
	}

	[Fact]
	public void J63_a_rock_broken_in_the_dungeon_stays_broken_when_the_room_comes_back()
	{
		ChoppableRock rock = null;
		Headless.RegisterScene("Room3", () => rock = SceneParts.Interactable<ChoppableRock>(new Vector3(5f, 0f, 2f), PickaxeOnly));
		SceneParts.Managers();
		Headless.LoadScene("Room3");
		Headless.Step();
		Assert.True(DLCManager.instance.isDLC);

		rock.Interact(ToolType.Pickaxe, 10f);
		Headless.Step(2);
		Assert.Contains(rock.puzzleID, SaveGameManager.instance.drawnBelowData.completedPuzzles);
		Assert.True(SaveGameManager.instance.DLCneedsToSave);

		Headless.LoadScene("Room3");
		Headless.Step(2);
		Assert.False(rock);
	}
}
