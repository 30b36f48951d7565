// Stand-in for UnityEngine's SystemInfo and platform enums: a desktop machine, the values the game's code names.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum DeviceType { Unknown, Handheld, Console, Desktop }
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
	public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41 }
	public enum RuntimePlatform
	{
		OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		MetroPlayerX86 = 18, MetroPlayerX64 = 19, MetroPlayerARM = 20, WP8Player = 21,
		WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20,
	}

	public static class SystemInfo
	{
		public static string deviceModel => "Headless PC";
		public static string deviceName => Environment.MachineName;
		public static DeviceType deviceType => DeviceType.Desktop;
		public static string deviceUniqueIdentifier => BitConverter.ToString(SHA1.Create()
			.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName))).Replace("-", "").ToLowerInvariant();
	}
}
