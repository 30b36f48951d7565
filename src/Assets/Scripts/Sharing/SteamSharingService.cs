using UnityEngine;
#if UNITY_STANDALONE && !UNITY_WINRT
using Steamworks;
using Microsoft.Win32;
#endif
using System.Linq;
using System;

public class SteamSharingService : SharingService
{
#if UNITY_STANDALONE && !UNITY_WINRT
	private const string SteamAppId = "YOUR_STEAM_APP_ID";
	private string _lastArguments;
	protected Callback<GameRichPresenceJoinRequested_t> m_GameRichPresenceJoinRequested;
#endif
	public SteamSharingService() : base()
	{
		shorten = false;
#if UNITY_STANDALONE && !UNITY_WINRT
		m_GameRichPresenceJoinRequested = Callback<GameRichPresenceJoinRequested_t>.Create(OnGameRichPresenceJoinRequested);
#endif
	}

	public override void Initialize()
	{
		base.Initialize();
#if UNITY_STANDALONE && !UNITY_WINRT
		RegistryKey hkcu = Registry.CurrentUser;
		RegistryKey hkcuSoft = hkcu.OpenSubKey(@"Software\Classes", true);
		RegistryKey steam = hkcu.OpenSubKey(@"Software\Valve\Steam");
		if (steam != null)
		{
			string steamPath = steam.GetValue("SteamExe").ToString();
			Debug.Log(steamPath);
			RegistryKey epic = hkcuSoft.OpenSubKey("epic2", true);
			if (epic == null)
			{
				Debug.Log("Creating Registry Key");
				epic = hkcuSoft.CreateSubKey("epic2");
				epic.SetValue("URL Protocol", "epic2", RegistryValueKind.String);
				RegistryKey shell = epic.CreateSubKey("shell");
				RegistryKey open = shell.CreateSubKey("open");
				RegistryKey command = open.CreateSubKey("command");
				command.SetValue(null, "\"" + steamPath + "\" -applaunch " + SteamAppId + " \"-%1\"");
			}
		}
#endif
	}

#if UNITY_STANDALONE && !UNITY_WINRT
	protected override void ShareUrl(DrawingData drawing, string url)
	{
		base.ShareUrl(drawing, url);
		string drawingId = url.Split('=').LastOrDefault();
		if (!string.IsNullOrEmpty(drawingId) && SteamShareCanvas.instance)
		{
			string drawingUrl = httpClient.baseUrl.Replace("/api/", string.Empty) + "/send?id=" + drawingId + "&url=" + Uri.EscapeUriString(url);
			string token = "-epic2://" + drawingId;
			SteamShareCanvas.instance.Show(token, drawingUrl);
		}
		else
		{
			Application.OpenURL(url);
		}
	}

	public override void Update()
	{
		string arguments = Environment.GetCommandLineArgs().LastOrDefault();
		if (arguments != _lastArguments)
		{
			_lastArguments = arguments;
			CheckArguements(arguments);
		}
	}

	private void CheckArguements(string arguments)
	{
		if (!string.IsNullOrEmpty(arguments) && arguments.Contains("-epic2:"))
		{
			string drawingId = arguments.Replace("-epic2:", string.Empty).Replace("/", string.Empty);
			Debug.Log("Drawing opened: " + drawingId);
			if (!string.IsNullOrEmpty(drawingId))
			{
				OnDrawing(drawingId);
			}
		}
	}

	private void OnGameRichPresenceJoinRequested(GameRichPresenceJoinRequested_t pCallback)
	{		
		string arguments = pCallback.m_rgchConnect;		
		CheckArguements(arguments);

		Debug.Log("[" + 337 + " - GameRichPresenceJoinRequested] - " + pCallback.m_steamIDFriend + " -- " +  pCallback.m_rgchConnect);
	}
#endif
}
