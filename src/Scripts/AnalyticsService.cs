/*
 * Sends gameplay events to Unity Analytics and, on mobile and Windows Store platforms, to the MAT
 * SDK as well. Initialize sets up MAT and reports a game-start event that carries the player's
 * drawing count from SaveGameManager. Each of the other public methods sends one event, tagged
 * with a drawing type or with the active scene's name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MATSDK;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class AnalyticsService  {

	public static readonly AnalyticsService instance = new AnalyticsService();

	/// <summary>
	/// True on iPhone, Android, the WSA players and WP8; every MAT call in this class is guarded by
	/// this check.
	/// </summary>
	bool isTuneEnabled {
		get {
			switch (Application.platform) {
				case RuntimePlatform.IPhonePlayer:
				case RuntimePlatform.Android:
				case RuntimePlatform.WSAPlayerX86:
				case RuntimePlatform.WSAPlayerX64:
				case RuntimePlatform.WSAPlayerARM:
				case RuntimePlatform.WP8Player:
					return true;
				default:
					return false;
			}
		}
	}

	// Use this for initialization
	public void Initialize () {
		if (isTuneEnabled) {
			MATBinding.Init ("YOUR_ADVERTISER_ID", "YOUR_CONVERSION_KEY");
			MATBinding.MeasureSession ();
			MATBinding.CheckForDeferredDeeplinkWithTimeout (3000);
		}

		var evt = "gameStarted";
		var data = new Dictionary<string, object>();
		data.Add("userDrawings", GetDrawingCount()); 
		Analytics.CustomEvent(evt, data);
	}

	/// <summary>
	/// Adds up the counts of keys, stickmen, swords, pickaxes and friends, counting a null
	/// collection as zero: 2 keys, 3 swords and the rest null give 5. Any exception, such as
	/// SaveGameManager.instance being null, is logged and returns 0 so the start event is still
	/// sent.
	/// </summary>
	int GetDrawingCount() {
		try {
			var save = SaveGameManager.instance;
			var count = 0;
			count += save.keys == null ? 0 : save.keys.Count;
			count += save.stickmen == null ? 0 : save.stickmen.Count;
			count += save.swords == null ? 0 : save.swords.Count;
			count += save.pickaxes == null ? 0 : save.pickaxes.Count;
			count += save.friends == null ? 0 : save.friends.Count;
			return count;
		}
		catch(Exception e) {
			Debug.Log("Error Getting Drawing Count: " + e);
			return 0;
		}
	}

	public void ShareDrawing(DrawingData drawing) {

		if (isTuneEnabled) {

			// MAT failures are logged and swallowed so the Unity Analytics event below is still
			// sent.
			try {
				MATBinding.MeasureEvent ("share");
			}
			catch(Exception e) {
				Debug.LogException (e);
			}
		}

		var evt = "share";
		var data = new Dictionary<string, object>();
		data.Add("action", "shareDrawing"); 
		data.Add("drawingType", drawing.type.ToString()); 
		Analytics.CustomEvent(evt, data);
	}

	public void ShareDrawingCommunity(DrawingData drawing) {

		if (isTuneEnabled) {
			try {
				MATBinding.MeasureEvent ("share");
			}
			catch(Exception e) {
				Debug.LogException (e);
			}
		}

		var evt = "share";
		var data = new Dictionary<string, object>();
		// Uses the same "share" event name as ShareDrawing; only the action value tells the two
		// apart.
		data.Add("action", "shareDrawingCommunity"); 
		data.Add("drawingType", drawing.type.ToString()); 
		Analytics.CustomEvent(evt, data);
	}

	public void UseDrawing(DrawingData drawing) {

		if (isTuneEnabled) {
			try {
				MATBinding.MeasureEvent ("useDrawing");
			}
			catch(Exception e) {
				Debug.LogException (e);
			}
		}
        
		var evt = "useDrawing";
		var data = new Dictionary<string, object>();
		data.Add("drawingType", drawing.type.ToString()); 
		Analytics.CustomEvent(evt, data);
	}

	public void TrackLevel() {
		string levelName;

		// The active scene's name becomes the mission ID, so calling this while another scene is
		// active reports that scene's name instead.
		levelName = SceneManager.GetActiveScene().name;

		var evt = "missionStarted";
		var data = new Dictionary<string, object>();
		data.Add("missionID", levelName); 
		Analytics.CustomEvent(evt, data);
	}

	public void TrackLevelCompleted() {
		string levelName;

		levelName = SceneManager.GetActiveScene().name;

		if (isTuneEnabled) {
			
			var evt = new MATEvent ();
			// The level name travels in attribute1 of the MAT event.
			evt.name = "level_achieved";
			evt.attribute1 = levelName;
			MATBinding.MeasureEvent (evt);
		}

		var evt2 = "missionCompleted";
		var data = new Dictionary<string, object>();
		data.Add("missionID", levelName);
		Analytics.CustomEvent(evt2, data);
	}

	public void PencilCollected(DrawingType type) {
		var evt = "collectPencil";
		var data = new Dictionary<string, object>();
		data.Add("drawingType", type.ToString()); 
		Analytics.CustomEvent(evt, data);
	}
}
