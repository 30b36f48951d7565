/*
 * On the player's first entry, waits until the boss is not mid-charge and then sets isFinalCharge.
 * This stops a hiss-charge dash from overlapping the final charge.
 */
using UnityEngine;
using System.Collections;

public class SnakeBossTrigger : MonoBehaviour 
{
    public SnakeBoss snakeBoss;

    private bool _queueFinalCharge;

	void OnTriggerEnter(Collider col)
	{
		if(!_queueFinalCharge && col.CompareTag("Player"))
		{
			_queueFinalCharge = true;
			StartCoroutine(WaitStartFinalCharge());	
		}	
	}

    IEnumerator WaitStartFinalCharge()
    {
        while (snakeBoss.isCharge == true)
        {
            yield return null;
        }

        Debug.Log("snakeBoss.isFinalCharge = true");
        snakeBoss.isFinalCharge = true;
    }
}
