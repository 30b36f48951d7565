/*
 * Handles what the snake's body runs into: it breaks rocks and fences and plays one of their
 * impact sounds, kills flame rocks, and hurts the player. A body hit during a charge deals 50
 * damage. Otherwise it starts a fast-charge animation, stops the player's movement and deals 1000
 * damage after 0.25 s.
 */
using UnityEngine;
using System.Collections;

public class SnakeBossBody : MonoBehaviour
{
    public SnakeBoss snakeBoss;

    public AudioClip[] impactRock;
    public AudioClip[] impactFence;

    protected AudioSource _audioSource;

    void Start()
    {
        _audioSource = GetComponent<AudioSource>();
    }

	void OnCollisionEnter(Collision col)
	{
		if(col.transform.CompareTag("SnakeRock"))
		{
			SnakeBossRocks sbr = col.gameObject.GetComponent<SnakeBossRocks>();

			if(sbr)
			{
				sbr.BreakSnakeRocks();
                // Random.Range(0, 2) only picks clip 0 or 1.
                _audioSource.PlayOneShot(impactRock[Random.Range(0, 2)]);
            }
		}
		else if(col.transform.CompareTag("SnakeFence"))
		{
			SnakeBossFence sbf = col.gameObject.GetComponent<SnakeBossFence>();

			if(sbf)
			{
				sbf.BreakSnakeFence();
                _audioSource.PlayOneShot(impactFence[Random.Range(0, 2)]);
            }
		}
		else if(col.transform.CompareTag("Flamerock"))
		{
			EnemyFlameRock enemyFlame = col.gameObject.GetComponent<EnemyFlameRock>();
			if(enemyFlame)
			{
				enemyFlame.Die();
			}
		}
		else if(!snakeBoss.isDead && col.transform.CompareTag("Player") && !Player.instance.isDead)
		{
			if(snakeBoss.isCharge)
				Player.instance.Hurt(50, DamageSource.GiantSnake);
			else
            {
                snakeBoss.animator.SetTrigger("FastCharge");
                Player.instance.DisableMovement();
                StartCoroutine(WaitHurtPlayer());
            }
		}
	}

    public IEnumerator WaitHurtPlayer()
    {
        yield return new WaitForSeconds(0.25f);
        Player.instance.Hurt(1000, DamageSource.GiantSnake);
    }
	
}
