/*
 * Breaks a rock pile: plays its three particle systems, disables its collider so it can't be hit
 * again, and destroys every rock object.
 */
using UnityEngine;

public class SnakeBossRocks : MonoBehaviour 
{
	public GameObject[] rocks;
	public GameObject particleSmoke;
	public GameObject particleRocks1;
	public GameObject particleRocks2;

	public void BreakSnakeRocks()
	{
		particleRocks1.GetComponent<ParticleSystem>().Play();
		particleRocks2.GetComponent<ParticleSystem>().Play();
		particleSmoke.GetComponent<ParticleSystem>().Play();

		GetComponent<Collider>().enabled = false;

		for(int i = 0; i < rocks.Length; i ++)
		{
			Destroy(rocks[i]);
		}
	}
}
