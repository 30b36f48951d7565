/*
 * A plate counts the colliders inside a box above itself and treats any count above its starting
 * count as pressed. On each change it moves the plate down 0.25 units or back up, and it calls the
 * first persistent listener of the matching event by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public class PressurePlate : MonoBehaviour
{
	public EventTrigger.TriggerEvent activateMethod;
	public EventTrigger.TriggerEvent deactivateMethod;
	public LayerMask layerMask = ~LayerMaskConstants.Rainable;
	public bool activated;
	public AudioClip downSound;
	public AudioClip upSound;
    
	private Vector3 extents;
	private int initialResults;
	private float _startY;
	private AudioSource _audioSource;

	private void Awake()
	{
		_startY = transform.position.y;
		Collider col = GetComponent<Collider>();
		extents = col.bounds.extents;
		// The baseline count covers whatever already overlaps at Awake, such as the plate's own
		// collider if it is in the mask. The box is centred half a unit above the plate and uses
		// the collider's world-space extents as its half-size.
		initialResults = Physics.OverlapBox(transform.position + Vector3.up * 0.5f, extents, Quaternion.identity, layerMask).Length;
		_audioSource = GetComponent<AudioSource>();
	}

	public void Update()
	{
		bool activate = Physics.OverlapBox(transform.position + Vector3.up * 0.5f, extents, Quaternion.identity, layerMask).Length > initialResults;
		if (activated != activate)
		{
			activated = activate;
			// activated flips even when the event is null, but then no movement or call happens.
			if (activated && activateMethod != null)
			{
				// Stopping the running coroutines keeps Raise and Lower from fighting each other.
				StopAllCoroutines();
				StartCoroutine(Lower());
				FireMethod(activateMethod);
			}
			else if (!activated && deactivateMethod != null)
			{
				StopAllCoroutines();
				StartCoroutine(Raise());
				FireMethod(deactivateMethod);
			}
		}
	}

	public void FireMethod(EventTrigger.TriggerEvent method)
	{
		// Only listener 0 is used, and it is invoked through SendMessage with no argument. Targets
		// that are not MonoBehaviours are skipped.
		MonoBehaviour methodObject = method.GetPersistentTarget(0) as MonoBehaviour;
		if (methodObject)
		{
			methodObject.SendMessage(method.GetPersistentMethodName(0));
		}
	}

	private IEnumerator Raise()
	{
		_audioSource.PlayOneShot(upSound);
		while (transform.position.y < _startY)
		{
			// The plate moves at 1 unit per second and can overshoot _startY by up to one frame's
			// step.
			transform.position += Vector3.up * Time.deltaTime;
			yield return null;
		}
	}

	private IEnumerator Lower()
	{
		_audioSource.PlayOneShot(downSound);
		while (transform.position.y > _startY - 0.25f)
		{
			transform.position += Vector3.down * Time.deltaTime;
			yield return null;
		}
	}

}
