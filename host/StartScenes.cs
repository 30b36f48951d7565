using UnityEngine;

// The scenes the start shows, built in code the way the scene files hold them, inspector fields set; the tests reuse these builders.
public static class StartScenes
{
	public static void Register()
	{
		Headless.RegisterScene("StartUp", StartUp, (int)Scenes.StartUp);
		Headless.RegisterScene("TitleScreen", TitleScreen, (int)Scenes.TitleScreen);
		Headless.RegisterScene("LoadingScreen", LoadingScreen, (int)Scenes.LoadingScreen);
		Headless.Build(Prefabs);
	}

	// What the game loads from Resources by path: the frame that distorts a drawing as it animates (title stickman and friend),
	// the heart a creature drops and the stickman's shadow.
	public static void Prefabs()
	{
		Headless.RegisterAsset("Prefabs/Distortion", DrawingFrame());
		var heart = new GameObject("HeartCollect");
		heart.AddComponent<Rigidbody>();
		heart.AddComponent<SphereCollider>().isTrigger = true;
		heart.AddComponent<HeartCollect>();
		Headless.RegisterAsset("Prefabs/HeartCollect", Headless.MakePrefab(heart));
		var shadow = new GameObject("StickmanShadow");
		shadow.AddComponent<MeshRenderer>();
		Headless.RegisterAsset("Prefabs/StickmanShadow", Headless.MakePrefab(shadow));
	}

	// The drawing frame prefab the game loads by path: a Distortion with its animator and its four corners.
	public static GameObject DrawingFrame()
	{
		var frame = new GameObject("Distortion");
		frame.AddComponent<Animator>();
		var d = frame.AddComponent<Distortion>();
		d.TL = Corner(frame, "TL", -2f, 3f); d.TR = Corner(frame, "TR", 2f, 3f);
		d.BL = Corner(frame, "BL", -2f, -3f); d.BR = Corner(frame, "BR", 2f, -3f);
		return Headless.MakePrefab(frame);
	}

	static Transform Corner(GameObject frame, string name, float x, float y)
	{
		var t = new GameObject(name).transform;
		t.SetParent(frame.transform, false);
		t.localPosition = new Vector3(x, y, 0f);
		return t;
	}

	// The first scene: the services' start-up, the DLC manager and the loading screen that moves on to the title screen.
	public static void StartUp()
	{
		Services();
		LoadingScreen();
	}

	public static void Services()
	{
		new GameObject("Startup").AddComponent<Startup>();
		new GameObject("DLCManager").AddComponent<DLCManager>();
	}

	public static void LoadingScreen()
	{
		var loader = Add<SceneLoadManager>("SceneLoadManager");
		loader.mainCamera = MainCamera();
		loader.ground = Add<MeshRenderer>("Ground");
		loader.slider = Add<UISlider>("ProgressBar", loader.transform);
		loader.label = Add<UILabel>("ChapterTitle", loader.transform);
		loader.label.color = Color.black;
		loader.stickman = Add<UIDrawing>("Stickman", loader.transform);
		loader.stickman.loadDrawingOnStart = loader.stickman.loadSelected = true;
		loader.stickman.drawingTypeToLoad = DrawingType.Stickman;
		loader.levelObjects = new Transform[10];
		loader.levelGroundColors = new Color[10];
		loader.levelSkyColors = new Color[10];
		for (int i = 0; i < 10; i++)
		{
			loader.levelObjects[i] = Prefab("Level " + (i + 1) + " Objects");
			loader.levelGroundColors[i] = Color.Lerp(new Color(0.45f, 0.7f, 0.3f), new Color(0.2f, 0.1f, 0.1f), i / 9f);
			loader.levelSkyColors[i] = Color.Lerp(new Color(0.6f, 0.85f, 1f), new Color(0.15f, 0.05f, 0.1f), i / 9f);
		}
		loader.levelSelectObjects = Prefab("LevelSelect Objects");
		loader.introObjects = Prefab("Intro Objects");
		loader.genericObjects = Prefab("Generic Objects");
		loader.sketchbookLevelObjects = Prefab("SketchbookLevel Objects");
		loader.levelSelectGroundColor = loader.genericGroundColor = new Color(0.45f, 0.7f, 0.3f);
		loader.levelSelectSkyColor = loader.genericSkyColor = new Color(0.6f, 0.85f, 1f);
		loader.introGroundColor = new Color(0.9f, 0.9f, 0.85f);
		loader.introSkyColor = Color.white;
		loader.sketchbookLevelGroundColor = new Color(0.2f, 0.15f, 0.1f);
		loader.sketchbookLevelSkyColor = new Color(0.1f, 0.1f, 0.15f);
	}

	public static void TitleScreen()
	{
		MainCamera();
		var music = Add<MusicController>("MusicController");
		var track = Add<AudioSource>("Calm", music.transform);
		track.clip = Clip("title_music");
		track.playOnAwake = true;
		var ui = new GameObject("UI Root").transform;
		var sounds = Add<UISoundController>("UISoundController", ui);
		sounds.menuShowSound = Clip("menu_show");
		sounds.menuHideSound = Clip("menu_hide");
		sounds.barShowSound = Clip("bar_show");
		sounds.barHideSound = Clip("bar_hide");
		sounds.errorSound = Clip("error");

		var title = Add<TitleScreenManager>("TitleScreenManager", ui);
		var t = title.transform;
		title.animator = title.gameObject.AddComponent<Animator>();
		title.friendName = Add<UILabel>("FriendName", t);
		title.continueButtonText = Add<UILabel>("Label", Button("Continue", t, title, "Continue").transform);
		Button("ReplayIntro", t, title, "ReplayIntro");
		Button("Credits", t, title, "Credits");
		Button("Settings", t, title, "ShowSettings");
		Button("MoreGames", t, title, "MoreGames");
		title.quitButton = Button("Quit", t);
		title.achievementButton = Button("Achievements", t);
		title.achievementButton.gameObject.AddComponent<UISprite>();
		title.loginButton = Add<UILogInButton>("LogIn", t);
		title.loginButton.gameObject.AddComponent<UISprite>();
		Add<UILabel>("Label", title.loginButton.transform);
		title.blackBlocker = Inactive(Add<UISprite>("BlackBlocker", t));
		title.spinner = Inactive(new GameObject("Spinner"), t);
		title.genericError = Inactive(Button("GenericError", t, title, "HideMoreGamesError").gameObject);
		title.purchasesRestored = Inactive(Button("PurchasesRestored", t, title, "HidePurchasesRestored").gameObject);
		title.evilInk = new GameObject("EvilInk");
		title.evilInk.transform.SetParent(t, false);

		var dlcButton = Button("DrawnBelow", t, title, "DrawnBelowButton").transform;
		title.drawnBelowBounce = Tween<TweenScale>(dlcButton.gameObject);
		title.drawnBelowBounce.from = Vector3.one;
		title.drawnBelowBounce.to = Vector3.one * 1.1f;
		title.drawnBelowButtonImage = Add<UISprite>("Logo", dlcButton);
		title.drawnBelowButtonText = Add<UILabel>("Label", dlcButton);
		title.drawnBelowSubtitleImage = Add<UISprite>("Subtitle", dlcButton);
		title.drawnBelowMenu = Add<UIWidget>("DrawnBelowMenu", t);
		var dlcMenu = title.drawnBelowMenu.transform;
		Button("MainGame", dlcMenu, title, "MainGameButton");
		title.drawnBelowNewGameButton = Button("NewGame", dlcMenu, title, "DrawnBelowNewGameButton");
		title.drawnBelowNewGameText = Add<UILabel>("Label", title.drawnBelowNewGameButton.transform);
		title.drawnBelowContinue = Button("Continue", dlcMenu, title, "DrawnBelowContinueButton").gameObject;

		var settings = Add<UISettingsMenu>("SettingsMenu", ui);
		var s = settings.transform;
		Tween<TweenPosition>(settings.gameObject, settings, "TweenFinished");
		settings.sfxSlider = Add<UISlider>("SfxSlider", s);
		settings.sfxSlider.onChange.Add(new EventDelegate(settings, "UpdateSoundVolume"));
		settings.musicSlider = Add<UISlider>("MusicSlider", s);
		settings.musicSlider.onChange.Add(new EventDelegate(settings, "UpdateMusicVolume"));
		settings.graphicsLabel = Add<UILabel>("GraphicsLabel", s);
		settings.graphicsLeft = Button("GraphicsLeft", s, settings, "DecreaseGraphicsSetting").gameObject;
		settings.graphicsRight = Button("GraphicsRight", s, settings, "IncreaseGraphicsSetting").gameObject;
		settings.standAloneSettings = Inactive(new GameObject("StandAloneSettings"), s);
		var desktop = settings.standAloneSettings.transform;
		settings.resolutionLabel = Add<UILabel>("ResolutionLabel", desktop);
		Button("ResolutionLeft", desktop, settings, "PreviousResolution");
		Button("ResolutionRight", desktop, settings, "NextResolution");
		settings.fullScreenX = Add<UISprite>("FullScreenX", Button("FullScreen", desktop, settings, "ToggleFullscreen").transform).gameObject;
		settings.mobileSettings = new GameObject("MobileSettings");
		settings.mobileSettings.transform.SetParent(s, false);
		settings.languageLabel = Add<UILabel>("LanguageLabel", s);
		Button("LanguageLeft", s, settings, "PreviousLanguage");
		Button("LanguageRight", s, settings, "NextLanguage");
		settings.version = Add<UILabel>("Version", s);
		Button("NewGame", s, title, "ShowNewGameMenuFromSettings");
		Button("Back", s, title, "HideSettings");

		var newGame = Add<NewGameMenu>("NewGameMenu", ui);
		Tween<TweenPosition>(newGame.gameObject, newGame, "TweenFinished");
		newGame.newGameWarning = Add<UILabel>("Warning", newGame.transform);
		newGame.hardCoreToggle = Button("HardcoreToggle", newGame.transform, newGame, "ToggleDLCHarcore").gameObject;
		newGame.hardCoreToggleCheck = Add<UISprite>("Check", newGame.hardCoreToggle.transform).gameObject;
		Button("Yes", newGame.transform, newGame, "NewGame");
		Button("No", newGame.transform, title, "HideNewGameMenu");

		title.drawnBelowFreeMenu = DropDown<UIDrawnBelowFreeMenu>("DrawnBelowFreeMenu", ui);
		title.drawnBelowFreeMenu.text = Add<UILabel>("Text", title.drawnBelowFreeMenu.transform);
		Button("Continue", title.drawnBelowFreeMenu.transform, title.drawnBelowFreeMenu, "Continue");
		Button("Unlock", title.drawnBelowFreeMenu.transform, title.drawnBelowFreeMenu, "Unlock");
		Button("Back", title.drawnBelowFreeMenu.transform, title.drawnBelowFreeMenu, "Hide");
		title.drawnBelowReminder = DropDown<UIDrawnBelowReminder>("DrawnBelowReminder", ui);
		Button("DrawnBelow", title.drawnBelowReminder.transform, title.drawnBelowReminder, "DrawnBelow");
		Button("Back", title.drawnBelowReminder.transform, title.drawnBelowReminder, "Hide");
		title.drawnBelowMainGameWarning = DropDown<UIDrawnBelowMainGameWarning>("DrawnBelowMainGameWarning", ui);
		Button("Continue", title.drawnBelowMainGameWarning.transform, title.drawnBelowMainGameWarning, "Continue");
		Button("Back", title.drawnBelowMainGameWarning.transform, title.drawnBelowMainGameWarning, "Hide");

		var receive = Add<UIReceiveDrawingScreen>("ReceiveDrawingScreen", ui);
		var r = receive.transform;
		Tween<TweenPosition>(receive.gameObject);
		receive.headerLabel = Add<UILabel>("Header", r);
		receive.confirmLabel = Add<UILabel>("Label", Button("Confirm", r, receive, "Confirm").transform);
		receive.background = Add<UISprite>("Background", r);
		receive.heySound = Clip("hey");
		Add<UIDrawing>("Drawing", r);
		receive.mainUI = new[] { receive.confirmLabel.transform.parent.gameObject };
		receive.preSketchbookUI = new[] { Inactive(new GameObject("PreSketchbook"), r) };

		Add<TitleScreenStickman>("TitleStickman");
		var friend = Add<TitleScreenFriend>("TitleFriend");
		var f = friend.transform;
		friend.evilEyeLeft = Inactive(new GameObject("EvilEyeLeft"), f).transform;
		friend.evilEyeRight = Inactive(new GameObject("EvilEyeRight"), f).transform;
		friend.evilHandLeft = Inactive(new GameObject("EvilHandLeft"), f).transform;
		friend.evilHandRight = Inactive(new GameObject("EvilHandRight"), f).transform;
		friend.evilBodyFront = Inactive(new GameObject("EvilBodyFront"), f).transform;
		friend.evilBodyBack = Inactive(new GameObject("EvilBodyBack"), f).transform;
	}

	static Camera MainCamera()
	{
		var camera = Add<Camera>("Main Camera");
		camera.tag = "MainCamera";
		return camera;
	}

	static T Add<T>(string name, Transform parent = null) where T : Component
	{
		var go = new GameObject(name);
		if (parent) go.transform.SetParent(parent, false);
		return go.AddComponent<T>();
	}

	// An NGUI button; its On Click list calls target.method as the inspector wires it.
	static UIButton Button(string name, Transform parent, MonoBehaviour target = null, string method = null)
	{
		var button = Add<UIButton>(name, parent);
		button.gameObject.AddComponent<BoxCollider>();
		if (target) button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	// Tweens sit disabled in a scene until played; On Finished as the inspector wires it.
	static T Tween<T>(GameObject go, MonoBehaviour target = null, string method = null) where T : UITweener
	{
		var tween = go.AddComponent<T>();
		tween.enabled = false;
		if (target) tween.onFinished.Add(new EventDelegate(target, method));
		return tween;
	}

	static T DropDown<T>(string name, Transform parent) where T : UITitleScreenDropDown
	{
		var menu = Add<T>(name, parent);
		Tween<TweenPosition>(menu.gameObject);
		return menu;
	}

	static T Inactive<T>(T c) where T : Component { c.gameObject.SetActive(false); return c; }

	static GameObject Inactive(GameObject go, Transform parent = null)
	{
		if (parent) go.transform.SetParent(parent, false);
		go.SetActive(false);
		return go;
	}

	static Transform Prefab(string name) => Headless.MakePrefab(new GameObject(name)).transform;

	static AudioClip Clip(string name) => Resources.Load<AudioClip>("Sounds/" + name);
}
