/*
 * Keeps its object only when its key is in the completed puzzles; if the list is null or lacks the
 * key, the object is removed.
 */
using UnityEngine;

public class DestroyIfNotCompleted : MonoBehaviour 
{
    public string key;

    public void Start()
    {
        if (SaveGameManager.instance.drawnBelowData.completedPuzzles == null || !SaveGameManager.instance.drawnBelowData.completedPuzzles.Contains(key))
        {
            Destroy(gameObject);
        }
    }
	
}
