using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SceneParts;

// J17 sketchbook, J18 receiving a drawing, J19 sharing through the drawing server, J22 the Drawn Below minimap.
public class SketchbookTests : GameTest
{
	const string ServerVar = "EPIC2_DRAWING_SERVER";
	GameScreen screen;
	UISketchbook book;
	UIReceiveDrawingScreen receive;
	DrawingServer server;
	string oldServer;

	static SaveGameManager Save => SaveGameManager.instance;

	// A level whose HUD (SceneParts.Hud) also holds what these screens need, wired as the inspector does: 8 sketchbook
	// entries, its delete drop-down, tool buttons and share drop-down, the canvas UI, the receive-drawing screen, an error
	// popup, the minimap when `map` is given, and Steam's share canvas when asked. The player's stickman "ANN" is in slot 0.
	// Scene steps a frame for Start; Parts only builds (for a scene's builder).
	void Scene(Action<SaveData> saved = null, bool shareCanvas = false)
	{
		Parts(saved, shareCanvas);
		Headless.Step();
	}

	void Parts(Action<SaveData> saved = null, bool shareCanvas = false, Action<GameObject> map = null)
	{
		Managers();
		saved?.Invoke(Save.saveData);
		Camera();
		Player(default(Vector3), StickmanData("ANN"));
		Headless.Build(() =>
		{
			screen = Hud();
			var hud = screen.gameObject;
			book = hud.transform.Find("Sketchbook").GetComponent<UISketchbook>();
			var b = book.gameObject;
			for (int i = 0; i < 8; i++)
			{
				var entry = Child<UISketchBookEntry>(b, "Entry" + i);
				entry.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(entry, "Clicked"));
				entry.selected = Child<UISprite>(entry.gameObject, "Selected");
				entry.drawingName = Child<UILabel>(entry.gameObject, "Name");
				entry.newLabel = Child<UILabel>(entry.gameObject, "New");
				Child<UIDrawing>(entry.gameObject, "Drawing");
			}
			var delete = Tweened(b, "ConfirmDelete").AddComponent<UIConfirmDeleteDropDown>();
			Child<UILabel>(delete.gameObject, "Label");
			delete.drawing = Child<UIDrawing>(delete.gameObject, "Drawing");
			Button(delete.gameObject, "Yes", book, "DeleteConfirm");
			Button(delete.gameObject, "No", book, "DeleteCancel");
			book.toolButtons = new[] { Button(b, "Edit", book, "EditSelection"), Button(b, "Copy", book, "CopyMode"),
				Button(b, "Delete", book, "ShowDeleteConfirm"), Button(b, "ShareButton", book, "ShareClicked") };
			book.shareDropDown = Tweened(b, "ShareDropDown").AddComponent<UIShareDropDown>();
			Button(book.shareDropDown.gameObject, "Steam", book, "ShareSelection");

			var canvas = Tweened(hud, "CanvasDraw").AddComponent<UICanvasDraw>();
			var c = canvas.gameObject;
			canvas.headerDraw = Child<UILabel>(c, "Draw"); canvas.headerA = Child<UILabel>(c, "A"); canvas.headerDrawing = Child<UILabel>(c, "Drawing");
			canvas.keySprite = Child<UISprite>(c, "Key"); canvas.pickaxeSprite = Child<UISprite>(c, "Pickaxe"); canvas.swordSprite = Child<UISprite>(c, "Sword");
			canvas.keyGuideSprite = Child<UISprite>(c, "KeyGuide"); canvas.pickaxeGuideSprite = Child<UISprite>(c, "PickaxeGuide"); canvas.swordGuideSprite = Child<UISprite>(c, "SwordGuide");
			canvas.backButton = Child<UIButton>(c, "Back").gameObject;
			canvas.guideButton = Child<UIButton>(c, "Guide").gameObject;
			var picker = Child<ColorPicker>(c, "ColorPicker");
			picker.gameObject.AddComponent<UIWrapContent>();
			picker.gameObject.AddComponent<UICenterOnChild>();
			picker.center = picker.transform;
			var colorButton = new GameObject("ColorButton");
			colorButton.AddComponent<UIWidget>();
			colorButton.AddComponent<UIButton>();
			var cb = colorButton.AddComponent<UIColorButton>();
			cb.colorSprite = Child<UISprite>(colorButton, "Color");
			cb.buddySprite = Child<UISprite>(colorButton, "Buddy");
			picker.colorButtonPrefab = Headless.MakePrefab(colorButton);
			Child<ThicknessButtonPanel>(c, "Thickness");

			receive = Tweened(hud, "ReceiveDrawing").AddComponent<UIReceiveDrawingScreen>();
			var r = receive.gameObject;
			receive.headerLabel = Child<UILabel>(r, "Header");
			receive.background = Child<UISprite>(r, "Background");
			var confirm = Button(r, "Confirm", receive, "Confirm");
			receive.confirmLabel = Child<UILabel>(confirm.gameObject, "Label");
			receive.mainUI = new[] { confirm.gameObject, Button(r, "Decline", receive, "Decline").gameObject };
			receive.preSketchbookUI = new[] { Button(r, "Close", receive, "ClosePresketchbookUI").gameObject };
			Child<UIDrawing>(r, "Drawing");

			screen.errorPopup = Child<UISprite>(hud, "ErrorPopup").gameObject;
			screen.errorPopup.SetActive(false);
			if (map != null)
			{
				screen.miniMap = Child<Minimap>(hud, "MiniMap");
				map(screen.miniMap.gameObject);
			}
			if (shareCanvas)
			{
				var share = new GameObject("SteamShareCanvas").AddComponent<SteamShareCanvas>();
				share.shareLink = Child<Text>(share.gameObject, "Link");
				share.sharePanel = Child<Image>(share.gameObject, "SharePanel");
				share.successPanel = Child<Image>(share.gameObject, "SuccessPanel");
				share.scrollRect = Child<ScrollRect>(share.gameObject, "Friends");
				share.content = Child<VerticalLayoutGroup>(share.scrollRect.gameObject, "Content");
				share.content.gameObject.AddComponent<RectTransform>();
				share.buttons = new System.Collections.Generic.List<SteamUserButton>();
				var friend = new GameObject("SteamUserButton").AddComponent<SteamUserButton>();
				friend.rectTransform = friend.gameObject.AddComponent<RectTransform>();
				friend.button = friend.gameObject.AddComponent<Button>();
				friend.button.onClick.AddPersistentListener(friend, "Share");
				friend.userName = Child<Text>(friend.gameObject, "Name");
				friend.avatar = Child<RawImage>(friend.gameObject, "Avatar");
				share.buttonPrefab = Headless.MakePrefab(friend.gameObject).GetComponent<SteamUserButton>();
			}
		});
	}

	static GameObject Tweened(GameObject parent, string name)
	{
		var tween = Child<TweenPosition>(parent, name);
		tween.enabled = false;
		return tween.gameObject;
	}

	static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method)
	{
		var button = Child<UIButton>(parent, name);
		button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	void Click(string path) => book.transform.Find(path).SendMessage("OnClick");
	UISketchBookEntry Entry(int i) => book.entries[i];
	string[] Names() => book.entries.Select(e => e.drawingName.gameObject.activeSelf ? e.drawingName.text : e.newLabel.gameObject.activeSelf ? "+" : "-").ToArray();

	static void StepUntil(Func<bool> done, double seconds = 15)
	{
		var clock = Stopwatch.StartNew();
		while (!done() && clock.Elapsed.TotalSeconds < seconds)
		{
			Headless.Step();
			System.Threading.Thread.Sleep(5);
		}
		Assert.True(done(), "timed out");
	}

	public override void Dispose()
	{
		var ex = string.Join("\n", Headless.Exceptions);
		if (server != null)
		{
			server.Dispose();
			Environment.SetEnvironmentVariable(ServerVar, oldServer);
		}
		base.Dispose();
		Assert.True(ex == "", ex);
	}

	[Fact]
	public void J17_selecting_copying_and_deleting_in_the_sketchbook_change_the_saved_drawings()
	{
		Scene(s => s.sketchbookTutorialShown = true);
		Save.SaveDrawing(Drawing(DrawingType.Stickman, "BEN", EpicColors.Blue, new[] { 0f, 0f, 1f, 1f }), 1);
		screen.ShowSketchbook();
		Headless.StepSeconds(1.1f);
		Assert.Equal(new[] { "ANN", "BEN", "+", "+", "+", "+", "+", "+" }, Names());
		Assert.True(Entry(0).selected.gameObject.activeSelf);

		Entry(1).SendMessage("OnClick");
		Assert.Equal(1, Save.saveData.selectedStickman);
		Assert.True(Entry(1).selected.gameObject.activeSelf && !Entry(0).selected.gameObject.activeSelf);

		Click("Copy");
		Entry(4).SendMessage("OnClick");
		Assert.Equal(new[] { "ANN", "BEN", "+", "+", "BEN", "+", "+", "+" }, Names());

		Entry(0).SendMessage("OnClick");
		Click("Delete");
		Headless.StepSeconds(1.1f);
		Assert.Equal("DELETE ANN?", book.transform.Find("ConfirmDelete/Label").GetComponent<UILabel>().text);
		Click("ConfirmDelete/Yes");
		Headless.StepSeconds(1.1f);
		Assert.False(book.transform.Find("ConfirmDelete").gameObject.activeSelf);
		Assert.Equal(new[] { "+", "BEN", "+", "+", "BEN", "+", "+", "+" }, Names());

		Click("Done");
		Headless.StepSeconds(1.1f);
		Assert.False(book.gameObject.activeSelf);
		Assert.Equal("BEN", Save.playerName);
		Save.LoadFromPlayerPrefs();
		Assert.Equal(new short[] { 1, 4 }, Save.stickmen.Keys.OrderBy(k => k));
		Assert.Equal(1, Save.saveData.selectedStickman);
	}

	[Fact]
	public void J17_pages_follow_the_selection_and_a_tool_tab_stays_locked_until_its_pencil_is_collected()
	{
		Scene(s => s.sketchbookTutorialShown = true);
		for (short i = 1; i < 10; i++) Save.SaveDrawing(StickmanData("S" + i), i);
		Save.saveData.selectedStickman = 9;
		Save.SaveDrawing(ToolData(DrawingType.Sword, "BLADE"), 0);
		screen.ShowSketchbook();
		Headless.StepSeconds(1.1f);
		Assert.Equal(new[] { "S8", "S9", "+", "+", "+", "+", "+", "+" }, Names());
		Assert.True(book.previousButton.gameObject.activeSelf);
		Assert.False(book.nextButton.gameObject.activeSelf);
		book.PreviousPage();
		Assert.Equal("ANN S1 S2 S3 S4 S5 S6 S7", string.Join(" ", Names()));
		Assert.True(book.nextButton.gameObject.activeSelf);
		Assert.False(book.keyTab.gameObject.activeSelf);

		book.SelectSword();
		Assert.Equal(0.45f, book.swordTab.selectedTab.alpha);
		Assert.True(book.swordTab.selectedTab.gameObject.activeSelf && book.stickmanTab.deselectedTab.gameObject.activeSelf);
		Assert.Equal(new[] { "BLADE", "-", "-", "-", "-", "-", "-", "-" }, Names());
		Assert.All(book.toolButtons, t => Assert.False(t.gameObject.activeSelf));
		Entry(1).SendMessage("OnClick");
		Assert.Null(DrawingManager.instance.currentDrawing);

		Click("Done");
		Save.CollectPencil(DrawingType.Sword);
		screen.ShowSketchbook();
		Headless.StepSeconds(1.1f);
		Assert.Equal(1f, book.swordTab.selectedTab.alpha);
		Assert.All(book.toolButtons, t => Assert.True(t.gameObject.activeSelf));
		Assert.Equal("+", Names()[1]);

		Entry(1).SendMessage("OnClick");
		Headless.StepSeconds(1.1f);
		Assert.Equal(DrawingType.Sword, DrawingManager.instance.currentDrawing.drawingType);
		Assert.True(UICanvasDraw.instance.visible && UICanvasDraw.instance.swordSprite.gameObject.activeSelf);
		Assert.Equal("sword", UICanvasDraw.instance.headerDrawing.text);
		Assert.False(book.visible);
		Assert.Equal(1, Save.saveData.selectedSword);
		Save.LoadFromPlayerPrefs();
		Assert.Equal(DrawingType.Sword, Save.saveData.selectedSketchbookTab);
	}

	[Fact]
	public void J17_the_last_drawing_of_a_tab_is_not_deleted_and_copying_onto_a_used_slot_keeps_it()
	{
		Scene(s => s.sketchbookTutorialShown = true);
		Save.SaveDrawing(StickmanData("BEN"), 1);
		Save.SaveDrawing(Drawing(DrawingType.Friend, "BOB", EpicColors.LightRed, new[] { 0f, 0f, 1f, 1f }), 0);
		screen.ShowSketchbook();
		Headless.StepSeconds(1.1f);
		Click("Copy");
		Entry(1).SendMessage("OnClick");
		Assert.Equal("BEN", Save.stickmen[1].name);

		book.SelectFriend();
		Click("Delete");
		Headless.StepSeconds(1.1f);
		Assert.False(book.transform.Find("ConfirmDelete").gameObject.activeSelf);
		Assert.Equal("BOB", Save.friends[0].name);
	}

	static TextAsset Json(DrawingData data) => new TextAsset(JsonConvert.SerializeObject(data));

	[Fact]
	public void J18_a_secret_stickman_is_shown_and_confirm_saves_it_to_the_first_free_slot_and_opens_the_sketchbook_there()
	{
		Scene(s => { s.sketchbookCollected = true; s.sketchbookTutorialShown = true; s.collectedSecretStickmen.AddRange(Constants.DevStickmen.Where(n => n != "DevStickman3")); });
		Headless.Build(() =>
		{
			var box = new GameObject("DevStickmanShareTrigger").AddComponent<BoxCollider>();
			box.transform.position = new Vector3(6f, 0f, 0f);
			box.isTrigger = true;
			box.gameObject.AddComponent<DevStickmanShareTrigger>().levelID = LevelID.Level2;
		});
		Ground();
		Headless.Step();
		SceneParts.Click(new Vector3(8f, 0f, -2.5f));
		Headless.StepSeconds(2f);
		Assert.Equal(LevelID.Level2, Save.saveData.collectedDevStickmenLevels.Single());
		Assert.True(receive.visible && receive.gameObject.activeSelf);
		Assert.Equal("You found a secret stickman!", receive.headerLabel.text);
		Assert.Equal("ui_button_rectangle_blue", receive.background.spriteName);
		Assert.Equal("ADD DEVSTICKMAN3 TO YOUR SKETCHBOOK", receive.confirmLabel.text);
		Assert.Equal(0f, Time.timeScale);

		receive.transform.Find("Confirm").SendMessage("OnClick");
		Headless.StepSeconds(1.1f);
		Assert.False(receive.gameObject.activeSelf);
		Assert.True(book.visible);
		Assert.Equal(DrawingType.Stickman, book.currentTab);
		Assert.Equal(new[] { "ANN", "DevStickman3", "+" }, Names().Take(3));
		Assert.Contains("DevStickman3", Save.saveData.collectedSecretStickmen);
		Save.LoadFromPlayerPrefs();
		Assert.Equal("DevStickman3", Save.stickmen[1].name);
	}

	[Fact]
	public void J18_decline_adds_nothing_and_a_secret_stickman_already_collected_is_not_offered_again()
	{
		Scene(s => { s.sketchbookCollected = true; s.collectedSecretStickmen.Add("DevStickman3"); });
		screen.GiveSecretStickman(Json(StickmanData("DevStickman3")));
		Headless.StepSeconds(1.1f);
		Assert.False(receive.visible);

		screen.ShowRecieveDrawing(StickmanData("ZED"));
		Headless.StepSeconds(1.1f);
		Assert.Equal("You received a drawing!", receive.headerLabel.text);
		Assert.Equal("ui_button_rectangle_tan", receive.background.spriteName);
		receive.transform.Find("Decline").SendMessage("OnClick");
		Headless.StepSeconds(1.1f);
		Assert.False(receive.gameObject.activeSelf);
		Assert.Equal(new short[] { 0 }, Save.stickmen.Keys);
	}

	[Fact]
	public void J18_before_the_sketchbook_is_found_a_received_tool_is_kept_and_a_received_stickman_brings_the_sketchbook()
	{
		Scene();
		screen.ShowRecieveDrawing(ToolData(DrawingType.Sword, "BLADE"));
		Headless.StepSeconds(1.1f);
		receive.transform.Find("Confirm").SendMessage("OnClick");
		Assert.Equal("BLADE", Save.swords[0].name);
		Assert.Equal("BLADE WAS ADDED TO YOUR SKETCHBOOK!", receive.headerLabel.text);
		Assert.Equal("FIND THE SKETCHBOOK TO USE IT", receive.confirmLabel.text);
		Assert.True(receive.transform.Find("Close").gameObject.activeSelf && !receive.transform.Find("Confirm").gameObject.activeSelf);
		receive.transform.Find("Close").SendMessage("OnClick");
		Headless.StepSeconds(1.1f);
		Assert.False(receive.gameObject.activeSelf || Save.saveData.sketchbookCollected);

		screen.ShowRecieveDrawing(StickmanData("ZED"));
		Headless.StepSeconds(1.1f);
		receive.transform.Find("Confirm").SendMessage("OnClick");
		Headless.StepSeconds(1.1f);
		Assert.True(Save.saveData.sketchbookCollected && Save.saveData.sketchbookTutorialShown);
		Assert.Equal(1, Save.saveData.selectedStickman);
		Assert.True(book.visible);
	}

	DrawingServer Server()
	{
		oldServer = Environment.GetEnvironmentVariable(ServerVar);
		server = new DrawingServer();
		server.Start();
		Environment.SetEnvironmentVariable(ServerVar, server.BaseUrl);
		return server;
	}

	[Fact]
	public void J19_sharing_a_drawing_posts_it_hands_the_link_to_the_steam_share_canvas_and_earns_the_achievement()
	{
		Server();
		SteamFriends.AddFriend(7, "PAL");
		Scene(s => { s.sketchbookTutorialShown = true; s.sharingExplained = true; }, shareCanvas: true);
		screen.ShowSketchbook();
		Headless.StepSeconds(1.1f);
		Click("ShareButton");
		Headless.StepSeconds(1.1f);
		Click("ShareDropDown/Steam");
		StepUntil(() => SteamShareCanvas.instance.gameObject.activeSelf);

		Assert.Contains("ShareADrawing", SteamUserStats.Achievements);
		var posted = new HttpClient().GetDrawing("1").Wait();
		Assert.Equal("ANN", posted.Result.name);
		Assert.Equal(4, posted.Result.lines.Count);
		Assert.True(SteamShareCanvas.instance.sharePanel.gameObject.activeSelf);
		var pal = SteamShareCanvas.instance.buttons.Single();
		Assert.Equal("PAL", pal.userName.text);
		Assert.Equal(32, pal.avatar.texture.width);
		pal.button.onClick.Invoke();
		Assert.Equal("InviteUserToGame 7 -epic2://1", SteamFriends.Calls.Single());
		Assert.True(SteamShareCanvas.instance.successPanel.gameObject.activeSelf);
		StepUntil(() => receive.visible);
		Assert.Equal("Thanks for sharing! Here is a secret stickman.", receive.headerLabel.text);
		SteamShareCanvas.instance.ShareLink();
		string baseUrl = server.BaseUrl.Replace("/api/", "");
		Assert.Equal(baseUrl + "/send?id=1&url=" + server.BaseUrl + "drawings/1?id=1", Headless.OpenedUrls.Last());
		Assert.False(SteamShareCanvas.instance.gameObject.activeSelf);
	}

	[Fact]
	public void J19_without_the_share_canvas_the_link_opens_in_the_browser_and_a_failed_upload_shows_the_error_popup()
	{
		Server();
		Scene(s => s.sketchbookTutorialShown = true);
		screen.ShowSketchbook();
		Headless.StepSeconds(1.1f);
		book.ShareSelection();
		StepUntil(() => Headless.OpenedUrls.Count > 0);
		Assert.Equal(server.BaseUrl + "drawings/1?id=1", Headless.OpenedUrls[0]);

		server.Stop();
		book.ShareSelection();
		StepUntil(() => screen.errorPopup.activeSelf);
		Assert.False(book.gameObject.activeSelf);
		Assert.Single(Headless.OpenedUrls);
	}

	[Fact]
	public void J19_a_drawing_link_from_a_steam_invite_is_fetched_and_shown_and_an_unknown_one_is_reported()
	{
		Server();
		string id = new HttpClient().PostDrawing(StickmanData("ANN"), false).Wait().Result.Split('=').Last();
		StartupTests.Launch();

		Callback<GameRichPresenceJoinRequested_t>.Dispatch(new GameRichPresenceJoinRequested_t { m_rgchConnect = "-epic2://99" });
		StepUntil(() => Headless.Log.ToArray().Any(l => l.StartsWith("Log: Error Opening Drawing")));
		Headless.StepSeconds(2f);
		Assert.False(UIReceiveDrawingScreen.instance.visible);

		Callback<GameRichPresenceJoinRequested_t>.Dispatch(new GameRichPresenceJoinRequested_t { m_rgchConnect = "-epic2://" + id });
		StepUntil(() => UIReceiveDrawingScreen.instance.visible);
		var shown = UIReceiveDrawingScreen.instance;
		Assert.Equal("You received a drawing!", shown.headerLabel.text);
		Assert.Equal("ADD ANN TO YOUR SKETCHBOOK", shown.confirmLabel.text);
		Assert.Equal(4, shown.GetComponentInChildren<UIDrawing>().lines.Count);
	}

	[Fact]
	public void J19_opening_the_game_with_an_epic2_argument_fetches_that_drawing()
	{
		Server();
		string id = new HttpClient().PostDrawing(StickmanData("ANN"), false).Wait().Result.Split('=').Last();
		var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Host.exe") + "\" 600 -epic2:" + id)
		{ UseShellExecute = false, RedirectStandardOutput = true };
		start.EnvironmentVariables["EPIC2_DATA_PATH"] = dataPath;
		string output;
		using (var host = Process.Start(start))
		{
			output = host.StandardOutput.ReadToEnd();
			Assert.True(host.WaitForExit(60000) && host.ExitCode == 0, output);
		}
		Assert.Contains("Log: Drawing opened: " + id, output);
		Assert.Contains("Log: GET: drawings/" + id, output);
		Assert.DoesNotContain("Error Opening Drawing", output);
	}

	[Fact]
	public void J22_the_minimap_shows_visited_rooms_their_doors_and_what_was_collected_in_drawn_below()
	{
		Managers();
		var dlc = Save.drawnBelowData;
		dlc.roomsVisited.AddRange(new[] { "Room0", "Room3" });
		dlc.collectedPencils.Add(DrawingType.Leaf);
		dlc.collectedHeartCrystals.Add(LevelID.Level2);
		dlc.completedPuzzles.Add("Room3Tree");
		Headless.RegisterScene("Room3", () => Parts(map: m =>
		{
			var map = m.GetComponent<Minimap>();
			map.rooms = new[] { "Room0", "Room3", "Room5" }.Select(n => Child<Image>(m, n)).ToArray();
			map.doors = new[] { "Room0d1", "Room3d2", "Room5d1" }.Select(n => Child<Image>(m, n).gameObject).ToArray();
			map.pencils = new[] { "Leaf", "Wire" }.Select(n => Child<Image>(m, n)).ToArray();
			map.hearts = new[] { "Level1", "Level2" }.Select(n => Child<Image>(m, n)).ToArray();
			map.puzzles = new[] { "Room3Tree", "Room5Nest" }.Select(n => Child<Image>(m, n)).ToArray();
		}));
		Headless.LoadScene("Room3");
		Headless.Step();
		var minimap = screen.miniMap;
		Assert.False(minimap.gameObject.activeSelf);

		screen.ShowMiniMap();
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(new[] { true, true, false }, minimap.rooms.Select(r => r.gameObject.activeSelf));
		Assert.Equal(new[] { 0.5f, 1f, 0.5f }, minimap.rooms.Select(r => r.color.a));
		Assert.Equal(new[] { true, true, false }, minimap.doors.Select(d => d.activeSelf));
		Assert.Equal(new[] { 0.25f, 1f }, minimap.pencils.Select(p => p.color.a));
		Assert.Equal(new[] { 1f, 0.25f }, minimap.hearts.Select(h => h.color.a));
		Assert.Equal(new[] { 0.25f, 1f }, minimap.puzzles.Select(p => p.color.a));

		minimap.Hide();
		Assert.False(minimap.gameObject.activeSelf);
	}

	[Fact]
	public void J22_a_level_without_a_minimap_keeps_playing_when_it_is_asked_for()
	{
		Scene();
		screen.ShowMiniMap();
		Assert.Equal(1f, Time.timeScale);
		Assert.False(screen.menuBackground.activeSelf);
	}
}
