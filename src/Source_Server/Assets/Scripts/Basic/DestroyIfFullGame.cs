/*
 * Destroys its GameObject at start once the full game is unlocked.
 */
using UnityEngine;

public class DestroyIfFullGame : MonoBehaviour 
{
    private void Start()
    {
        if (SaveGameManager.instance.purchaseData.fullGameUnlocked)
        {
            Destroy(gameObject);
            return;
        }
    }
}
