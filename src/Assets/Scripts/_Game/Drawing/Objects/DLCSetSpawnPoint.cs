using UnityEngine;

/// <summary>
/// Manually sets the player's respawn point in DLC levels
/// </summary>
public class DLCSetSpawnPoint : MonoBehaviour
{
    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            DLCManager.instance.SetLastSpawn(transform.position);
            // Removed after the first touch, so it sets the spawn once.
            Destroy(gameObject);
        }
    }
}
