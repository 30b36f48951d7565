/*
 * Plays the pickup sequence for a page fragment, then unlocks the next level, shows the
 * chapter-complete drop-down and reports the completion before destroying the pickup.
 */
using System.Collections;
using UnityEngine;

public class PageFragments : Collectible {
	public int level;
	
	protected override IEnumerator StartCollection () {
		yield return new WaitForEndOfFrame();
		if (cutsceneInfo.enabled) {
			MusicController.instance.ItemCollect();
			MainCamera.instance.StartCinematic(transform.position + cutsceneInfo.targetOffset, cutsceneInfo.zoomLevel);
		}
		yield return new WaitForSeconds(pickUpTime);
		
		if (cutsceneInfo.enabled) {
			MainCamera.instance.EndCinematic();
			Player.instance.DisableMovement();
			yield return new WaitForSeconds(0.5f);
		}
		OnCollectFinished();
		Destroy(gameObject);
	}

	public override void OnCollectFinished () {
		base.OnCollectFinished();
		// unlock next level
		if (SaveGameManager.instance.saveData.levelsUnlocked < level+1) {
			// Progress only moves forward: with level 2 and levelsUnlocked 2 it becomes 3 and is
			// saved, while replaying level 1 leaves it unchanged.
			SaveGameManager.instance.saveData.levelsUnlocked = level+1;
			SaveGameManager.instance.saveData.lastLevel = SaveGameManager.instance.saveData.levelsUnlocked;
			SaveGameManager.instance.SaveGameData();
			LevelManager.justUnlocked = true;
		}
		// play chapter complete animation
		UIChapterCompleteDropDown.instance.Show();
		
		// invoke track analytics
		AnalyticsService.instance.TrackLevelCompleted();
	}
}
