/*
 * Deletes its object on Start if its key is already in the completed puzzles. Complete adds the
 * key once and saves the game.
 */
using UnityEngine;

public class DestroyIfCompleted : MonoBehaviour
{
    public string key;

    /// <summary>
    /// Keeps this instance from adding and saving again after its first completion.
    /// </summary>
    bool _completed;

    public void Start()
    {
        if(SaveGameManager.instance.drawnBelowData.completedPuzzles != null && SaveGameManager.instance.drawnBelowData.completedPuzzles.Contains(key))
        {
            Destroy(gameObject);
        }
    }

    public void Complete()
    {
        if(!_completed && SaveGameManager.instance.drawnBelowData.completedPuzzles != null && !SaveGameManager.instance.drawnBelowData.completedPuzzles.Contains(key))
        {
            _completed = true;
            SaveGameManager.instance.drawnBelowData.completedPuzzles.Add(key);
            SaveGameManager.instance.SaveGameData();
        }
       
    }
}
