/*
 * Stores save strings in Steam Cloud as UTF-16 bytes. Read and Write try Steam first and fall back
 * to the base file service when Steam is not ready or the cloud call fails. Delete removes the key
 * from both places.
 */
using UnityEngine;
using Steamworks;
using System;
using System.Text;

public class SteamFileService : FileService
{	
	public SteamFileService() : base()
	{
	}

	/// <summary>
	/// On success the callback receives the decoded file. A missing file or an unready Steam passes
	/// the key on to base.Read instead.
	/// </summary>
	public override void Read(string key, Action<string> callback)
	{
		bool success = false;
		if (SteamReady())
		{			
			if (SteamRemoteStorage.FileExists(key))
			{				
				// The buffer is sized from the reported file size, so the whole file is read in
				// one call.
				byte[] bytes = new byte[SteamRemoteStorage.GetFileSize(key)];
				SteamRemoteStorage.FileRead(key, bytes, bytes.Length);
				callback(Encoding.Unicode.GetString(bytes));
				success = true;
			}
			else
			{				
				Debug.LogError("No Save Exists");
			}
		}
		if (!success)
		{
			base.Read(key, callback);
		}		
	}

	public override void Write(string key, string value)
	{		
		bool success = false;
		if (SteamReady())
		{
			// Encoding.Unicode must match the decoding in Read, or saved text comes back garbled.
			byte[] bytes = Encoding.Unicode.GetBytes(value);
			int totalBytes, availableBytes;
			// The quota is only logged, and the write is attempted regardless of the space
			// available.
			if (SteamRemoteStorage.GetQuota(out totalBytes, out availableBytes))
			{
				Debug.Log("Total Bytes: " + totalBytes);
				Debug.Log("Available Bytes: " + availableBytes);
			}
			
			Debug.Log("SteamRemoteStorage.FileWrite(" + key + ", bytes, " + bytes.Length + ")");
			success = SteamRemoteStorage.FileWrite(key, bytes, bytes.Length);
			if (!success)
			{
				Debug.LogError("SteamRemoteStorage.FileWrite failed");
			}
		}
		if (!success)
		{
			base.Write(key, value);
		}
	}

	/// <summary>
	/// Returns true only when Steam is initialized and cloud storage is enabled for both the app
	/// and the account. The first failing check logs a message and returns false.
	/// </summary>
	public bool SteamReady()
	{
		if (!SteamManager.Initialized)
		{
			Debug.LogError("SteamManager is Not Initialized");
			return false;
		}

		if (!SteamRemoteStorage.IsCloudEnabledForApp())
		{
			Debug.LogWarning("Cloud Storage Not Enabled For App");
			return false;
		}

		if (!SteamRemoteStorage.IsCloudEnabledForAccount())
		{
			Debug.LogWarning("Cloud Storage Not Enabled For Account");
			return false;
		}

		return true;
	}

	public override void Delete(string key)
	{
		if (SteamReady())
		{
			SteamRemoteStorage.FileDelete(key);
		}
		// The base copy is deleted even when Steam is unavailable.
		base.Delete(key);
	}
}
