/*
 * Tracks whether the player is inside this trigger; SnakeBoss.CheckKillZone reads the flag to
 * decide whether to deal damage.
 */
using UnityEngine;

public class SnakeBossKillZone : MonoBehaviour 
{
	public bool inKillZone;
	
	void OnTriggerEnter(Collider col)
	{
		if(col.CompareTag("Player"))
		{
			inKillZone = true;
		}
	}

	void OnTriggerExit(Collider col)
	{
		if(col.CompareTag("Player"))
		{
			inKillZone = false;
		}
	}
}
