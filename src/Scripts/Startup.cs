/*
 * Bootstraps the app once and keeps the object across scene loads. It creates the Steam manager,
 * sets the localization language, starts the ad SDK, loads saved data and initializes the services
 * in order. A reminder notification is scheduled after the saves have loaded, or on iPhone when
 * the Game scene loads. It also forwards per-frame updates to SharingService and reloads drawing
 * data when the app resumes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using System.Linq;

public class Startup : MonoBehaviour {
	string _lastError;

	void Awake() {
		Debug.Log("deviceName: " + SystemInfo.deviceName);
		Debug.Log("deviceType: " + SystemInfo.deviceType);
		Debug.Log("deviceUniqueIdentifier: " + SystemInfo.deviceUniqueIdentifier);
		Debug.Log("deviceModel: " + SystemInfo.deviceModel);

		// The count includes this object. The first Startup survives, and any copy that a later
		// scene brings in destroys itself.
		if(FindObjectsOfType<Startup>().Count() > 1) {
			Destroy(gameObject);
			return;
		}

		Debug.Log("SystemInfo.deviceModel = " + SystemInfo.deviceModel);
		Debug.Log("SystemInfo.deviceName = " + SystemInfo.deviceName);
		Debug.Log("SystemInfo.deviceType = " + SystemInfo.deviceType);
		Debug.Log("SystemInfo.deviceUniqueIdentifier = " + SystemInfo.deviceUniqueIdentifier);

		SteamManager steammanager = new GameObject().AddComponent<SteamManager>();
		steammanager.gameObject.AddComponent<SteamPause>();
		steammanager.name = "SteamManager";

		// The language is set before any service or notification text is localized.
		SetLanguage();

		Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", Heyzap.HeyzapAds.FLAG_NO_OPTIONS);

		SaveGameManager.instance.LoadFromPlayerPrefs();
		AnalyticsService.instance.Initialize();
		SharingService.instance.Initialize();
		AchievementService.instance.Initialize();
		PurchaseService.instance.Initialize();

		if(Application.platform != RuntimePlatform.IPhonePlayer) {
			StartCoroutine(WaitSetLocalNotification());
		} else {
			Application.targetFrameRate = 60;
		}

		DontDestroyOnLoad(gameObject);
	}

	IEnumerator WaitSetLocalNotification() {
		// Polls once per frame until both load attempts have finished, whether or not they
		// succeeded.
		while(!SaveGameManager.instance.triedToLoadDrawingData || !SaveGameManager.instance.triedToLoadSaveData) {
			yield return null;
		}

		SetLocalNotification();
	}

	void SetLocalNotification() {
		// The notification is scheduled seven days ahead and timesOpened is incremented. Starting
		// from 0, it fires at 0 and again at 1, then never again once the count reaches 2.
		if(SaveGameManager.instance.saveData.timesOpened <= 1) {
			LocalNotificationService.instance.CreateNotification(DateTime.Now.AddDays(7), Localization.Get("LocalNotification"));
			SaveGameManager.instance.saveData.timesOpened++;
		}
	}

	void Start () {
	}

	void Update() {
		SharingService.instance.Update();
	}

	void OnLevelWasLoaded(int level) {
		Debug.Log("Level Loaded: " + level);

		if(Application.platform == RuntimePlatform.IPhonePlayer && level == (int)Scenes.Game) {
			SetLocalNotification();
		}

		AnalyticsService.instance.TrackLevel();
	}

	/// <summary>
	/// On resume the drawing save data is read again, and RefreshDrawingData receives the result.
	/// </summary>
	void OnApplicationPause (bool paused) {
		if(!paused) {
			FileService.instance.Read("drawingSaveData", SaveGameManager.instance.RefreshDrawingData);
		}
	}

	public static void SetLanguage() {
		try {
			SystemLanguage systemLanguage = Application.systemLanguage;

			// The Localization system doesn't support Chinese, Simplified Chinese, or Traditional Chinese
			if(systemLanguage == SystemLanguage.Chinese || systemLanguage == SystemLanguage.ChineseSimplified || systemLanguage == SystemLanguage.ChineseTraditional) {
				systemLanguage = SystemLanguage.English;
			}

			// The enum name becomes the language name, for example SystemLanguage.French gives
			// "French".
			string language = systemLanguage.ToString();

			//But we wan't to Chinese to at least be Simplified Chinese just for semantics
			if(systemLanguage == SystemLanguage.ChineseSimplified) {
				language = "Chinese";
			} else if (systemLanguage == SystemLanguage.ChineseTraditional || systemLanguage == SystemLanguage.Chinese && CultureInfo.CurrentCulture.Name == "zh-Hant") {
				language = "Traditional Chinese";
			}

			// Unknown languages fall back to English. If the list is not loaded, the current
			// language is left unchanged.
			if(Localization.knownLanguages != null) {
				if(Localization.knownLanguages.Contains(language)) {
					Localization.language = language;
				} else {
					Localization.language = "English";
				}
			} else {
				Debug.LogWarning("Language file not loaded!");
			}
		}
		catch(Exception e) {
			Debug.LogException(e);
		}
	}
}
