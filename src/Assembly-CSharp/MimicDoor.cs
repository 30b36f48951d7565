/*
 * Opening the door shows an animated tendril hazard, made of a damage trigger and a presence
 * trigger, and the door hides the hazard and closes itself once no player is inside the presence
 * trigger. Open sets the presence flag up front and starts a five-second grace period, so Update
 * cannot start hiding the tendrils straight away. HideTendrils waits 1.5 seconds for the hide
 * animation, disables the hazard pieces, closes the door and re-enables interaction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public class MimicDoor : Door
{
	public Animator mimicTendrils;
	public PlayerTrigger tendrilTrigger;
	public DamagePlayerTrigger tendrilDamage;
	public AudioClip tendrilHide;
    
	private bool _hiding;
	private bool _justOpened;
    
	public override void Start()
	{
		// The y angle is truncated to an int, so only doors turned exactly 0 or 180 degrees get
		// the tendrils tilted 90 degrees on x; 179.9 becomes 179 and takes the else branch.
		int rot = (int)transform.localRotation.eulerAngles.y;
		if (rot == 0 || rot == 180)
		{
			mimicTendrils.transform.localRotation = Quaternion.Euler(90, 90, 0);
		}
		else
		{
			mimicTendrils.transform.localRotation = Quaternion.Euler(0, 90, 0);
		}
		base.Start();
	}
    
	public override void Update()
	{
		base.Update();
		if (_justOpened) return;
		// _hiding stops a second HideTendrils from starting on each frame of the 1.5 s wait.
		if (open && !tendrilTrigger.playerIsPresent && !_hiding)
		{
			StartCoroutine(HideTendrils());
		}
	}

	public override void Open()
	{
		mimicTendrils.gameObject.SetActive(true);
		mimicTendrils.SetTrigger("Show");
		tendrilTrigger.playerIsPresent = true;
		tendrilDamage.gameObject.SetActive(true);
		tendrilTrigger.gameObject.SetActive(true);
		audioSource.Play();
		base.Open();
		StartCoroutine(JustOpened());
	}

	public IEnumerator JustOpened()
	{
		_justOpened = true;
		yield return new WaitForSeconds(5f);
		_justOpened = false;
	}

	public IEnumerator HideTendrils()
	{
		_hiding = true;
		mimicTendrils.SetTrigger("Hide");
		audioSource.Stop();
		audioSource.PlayOneShot(tendrilHide);
		yield return new WaitForSeconds(1.5f);
		tendrilDamage.gameObject.SetActive(false);
		tendrilTrigger.playerIsPresent = false;
		tendrilTrigger.gameObject.SetActive(false);
		mimicTendrils.gameObject.SetActive(false);
		Close();
		_hiding = false;
		enableInteraction = true;
	}

}
