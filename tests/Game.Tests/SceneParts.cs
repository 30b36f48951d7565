using System.Collections.Generic;
using UnityEngine;

// The parts most level scenes hold, built as the scene holds them (inside Headless.Build, inspector fields set).
// Order: Managers() (it reloads the save: change save data after it), Camera(), Player(), Hud(), or Level() for all of
// them; Headless.Step() runs Start (DrawingManager.Start gives the player its saved stickman); then Tool(). A fresh save
// folder makes the game log "Error: No Save Exists" four times at Managers(), as on a first launch.
public static class SceneParts
{
	// Interactable bounds' layer, in the player's `interactable` mask.
	public const int InteractableLayer = 17;

	public static T Child<T>(GameObject parent, string name) where T : Component
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	// The scene's camera tagged "MainCamera" with the game's MainCamera, looking down at `pitch` degrees onto `target` from 20 units away.
	public static MainCamera Camera(float pitch = 35f, Vector3 target = default(Vector3))
	{
		MainCamera cam = null;
		Headless.Build(() =>
		{
			var go = new GameObject("Main Camera") { tag = "MainCamera" };
			go.transform.rotation = Quaternion.Euler(pitch, 0f, 0f);
			go.transform.position = target - go.transform.forward * 20f;
			go.AddComponent<Camera>();
			cam = go.AddComponent<MainCamera>();
		});
		return cam;
	}

	// What every level runs on: Startup and DLCManager (carried over from the StartUp scene; Startup reloads the save from
	// this test's persistentDataPath), Messenger, DrawingManager, MusicController, CutsceneController, UISoundController,
	// WalkTarget, and the prefabs the game loads by path (the start's, and the tool's drawing frame).
	public static void Managers()
	{
		Headless.Build(() =>
		{
			StartScenes.Prefabs();
			Headless.RegisterAsset("Prefabs/ToolDistortion", StartScenes.DrawingFrame());

			new GameObject("Startup").AddComponent<Startup>();
			new GameObject("DLCManager").AddComponent<DLCManager>();
			new GameObject("Messenger").AddComponent<Messenger>();
			new GameObject("DrawingManager").AddComponent<DrawingManager>();
			new GameObject("MusicController").AddComponent<MusicController>();
			new GameObject("CutsceneController").AddComponent<CutsceneController>().cutscenes = new List<Cutscene>();
			new GameObject("UISoundController").AddComponent<UISoundController>();
			new GameObject("WalkTarget").AddComponent<WalkTarget>();
		});
	}

	// The player at `position`, with its capsule, rigidbody (kinematic: the stand-in has no ground to stand on), speech
	// bubble and ink particles. `stickman` (default StickmanData()) is saved as the selected stickman, as the intro leaves it;
	// DrawingManager.Start gives it to the player.
	public static Player Player(Vector3 position = default(Vector3), DrawingData? stickman = null)
	{
		SaveGameManager.instance.SaveDrawing(stickman ?? StickmanData(), 0);
		SaveGameManager.instance.saveData.selectedStickman = 0;
		Player player = null;
		Headless.Build(() =>
		{
			var go = new GameObject("Player") { tag = "Player", layer = LayerConstants.Stickman };
			go.transform.position = position;
			go.AddComponent<Rigidbody>().isKinematic = true;
			go.AddComponent<CapsuleCollider>();
			Child<ParticleSystem>(go, "InkHurt");
			player = go.AddComponent<Player>();
			player.interactable = 1 << InteractableLayer;
			player.speechBubble = Bubble(go);
		});
		return player;
	}

	static SpeechBubble Bubble(GameObject owner)
	{
		var bubble = Child<SpeechBubble>(owner, "SpeechBubble");
		bubble.speechAnimations = new List<SpeechBubbleAnimation>();
		bubble.spriteContainer = Child<UIWidget>(bubble.gameObject, "Container");
		bubble.spriteContainer.gameObject.AddComponent<TweenScale>();
		bubble.spriteContainer.gameObject.AddComponent<TweenPosition>();
		bubble.bubble = Child<UISprite>(bubble.spriteContainer.gameObject, "Bubble");
		Child<UILabel>(bubble.spriteContainer.gameObject, "Text");
		return bubble;
	}

	// A level's start in one call: Managers(), then `saved` may change the loaded save, Camera(), Player(), Hud() if asked,
	// and one frame for Start. The player stands at the origin with its saved stickman.
	public static Player Level(bool hud = false, System.Action<SaveData> saved = null)
	{
		Managers();
		saved?.Invoke(SaveGameManager.instance.saveData);
		Camera();
		var player = Player();
		if (hud) Hud();
		Headless.Step();
		return player;
	}

	// Saves `data` (default ToolData(type)) as the selected drawing of its type, then makes the tool drawing and puts it in
	// the player's hand as DrawingManager.EquipSelections does (LoadDrawing, Player.Equip); the player keeps its stickman.
	public static ToolDrawing Tool(DrawingType type, DrawingData? data = null)
	{
		var save = SaveGameManager.instance;
		var drawing = data ?? ToolData(type);
		save.SaveDrawing(drawing, 0);
		if (type == DrawingType.Sword) save.saveData.selectedSword = 0;
		else if (type == DrawingType.Key) save.saveData.selectedKey = 0;
		else save.saveData.selectedPickaxe = 0;
		var go = new GameObject(Localization.Get(type.ToString()));
		ToolDrawing tool = type == DrawingType.Sword ? go.AddComponent<SwordDrawing>() : type == DrawingType.Key ? (ToolDrawing)go.AddComponent<KeyDrawing>() : go.AddComponent<PickaxeDrawing>();
		tool.LoadDrawing(drawing);
		global::Player.instance.Equip(tool, true);
		return tool;
	}

	// An interactable as levels hold one: T on the root (supporting `tools`) with an animated "Model", a "Bounds" box on
	// InteractableLayer with InteractableBounds (what a click hits) and a "Reach" trigger with PlayerTrigger (the player in reach).
	public static T Interactable<T>(Vector3 position, ToolType[] tools, System.Action<T> setup = null) where T : InteractableObject
	{
		T target = null;
		Headless.Build(() =>
		{
			var go = new GameObject(typeof(T).Name);
			go.transform.position = position;
			Child<Animator>(go, "Model");
			var bounds = Child<BoxCollider>(go, "Bounds");
			bounds.size = new Vector3(3f, 3f, 3f);
			bounds.gameObject.layer = InteractableLayer;
			bounds.gameObject.AddComponent<InteractableBounds>();
			var reach = Child<BoxCollider>(go, "Reach");
			reach.size = new Vector3(8f, 4f, 8f);
			reach.isTrigger = true;
			reach.gameObject.AddComponent<PlayerTrigger>();
			target = go.AddComponent<T>();
			target.supportedToolTypes = new List<ToolType>(tools);
			setup?.Invoke(target);
		});
		return target;
	}

	// A click over a world point, held for a few frames (the player reads the mouse in its fixed step).
	public static void Click(Vector3 worldPoint)
	{
		Headless.MousePosition = MainCamera.instance.camera.WorldToScreenPoint(worldPoint);
		Headless.PressMouse();
		Headless.Step(3);
		Headless.ReleaseMouse();
		Headless.Step();
	}

	// The events of a stickman's action clip (chop, attack, unlock, interact), which the stand-in animator doesn't play:
	// the hit mid-swing, then the end of the swing.
	public static void Swing(Stickman stickman)
	{
		stickman.stickman.distortion.SendMessage("InteractAction");
		Headless.Step(3);
		stickman.stickman.distortion.SendMessage("EndAction");
		Headless.Step(3);
	}

	// The in-game HUD: GameScreen with its heart bar (10 hearts), pencil bar (Leaf, Wire, Ice, Rain, Egg), inventory bar
	// (Pickaxe, Sword, Key), draw bar, draw controls, white flash, pause menu (a Resume button), death menu (message label,
	// UIDrawing "Stickman", Continue/LevelSelect/TitleScreen buttons), menu background, pause button, sketchbook button,
	// skip-cutscene button, spinner, and the sketchbook (its tabs and buttons, no entries). Buttons are wired as the inspector does.
	// Tweens start still at 0, as the scene holds them.
	public static GameScreen Hud()
	{
		GameScreen screen = null;
		Headless.Build(() =>
		{
			var hud = new GameObject("GameScreen");
			screen = hud.AddComponent<GameScreen>();
			screen.menuBackground = Child<UISprite>(hud, "MenuBackground").gameObject;
			screen.spinner = Child<UISprite>(hud, "Spinner").gameObject;
			screen.pauseButton = Tween(hud, "PauseButton");
			screen.sketchbookButton = Child<UIButton>(hud, "SketchbookButton");
			screen.skipCutsceneButton = Child<UIWidget>(hud, "SkipCutsceneButton");
			Child<UILabel>(screen.skipCutsceneButton.gameObject, "Label");
			var hearts = Child<UIHeartBar>(hud, "HeartBar");
			hearts.hearts = new UISprite[10];
			for (int i = 0; i < 10; i++) hearts.hearts[i] = Child<UISprite>(hearts.gameObject, "Heart" + i);
			var pencils = Tween(hud, "PencilBar").gameObject.AddComponent<UIPencilBar>();
			pencils.pencils = Buttons(pencils, "PencilPressed", "Leaf", "Wire", "Ice", "Rain", "Egg");
			var inventory = Child<UIInventoryBar>(hud, "InventoryBar");
			inventory.items = Buttons(inventory, "ItemPressed", "Pickaxe", "Sword", "Key");
			var drawBar = Tween(hud, "DrawBar").gameObject;
			drawBar.AddComponent<UIDrawBar>();
			Child<UILabel>(drawBar, "Label");
			Child<UIButton>(drawBar, "Back");
			Tween(hud, "DrawControls").gameObject.AddComponent<UIDrawControls>();
			var flash = Child<UISprite>(hud, "WhiteFlash").gameObject;
			flash.AddComponent<UIPlaySound>();
			flash.AddComponent<UIWhiteFlash>();
			var pause = Tween(hud, "PauseMenu").gameObject.AddComponent<UIPauseMenu>();
			Child<UIButton>(pause.gameObject, "Resume").onClick.Add(new EventDelegate(pause, "Resume"));
			var deathTween = Tween(hud, "DeathMenu");
			var death = deathTween.gameObject.AddComponent<UIDeathMenu>();
			deathTween.onFinished.Add(new EventDelegate(death, "TweenFinished"));
			death.deathMessage = Child<UILabel>(death.gameObject, "Message");
			Child<UIDrawing>(death.gameObject, "Stickman");
			foreach (string button in new[] { "Continue", "LevelSelect", "TitleScreen" })
				Child<UIButton>(death.gameObject, button).onClick.Add(new EventDelegate(death, button));
			var bookTween = Tween(hud, "Sketchbook");
			var book = bookTween.gameObject.AddComponent<UISketchbook>();
			bookTween.onFinished.Add(new EventDelegate(book, "TweenFinished"));
			book.friendTab = Tab(book, "FriendTab"); book.keyTab = Tab(book, "KeyTab"); book.pickaxeTab = Tab(book, "PickaxeTab");
			book.stickmanTab = Tab(book, "StickmanTab"); book.swordTab = Tab(book, "SwordTab");
			book.previousButton = Child<UIButton>(book.gameObject, "Previous");
			book.nextButton = Child<UIButton>(book.gameObject, "Next");
			book.doneButton = Child<UIButton>(book.gameObject, "Done");
			book.toolButtons = new UIButton[0];
			book.shareBounce = Child<TweenScale>(book.gameObject, "Share");
			book.shareBounce.enabled = false;
			book.realUI = new List<GameObject>();
			book.tutorialUI = new List<GameObject>();
			book.background = Child<UISprite>(book.gameObject, "Background").gameObject;
		});
		return screen;
	}

	static TweenPosition Tween(GameObject parent, string name)
	{
		var tween = Child<TweenPosition>(parent, name);
		tween.enabled = false;
		return tween;
	}

	// Buttons named after a DrawingType, each pressing `bar`'s `pressed` method.
	static GameObject[] Buttons(MonoBehaviour bar, string pressed, params string[] names)
	{
		var buttons = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			var button = Child<UIButton>(bar.gameObject, names[i]);
			button.onClick.Add(new EventDelegate(bar, pressed));
			buttons[i] = button.gameObject;
		}
		return buttons;
	}

	static UISketchbookTab Tab(UISketchbook book, string name)
	{
		var tab = Child<UISketchbookTab>(book.gameObject, name);
		tab.selectedTab = Child<UISprite>(tab.gameObject, "Selected");
		tab.deselectedTab = Child<UISprite>(tab.gameObject, "Deselected");
		return tab;
	}

	// A drawing as the canvas saves it: each line a list of x,y pairs.
	public static DrawingData Drawing(DrawingType type, string name, Color color, params float[][] lines)
	{
		var data = new DrawingData { type = type, name = name, lines = new List<LineData>(), lastModified = System.DateTime.UtcNow };
		foreach (float[] xy in lines)
		{
			var line = new LineData { color = new Vector4Data(color.r, color.g, color.b, color.a), thickness = 0.2f, zIndex = 1 };
			for (int i = 0; i < xy.Length; i += 2) line.points.Add(new Vector3Data(xy[i], xy[i + 1], 0f));
			data.lines.Add(line);
		}
		return data;
	}

	// A stick figure: round head, body, arms and legs.
	public static DrawingData StickmanData(string name = "STICKY")
	{
		var head = new float[26];
		for (int i = 0; i < 13; i++)
		{
			head[i * 2] = Mathf.Cos(i * Mathf.PI / 6f);
			head[i * 2 + 1] = 3f + Mathf.Sin(i * Mathf.PI / 6f);
		}
		return Drawing(DrawingType.Stickman, name, EpicColors.Orange, head,
			new[] { 0f, 2f, 0f, -1f }, new[] { -1.5f, 1f, 1.5f, 1f }, new[] { -1f, -3f, 0f, -1f, 1f, -3f });
	}

	// A pickaxe (handle and head), a sword (blade and guard) or a key (bow and bit).
	public static DrawingData ToolData(DrawingType type, string name = "TOOL")
	{
		switch (type)
		{
			case DrawingType.Sword: return Drawing(type, name, EpicColors.Gray, new[] { 0f, -2f, 0f, 3f }, new[] { -1f, -1f, 1f, -1f });
			case DrawingType.Key: return Drawing(type, name, EpicColors.Yellow, new[] { -2f, 0f, -1.5f, 0.5f, -1f, 0f, -1.5f, -0.5f, -2f, 0f }, new[] { -1f, 0f, 2f, 0f, 2f, -0.5f });
			default: return Drawing(DrawingType.Pickaxe, name, EpicColors.Brown, new[] { 0f, -3f, 0f, 2f }, new[] { -2f, 1.5f, 0f, 2.5f, 2f, 1.5f });
		}
	}

	// An NPC of `type` at `position` as levels hold one: kinematic rigidbody, capsule, speech bubble, and a speech trigger.
	public static NPC Npc(StickmanType type, Vector3 position)
	{
		NPC npc = null;
		Headless.Build(() =>
		{
			var go = new GameObject(type.ToString());
			go.transform.position = position;
			go.AddComponent<Rigidbody>().isKinematic = true;
			go.AddComponent<CapsuleCollider>();
			npc = go.AddComponent<NPC>();
			npc.stickmanType = type;
			npc.variantMaterials = new Material[4];
			for (int i = 0; i < 4; i++)
				npc.variantMaterials[i] = new Material(Shader.Find("Unlit/Transparent")) { name = type + "_" + (StickmanVariant)i, mainTexture = new Texture2D(64, 128) };
			npc.speechBubble = Bubble(go);
			var talk = Child<SphereCollider>(go, "SpeechTrigger");
			talk.isTrigger = true;
			talk.radius = 6f;
			npc.speechTrigger = talk.gameObject.AddComponent<SpeechTrigger>();
		});
		return npc;
	}

	// The level's ground: a 100-unit box tagged "Terrain" on the Terrain layer, its top at y = 0 (what a click walks to).
	public static BoxCollider Ground()
	{
		BoxCollider ground = null;
		Headless.Build(() =>
		{
			ground = new GameObject("Terrain") { tag = "Terrain", layer = LayerConstants.Terrain }.AddComponent<BoxCollider>();
			ground.transform.position = new Vector3(0f, -0.5f, 0f);
			ground.size = new Vector3(100f, 1f, 100f);
		});
		return ground;
	}

	// FXManager with its five effect prefabs (each an FXObject over a sprite); sword hits on creatures show its slash.
	public static FXManager Fx()
	{
		FXManager fx = null;
		Headless.Build(() =>
		{
			fx = new GameObject("FXManager").AddComponent<FXManager>();
			Transform Prefab(FXType type)
			{
				var go = new GameObject(type.ToString());
				go.AddComponent<FXObject>().fxType = type;
				Child<SpriteRenderer>(go, "Sprite");
				return Headless.MakePrefab(go).transform;
			}
			fx.alert = Prefab(FXType.Alert); fx.bite = Prefab(FXType.Bite); fx.claw = Prefab(FXType.Claw);
			fx.hit = Prefab(FXType.Hit); fx.slash = Prefab(FXType.Slash);
		});
		return fx;
	}

	// The level's MusicController in place of Managers()' plain one, a looping track per MusicQueue (Calm playing).
	public static void Music()
	{
		Object.DestroyImmediate(MusicController.instance.gameObject);
		Headless.Build(() =>
		{
			var go = new GameObject("MusicController");
			foreach (MusicQueue q in System.Enum.GetValues(typeof(MusicQueue)))
				Child<AudioSource>(go, q.ToString()).playOnAwake = q == MusicQueue.Calm;
			go.AddComponent<MusicController>();
		});
	}
}
