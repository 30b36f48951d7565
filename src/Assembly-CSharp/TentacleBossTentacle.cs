/*
 * A tentacle that hides itself at Start and pops up on Appear. It turns solid 0.5 s later unless
 * Disappear cancels that first. Disappear plays the hide sound and animation and deactivates the
 * tentacle after 1.1 s. A hit on the Player deals 1 ink damage and a 50-unit impulse away from the
 * tentacle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public class TentacleBossTentacle : MonoBehaviour
{
	private Animator _animator;
	private Collider _collider;
	private AudioSource _audioSource;
	public AudioClip appear;
	public AudioClip disappear;

	/// <summary>
	/// Start must run, with the object active at scene load, before Appear is called. Otherwise the
	/// component fields are empty and Start would deactivate the object afterward.
	/// </summary>
	public void Start()
	{
		_animator = GetComponentInChildren<Animator>();
		_collider = GetComponent<Collider>();
		_audioSource = GetComponent<AudioSource>();
		
		_collider.enabled = false;
		gameObject.SetActive(false);
	}

	public void OnCollisionEnter(Collision collision)
	{
		if (collision.collider.tag == "Player")
		{
			Player.instance.Hurt(1f, DamageSource.Ink);
			Vector3 force = (Player.instance.transform.position - transform.position).normalized * 50f;
			Player.instance.rigidbody.AddForce(force, ForceMode.Impulse);
		}
	}

	public void Appear()
	{
		gameObject.SetActive(true);
		StartCoroutine(AppearCoroutine());
	}

	public IEnumerator AppearCoroutine()
	{
		_audioSource.PlayOneShot(appear);
		yield return new WaitForSeconds(0.5f);
		_collider.enabled = true;
	}

	public void Disappear()
	{
		// Cancelling a pending AppearCoroutine stops the collider from turning back on after the
		// hide.
		StopAllCoroutines();
		StartCoroutine(DisappearCoroutine());
	}

	public IEnumerator DisappearCoroutine()
	{
		_audioSource.PlayOneShot(disappear);
		_collider.enabled = false;
		_animator.SetTrigger("Disappear");
		yield return new WaitForSeconds(1.1f);
		gameObject.SetActive(false);
	}

}
