/*
 * A cage that, when interacted with, plays its Cut animation if the last tool used was the sword.
 * After 1.5 s it hides fakeCaptive and shows trueCaptive.
 */
using System.Collections;
using UnityEngine;

public class HangingCage : InteractableObject
{
    public string defaultState = "Default";
    public Collider clickBounds;
    public Transform fakeCaptive;
    public Transform trueCaptive;

    Animator _anim;

    public override void Setup()
    {
        base.Setup();
        _anim = GetComponentInChildren<Animator>();
        _anim.Play(defaultState);
    }

    public override void OnInteraction()
    {
        base.OnInteraction();
        if (_lastToolInteracted == ToolType.Sword)
        {
            _anim.SetTrigger("Cut");
        }
        // The click bounds are disabled for any tool, so the captive swap runs after the first
        // interaction whether or not the cage was cut.
        clickBounds.enabled = false;
        StartCoroutine(SwitchCaptives());
    }

    IEnumerator SwitchCaptives()
    {
        yield return new WaitForSeconds(1.5f);
        if (fakeCaptive) fakeCaptive.gameObject.SetActive(false);
        if (trueCaptive) trueCaptive.gameObject.SetActive(true);
    }
}
