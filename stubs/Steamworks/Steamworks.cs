// Stand-in for Steamworks.NET as the game uses it: callbacks, cloud files in a folder, achievements, DLC not installed, no friends unless a test gives them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Steamworks
{
	public struct AppId_t : IEquatable<AppId_t>
	{
		public uint m_AppId;
		public AppId_t(uint value) { m_AppId = value; }
		public static bool operator ==(AppId_t a, AppId_t b) => a.m_AppId == b.m_AppId;
		public static bool operator !=(AppId_t a, AppId_t b) => a.m_AppId != b.m_AppId;
		public bool Equals(AppId_t o) => o.m_AppId == m_AppId;
		public override bool Equals(object o) => o is AppId_t a && Equals(a);
		public override int GetHashCode() => m_AppId.GetHashCode();
		public override string ToString() => m_AppId.ToString();
	}

	public struct CSteamID
	{
		public ulong m_SteamID;
		public override string ToString() => m_SteamID.ToString();
	}

	public struct DlcInstalled_t { public AppId_t m_nAppID; }
	public struct GameOverlayActivated_t { public byte m_bActive; }
	public struct GameRichPresenceJoinRequested_t { public CSteamID m_steamIDFriend; public string m_rgchConnect; }

	public enum EFriendFlags { k_EFriendFlagImmediate = 4 }
	public enum EOverlayToStoreFlag { k_EOverlayToStoreFlag_AddToCartAndShow = 2 }

	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);
		static readonly List<DispatchDelegate> handlers = new List<DispatchDelegate>();
		public static Callback<T> Create(DispatchDelegate func) { handlers.Add(func); return new Callback<T>(); }

		// Test hook: Steam raising the callback. Handlers of destroyed objects (e.g. from an earlier world) are dropped.
		public static void Dispatch(T param)
		{
			handlers.RemoveAll(h => h.Target is UnityEngine.Object o && !o);
			foreach (var h in handlers.ToArray()) h(param);
		}
	}

	public static class SteamApps
	{
		static readonly HashSet<AppId_t> installed = new HashSet<AppId_t>();
		static readonly Dictionary<AppId_t, ulong[]> downloads = new Dictionary<AppId_t, ulong[]>();

		// Test hooks: only a test's own call makes a DLC installed or downloading.
		public static void SetDlcInstalled(AppId_t app, bool value) { if (value) installed.Add(app); else installed.Remove(app); }
		public static void SetDlcDownloadProgress(AppId_t app, ulong downloaded, ulong total)
		{
			if (total == 0) downloads.Remove(app); else downloads[app] = new[] { downloaded, total };
		}

		internal static void Reset() { installed.Clear(); downloads.Clear(); }

		public static bool BIsDlcInstalled(AppId_t appID) => installed.Contains(appID);
		public static bool GetDlcDownloadProgress(AppId_t nAppID, out ulong punBytesDownloaded, out ulong punBytesTotal)
		{
			bool busy = downloads.TryGetValue(nAppID, out var p);
			punBytesDownloaded = busy ? p[0] : 0;
			punBytesTotal = busy ? p[1] : 0;
			return busy;
		}
	}

	public static class SteamRemoteStorage
	{
		const int TotalBytes = 100 * 1024 * 1024;
		static string Dir => Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "steam_remote")).FullName;
		static string PathOf(string name) => Path.Combine(Dir, name);
		static int Used() => (int)new DirectoryInfo(Dir).GetFiles().Sum(f => f.Length);

		public static bool IsCloudEnabledForApp() => true;
		public static bool IsCloudEnabledForAccount() => true;
		public static bool FileExists(string pchFile) => File.Exists(PathOf(pchFile));
		public static int GetFileSize(string pchFile) => FileExists(pchFile) ? (int)new FileInfo(PathOf(pchFile)).Length : 0;
		public static int FileRead(string pchFile, byte[] pvData, int cubDataToRead)
		{
			if (!FileExists(pchFile)) return 0;
			var bytes = File.ReadAllBytes(PathOf(pchFile));
			int n = Math.Min(bytes.Length, Math.Min(cubDataToRead, pvData.Length));
			Array.Copy(bytes, pvData, n);
			return n;
		}
		public static bool FileWrite(string pchFile, byte[] pubData, int cubData)
		{
			if (cubData < 0 || cubData > pubData.Length || cubData > TotalBytes - Used() + GetFileSize(pchFile)) return false;
			using (var f = File.Create(PathOf(pchFile))) f.Write(pubData, 0, cubData);
			return true;
		}
		public static bool FileDelete(string pchFile)
		{
			if (!FileExists(pchFile)) return false;
			File.Delete(PathOf(pchFile));
			return true;
		}
		public static bool GetQuota(out int pnTotalBytes, out int puAvailableBytes)
		{
			pnTotalBytes = TotalBytes;
			puAvailableBytes = TotalBytes - Used();
			return true;
		}
	}

	public static class SteamUserStats
	{
		// The achievements set so far (tests read or clear it).
		public static readonly HashSet<string> Achievements = new HashSet<string>();
		public static bool SetAchievement(string pchName) { Achievements.Add(pchName); return true; }
		public static bool ClearAchievement(string pchName) { Achievements.Remove(pchName); return true; }
		public static bool StoreStats() => true;
	}

	public static class SteamFriends
	{
		// Overlay and invite calls, e.g. "ActivateGameOverlayToStore 0 k_EOverlayToStoreFlag_AddToCartAndShow".
		public static readonly List<string> Calls = new List<string>();
		static readonly List<KeyValuePair<CSteamID, string>> friends = new List<KeyValuePair<CSteamID, string>>();

		// Test hook: only a test's own call gives the user a friend; each has a blank avatar.
		public static void AddFriend(ulong id, string name) => friends.Add(new KeyValuePair<CSteamID, string>(new CSteamID { m_SteamID = id }, name));
		internal static void Reset() { Calls.Clear(); friends.Clear(); }

		public static int GetFriendCount(EFriendFlags iFriendFlags) => friends.Count;
		public static CSteamID GetFriendByIndex(int iFriend, EFriendFlags iFriendFlags) => friends[iFriend].Key;
		public static string GetFriendPersonaName(CSteamID steamIDFriend) => friends.FirstOrDefault(f => f.Key.m_SteamID == steamIDFriend.m_SteamID).Value ?? string.Empty;
		public static int GetSmallFriendAvatar(CSteamID steamIDFriend) => friends.Any(f => f.Key.m_SteamID == steamIDFriend.m_SteamID) ? SteamUtils.BlankAvatar : 0;
		public static void ActivateGameOverlayToStore(AppId_t nAppID, EOverlayToStoreFlag eFlag) => Calls.Add("ActivateGameOverlayToStore " + nAppID + " " + eFlag);
		public static bool InviteUserToGame(CSteamID steamIDFriend, string pchConnectString)
		{
			Calls.Add("InviteUserToGame " + steamIDFriend + " " + pchConnectString);
			return true;
		}
	}

	public static class SteamUtils
	{
		internal const int BlankAvatar = 1;
		const uint AvatarSize = 32;

		public static bool GetImageSize(int iImage, out uint pnWidth, out uint pnHeight)
		{
			pnWidth = pnHeight = iImage == BlankAvatar ? AvatarSize : 0;
			return iImage == BlankAvatar;
		}
		public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize)
		{
			if (iImage != BlankAvatar || nDestBufferSize < AvatarSize * AvatarSize * 4) return false;
			Array.Clear(pubDest, 0, nDestBufferSize);
			return true;
		}
	}
}
