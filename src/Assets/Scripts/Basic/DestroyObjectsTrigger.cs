/*
 * When an object with the trigger tag enters, destroys every listed object and then this trigger,
 * so it fires once.
 */
using UnityEngine;

public class DestroyObjectsTrigger : MonoBehaviour
{
	public string tagToTrigger;
    public GameObject[] objectsToDestroy;
	
	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.tag == tagToTrigger)
		{
            for( int i = 0; i < objectsToDestroy.Length; i++ )
                Destroy(objectsToDestroy[i]);
			Destroy(gameObject);
		}
	}
}
