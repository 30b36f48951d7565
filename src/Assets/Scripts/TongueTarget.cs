/*
 * When a collider tagged Player enters this trigger, the linked enemy's HitPlayer runs.
 */
using UnityEngine;

public class TongueTarget : MonoBehaviour {
	
	public Enemy enemy;
	
	void OnTriggerEnter(Collider collider) {
		if(collider.tag == "Player" && enemy)	{
			enemy.HitPlayer();
		}
	}
}
