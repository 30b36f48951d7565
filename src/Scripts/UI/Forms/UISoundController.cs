/*
 * Plays the shared menu, bar and error sounds for the UI through a static instance set in Awake.
 * Every Play method does nothing until one real-time second after Start. After that it plays its
 * clip at once when delay is 0, or after that many real seconds through a coroutine. Waiting uses
 * realtimeSinceStartup, so delays still elapse while the game's time scale is 0, as when the
 * sketchbook is open.
 */
using System.Collections;
using UnityEngine;

public class UISoundController : MonoBehaviour
{
    public static UISoundController instance;

    private bool _readyForSounds;
    public AudioClip menuShowSound;
    public AudioClip menuHideSound;
    public AudioClip barShowSound;
    public AudioClip barHideSound;
    public AudioClip errorSound;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        StartCoroutine(ReadySounds());
    }

    public void PlayMenuHideSound(float delay = 0)
    {
        // Calls made before the ready flag is set are dropped, not queued.
        if (!_readyForSounds) return;
        if (delay == 0)
        {
            NGUITools.PlaySound(menuHideSound);
        }
        else
        {
            // The delayed sound runs as a coroutine on this object, so it is lost if this object
            // is deactivated first.
            StartCoroutine(PlaySoundDelayed(menuHideSound, delay));
        }
    }
    
    public void PlayMenuShowSound(float delay = 0)
    {
        if (!_readyForSounds) return;
        if (delay == 0)
        {
            NGUITools.PlaySound(menuShowSound);
        }
        else
        {
            StartCoroutine(PlaySoundDelayed(menuShowSound, delay));
        }
    }

    public void PlayBarShowSound(float delay = 0)
    {
        if (!_readyForSounds) return;
        if (delay == 0)
        {
            NGUITools.PlaySound(barShowSound);
        }
        else
        {
            StartCoroutine(PlaySoundDelayed(barShowSound, delay));
        }
    }
    
    public void PlayBarHideSound(float delay = 0)
    {
        if (!_readyForSounds) return;
        if (delay == 0)
        {
            NGUITools.PlaySound(barHideSound);
        }
        else
        {
            StartCoroutine(PlaySoundDelayed(barHideSound, delay));
        }
    }
    
    public void PlayErrorSound(float delay = 0)
    {
        if (!_readyForSounds) return;
        if (delay == 0)
        {
            NGUITools.PlaySound(errorSound);
        }
        else
        {
            StartCoroutine(PlaySoundDelayed(errorSound, delay));
        }
    }
    
    private IEnumerator PlaySoundDelayed(AudioClip clip, float delay)
    {
        yield return StartCoroutine(WaitForRealSeconds(delay));
        NGUITools.PlaySound(clip);
    }

    private IEnumerator ReadySounds()
    {
        yield return StartCoroutine(WaitForRealSeconds(1));
        _readyForSounds = true;
    }

    /// <summary>
    /// Checked once per frame. With a time of 0.5, it finishes on the first frame at least half a
    /// real second after the call, whatever the time scale. A time of 0 or less ends it at once.
    /// </summary>
    public IEnumerator WaitForRealSeconds(float time)
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time)
        {
            yield return null;
        }
    }
}
