/*
 * Checks its enemies once a second, and once every one is Dead it runs the configured callbacks a
 * single time; with none assigned it uses child enemies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class EnemyDeathPuzzleController : MonoBehaviour {
	public Enemy[] enemies;
	public List<EventDelegate> callMethods = new List<EventDelegate>();
	void Start () {
		if(enemies.Length == 0){
			enemies = GetComponentsInChildren<Enemy>();
		}
		StartCoroutine(CheckForEnemyDeaths());
	}
	IEnumerator CheckForEnemyDeaths(){
		bool someAlive = true;
		while(someAlive){
			someAlive = false;
			foreach(Enemy e in enemies){
				if(e.currentAction != CreatureAction.Dead){
					someAlive = true;
					break;
				}
			}
			yield return new WaitForSeconds(1f);
		}
		if(callMethods != null && callMethods.Count > 0){
			EventDelegate.Execute(callMethods);
		}
	}
}
