/*
 * Stores string values by key through PlayerPrefs and opens URLs, using one shared instance chosen
 * per platform.
 */
using System;
using UnityEngine;

public class FileService {

    public static readonly FileService instance;

    /// <summary>
    /// Windows editor and player get the Steam subclass, iPhone and Android their own subclasses,
    /// and Metro and WP8 the Windows one; all other platforms use this base class.
    /// </summary>
    static FileService() {
        switch(Application.platform) {
        case RuntimePlatform.WindowsEditor:
        case RuntimePlatform.WindowsPlayer:
			instance = new SteamFileService();
			break;
        case RuntimePlatform.IPhonePlayer:
			instance = new iOSFileService();
			break;
        case RuntimePlatform.Android:
			instance = new AndroidFileService();
			break;
        case RuntimePlatform.MetroPlayerARM:
        case RuntimePlatform.MetroPlayerX64:
        case RuntimePlatform.MetroPlayerX86:
        case RuntimePlatform.WP8Player:
			instance = new WindowsFileService();
			break;
        default:
			instance = new FileService();
            break;
        }
    }

	public virtual void Read(string key, Action<string> callback) {
		// The callback runs synchronously and receives an empty string when the key is absent.
		callback(PlayerPrefs.GetString(key));
	}

	public virtual void Write(string key, string value) {
		PlayerPrefs.SetString(key, value);
		// Write saves at once, while Delete does not call Save.
		PlayerPrefs.Save();
	}

	public virtual void Delete(string key) {
		PlayerPrefs.DeleteKey(key);
	}

	public virtual bool OpenUrl(string url) {
		Application.OpenURL(url);
		return true;
	}
}
