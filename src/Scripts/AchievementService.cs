/*
 * Tracks achievement sign-in state and records earned achievements in SaveGameManager's save data,
 * using one shared instance chosen per platform. Subclasses override the virtual members. The base
 * version signs in or out by setting isLoggedIn and then calling the callback straight away.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementService {

    public static readonly AchievementService instance;

	public bool isLoggedIn = false;
	public bool declinedSignIn = false;

	public System.Action refreshButtonCallback;

    /// <summary>
    /// Windows editor and player get the Steam subclass and iPhone gets the iOS subclass; Android,
    /// the Metro players and every other platform get this base class.
    /// </summary>
    static AchievementService() {
        switch(Application.platform) {
        case RuntimePlatform.WindowsEditor:
        case RuntimePlatform.WindowsPlayer:
			instance = new SteamAchievementService();
			break;
        case RuntimePlatform.Android:
			instance = new AchievementService();
			break;
        case RuntimePlatform.IPhonePlayer:
			instance = new iOSAchievementService();
			break;
        case RuntimePlatform.MetroPlayerARM:
        case RuntimePlatform.MetroPlayerX64:
        case RuntimePlatform.MetroPlayerX86:
        default:
			instance = new AchievementService();
			break;
        }
    }

	public virtual bool AutoLogin {
		get {
			return false;
		}
	}

	public virtual bool CanSignOut {
		get {
			return false;
		}
	}

	public virtual void Initialize() {
		// A missing key returns an empty string, so declinedSignIn stays false until "1" has been
		// stored.
		declinedSignIn = PlayerPrefs.GetString ("DeclinedSignIn") == "1";
	}

	public virtual void EarnAchievement(GameAchievement achievement, bool save = true) {
		// Skips achievements already in collectedAchievements, so earning one twice records it
		// only once.
		if (!SaveGameManager.instance.saveData.collectedAchievements.Contains (achievement)) {
			SaveGameManager.instance.EarnAchievement (achievement, save);
		}
	}

	public virtual void EarnAchievements(List<GameAchievement> achivements) {
		// Unlike EarnAchievement, the whole batch is dropped when not logged in.
		if (isLoggedIn) {
			foreach (var achievement in achivements) {
				EarnAchievement (achievement);
			}
		}
	}

	public virtual void SignOut(System.Action onFinished) {
		isLoggedIn = false;
		onFinished ();
	}

	public virtual void SignIn(System.Action onFinished) {
		isLoggedIn = true;
		onFinished ();
	}

	public virtual void OpenAchievements() {
		Debug.Log ("OPEN ACHIEVEMENTS");
	}

	public virtual void ClearAchievements() {
		SaveGameManager.instance.saveData.collectedAchievements.Clear ();
		SaveGameManager.instance.SaveGameData ();
	}
}
