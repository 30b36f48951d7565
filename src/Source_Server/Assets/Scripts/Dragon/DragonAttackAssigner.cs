/*
 * Hands out attack targets from the list to dragons as they announce start on the dragon topic,
 * first come, first served.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DragonAttackAssigner : MonoBehaviour 
{
    public List<Transform> transforms = new List<Transform>();

    private void Start()
    {
        Messenger.instance.Subscribe("dragon", OnDragonMessage);
    }

    private void OnDragonMessage( Message message )
    {
        if( message.message == "start" )
        {
            Dragon dragon = message.sender as Dragon;
            if( dragon )
            {
                // Each target is used once; the list needs an entry for every dragon that starts.
                dragon.attackTarget = transforms[0];
                transforms.RemoveAt(0);
            }
        }
    }

	void OnDestroy()
	{
        if (Messenger.instance)
			Messenger.instance.Unsubscribe("dragon", OnDragonMessage);
	}
}
