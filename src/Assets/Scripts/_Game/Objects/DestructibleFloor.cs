/*
 * Breakable floor: the first collider to enter turns off the trigger, hides the floor model, turns
 * on the hole's collision and the particles, and plays the break sound. The particles are
 * destroyed 5 seconds later.
 */
using UnityEngine;
using System.Collections;

public class DestructibleFloor : MonoBehaviour
{
	public Collider trigger;
	public GameObject floorModel;
	public GameObject holeCollision;
	public GameObject particles;
	public AudioClip breakSound;

	private AudioSource _audioSource;


	private void Start()
	{
		_audioSource = GetComponent<AudioSource>();
	}


	public void OnTriggerEnter(Collider other)
	{
		// Disabling the trigger means the floor breaks only once.
		trigger.enabled = false;
		floorModel.gameObject.SetActive(false);
		holeCollision.gameObject.SetActive(true);
		particles.SetActive(true);

		_audioSource.PlayOneShot(breakSound);

		StartCoroutine(WaitDestroyParticles());
	}

	private IEnumerator WaitDestroyParticles()
	{
		yield return new WaitForSeconds(5f);
		Destroy(particles);
	}
}
