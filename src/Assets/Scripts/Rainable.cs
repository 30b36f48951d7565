/*
 * Base rain receiver that marks itself rained and counts every rain call it gets.
 */
using UnityEngine;

public class Rainable : MonoBehaviour
{
	public int rainCount;

	public bool hasBeenRained;

	public virtual void OnRain()
	{
		hasBeenRained = true;
		rainCount++;
	}
}
