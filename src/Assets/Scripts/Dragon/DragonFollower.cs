/*
 * Each frame moves to the average position of the puzzle's dragons whose followDragons flag is
 * set; followDragons is indexed like puzzle.dragons and must be at least as long.
 */
using UnityEngine;

public class DragonFollower : MonoBehaviour 
{
    public bool[] followDragons;
    public DragonPuzzleController puzzle;

    private void Start()
    {
        if (!puzzle)
            puzzle = FindObjectOfType<DragonPuzzleController>();
    }
    
    // Update is called once per frame
	private void Update () 
    {
        Vector3 pos = Vector3.zero;
        float followCount = 0;
        for (int i = 0; i < puzzle.dragons.Count; i++)
        {
            if (followDragons[i])
            {
                followCount ++;
                pos += puzzle.dragons[i].transform.position;
            }
        } 
        // With no flagged dragon the position is left unchanged; for example, dragons at (0,0,0)
        // and (4,2,0) give (2,1,0).
        if (followCount > 0)
        {
            pos /= followCount;
            transform.position = pos;
        }
	}
}
