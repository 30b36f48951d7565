/*
 * At Start, sets the attached AudioSource's playback position to a random point within its clip,
 * so several copies play out of step.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public class StartAudioAtRandomPoint : MonoBehaviour
{
    private void Start()
    {
	    AudioSource audioSource = GetComponent<AudioSource>();
	    audioSource.time = Random.Range(0f, audioSource.clip.length);
    }
}
