/*
 * Tracks a gauntlet of enemies grouped under transforms, which DropEnemyGroup drops above a
 * lockbox one group at a time. Start gathers every enemy from all the groups, and unless the
 * gauntlet is already recorded as complete, polls once a second until all of them are gone. It
 * then runs the configured delegates and grants an achievement if the player's health never fell
 * below its highest value seen so far.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class LockboxEnemies : MonoBehaviour {

	/// <summary>
	/// Set in Awake to the latest instance, so only one should exist in a scene.
	/// </summary>
	public static LockboxEnemies instance;
	public Vector3 lockboxPosition;
	
	public List<Transform> enemyGroups;
	public GameObject heartCrystal;
	public bool secret;
	public List<EventDelegate> callMethods = new List<EventDelegate>();
	
	private List<Enemy> _enemies = new List<Enemy>();
	private float _playerHealthLimit;
	private bool _playerDamaged;
	
	private void Awake() {
		instance = this;
	}

	private void Start () {
		foreach(Transform transform in enemyGroups) {
			// Includes inactive enemies, so groups not yet dropped are tracked too.
			_enemies.AddRange(transform.GetComponentsInChildren<Enemy>(true));
		}

		bool complete = SaveGameManager.instance.drawnBelowData.completedPuzzles.Contains("Room19GauntletPuzzle");
		if (_enemies.Count > 0 && !complete) {
			StartCoroutine(CheckForEnemyDeaths());
		}
	}
	
	private IEnumerator CheckForEnemyDeaths() {
		_playerHealthLimit = Player.instance.health;
		bool someAlive = true;
		while (someAlive) {
			someAlive = false;
			foreach (Enemy enemy in _enemies) {
				// Destroyed Unity objects compare false here, so a destroyed enemy counts as dead.
				if (enemy) {
					someAlive = true;
					break;
				}
			}

			// The limit only ratchets upward: with health 5, healing to 6 raises it to 6, and any
			// later drop to 5 marks the player as damaged.
			if (Player.instance.health > _playerHealthLimit) {
				_playerHealthLimit = Player.instance.health;
			}
			if (Player.instance.health < _playerHealthLimit) {
				_playerDamaged = true;
			}
			yield return new WaitForSeconds(1);
		}

		if (callMethods != null && callMethods.Count > 0) {
			EventDelegate.Execute(callMethods);
			if (secret && MusicController.instance) MusicController.instance.SecretFind();
		}
		// The achievement check runs even when there are no delegates to call.
		if (!_playerDamaged) {
			AchievementService.instance.EarnAchievement(GameAchievement.DrawnBelowGauntlet, true);
		}
	}
	
	public void DropEnemyGroup() {
		// Requires at least one group to remain; each call drops the next group 30 units above the
		// lockbox.
		Transform enemyGroup = enemyGroups[0];
		enemyGroups.RemoveAt(0);
		enemyGroup.position = lockboxPosition + Vector3.up * 30;
		enemyGroup.gameObject.SetActive(true);
	}
	
}
