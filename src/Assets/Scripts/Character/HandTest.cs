/*
 * Pins this object each frame to one of the stickman's world hand transforms, 0 for the left hand
 * and 1 for the right, starting from the player's stickman. Ticking stickmanTrigger looks up the
 * first StickmanDrawing the scene returns instead.
 */
using UnityEngine;

public class HandTest : MonoBehaviour
{
    [Range(0, 1)]
    public int hand;
    public StickmanDrawing stickman;
    public bool stickmanTrigger;
	// Use this for initialization
	void Start ()
    {
        stickman = Player.instance.stickman;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (stickmanTrigger)
        {
            stickmanTrigger = false;
            stickman = GameObject.FindObjectOfType<StickmanDrawing>() as StickmanDrawing;
        }
        if (stickman != null)
        {
            if (hand == 0 && stickman.leftHandWorld != null)
            {
                transform.position = stickman.leftHandWorld.position;
            }
            if (hand == 1 && stickman.rightHandWorld != null)
            {
                transform.position = stickman.rightHandWorld.position;
            }
        }
	}
}
