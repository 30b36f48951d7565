/*
 * Fades a full sprite to white and back when Flash is called or a Flash message arrives through
 * Messenger, playing its sound at the start. It subscribes in Awake, before Start deactivates the
 * object. Flash reactivates the object before starting the coroutine, because coroutines cannot
 * start on an inactive object.
 */
using System.Collections;
using UnityEngine;

public class UIWhiteFlash : MonoBehaviour
{
    private UISprite _spite;
    private UIPlaySound _sound;

    public float fadeInTime = 1;
    public float whiteTime = 1;
    public float fadeOutTime = 1;

    private void Awake()
    {
        _spite = GetComponent<UISprite>();
        _sound = GetComponent<UIPlaySound>();
        Messenger.instance.Subscribe("Flash", OnFlashMessage);
    }

    private void Start()
    {
        gameObject.SetActive(false);
    }

    public void Flash()
    {
        gameObject.SetActive(true);
        StartCoroutine(FlashSequence());
    }

    private void OnFlashMessage(Message message)
    {
        Flash();
    }

    /// <summary>
    /// Uses unscaled time, so the flash runs while time is paused. With a fadeInTime of 1, alpha is
    /// 0.25 after a quarter second. It then holds at 1 for whiteTime and fades back to 0 over
    /// fadeOutTime before deactivating.
    /// </summary>
    private IEnumerator FlashSequence()
    {
        _spite.alpha = 0;
        _sound.Play();
        float timer = 0;
        while (timer < fadeInTime)
        {
            timer += Time.unscaledDeltaTime;
            _spite.alpha = timer/fadeInTime;
            yield return null;
        }
        _spite.alpha = 1;
        timer = 0;
        while (timer < whiteTime)
        {
            timer += Time.unscaledDeltaTime;
            yield return null;
        }
        timer = fadeOutTime;
        while (timer > 0)
        {
            timer -= Time.unscaledDeltaTime;
            _spite.alpha = timer / fadeOutTime;
            yield return null;
        }
        _spite.alpha = 0;
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Skips unsubscribing when no Messenger instance is left.
    /// </summary>
    private void OnDestroy()
    {
        if (Messenger.instance)
        {
            Messenger.instance.Unsubscribe("Flash", OnFlashMessage);
        }
    }
}
