// Stand-in for UnityEngine's Time, Input, Application, Debug and PlayerPrefs (driven by the headless loop; prefs kept in a file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		internal static float frameDelta, unscaledDelta, fixedClock;
		internal static bool inFixedStep;
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float realtimeSinceStartup => unscaledTime;
		public static int frameCount { get; internal set; }
		public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
		public static float unscaledDeltaTime => unscaledDelta;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
	}

	public static class Input
	{
		internal static readonly bool[] held = new bool[3], pending = new bool[3];
		internal static readonly int[] downFrame = { -1, -1, -1 };
		public static Vector3 mousePosition { get; internal set; }
		public static Vector3 acceleration { get; internal set; }
		public static bool GetMouseButton(int button) => held[button];
		public static bool GetMouseButtonDown(int button) => downFrame[button] == Time.frameCount;

		internal static void BeginFrame()
		{
			for (int i = 0; i < 3; i++)
			{
				if (pending[i] && !held[i]) downFrame[i] = Time.frameCount;
				held[i] = pending[i];
			}
		}
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
		internal static void ClearLogListeners() => logMessageReceived = null;

		public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static string persistentDataPath { get { Directory.CreateDirectory(Headless.PersistentDataPath); return Headless.PersistentDataPath; } }
		public static string dataPath => Headless.DataPath;
		public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; }
		public static void OpenURL(string url) => Headless.OpenedUrls.Add(url);
		public static void Quit() => Headless.QuitRequested = true;
	}

	public static class Debug
	{
		public static void Log(object message) => Write(LogType.Log, message);
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogException(Exception exception)
		{
			Headless.Exceptions.Add(exception);
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
		}
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

		static void Write(LogType type, object message, string stackTrace = "")
		{
			string text = message?.ToString() ?? "Null";
			lock (Headless.Log) Headless.Log.Add(type + ": " + text);
			if (Headless.EchoLog) Console.WriteLine(type + ": " + text);
			Application.RaiseLog(text, stackTrace ?? "", type);
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (var line in File.ReadAllLines(FilePath))
					{
						var kv = line.Split('\t');
						if (kv.Length == 2) values[Decode(kv[0])] = Decode(kv[1]);
					}
				return values;
			}
		}
		static string Encode(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
		static string Decode(string s) => Encoding.UTF8.GetString(Convert.FromBase64String(s));
		internal static void Unload() => values = null;

		public static int GetInt(string key) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : 0;
		public static void SetInt(string key, int value) => Values[key] = value.ToString();
		public static string GetString(string key) => Values.TryGetValue(key, out var v) ? v : "";
		public static void SetString(string key, string value) => Values[key] = value;
		public static void DeleteKey(string key) => Values.Remove(key);
		public static void DeleteAll() => Values.Clear();
		public static void Save() => File.WriteAllLines(FilePath, Values.Select(kv => Encode(kv.Key) + "\t" + Encode(kv.Value)));
	}
}
