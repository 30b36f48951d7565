/*
 * Enables the puzzle's trigger colliders only when the save shows the Leaf pencil collected, and
 * disables them otherwise.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public class Room9PuzzleController : MonoBehaviour
{
	public Collider[] triggers;
    
	public void Start()
	{
		bool enabled = SaveGameManager.instance.drawnBelowData.collectedPencils.Contains(DrawingType.Leaf);
		for (int i = 0; i < triggers.Length; i++)
		{
			triggers[i].enabled = enabled;
		}
	}
}
