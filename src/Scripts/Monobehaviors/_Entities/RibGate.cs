/*
 * Opens a gate made of rib pieces. DestroyRibs turns off every child collider at once, then fires
 * each child animator's Destroy trigger in turn, 0.33 s apart. With three animators, the last
 * trigger fires 0.66 s after the first.
 */
using System.Collections;
using UnityEngine;

public class RibGate : MonoBehaviour
{
    Animator[] _animators;
    Collider[] _colliders;

    private void Start()
    {
        _animators = GetComponentsInChildren<Animator>();
        _colliders = GetComponentsInChildren<Collider>();
    }

    public void DestroyRibs()
    {
        for (int i = 0; i < _colliders.Length; i++)
        {
            _colliders[i].enabled = false;
        }
        StartCoroutine(AnimateDestroy());
    }

    public IEnumerator AnimateDestroy()
    {
        for (int i = 0; i < _animators.Length; i++)
        {
            _animators[i].SetTrigger("Destroy");
            yield return new WaitForSeconds(0.33f);
        }
    }
}
