/*
 * Deactivates its own GameObject when Start first runs.
 */
using UnityEngine;

public class DisableOnStart : MonoBehaviour  
{
    private void Start()
    {
        gameObject.SetActive(false);
    }
}
