/*
 * Sets the snake's bite-damage flag while a Player-tagged collider is inside this trigger, and
 * clears the flag when it leaves.
 */
using UnityEngine;

public class SnakeBiteTrigger : MonoBehaviour {

	public EnemySnake snake;

	void OnTriggerEnter(Collider col) {
		if (col.transform.tag == "Player") {
			snake.isBiteDamage = true;
		}
	}
	
	void OnTriggerExit(Collider col) {
		if (col.transform.tag == "Player") {
			snake.isBiteDamage = false;
		}
	}
}
