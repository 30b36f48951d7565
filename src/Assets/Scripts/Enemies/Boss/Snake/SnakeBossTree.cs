/*
 * Checks whether an object tagged SnakeBoss enters the trigger, but does nothing when it does.
 */
using UnityEngine;

public class SnakeBossTree : MonoBehaviour 
{
	void OnTriggerEnter(Collider col)
	{
		if(col.transform.tag == "SnakeBoss")
		{
		}	
	}
}
