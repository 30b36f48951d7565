using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

// J75–J78: cutscenes, speech bubbles and mood zones, credits, the generic triggers.
public class StoryTests : GameTest
{
	// An instruction as the scene's inspector holds one: every nested info and list there, defaults as declared.
	static CutsceneInstruction Do(CutsceneInstructionType type, float time = 0f, bool wait = false) => new CutsceneInstruction
	{
		instructionType = type, time = time, waitForFinish = wait, queueMusic = new MusicQueue[0], dequeueMusic = new MusicQueue[0],
		cameraInfo = new CameraInstructionInfo(), animInfo = new AnimatorInstructionInfo(), messengerInfo = new MessengerInfo(),
		stickmanInfo = new StickmanInstructionInfo
		{
			walkInfo = new StickmanInstructionWalkInfo(), actionInfo = new StickmanInstructionActionInfo(),
			speechInfo = new StickmanInstructionSpeechInfo(), drawingInfo = new StickmanInstructionChangeDrawingInfo()
		}
	};

	static CutsceneInstruction Walk(float x, float z, float time = 0f)
	{
		var walk = Do(CutsceneInstructionType.Stickman, time, true);
		walk.stickmanInfo.walkInfo.walkPosition = new Vector2(x, z);
		return walk;
	}

	static CutsceneInstruction Cinematic(CameraCutsceneAction action, Transform target = null, bool wait = true)
	{
		var look = Do(CutsceneInstructionType.Camera, 0f, wait);
		look.cameraInfo.state = action;
		look.cameraInfo.targetTransform = target;
		look.cameraInfo.zoom = 0.5f;
		look.cameraInfo.enableMovement = action == CameraCutsceneAction.EndCinematic;
		return look;
	}

	static Cutscene Scene(string name, bool skippable, params CutsceneInstruction[] steps)
	{
		Cutscene cutscene = null;
		Headless.Build(() =>
		{
			cutscene = SceneParts.Child<Cutscene>(CutsceneController.instance.gameObject, name);
			cutscene.skippable = skippable;
			cutscene.instructions = new List<CutsceneInstruction>(steps);
		});
		return cutscene;
	}

	// The level's music: one looping child track per queue name (replacing the managers' empty MusicController).
	static void Music(params MusicQueue[] tracks) => Headless.Build(() =>
	{
		Object.DestroyImmediate(MusicController.instance.gameObject);
		var go = new GameObject("MusicController");
		foreach (MusicQueue q in tracks) SceneParts.Child<AudioSource>(go, q.ToString());
		go.AddComponent<MusicController>();
	});

	static float Volume(MusicQueue q) => MusicController.instance.transform.Find(q.ToString()).GetComponent<AudioSource>().volume;

	static T Zone<T>(string name, Vector3 at, Vector3 size, System.Action<T> setup = null) where T : Component
	{
		T zone = null;
		Headless.Build(() =>
		{
			var go = new GameObject(name);
			go.transform.position = at;
			var box = go.AddComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = true;
			zone = go.AddComponent<T>();
			setup?.Invoke(zone);
		});
		return zone;
	}

	static SaveData Saved()
	{
		string json = null;
		FileService.instance.Read(SaveGameManager.saveDataKey, s => json = s);
		return JsonConvert.DeserializeObject<SaveData>(json);
	}

	static string Said(Stickman stickman) => stickman.speechBubble.GetComponentInChildren<UILabel>().text;

	[Fact]
	public void J75_a_cutscene_runs_its_instructions_in_order_waiting_for_camera_walk_and_action()
	{
		var player = SceneParts.Level(true);
		Music(MusicQueue.Calm, MusicQueue.Town);
		GameObject door = null, bridge = null, rock = null;
		Transform lookout = null;
		Headless.Build(() =>
		{
			door = new GameObject("Door");
			door.AddComponent<Animator>();
			bridge = new GameObject("Bridge");
			bridge.SetActive(false);
			rock = new GameObject("Rock");
			lookout = new GameObject("Lookout").transform;
			lookout.position = new Vector3(12f, 0f, 0f);
		});
		var open = Do(CutsceneInstructionType.Animator);
		open.animInfo.type = AnimatorCutsceneAction.Clip;
		open.animInfo.target = door;
		open.animInfo.animVarName = "door_open";
		var speak = Do(CutsceneInstructionType.Stickman);
		speak.stickmanInfo.type = StickmanCutsceneAction.Speech;
		speak.stickmanInfo.speechInfo.text = "FriendCallsPlayer";
		var wait = Do(CutsceneInstructionType.None, 0f, true);
		var build = Do(CutsceneInstructionType.None, 1f);
		build.queueMusic = new[] { MusicQueue.Town };
		build.enable.Add(bridge);
		build.disable.Add(rock);
		var scene = Scene("MeetFriend", true, Cinematic(CameraCutsceneAction.StartCinematic, lookout), Walk(6f, 0f, 0.5f), open, speak, wait, build,
			Cinematic(CameraCutsceneAction.EndCinematic, null, false));
		var trigger = Zone<CutsceneTrigger>("Trigger", Vector3.zero, new Vector3(4f, 4f, 4f), t => t.cutscene = scene);
		Headless.Step(2);

		var controller = CutsceneController.instance;
		Assert.True(controller.cutsceneIsActive);
		Assert.False(trigger.gameObject.activeSelf);
		Assert.Contains("MeetFriend", Saved().cutscenesSeen);
		Assert.True(MainCamera.instance.inCutscene);
		Assert.False(player.allowMovement);

		Headless.StepSeconds(1.5f);
		Assert.True(MainCamera.instance.executingCutsceneAction);
		Assert.Equal(0f, player.transform.position.x);
		Headless.StepSeconds(1.2f);
		Assert.InRange(player.transform.position.x, 0.5f, 5.5f);
		Assert.False(door.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("door_open"));
		Headless.StepSeconds(0.5f);
		Assert.Equal(6f, player.transform.position.x, 1);
		Assert.True(door.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("door_open"));
		Assert.True(player.speechBubble.visible);
		Assert.Equal("STICKY! IT'S ME BOB!", Said(player));
		Assert.False(bridge.activeSelf);

		Messenger.instance.Publish("cutscene", new Message(this, "instructionfinished"));
		Headless.StepSeconds(0.5f);
		Assert.False(bridge.activeSelf);
		Headless.StepSeconds(1f);
		Assert.True(bridge.activeSelf);
		Assert.False(rock.activeSelf);
		Assert.True(Volume(MusicQueue.Town) > 0f);
		Assert.False(controller.cutsceneIsActive);
		Assert.False(MainCamera.instance.inCutscene);
		Assert.True(player.allowMovement);
		Assert.False(GameScreen.instance.skipCutsceneButton.gameObject.activeSelf);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J75_a_cutscene_seen_before_offers_skip_and_skipping_runs_the_rest_at_once()
	{
		var player = SceneParts.Level(true, save => save.cutscenesSeen.Add("Intro"));
		GameObject bridge = null;
		Headless.Build(() => { bridge = new GameObject("Bridge"); bridge.SetActive(false); });
		var build = Do(CutsceneInstructionType.None, 5f);
		build.enable.Add(bridge);
		var scene = Scene("Intro", true, Cinematic(CameraCutsceneAction.StartCinematic, player.transform), Walk(10f, 4f, 2f), build,
			Cinematic(CameraCutsceneAction.EndCinematic, null, false));
		scene.skipDelay = 0.5f;
		Messenger.instance.Publish("cutscene", new Message(this, "Intro"));
		var skip = GameScreen.instance.skipCutsceneButton.gameObject;
		Headless.StepSeconds(0.5f);
		Assert.False(skip.activeSelf);
		Headless.StepSeconds(0.6f);
		Assert.True(skip.activeSelf);
		Assert.Equal("SKIP", skip.GetComponentInChildren<UILabel>().text);

		GameScreen.instance.SkipCutscene();
		Headless.Step(10);
		Assert.False(skip.activeSelf);
		Assert.False(CutsceneController.instance.cutsceneIsActive);
		Assert.Equal(new Vector3(10f, 0f, 4f), player.transform.position);
		Assert.True(bridge.activeSelf);
		Assert.True(player.allowMovement);
		Assert.False(MainCamera.instance.skippingCutscene);
		Assert.Single(SaveGameManager.instance.saveData.cutscenesSeen);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J75_an_unknown_cutscene_is_refused_and_one_asked_for_during_another_waits_its_turn()
	{
		SceneParts.Level();
		GameObject first = null, second = null;
		Headless.Build(() => { first = new GameObject("First"); second = new GameObject("Second"); });
		var a = Do(CutsceneInstructionType.None, 1f);
		a.disable.Add(first);
		var b = Do(CutsceneInstructionType.None);
		b.disable.Add(second);
		Scene("A", false, a);
		Scene("B", false, b);
		var controller = CutsceneController.instance;

		Messenger.instance.Publish("cutscene", new Message(this, "Nowhere"));
		Assert.Contains("Error: You dummy! There isn't a cutscene named Nowhere!", Headless.Log);
		Assert.False(controller.cutsceneIsActive);

		Assert.True(controller.StartCutscene("A"));
		Assert.False(controller.StartCutscene("B"));
		Headless.StepSeconds(0.5f);
		Assert.True(first.activeSelf && second.activeSelf);
		Headless.StepSeconds(0.6f);
		Assert.False(first.activeSelf || second.activeSelf);
		Assert.False(controller.cutsceneIsActive);
		Assert.Empty(SaveGameManager.instance.saveData.cutscenesSeen);
	}

	// An NPC whose bubble grows from nothing as the scene's tween has it, with `setup` on its speech trigger.
	static NPC Npc(StickmanType type, float x, System.Action<SpeechTrigger> setup)
	{
		var npc = SceneParts.Npc(type, new Vector3(x, 0f, 0f));
		npc.tag = type.ToString();
		npc.speechBubble.GetComponentInChildren<TweenScale>().from = Vector3.zero;
		setup(npc.speechTrigger);
		return npc;
	}

	static float BubbleScale(Stickman s) => s.speechBubble.spriteContainer.transform.localScale.x;

	[Fact]
	public void J76_an_npc_greets_the_player_who_comes_near_with_a_localized_line_and_falls_silent_when_they_leave()
	{
		var player = SceneParts.Level();
		Music(MusicQueue.Calm, MusicQueue.Town);
		var farmer = Npc(StickmanType.Farmer, 20f, talk =>
		{
			talk.useIdleText = true;
			talk.idleText.Add("FriendCallsPlayer");
			talk.playMusicEnter = talk.stopMusicExit = MusicQueue.Town;
		});
		Headless.Step();
		Assert.False(farmer.speechBubble.visible);
		Assert.Equal(0f, BubbleScale(farmer));

		player.transform.position = new Vector3(16f, 0f, 0f);
		Headless.StepSeconds(1.1f);
		Assert.True(farmer.speechBubble.visible);
		Assert.Equal(1f, BubbleScale(farmer));
		Assert.Equal("STICKY! IT'S ME BOB!", Said(farmer));
		Assert.True(Volume(MusicQueue.Town) > 0f);

		player.transform.position = Vector3.zero;
		Headless.StepSeconds(2.1f);
		Assert.False(farmer.speechBubble.visible);
		Assert.Equal(0f, BubbleScale(farmer));
		Assert.Equal(0f, Volume(MusicQueue.Town));
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J76_the_players_own_line_waits_for_a_running_cutscene_and_a_trigger_without_a_bubble_is_reported()
	{
		var player = SceneParts.Level();
		Zone<PlayerSpeechTrigger>("Warning", new Vector3(10f, 0f, 0f), new Vector3(4f, 4f, 4f), t => t.text = "BeCareful");
		Zone<SpeechTrigger>("Lonely", new Vector3(10f, 0f, 0f), new Vector3(4f, 4f, 4f));
		Scene("Hold", false, Do(CutsceneInstructionType.None, 0f, true), Do(CutsceneInstructionType.None));
		Headless.Step();
		Assert.Contains("Error: SpeechTrigger has no SpeechBubble referenced", Headless.Log);

		CutsceneController.instance.StartCutscene("Hold");
		player.transform.position = new Vector3(10f, 0f, 0f);
		Headless.StepSeconds(0.5f);
		Assert.False(player.speechBubble.visible);

		CutsceneController.instance.FinishAction();
		Headless.StepSeconds(0.5f);
		Assert.True(player.speechBubble.visible);
		Assert.Equal("BE CAREFUL!", Said(player));

		player.transform.position = Vector3.zero;
		Headless.Step(3);
		Assert.False(player.speechBubble.visible);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J76_an_npc_in_a_mood_zone_takes_its_mood_and_gets_its_own_back_on_leaving()
	{
		var player = SceneParts.Level();
		var miner = SceneParts.Npc(StickmanType.Miner, new Vector3(30f, 0f, 0f));
		miner.tag = "Miner";
		miner.defaultVariant = StickmanVariant.Happy;
		var fisher = SceneParts.Npc(StickmanType.Fisherman, new Vector3(60f, 0f, 0f));
		Zone<NPCMoodProximity>("Cave", new Vector3(40f, 0f, 0f), new Vector3(6f, 6f, 6f), z => z.mood = StickmanVariant.Scared);
		Headless.Step();

		miner.transform.position = fisher.transform.position = player.transform.position = new Vector3(40f, 0f, 0f);
		Headless.Step(2);
		Assert.Equal(StickmanVariant.Scared, miner.currentVariant);
		Assert.Equal(StickmanVariant.Happy, miner.defaultVariant);
		Assert.Equal(StickmanVariant.Happy, fisher.currentVariant);

		miner.transform.position = new Vector3(30f, 0f, 0f);
		Headless.Step(2);
		Assert.Equal(StickmanVariant.Happy, miner.currentVariant);
		Assert.Empty(Headless.Exceptions);
	}

	// The "Credits" scene: its Messenger, the book, camera rig and glow animators, one page per entry of `pages` (a CreditsScene
	// holding the player's and the friend's CreditsStickman on their movement animators) with its page camera and render texture,
	// the scrolling credits text (its last name 15 units below the top) and "The End", both hidden.
	static void CreditsScene(int pages, params float[] times) => Headless.RegisterScene("Credits", () =>
	{
		new GameObject("Messenger").AddComponent<Messenger>();
		var book = new GameObject("Book");
		var credits = book.AddComponent<CreditsController>();
		credits.bookAnim = book.AddComponent<Animator>();
		credits.camAnim = SceneParts.Child<Animator>(book, "CameraRig");
		credits.glowAnim = SceneParts.Child<Animator>(book, "Glow");
		credits.audioListener = SceneParts.Child<AudioListener>(credits.camAnim.gameObject, "Listener");
		credits.times = times;
		credits.scenes = new CreditsScene[pages];
		credits.sceneCameras = new Camera[pages];
		credits.textures = new RenderTexture[pages];
		for (int i = 0; i < pages; i++)
		{
			credits.scenes[i] = SceneParts.Child<CreditsScene>(book, "Page" + i);
			foreach (var type in new[] { StickmanType.Player, StickmanType.Friend })
			{
				var actor = SceneParts.Child<Animator>(credits.scenes[i].gameObject, type.ToString()).gameObject.AddComponent<CreditsStickman>();
				actor.stickmanType = type;
				actor.movementClipName = "credits_walk";
				actor.actionClipName = "credits_wave";
			}
			credits.sceneCameras[i] = SceneParts.Child<Camera>(book, "PageCamera" + i);
			credits.sceneCameras[i].enabled = false;
			credits.textures[i] = new RenderTexture(256, 256, 16);
		}
		credits.creditsContainer = new GameObject("CreditsText");
		var text = SceneParts.Child<CreditsText>(credits.creditsContainer, "Names");
		text.speed = 10f;
		text.lastObject = SceneParts.Child<Transform>(text.gameObject, "LastName");
		text.lastObject.localPosition = new Vector3(0f, -10f, 0f);
		text.top = new GameObject("Top").transform;
		text.top.position = new Vector3(0f, 5f, 0f);
		credits.creditsContainer.SetActive(false);
		credits.theEnd = new GameObject("TheEnd");
		credits.theEnd.SetActive(false);
	});

	// The game's end as it leaves the save: a stickman and a friend drawn, and whether the friend was saved.
	static void Ending(bool friendSaved)
	{
		StartScenes.Register();
		SceneParts.Managers();
		var save = SaveGameManager.instance;
		save.SaveDrawing(SceneParts.StickmanData("STICKY"), 0);
		save.SaveDrawing(SceneParts.Drawing(DrawingType.Friend, "PAL", EpicColors.Blue, new[] { 0f, 2f, 0f, -1f }, new[] { -1f, -3f, 0f, -1f, 1f, -3f }), 0);
		save.saveData.selectedStickman = save.saveData.selectedFriend = 0;
		save.saveData.friendSaved = friendSaved;
	}

	static string ActiveScene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

	static StickmanDrawing Drawn(CreditsController credits, int page, StickmanType type) =>
		credits.scenes[page].transform.Find(type.ToString())?.GetComponentInChildren<StickmanDrawing>();

	[Fact]
	public void J77_the_credits_turn_their_pages_with_the_saved_stickman_and_friend_and_end_on_the_title_screen()
	{
		Ending(true);
		CreditsScene(2, 1f, 3f, 5f);
		SceneLoader.Load("Credits");
		for (int i = 0; i < 300 && ActiveScene != "Credits"; i++) Headless.Step();
		Headless.Step();
		var credits = CreditsController.instance;
		Assert.True(credits.friendIsAlive);
		Assert.False(credits.scenes[0].gameObject.activeSelf);

		Headless.StepSeconds(1.1f);
		Assert.True(credits.scenes[0].gameObject.activeSelf && credits.sceneCameras[0].enabled);
		Assert.False(credits.scenes[1].gameObject.activeSelf);
		var player = Drawn(credits, 0, StickmanType.Player);
		var friend = Drawn(credits, 0, StickmanType.Friend);
		Assert.Equal("STICKY", player.name);
		Assert.Equal(4, player.lines.Count);
		Assert.Equal("PAL", friend.name);
		Assert.Equal(2, friend.lines.Count);
		Assert.True(player.distortion.animator.GetCurrentAnimatorStateInfo(0).IsName("credits_wave"));
		Assert.True(player.transform.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("credits_walk"));

		Headless.StepSeconds(2f);
		Assert.True(credits.scenes[1].gameObject.activeSelf && credits.sceneCameras[1].enabled);
		Assert.Same(credits.textures[1], credits.sceneCameras[1].targetTexture);
		Assert.Equal("PAL", Drawn(credits, 1, StickmanType.Friend).name);
		Headless.StepSeconds(2f);
		Assert.True(credits.creditsContainer.activeSelf);
		Assert.False(credits.theEnd.activeSelf);
		Headless.StepSeconds(1.5f);
		Assert.False(credits.scenes[0].gameObject.activeSelf);
		Headless.StepSeconds(5f);
		Assert.True(credits.theEnd.activeSelf);
		Assert.Equal("Credits", ActiveScene);
		Headless.StepSeconds(5f);
		Assert.Equal("TitleScreen", ActiveScene);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J77_a_friend_not_saved_is_left_out_and_a_book_short_of_timestamps_is_refused()
	{
		Ending(false);
		CreditsScene(1, 0.5f);
		Headless.LoadScene("Credits");
		Headless.StepSeconds(0.6f);
		var credits = CreditsController.instance;
		Assert.Equal("STICKY", Drawn(credits, 0, StickmanType.Player).name);
		Assert.Null(credits.scenes[0].transform.Find("Friend"));

		CreditsScene(2, 0.5f);
		Headless.LoadScene("Credits");
		Headless.StepSeconds(1f);
		Assert.Equal("Number of scenes and number of timestamps don't match!", Assert.Single(Headless.Exceptions).Message);
		Assert.False(CreditsController.instance.scenes[0].gameObject.activeSelf);
	}

	// Something with a body (kinematic rigidbody and box) that sets off triggers: a rat, a crate.
	static GameObject Body(string tag, Vector3 at)
	{
		GameObject go = null;
		Headless.Build(() =>
		{
			go = new GameObject(tag) { tag = tag };
			go.transform.position = at;
			go.AddComponent<Rigidbody>().isKinematic = true;
			go.AddComponent<BoxCollider>();
		});
		return go;
	}

	static readonly Vector3 Box = new Vector3(4f, 4f, 4f);

	[Fact]
	public void J78_the_player_entering_a_messenger_trigger_destroys_and_disables_what_its_message_names_once()
	{
		var player = SceneParts.Level();
		var boulder = Make<DestroySelfOnMessage>("Boulder");
		var gate = Make<DisableSelfOnMessage>("Gate", g => g.objectName = "Boulder");
		var tree = Make<DestroySelfOnMessage>("Tree");
		var rumble = Zone<PlayerMessengerTrigger>("Rumble", new Vector3(10f, 0f, 0f), Box, t => { t.key = "destroy"; t.message = "Boulder"; });
		var crate = Body("Crate", new Vector3(10f, 0f, 0f));
		Headless.Step(2);
		Assert.True(boulder && gate.gameObject.activeSelf && rumble.gameObject.activeSelf);

		player.transform.position = new Vector3(10f, 0f, 0f);
		Headless.Step(2);
		Assert.False(boulder);
		Assert.False(gate.gameObject.activeSelf);
		Assert.True(tree && crate);
		Assert.False(rumble.gameObject.activeSelf);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J78_destroy_and_disable_triggers_remove_what_they_list_when_the_tag_they_wait_for_comes()
	{
		var player = SceneParts.Level();
		var byTag = Zone<DestroyObjectWithTag>("RatTrap", new Vector3(20f, 0f, 0f), Box, t => { t.tagToDestroy = "Rat"; t.oneShot = true; });
		GameObject wall = null, rock = null, gone = null, hidden = null;
		Headless.Build(() =>
		{
			wall = new GameObject("Wall");
			rock = new GameObject("Rock");
			gone = new GameObject("Scaffold");
			gone.AddComponent<DestroyOnStart>();
			hidden = new GameObject("Hint");
			hidden.AddComponent<DisableOnStart>();
		});
		var listed = Zone<DestroyObjectsTrigger>("Collapse", new Vector3(40f, 0f, 0f), Box, t => { t.tagToTrigger = "Player"; t.objectsToDestroy = new[] { wall }; });
		Zone<DestroyRocksTrigger>("Rockfall", new Vector3(60f, 0f, 0f), Box, t => t.deleteRocks = new[] { rock });
		Headless.Step(2);
		Assert.False(gone);
		Assert.False(hidden.activeSelf);

		player.transform.position = new Vector3(20f, 0f, 0f);
		Headless.Step(2);
		Assert.True(player && byTag);
		var rat = Body("Rat", new Vector3(20f, 0f, 0f));
		Headless.Step(2);
		Assert.False(rat || byTag);
		Assert.True(player);

		player.transform.position = new Vector3(40f, 0f, 0f);
		Headless.Step(2);
		Assert.False(wall || listed);
		Assert.True(rock);
		player.transform.position = new Vector3(60f, 0f, 0f);
		Headless.Step(2);
		Assert.False(rock);
		Assert.Empty(Headless.Exceptions);
	}

	[Fact]
	public void J78_an_event_delegate_trigger_calls_its_methods_once_it_is_ready_and_the_tag_it_waits_for_enters()
	{
		var player = SceneParts.Level();
		EventDelegateTrigger Trigger(string name, string method, bool persistent) => Zone<EventDelegateTrigger>(name, Vector3.zero, Box, t =>
		{
			t.callMethods.Add(new EventDelegate(player, method));
			t.targetTag = "Player";
			t.readyDelay = 0.5f;
			t.persistent = persistent;
		});
		var once = Trigger("Stop", "DisableMovement", false);
		var staying = Trigger("Go", "IntroFinished", true);
		Headless.Step(2);
		Assert.False(player.speechBubble.visible);

		Headless.StepSeconds(0.6f);
		Assert.Equal("LET'S GO!", Said(player));
		Assert.False(staying.gameObject.activeSelf);
		Body("Crate", Vector3.zero);
		Headless.Step(2);
		Assert.False(once.triggered);

		player.transform.position = new Vector3(10f, 0f, 0f);
		Headless.Step(2);
		player.transform.position = Vector3.zero;
		Headless.Step(2);
		Assert.False(player.allowMovement);
		Assert.True(once.triggered);
		Assert.False(once.gameObject.activeSelf);
		Assert.Empty(Headless.Exceptions);
	}
}
