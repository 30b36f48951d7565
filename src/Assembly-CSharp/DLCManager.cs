/*
 * Keeps one persistent manager that tracks whether play is inside the expansion dungeon, keeps its
 * purchase flag in step with Steam, and runs room loading there. Each room load pulls scenes from
 * one asset bundle: DungeonCore first, replacing what was open, then the room additively, which is
 * made the active scene before its saved drawings are rebuilt and the screen fades in. Assigning
 * currentRoom starts a coroutine that waits for the music controller and then switches music
 * layers for that room. isDLC is recomputed from the active scene name on each level load, and the
 * pencil and heart-crystal lists choose expansion or main save data from it. DLCneedsToSave marks
 * pending expansion changes, which room transitions and continues write out before loading.
 */
using AssetBundles;
using Steamworks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DLCManager : MonoBehaviour {
	public const string DrawnBelowBundle = "drawnbelow-bundle";
	// Steam app id of the expansion; set before shipping.
	private const uint DrawnBelowSteamAppId = 0U;
	public static AppId_t drawnBelowDLCAppID = new AppId_t(DrawnBelowSteamAppId);
	/// <summary>
	/// True when the expansion save is flagged hardcore or the full expansion is not unlocked, so
	/// without the purchase a continue after death restarts in Room0 (see OnContinueAfterDeath).
	/// </summary>
	public bool isHardcore {
		get {
			return SaveGameManager.instance.drawnBelowData.isHardCore || !SaveGameManager.instance.purchaseData.fullDrawnBelowUnlocked;
		}
	}

	/// <summary>
	/// Chooses by the isDLC field as SetDLC last set it, not by the current scene.
	/// </summary>
	public List<DrawingType> collectedPencils {
		get {
			if (isDLC) {
				return SaveGameManager.instance.drawnBelowData.collectedPencils;
			} else {
				return SaveGameManager.instance.saveData.collectedPencils;
			}
		}
	}

	public List<LevelID> collectedHeartCrystals {
		get {
			if (isDLC) {
				return SaveGameManager.instance.drawnBelowData.collectedHeartCrystals;
			} else {
				return SaveGameManager.instance.saveData.collectedHeartCrystals;
			}
		}
	}

	public string currentRoom {
		get {
			return this._currentRoom;
		}
		// Each assignment, even of the same room, starts another WaitSetMusic coroutine, so music
		// is re-evaluated on every room load.
		set {
			this._currentRoom = value;
			base.StartCoroutine(this.WaitSetMusic());
		}
	}

	/// <summary>
	/// Steam callback registered in WaitCheckforDLC; installs of other app ids are ignored.
	/// </summary>
	private void OnDLCInstalled(DlcInstalled_t pCallback) {
		Debug.Log("OnDLCInstalled Called");
		if (pCallback.m_nAppID == DLCManager.drawnBelowDLCAppID) {
			Debug.Log("Drawn Below Installed!");
			SaveGameManager.instance.purchaseData.fullDrawnBelowUnlocked = (pCallback.m_nAppID == DLCManager.drawnBelowDLCAppID);
			SaveGameManager.instance.SavePurchaseData();
			if (TitleScreenManager.instance && TitleScreenManager.instance) {
				TitleScreenManager.instance.SetText();
			}
		}
	}

	/// <summary>
	/// Only the overlay closing (m_bActive of zero) is acted on, and only when a title screen
	/// exists.
	/// </summary>
	private void OnGameOverlayActivated(GameOverlayActivated_t pCallback) {
		if (pCallback.m_bActive == (byte)0) {
			Debug.Log("Steam Overlay Deactivated");
			if (TitleScreenManager.instance) {
				TitleScreenManager.instance.SteamOverlayClosed();
			}
		}
	}

	/// <summary>
	/// Steam reports bytes downloaded and total bytes; installing means some but not all have
	/// arrived, e.g. 0 of 500 gives false, 200 of 500 true, 500 of 500 false.
	/// </summary>
	public bool DLCInstalling {
		get {
			ulong num;
			ulong num2;
			SteamApps.GetDlcDownloadProgress(DLCManager.drawnBelowDLCAppID, out num, out num2);
			return num > 0UL && num != num2;
		}
	}

	/// <summary>
	/// Singleton: a later copy destroys its own GameObject, while the first survives scene loads
	/// and sets isDLC from the scene it woke in.
	/// </summary>
	public void Awake() {
		if (DLCManager.instance) {
			UnityEngine.Object.Destroy(base.gameObject);
		} else {
			DLCManager.instance = this;
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			this.SetDLC();
		}
		base.StartCoroutine(this.WaitCheckforDLC());
	}

	/// <summary>
	/// Waits up to 10 seconds of unscaled time, so pausing or time scale cannot stretch it, for
	/// Steam to initialise before registering callbacks and reading install state.
	/// </summary>
	public IEnumerator WaitCheckforDLC() {
		float timer = 0f;
		while (!SteamManager.Initialized && timer < 10f) {
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
		if (SteamManager.Initialized) {
			// The callback handles are kept in fields so they stay referenced for the manager's
			// lifetime.
			this._gameOverlayActivated = Callback<GameOverlayActivated_t>.Create(new Callback<GameOverlayActivated_t>.DispatchDelegate(this.OnGameOverlayActivated));
			this._drawnInstalled = Callback<DlcInstalled_t>.Create(new Callback<DlcInstalled_t>.DispatchDelegate(this.OnDLCInstalled));
			bool dlcInstalled = SteamApps.BIsDlcInstalled(DLCManager.drawnBelowDLCAppID);
			Debug.Log("dlcInstalled = " + dlcInstalled);
			// Steam's answer wins in both directions: an uninstalled expansion also clears the
			// unlocked flag; saving happens only on a change.
			if (dlcInstalled != SaveGameManager.instance.purchaseData.fullDrawnBelowUnlocked) {
				SaveGameManager.instance.purchaseData.fullDrawnBelowUnlocked = dlcInstalled;
				SaveGameManager.instance.SavePurchaseData();
			}
		} else {
			Debug.LogWarning("Could not check for DLC. Steam not initialized");
		}
		yield return null;
		yield break;
	}

	/// <summary>
	/// Marks Room0 visited on first entry, starts DungeonCore loading non-additively, and passes
	/// that same operation to LoadFirstRoomSetPlayer, which waits on it; it is returned too so the
	/// caller can track progress.
	/// </summary>
	public AssetBundleLoadOperation EnterDungeon() {
		if (!SaveGameManager.instance.drawnBelowData.roomsVisited.Contains("Room0")) {
			SaveGameManager.instance.drawnBelowData.roomsVisited.Add("Room0");
			SaveGameManager.instance.DLCneedsToSave = true;
		}
		AssetBundleLoadOperation result = AssetBundleManager.LoadLevelAsync(DLCManager.DrawnBelowBundle, "DungeonCore", false);
		base.StartCoroutine(this.LoadFirstRoomSetPlayer(result));
		return result;
	}

	/// <summary>
	/// Resumes the saved room, or Room0 when none is recorded, and restarts the run timer at the
	/// current UTC time.
	/// </summary>
	public IEnumerator LoadFirstRoomSetPlayer(AssetBundleLoadOperation loadDungeonCore) {
		SaveGameManager.instance.drawnBelowData.runStartedOrTimeLastCalculated = DateTime.UtcNow;
		string room = SaveGameManager.instance.drawnBelowData.lastRoom;
		if (string.IsNullOrEmpty(room)) {
			room = "Room0";
		}
		this.currentRoom = room;
		yield return base.StartCoroutine(loadDungeonCore);
		if (TransitionBlack.instance) {
			// A zero-duration cross-fade snaps the black overlay fully opaque so the room is
			// hidden while it loads.
			TransitionBlack.instance.image.CrossFadeAlpha(1f, 0f, true);
		} else {
			Debug.LogWarning("TransitionBlack.instance is null");
		}
		AssetBundleLoadOperation request = AssetBundleManager.LoadLevelAsync(DLCManager.DrawnBelowBundle, room, true);
		yield return base.StartCoroutine(request);
		// Making the room active lets later GetActiveScene calls in SetDLC, TransitionToNextRoom
		// and OnContinueAfterDeath see the room rather than DungeonCore.
		SceneManager.SetActiveScene(SceneManager.GetSceneByName(room));
		// The player comes from the loaded scenes, so this polls once per frame until it exists.
		while (!Player.instance) {
			yield return null;
		}
		Player.instance.transform.position = SaveGameManager.instance.drawnBelowData.lastSpawn.ToVector3();
		// A saved health of zero or less is not applied, leaving the player's own health value.
		if (SaveGameManager.instance.drawnBelowData.lastHealth > 0f) {
			Player.instance.health = SaveGameManager.instance.drawnBelowData.lastHealth;
		}
		this.LoadRoomDrawings(room);
		yield return base.StartCoroutine(TransitionBlack.instance.FadeFromBlack());
		this.ShowGameScreenAfterLoad();
		yield break;
	}

	/// <summary>
	/// Unity message sent after each scene load.
	/// </summary>
	public void OnLevelWasLoaded(int level) {
		this.SetDLC();
	}

	/// <summary>
	/// Example: active scene "Room7" sets currentRoom and makes isDLC true; "DLCLoadingScreen"
	/// makes isDLC true without touching currentRoom; any other name makes it false.
	/// </summary>
	public void SetDLC() {
		bool wasDLC = this.isDLC;
		Scene activeScene = SceneManager.GetActiveScene();
		if (activeScene.name.Contains("Room")) {
			this.currentRoom = activeScene.name;
		}
		this.isDLC = (activeScene.name == "DLCLoadingScreen" || activeScene.name == "DungeonCore" || activeScene.name.StartsWith("Room"));
		Debug.Log("isDLC = " + this.isDLC);
		// Only on the change from inside to outside the expansion are the CoreLoader and music
		// controller objects destroyed.
		if (wasDLC && !this.isDLC) {
			CoreLoader coreLoader = UnityEngine.Object.FindObjectOfType<CoreLoader>();
			if (coreLoader) {
				UnityEngine.Object.Destroy(coreLoader.gameObject);
			}
			if (MusicController.instance) {
				UnityEngine.Object.Destroy(MusicController.instance.gameObject);
			}
		}
	}

	/// <summary>
	/// Pending expansion changes are written before the transition starts.
	/// </summary>
	public void LoadNextRoom(Vector3 firstTarget, string roomName, int doorId) {
		if (SaveGameManager.instance.DLCneedsToSave) {
			SaveGameManager.instance.DLCneedsToSave = false;
			SaveGameManager.instance.SaveGameData();
		}
		base.StartCoroutine(this.TransitionToNextRoom(firstTarget, roomName, doorId));
	}

	public IEnumerator TransitionToNextRoom(Vector3 firstTarget, string roomName, int doorId) {
		// preventDamage stays true for the whole transition and is cleared only at its end.
		this.preventDamage = true;
		Player.instance.DisableMovement();
		Player.instance.WalkToPoint(firstTarget);
		GameScreen.instance.HideGameUI();
		// The fade to black waits until the player has walked to the exit point.
		while (Player.instance.movingTowardTarget) {
			yield return null;
		}
		Player.instance.StopMovement();
		// Health is read before the scene swap and written back after DungeonCore reloads.
		float oldHealth = Player.instance.health;
		yield return base.StartCoroutine(TransitionBlack.instance.FadeToBlack());
		Scene active = SceneManager.GetActiveScene();
		Debug.Log("Leaving " + active.name);
		// Leaves anywhere in the scene plus wire and ice drawings under DrawingManager's
		// containers are stored under the room being left, then saved before its scenes are
		// replaced.
		List<Drawing> roomDrawings = new List<Drawing>();
		roomDrawings.AddRange(UnityEngine.Object.FindObjectsOfType<LeafDrawing>());
		roomDrawings.AddRange(DrawingManager.instance.wires.GetComponentsInChildren<Drawing>());
		roomDrawings.AddRange(DrawingManager.instance.ice.GetComponentsInChildren<Drawing>());
		SaveGameManager.instance.drawnBelowData.SaveRoomDrawings(active.name, roomDrawings);
		SaveGameManager.instance.SaveGameData();
		AssetBundleLoadOperation request = AssetBundleManager.LoadLevelAsync(DLCManager.DrawnBelowBundle, "DungeonCore", false);
		yield return base.StartCoroutine(request);
		yield return null;
		Player.instance.DisableMovement();
		// The player is parked 120 units up and made kinematic so physics cannot move it while the
		// new room loads; the earlier kinematic state is restored once the door is ready.
		Player.instance.transform.position = Vector3.up * 120f;
		bool oldKinematic = Player.instance.rigidbody.isKinematic;
		Player.instance.rigidbody.isKinematic = true;
		Player.instance.health = oldHealth;
		this.currentRoom = roomName;
		request = AssetBundleManager.LoadLevelAsync(DLCManager.DrawnBelowBundle, roomName, true);
		yield return base.StartCoroutine(request);
		yield return null;
		SceneManager.SetActiveScene(SceneManager.GetSceneByName(roomName));
		// Single throws when no door, or more than one, in the new room has doorId, so each room
		// needs exactly one door with that ID.
		DoorTrigger target = (from t in UnityEngine.Object.FindObjectsOfType<DoorTrigger>()
		where t.ID == doorId
		select t).Single<DoorTrigger>();
		// The arrival door's trigger stays off while the player stands on it and walks in, and is
		// switched back on at the end.
		if (target.trigger) {
			target.trigger.enabled = false;
		} else {
			Debug.LogWarning("Target door trigger is missing its trigger. This should only happen in the final room.");
		}
		yield return null;
		this.LoadRoomDrawings(roomName);
		yield return null;
		if (target.connectedDoor) {
			target.connectedDoor.Open();
		}
		yield return null;
		Player.instance.rigidbody.isKinematic = oldKinematic;
		Player.instance.transform.position = target.transform.position;
		// In Room23 no walk-in, spawn point, health or last room is recorded, so continuing keeps
		// the previous room's state; OnContinueAfterDeath likewise maps Room23 to Room22.
		if (roomName != "Room23" && target.walkTo) {
			Player.instance.WalkToPoint(target.walkTo.transform.position);
			this.SetLastSpawn(target.walkTo.transform.position);
		}
		if (roomName != "Room23") {
			SaveGameManager.instance.drawnBelowData.lastHealth = Player.instance.health;
			SaveGameManager.instance.drawnBelowData.lastRoom = roomName;
		}
		if (!SaveGameManager.instance.drawnBelowData.roomsVisited.Contains(roomName)) {
			SaveGameManager.instance.drawnBelowData.roomsVisited.Add(roomName);
			// Counts distinct rooms including Room0, added in EnterDungeon; the achievement call
			// repeats for each new room once 22 is reached.
			if (SaveGameManager.instance.drawnBelowData.roomsVisited.Count >= 22) {
				AchievementService.instance.EarnAchievement(GameAchievement.DrawnBelowAllMap, true);
			}
		}
		SaveGameManager.instance.SaveGameData();
		// The fade is not awaited, so it runs while the player walks in under an instantly
		// tracking camera.
		base.StartCoroutine(TransitionBlack.instance.FadeFromBlack());
		MainCamera.instance.transitionMode = CameraTransitionType.Instant;
		while (Player.instance.movingTowardTarget) {
			yield return null;
		}
		MainCamera.instance.transitionMode = CameraTransitionType.Decelerating;
		if (target.trigger) {
			target.trigger.enabled = true;
		}
		if (target.connectedDoor) {
			target.connectedDoor.Close();
		}
		this.ShowGameScreenAfterLoad();
		Player.instance.EnableMovement();
		this.preventDamage = false;
		yield break;
	}

	/// <summary>
	/// Only x and z come from position; height stays at the player's current y, e.g. (4, 0, 9) with
	/// the player at y 2.5 gives (4, 2.5, 9). The save is deferred through DLCneedsToSave.
	/// </summary>
	public void SetLastSpawn(Vector3 position) {
		this.lastSpawn = position;
		this.lastSpawn.y = Player.instance.transform.position.y;
		SaveGameManager.instance.drawnBelowData.lastSpawn = this.lastSpawn.ToVector3Data();
		SaveGameManager.instance.DLCneedsToSave = true;
	}

	/// <summary>
	/// A room with no stored entry loads nothing; drawing types other than wire, ice and leaf are
	/// skipped.
	/// </summary>
	public void LoadRoomDrawings(string activeRoom) {
		TreeBehavior[] trees = UnityEngine.Object.FindObjectsOfType<TreeBehavior>();
		List<DrawingData> drawings;
		if (SaveGameManager.instance.drawnBelowData.roomDrawings.TryGetValue(activeRoom, out drawings)) {
			using (List<DrawingData>.Enumerator enumerator = drawings.GetEnumerator()) {
				while (enumerator.MoveNext()) {
					DrawingData drawingData = enumerator.Current;
					switch (drawingData.type) {
					case DrawingType.Wire: {
						WireDrawing wireDrawing = DrawingManager.instance.NewWire();
						wireDrawing.LoadDrawing(drawingData, false);
						break;
					}
					case DrawingType.Ice: {
						IceDrawing iceDrawing = DrawingManager.instance.NewIce();
						iceDrawing.LoadDrawing(drawingData, false);
						break;
					}
					// Each leaf is loaded with its flag set true, measured, then attached to the
					// tree nearest its center; with no tree in the room it is completed
					// unattached.
					case DrawingType.Leaf: {
						LeafDrawing leafDrawing = DrawingManager.instance.NewLeaf();
						leafDrawing.LoadDrawing(drawingData, true);
						leafDrawing.FindExtents();
						float closestDistance = float.MaxValue;
						TreeBehavior closestTree = null;
						foreach (TreeBehavior tree in trees) {
							float distance = Vector3.Distance(tree.transform.position, leafDrawing.center);
							if (distance < closestDistance) {
								closestTree = tree;
								closestDistance = distance;
							}
						}
						if (closestTree) {
							leafDrawing.CompleteAndAssignTree(closestTree);
						} else {
							leafDrawing.Complete();
						}
						break;
					}
					}
				}
			}
			// Cleared afterwards so no rebuilt drawing remains DrawingManager's current drawing.
			DrawingManager.instance.currentDrawing = null;
		}
	}

	/// <summary>
	/// Hardcore continues restart in Room0 at (0, 30, 0); otherwise pending changes are saved and
	/// the active room reloads, with Room23 mapped to Room22.
	/// </summary>
	public IEnumerator OnContinueAfterDeath() {
		string roomName = "Room0";
		if (this.isHardcore) {
			this.lastSpawn = new Vector3(0f, 30f, 0f);
		} else {
			if (SaveGameManager.instance.DLCneedsToSave) {
				SaveGameManager.instance.DLCneedsToSave = false;
				SaveGameManager.instance.SaveGameData();
			}
			roomName = SceneManager.GetActiveScene().name;
			// Throws if DungeonCore is active, since reloading it as the room would be wrong.
			if (roomName == "DungeonCore") {
				throw new Exception("DungeonCore is the Active Scene and never should be");
			}
			if (roomName == "Room23") {
				roomName = "Room22";
			}
		}
		Debug.Log("Reloading " + roomName);
		AssetBundleLoadOperation request = AssetBundleManager.LoadLevelAsync(DLCManager.DrawnBelowBundle, "DungeonCore", false);
		yield return base.StartCoroutine(request);
		yield return null;
		this.currentRoom = roomName;
		request = AssetBundleManager.LoadLevelAsync(DLCManager.DrawnBelowBundle, roomName, true);
		yield return base.StartCoroutine(request);
		yield return null;
		this.LoadRoomDrawings(roomName);
		yield return null;
		this.ShowGameScreenAfterLoad();
		base.StartCoroutine(TransitionBlack.instance.FadeFromBlack());
		// A zero lastSpawn counts as unset and respawns at (0, 3, 0).
		if (this.lastSpawn != Vector3.zero) {
			Player.instance.Respawn(this.lastSpawn);
		} else {
			Player.instance.Respawn(Vector3.up * 3f);
		}
		// The room is made active only after the respawn call.
		SceneManager.SetActiveScene(SceneManager.GetSceneByName(roomName));
		yield break;
	}

	/// <summary>
	/// Game UI stays hidden during cutscenes.
	/// </summary>
	public void ShowGameScreenAfterLoad() {
		if (!MainCamera.instance.inCutscene) {
			GameScreen.instance.EnableUI();
			GameScreen.instance.ShowGameUI();
		}
	}

	/// <summary>
	/// Polls once per second, so music can start up to a second after the controller appears.
	/// </summary>
	private IEnumerator WaitSetMusic() {
		while (!MusicController.instance) {
			yield return new WaitForSeconds(1f);
		}
		this.SetMusic();
		yield break;
	}

	/// <summary>
	/// Each room lists all seven layers, queuing some and dequeuing the rest; e.g. Room3 queues
	/// HorrorPad, Organ and LowStrings, and rooms not listed queue Xylo, Organ and LowStrings.
	/// Dequeues run before queues.
	/// </summary>
	public void SetMusic() {
		List<MusicQueue> musicToDequeue = new List<MusicQueue>();
		List<MusicQueue> musicToQueue = new List<MusicQueue>();
		switch (this._currentRoom) {
		case "Room0":
			musicToDequeue.Add(MusicQueue.Special1);
			musicToDequeue.Add(MusicQueue.Boss);
			musicToQueue.Add(MusicQueue.DLCHorrorPad);
			musicToDequeue.Add(MusicQueue.DLCTechnoBass);
			musicToQueue.Add(MusicQueue.DLCXylo);
			musicToDequeue.Add(MusicQueue.DLCOrgan);
			musicToDequeue.Add(MusicQueue.DLCLowStrings);
			break;
		case "Room2":
			musicToDequeue.Add(MusicQueue.Special1);
			musicToDequeue.Add(MusicQueue.Boss);
			musicToQueue.Add(MusicQueue.DLCHorrorPad);
			musicToDequeue.Add(MusicQueue.DLCTechnoBass);
			musicToQueue.Add(MusicQueue.DLCXylo);
			musicToDequeue.Add(MusicQueue.DLCOrgan);
			musicToQueue.Add(MusicQueue.DLCLowStrings);
			break;
		case "Room3":
			musicToDequeue.Add(MusicQueue.Special1);
			musicToDequeue.Add(MusicQueue.Boss);
			musicToQueue.Add(MusicQueue.DLCHorrorPad);
			musicToDequeue.Add(MusicQueue.DLCTechnoBass);
			musicToDequeue.Add(MusicQueue.DLCXylo);
			musicToQueue.Add(MusicQueue.DLCOrgan);
			musicToQueue.Add(MusicQueue.DLCLowStrings);
			break;
		case "Room4":
			musicToDequeue.Add(MusicQueue.Special1);
			musicToDequeue.Add(MusicQueue.Boss);
			musicToDequeue.Add(MusicQueue.DLCHorrorPad);
			musicToDequeue.Add(MusicQueue.DLCTechnoBass);
			musicToQueue.Add(MusicQueue.DLCXylo);
			musicToDequeue.Add(MusicQueue.DLCOrgan);
			musicToQueue.Add(MusicQueue.DLCLowStrings);
			break;
		case "Room5":
			musicToDequeue.Add(MusicQueue.Special1);
			musicToDequeue.Add(MusicQueue.Boss);
			musicToDequeue.Add(MusicQueue.DLCHorrorPad);
			musicToDequeue.Add(MusicQueue.DLCTechnoBass);
			musicToQueue.Add(MusicQueue.DLCXylo);
			musicToDequeue.Add(MusicQueue.DLCOrgan);
			musicToDequeue.Add(MusicQueue.DLCLowStrings);
			break;
		case "Room7":
			musicToDequeue.Add(MusicQueue.Special1);
			musicToDequeue.Add(MusicQueue.Boss);
			musicToQueue.Add(MusicQueue.DLCHorrorPad);
			musicToDequeue.Add(MusicQueue.DLCTechnoBass);
			musicToDequeue.Add(MusicQueue.DLCXylo);
			musicToDequeue.Add(MusicQueue.DLCOrgan);
			musicToDequeue.Add(MusicQueue.DLCLowStrings);
			break;
		case "Room8":
			musicToDequeue.Add(MusicQueue.Special1);
			musicToDequeue.Add(MusicQueue.Boss);
			musicToDequeue.Add(MusicQueue.DLCHorrorPad);
			musicToQueue.Add(MusicQueue.DLCTechnoBass);
			musicToQueue.Add(MusicQueue.DLCXylo);
			musicToDequeue.Add(MusicQueue.DLCOrgan);
			musicToDequeue.Add(MusicQueue.DLCLowStrings);
			break;
		case "Room12":
			musicToDequeue.Add(MusicQueue.Special1);
			musicToDequeue.Add(MusicQueue.Boss);
			musicToDequeue.Add(MusicQueue.DLCHorrorPad);
			musicToDequeue.Add(MusicQueue.DLCTechnoBass);
			musicToQueue.Add(MusicQueue.DLCXylo);
			musicToDequeue.Add(MusicQueue.DLCOrgan);
			musicToDequeue.Add(MusicQueue.DLCLowStrings);
			break;
		case "Room17":
			musicToDequeue.Add(MusicQueue.Special1);
			musicToDequeue.Add(MusicQueue.Boss);
			musicToDequeue.Add(MusicQueue.DLCHorrorPad);
			musicToQueue.Add(MusicQueue.DLCTechnoBass);
			musicToQueue.Add(MusicQueue.DLCXylo);
			musicToDequeue.Add(MusicQueue.DLCOrgan);
			musicToDequeue.Add(MusicQueue.DLCLowStrings);
			break;
		case "Room23":
			musicToQueue.Add(MusicQueue.Special1);
			musicToDequeue.Add(MusicQueue.Boss);
			musicToDequeue.Add(MusicQueue.DLCHorrorPad);
			musicToDequeue.Add(MusicQueue.DLCTechnoBass);
			musicToDequeue.Add(MusicQueue.DLCXylo);
			musicToDequeue.Add(MusicQueue.DLCOrgan);
			musicToDequeue.Add(MusicQueue.DLCLowStrings);
			break;
		default:
			musicToDequeue.Add(MusicQueue.Special1);
			musicToDequeue.Add(MusicQueue.Boss);
			musicToDequeue.Add(MusicQueue.DLCHorrorPad);
			musicToDequeue.Add(MusicQueue.DLCTechnoBass);
			musicToQueue.Add(MusicQueue.DLCXylo);
			musicToQueue.Add(MusicQueue.DLCOrgan);
			musicToQueue.Add(MusicQueue.DLCLowStrings);
			break;
		}
		foreach (MusicQueue music in musicToDequeue) {
			MusicController.instance.DequeueMusic(music);
		}
		foreach (MusicQueue music in musicToQueue) {
			MusicController.instance.QueueMusic(music);
		}
	}

	public static DLCManager instance;

	public bool isDLC;

	/// <summary>
	/// Set for the duration of TransitionToNextRoom.
	/// </summary>
	public bool preventDamage;

	/// <summary>
	/// In-memory respawn point; zero means unset in OnContinueAfterDeath, and a hardcore continue
	/// overwrites it without saving.
	/// </summary>
	public Vector3 lastSpawn;

	private string _currentRoom;

	private Callback<DlcInstalled_t> _drawnInstalled;

	private Callback<GameOverlayActivated_t> _gameOverlayActivated;
}
