/*
 * Lantern that reacts to rain. On its first rain it plays a Rain animation and, 2 seconds later,
 * makes its rigidbody dynamic so it drops. Every rain call also runs the listed event delegates.
 * On any collision it becomes kinematic again, plays a landing sound and, if secret, tells the
 * music controller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DLCLantern : Rainable
{
    public AudioSource audio;
    public Collider collider;
    public Rigidbody rigidbody;
    public AudioClip landSound;

    public bool secret;

    private Animator _animator;

    public List<EventDelegate> callMethods = new List<EventDelegate>();

    private float _rainTime = 2.0f;

    private void Start()
    {
        audio = GetComponent<AudioSource>();
        collider = GetComponent<Collider>();
        rigidbody = GetComponent<Rigidbody>();
        _animator = GetComponentInChildren<Animator>();
    }

    public override void OnRain()
    {
        // Read before base.OnRain runs, so the animation and the fall start only while the flag is
        // not yet set.
        if (!hasBeenRained)
        {
            _animator.SetTrigger("Rain");
            StartCoroutine(Fall());
        }

        if (callMethods != null && callMethods.Count > 0)
        {
            EventDelegate.Execute(callMethods);
        }

        base.OnRain();
    }

    public IEnumerator Fall()
    {
        yield return new WaitForSeconds(_rainTime);

        // Turning off kinematic lets gravity take over the rigidbody.
        rigidbody.isKinematic = false;

    }

    public void OnCollisionEnter(Collision collision)
    {
        rigidbody.isKinematic = true;
        audio.Stop();
        audio.PlayOneShot(landSound);
        if (secret && MusicController.instance)
        {
            MusicController.instance.SecretFind();
        }
    }
}
