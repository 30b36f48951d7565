/*
 * Keeps a nest rock hidden, with its Nest disabled, until Break runs as a coroutine. Break plays
 * the particles, the smash sound and the Break animation, then hands over to the Nest. Start must
 * run first, since it fills the fields that Break uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DragonNestRock : MonoBehaviour
{
    public Collider boxCollider;

    private Animator _anim;
    private ParticleSystem[] _particles;
    public bool broken { get { return _broken; } }
    private Nest _nest;
    private AudioSource _audioSource;
    private bool _broken;
    
    public AudioClip smashNest;

    public void Start()
    {
        _nest = GetComponent<Nest>();
        _nest.enabled = false;
        
        _anim = GetComponentInChildren<Animator>();
        _anim.SetTrigger("Hidden");
        
        _particles = GetComponentsInChildren<ParticleSystem>();

        _audioSource = GetComponent<AudioSource>();
    }

    public IEnumerator Break()
    {
        // Set before the waits, so broken reads true during the whole 1.5 second sequence.
        _broken = true;
        
        foreach (var p in _particles)
        {
            p.Play();
        }

        yield return new WaitForSeconds(0.65f);
        
        _audioSource.PlayOneShot(smashNest);

        yield return new WaitForSeconds(0.85f);
        
        // Runs 1.5 seconds in, then removes the collider and swaps this component for the Nest.
        _anim.SetTrigger("Break");
        boxCollider.enabled = false;
        enabled = false;
        _nest.enabled = true;
    }
}
