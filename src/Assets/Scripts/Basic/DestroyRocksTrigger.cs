/*
 * When an object tagged Player enters, destroys each listed rock object while leaving this trigger
 * in place.
 */
using UnityEngine;

public class DestroyRocksTrigger : MonoBehaviour
{
    public GameObject[] deleteRocks;

    void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag == "Player")
        {
            for (int i = 0; i < deleteRocks.Length; i++)
            {
                Destroy(deleteRocks[i]);
            }
        }
    }
}
