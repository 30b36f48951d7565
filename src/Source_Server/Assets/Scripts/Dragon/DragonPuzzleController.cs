/*
 * Drives a scripted dragon cutscene as a sequence of steps. Dragons register themselves by sending
 * start on the dragon topic and are kept in arrival order. Each Advance call runs the next step
 * against those indices, the landmark transforms and CutsceneController's actors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DragonPuzzleController : MonoBehaviour 
{
    public List<Dragon> dragons;
    public Cutscene dragonsCutscene;

    public Transform[] dragonStartLandmarks;
    public Transform[] dragonLandmarks;
    public Transform[] dragonEndLandmarks;
    public Transform blueDragonDropoff;
    public Transform blueDragonMidpoint;
    
    private int _instructionIndex;

    private void Start()
    {
        Messenger.instance.Subscribe("dragon", OnDragonMessage);

        Reset();
    }

    public void Reset()
    {
        // Destroys the GameObjects of dragons already registered, so a reset also removes them
        // from the scene, and rewinds the sequence to step 0.
        if( dragons != null && dragons.Count > 0 )
        {
            foreach( Dragon dragon in dragons )
            {
                Destroy(dragon.gameObject);
            }
        }
        dragons = new List<Dragon>();
        _instructionIndex = 0;
    }
    
    public void OnDragonMessage( Message message )
    {
        if( message.message == "start" )
        {
            Dragon dragon = message.sender as Dragon;
            // Arrival order fixes the index that Advance uses for each dragon.
            dragons.Add(dragon);
        }
    }

    public void Advance()
    {
        // Runs one step per call and then increments; values past 15 match no case and only
        // advance the counter. The steps need at least six registered dragons and seven cutscene
        // actors.
        switch (_instructionIndex)
        {
            // make the 5 dragons corrupt above the stick men
            case 0:
                for (int i = 0; i < 5; i++)
                {
                    dragons[i].animator.SetTrigger("Corrupt");
                }
                break;
            // start moving
            case 1:
                for (int i = 0; i < 5; i++)
                {
                    dragons[i].SetFlyPoint(dragonStartLandmarks[i].position, false);
                }
                break;
            // fly them all to their respective destinations
            case 2:
                // The sixth dragon joins here, so dragonLandmarks needs six entries.
                for (int i = 0; i < 6; i++)
                {
                    dragons[i].SetFlyPoint(dragonLandmarks[i].position, false);
                }
                break;
            case 3:
                // The camera follows dragon 4 while it carries actor 2, who is switched to the
                // scared stickman.
                MainCamera.instance.UpdateCinematic(dragons[4].transform, Vector3.zero, 0.7f);
                dragons[4].TargetStickmanToCarry(CutsceneController.instance.cutsceneActors[2], false);
                CutsceneController.instance.cutsceneActors[2].SetStickman(StickmanVariant.Scared, true);
                break;
            case 4:
                // Pairs dragons 3, 0, 2 and 1 with actors 3 to 6, each hovering 10 to the left of
                // and 15 above its actor; steps 6 to 9 use the same pairs.
                dragons[3].SetFlyPoint(CutsceneController.instance.cutsceneActors[3].transform.position + new Vector3(-10f, 15f, 0f), false);
                dragons[0].SetFlyPoint(CutsceneController.instance.cutsceneActors[4].transform.position + new Vector3(-10f, 15f, 0f), false);
                dragons[2].SetFlyPoint(CutsceneController.instance.cutsceneActors[5].transform.position + new Vector3(-10f, 15f, 0f), false);
                dragons[1].SetFlyPoint(CutsceneController.instance.cutsceneActors[6].transform.position + new Vector3(-10f, 15f, 0f), false);
                break;
            case 5:
                // Only dragons 3 and 1 are snapped onto their hover points; dragons 0 and 2 keep
                // flying there.
                dragons[3].transform.position = CutsceneController.instance.cutsceneActors[3].transform.position + new Vector3(-10f, 15f, 0f);
                dragons[1].transform.position = CutsceneController.instance.cutsceneActors[6].transform.position + new Vector3(-10f, 15f, 0f);
                break;
            case 6:
                dragons[3].TargetStickmanToCarry(CutsceneController.instance.cutsceneActors[3], false);
                CutsceneController.instance.cutsceneActors[3].SetStickman(StickmanVariant.Scared, true);
                break;
            case 7:
                dragons[0].TargetStickmanToCarry(CutsceneController.instance.cutsceneActors[4], false);
                CutsceneController.instance.cutsceneActors[4].SetStickman(StickmanVariant.Scared, true);
                break;
            case 8:
                dragons[2].TargetStickmanToCarry(CutsceneController.instance.cutsceneActors[5], false);
                CutsceneController.instance.cutsceneActors[5].SetStickman(StickmanVariant.Scared, true);
                break;
            case 9:
                dragons[1].TargetStickmanToCarry(CutsceneController.instance.cutsceneActors[6], false);
                CutsceneController.instance.cutsceneActors[6].SetStickman(StickmanVariant.Scared, true);
                break;
            case 10:
                for (int i = 0; i < 5; i++)
                {
                    // Teleports the five dragons to their end landmarks and sends each 500 units
                    // along negative x.
                    dragons[i].transform.position = dragonEndLandmarks[i].position;
                    dragons[i].SetFlyPoint(dragons[i].transform.position + new Vector3(-500f, 0f, 0f), false);
                }
                break;
            case 11:
                // Switches the camera to dragon 5, offset 3 below it.
                MainCamera.instance.UpdateCinematic(dragons[5].transform, new Vector3(0, -3f, 0f), 0.7f);
                break;
            case 12:
                // Dragon 5 picks up the player instead of an actor, and from here its calls pass
                // true as the second argument.
                dragons[5].TargetStickmanToCarry(Player.instance, true);
                break;
            case 13:
                // Carries the player via the midpoint to the dropoff; step 15 then releases them.
                dragons[5].SetFlyPoint(blueDragonMidpoint.position, true);
                break;
            case 14:
                dragons[5].SetFlyPoint(blueDragonDropoff.position, true);
                break;
            case 15:
                dragons[5].DetachStickman();
                break;
        }
        _instructionIndex++;
    }

	void OnDestroy()
	{
        if (Messenger.instance)
			Messenger.instance.Unsubscribe("dragon", OnDragonMessage);
	}
}
