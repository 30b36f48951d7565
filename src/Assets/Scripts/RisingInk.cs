/*
 * Runs a three-phase ink hazard on per-frame timers. First it waits spillDelay seconds and then
 * starts the particles. Next it widens the ink collider for riseDelay seconds. Finally it swaps
 * from the mesh collider to the box collider and lifts the object at riseSpeed. In every phase, a
 * child PlayerTrigger reports contact, which deals damage and clears the flag.
 */
using UnityEngine;

public class RisingInk : MonoBehaviour
{
	public float riseDelay;

	public float riseSpeed;

	public GameObject inkCollider;

	public MeshCollider collider1;

	public BoxCollider collider2;

	public bool switchedColliders;

	private PlayerTrigger _trigger;

	public ParticleSystem particleSystem;

	public float spillDelay = 15f;

	private void Start()
	{
		particleSystem = GetComponent<ParticleSystem>();
		collider1 = inkCollider.GetComponent<MeshCollider>();
		collider2 = inkCollider.GetComponent<BoxCollider>();
		_trigger = GetComponentInChildren<PlayerTrigger>();
		ParticleSystem.EmissionModule emission = particleSystem.emission;
		// Emission stays off until the spill delay runs out.
		emission.enabled = false;
	}

	private void Update()
	{
		if (spillDelay > 0f)
		{
			spillDelay -= Time.deltaTime;
			if (spillDelay <= 0f)
			{
				ParticleSystem.EmissionModule emission = particleSystem.emission;
				emission.enabled = true;
				particleSystem.Play();
			}
		}
		else if (riseDelay > 0f)
		{
			riseDelay -= Time.deltaTime;
			// The collider widens 4.7 units per second in x and z, so a riseDelay of 2 adds about
			// 9.4 to each.
			inkCollider.transform.localScale += Time.deltaTime * new Vector3(4.7f, 0f, 4.7f);
		}
		else
		{
			if (!switchedColliders)
			{
				collider1.enabled = false;
				collider2.enabled = true;
				switchedColliders = true;
				// Clearing the flag at the swap discards any contact flagged before the box
				// collider took over.
				_trigger.playerIsPresent = false;
			}
			base.transform.position += new Vector3(0f, riseSpeed * Time.deltaTime, 0f);
		}
		if (_trigger.playerIsPresent)
		{
			// Each flagged frame costs 0.125 damage, and the flag is cleared so a hit needs the
			// trigger to report contact again.
			Player.instance.Hurt(0.125f, DamageSource.Ink);
			_trigger.playerIsPresent = false;
		}
	}
}
