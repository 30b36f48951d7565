/*
 * Trigger that hurts whatever stays inside it, on every physics step: the player, with an optional
 * knockback impulse, or a Creature on an object tagged InkEnemy.
 */
using UnityEngine;

public class DamageCreatureTrigger : MonoBehaviour
{
    public float damage;
    public DamageSource damageSource;
    public KnockBack knockBack;

    private void HitPlayer()
    {
        Player.instance.Hurt(damage, damageSource);
        
        if (knockBack != null && knockBack.active)
        {
            Vector3 dir;
            
            if (knockBack.useVectorToTarget)
            {
                // Knockback points from the trigger to the player, or along the set direction, and
                // is scaled by force times 10; supressY below flattens it to the ground plane.
                dir = (Player.instance.transform.position - transform.position).normalized * knockBack.force * 10;
            }
            else
            {
                dir = knockBack.direction.normalized * knockBack.force * 10;
            }

            if (knockBack.supressY)
            {
                dir.y = 0;
            }

            Player.instance.rigidbody.AddForce(dir, ForceMode.Impulse);
        }
    }
    
    /// <summary>
    /// OnTriggerStay fires on each physics step while the collider stays inside, so damage is
    /// applied again on every step.
    /// </summary>
    public virtual void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
        {
            HitPlayer();
        }
        else if (other.tag == "InkEnemy")
        {
            Creature creature = other.GetComponent<Creature>();
            if (creature)
            {
                creature.Hurt(damage, damageSource, knockBack);
            }
        }
    }
}
