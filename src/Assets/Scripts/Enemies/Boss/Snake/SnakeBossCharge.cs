/*
 * Arms a one-time trigger: when the player enters, it sets the boss's charge speed and a charge
 * point 45 units left of this trigger, then starts a hiss charge after 0.25 s. Beyond 15 units the
 * speed is distance/2.5, so a boss 40 units away charges at 16 units/s; otherwise it is 15.
 */
using UnityEngine;
using System.Collections;

public class SnakeBossCharge : MonoBehaviour 
{
    public SnakeBoss snakeBoss;

    private bool _triggered;

    void OnTriggerEnter(Collider col)
    {
        if(!_triggered && col.transform.CompareTag("Player"))
        {
            _triggered = true;

            float snakeBossCurrentDistance = Vector3.Distance(transform.position, snakeBoss.transform.position);

            if(snakeBossCurrentDistance > 15f)
            {
                snakeBoss.speedCharge = snakeBossCurrentDistance / 2.5f;
            }
            else
            {
                snakeBoss.speedCharge = 15;
            }

            snakeBoss.chargePoint = new Vector3(transform.position.x - 45f, snakeBoss.target.position.y, snakeBoss.target.position.z);

            StartCoroutine(Charge());
        }
    }

    IEnumerator Charge()
    {
        yield return new WaitForSeconds(0.25f);

        // StartHissCharge does nothing once the boss is dead.
        snakeBoss.StartHissCharge();
    }
}
