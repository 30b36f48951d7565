using UnityEngine;

// Sits beside a creature's Animator; its animation events play the creature's sounds through one source.
public class AnimatorAudio : MonoBehaviour
{
	public AudioSource audioSource;

	void Awake()
	{
		if (!audioSource)
		{
			audioSource = GetComponent<AudioSource>();
		}
	}

	public void PlaySound(AudioClip clip)
	{
		if (clip)
		{
			audioSource.PlayOneShot(clip);
		}
		else
		{
			audioSource.Play();
		}
	}
}
