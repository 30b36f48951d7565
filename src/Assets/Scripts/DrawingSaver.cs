/*
 * Setting the capture flag makes the next Update clear it and call Capture once.
 */
using UnityEngine;

public class DrawingSaver : MonoBehaviour {
	public DrawingType type;
	public int minSlot;
	public int maxSlot;
	public bool justSelected;
	public bool capture;

	public void Update () {
		if (capture) { 
			capture = false;
			Capture();
		}
	}
	
	public void Capture () {
	}
}
