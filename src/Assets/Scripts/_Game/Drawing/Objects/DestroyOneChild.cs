/*
 * Keeps one of two objects on Start: the completed version if the key is in the save's completed
 * puzzles, otherwise the incomplete one. Complete records the key and saves, but does not swap the
 * versions.
 */
using UnityEngine;

public class DestroyOneChild : MonoBehaviour
{
    public string key;
    public GameObject IncompleteVersion;
    public GameObject CompletedVersion;

    public void Start()
    {
        if(SaveGameManager.instance.drawnBelowData.completedPuzzles != null && SaveGameManager.instance.drawnBelowData.completedPuzzles.Contains(key))
        {
            // Activated here, so the completed version can stay inactive in the scene until it is
            // chosen.
            CompletedVersion.SetActive(true);
            Destroy(IncompleteVersion);
        }
        else
        {
            Destroy(CompletedVersion);
        }
    }

    public void Complete()
    {
        if (SaveGameManager.instance.drawnBelowData.completedPuzzles != null &&  !SaveGameManager.instance.drawnBelowData.completedPuzzles.Contains(key))
        {
            SaveGameManager.instance.drawnBelowData.completedPuzzles.Add(key);
            SaveGameManager.instance.SaveGameData();
        }

    }
}
