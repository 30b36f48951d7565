/*
 * Removes its own GameObject in Awake, the earliest callback it gets.
 */
using UnityEngine;

public class DestroyOnStoreBuild : MonoBehaviour 
{
    private void Awake()
    {
        Destroy(gameObject);
    }
}
