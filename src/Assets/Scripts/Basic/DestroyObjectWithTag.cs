/*
 * On trigger entry, destroys any entering object with the set tag, and also itself when oneShot is
 * set.
 */
using UnityEngine;

public class DestroyObjectWithTag : MonoBehaviour
{
	public bool oneShot;
	public string tagToDestroy;
	
	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.tag == tagToDestroy)
		{
			Destroy(other.gameObject);
			if (oneShot)
				Destroy(gameObject);
		}
	}
}
