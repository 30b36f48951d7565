/*
 * Destroys its GameObject at start when the DLC manager shows the pencil collected, or, with
 * ifNotCollected set, not collected.
 */
using System;
using UnityEngine;

public class DestroyIfPencilCollected : MonoBehaviour 
{
    public DrawingType type;
    public bool ifNotCollected;

    private void Start()
    {
        bool collected = DLCManager.instance.collectedPencils.Contains(type);
        if ((collected && !ifNotCollected) || (ifNotCollected && !collected))
        {
            Destroy(gameObject);
            return;
        }
    }
}
