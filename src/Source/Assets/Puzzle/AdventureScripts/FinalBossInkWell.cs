/*
 * Counts ink well fills and, from the third on, plays the ending. The ending grants the
 * achievements, saves, starts the ending cutscene, and waits for it to finish and for the player
 * to enter the ending trigger before loading the ending level from an asset bundle. Setting
 * fillTrigger to true acts as a one-shot Fill that is consumed in Update.
 */
using System.Collections;
using UnityEngine;

public class FinalBossInkWell : MonoBehaviour {
	public bool fillTrigger;
	public Cutscene endingCutscene;
	public PlayerTrigger endingTrigger;
	public AudioClip fillSound;
	
	private Animator _animator;
	private AudioSource _audioSource;
	private int _filled = 0;

	public void Start() {
		_animator = GetComponent<Animator>();
		_audioSource = GetComponent<AudioSource>();
	}

	public void Update() {
		if (fillTrigger) {
			fillTrigger = false;
			Fill();
		}
	}

	public void Fill() {
		_animator.SetTrigger("Fill");
		_audioSource.PlayOneShot(fillSound);
		_filled++;
		if (_filled >= 3) {
			StartCoroutine(GoToEnding());
		}
	}
	
	public IEnumerator GoToEnding() {
		yield return new WaitForSeconds(0.5f);
		AchievementService.instance.EarnAchievement(GameAchievement.DrawnBelowFinalFinalBoss, false);
		yield return new WaitForSeconds(0.5f);
		if (SaveGameManager.instance.drawnBelowData.isHardCore) {
			AchievementService.instance.EarnAchievement(GameAchievement.DrawnBelowHardcore, false);
		}
		yield return new WaitForSeconds(0.5f);
		if (SaveGameManager.instance.drawnBelowData.collectedHeartCrystals.Count <= 0) {
			AchievementService.instance.EarnAchievement(GameAchievement.DrawnBelowNoHearts, false);
		}
		yield return new WaitForSeconds(0.5f);
		SaveGameManager.instance.drawnBelowData.CalculateGameTimeSeconds();
		// Uses whole minutes, truncated: 2159 seconds gives 35 and qualifies, while 2160 gives 36
		// and does not.
		if ((int)(SaveGameManager.instance.drawnBelowData.gameTimeSeconds / 60f) <= 35) {
			AchievementService.instance.EarnAchievement(GameAchievement.DrawnBelowSpeedRun, false);
		}
		
		// Saves before the cutscene, so the earned state is stored before the level changes.
		SaveGameManager.instance.SaveGameData();
		
		CutsceneController.instance.StartCutscene(endingCutscene);
		// Both conditions must hold: the cutscene has ended and the player stands in the ending
		// trigger.
		while (MainCamera.instance.inCutscene || !endingTrigger.playerIsPresent) {
			yield return null;
		}
		AssetBundles.AssetBundleLoadOperation request = AssetBundles.AssetBundleManager.LoadLevelAsync("drawnbelow-bundle", "DLCEnding", false);
		yield return StartCoroutine(request);
	}
}
