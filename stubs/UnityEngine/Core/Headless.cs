// The host side of the engine stand-in (not Unity API): the host and the tests step frames, feed input, register scenes and reset the world here.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Headless
	{
		internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly Dictionary<string, int> buildIndices = new Dictionary<string, int>();
		internal static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
		internal static readonly List<string> ResourceFolders = new List<string> { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources") };

		public static readonly List<string> Log = new List<string>();
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested { get; set; }
		public static bool EchoLog { get; set; }
		public static float FrameTime { get; set; } = 1f / 60f;
		public static string PersistentDataPath { get; set; } = Environment.GetEnvironmentVariable("EPIC2_DATA_PATH")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Hitcents", "Draw a Stickman EPIC 2");
		public static string DataPath { get; set; } = AppDomain.CurrentDomain.BaseDirectory;

		/// Ends every object without callbacks and starts an empty world: time 0, no input, no scenes registered, prefs re-read from
		/// persistentDataPath, the stand-ins' recorded calls cleared and the store, DLC and Steam back to unpaid and not installed.
		public static void Reset(string persistentDataPath = null)
		{
			Engine.Reset();
			if (persistentDataPath != null) PersistentDataPath = persistentDataPath;
			builders.Clear(); buildIndices.Clear(); Assets.Clear(); Resources.cache.Clear();
			Log.Clear(); Exceptions.Clear(); OpenedUrls.Clear(); QuitRequested = false;
			Application.ClearLogListeners();
			PlayerPrefs.Unload();
			Random.Reset(0);
			Physics.Reset();
			Steamworks.SteamApps.Reset(); Steamworks.SteamUserStats.Achievements.Clear(); Steamworks.SteamFriends.Reset();
			Purchasing.UnityPurchasing.TestStoreAcceptsPurchases = false; Analytics.Analytics.Events.Clear();
			Heyzap.HeyzapAds.Calls.Clear(); MATSDK.MATBinding.Calls.Clear(); Localization.Reset(); UICamera.hoveredObject = null;
			Array.Clear(Input.held, 0, 3); Array.Clear(Input.pending, 0, 3);
			Input.mousePosition = Input.acceleration = Vector3.zero; GUILayout.pressed = null;
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames && !QuitRequested; i++) { Engine.Frame(FrameTime); GUILayout.pressed = null; }
		}
		public static void StepSeconds(float seconds) => Step((int)Math.Ceiling(seconds / FrameTime - 1e-4));

		/// Creates objects the way a scene or a prefab holds them: Awake/OnEnable run once the build returns, after its fields are set.
		public static void Build(Action build) => Engine.Deferred(build);
		public static void RegisterScene(string name, Action build, int buildIndex = -1)
		{
			builders[name] = build;
			buildIndices[name] = buildIndex >= 0 ? buildIndex : buildIndices.Count;
		}
		internal static int BuildIndex(string name) => buildIndices.TryGetValue(name, out var i) ? i : -1;
		public static void LoadScene(string name) => SceneManager.LoadScene(name);
		public static void SendToAll(string message, object value = null) => Engine.SendToAll(message, value);

		/// Takes a built object out of the scene: it becomes an asset (a prefab) that Instantiate copies; its scripts never run.
		public static GameObject MakePrefab(GameObject go)
		{
			foreach (var t in go.GetComponentsInChildren<Transform>(true))
			{
				Engine.Unregister(t.gameObject);
				t.gameObject.isAsset = true;
				t.gameObject.sceneData = null;
			}
			return go;
		}
		public static void RegisterAsset(string path, Object asset) => Assets[path] = asset;

		public static Vector3 MousePosition { get => Input.mousePosition; set => Input.mousePosition = value; }
		public static Vector3 Acceleration { get => Input.acceleration; set => Input.acceleration = value; }
		public static void PressMouse(int button = 0) => Input.pending[button] = true;
		public static void ReleaseMouse(int button = 0) => Input.pending[button] = false;
		// Presses the GUILayout button or toggle with this label once during the next frame's OnGUI calls.
		public static void PressGUI(string label) => GUILayout.pressed = label;
		public static void Click(Vector3 screenPosition, int button = 0)
		{
			MousePosition = screenPosition;
			PressMouse(button);
			Step();
			ReleaseMouse(button);
			Step();
		}
	}
}
