/*
 * Deactivates its object lifetime seconds after each enable, which lets BubbleManager reuse it
 * from its pool.
 */
using System.Collections;
using UnityEngine;

public class SwampBubble : MonoBehaviour
{
    public float lifetime = 2;

    private void OnEnable()
    {
        StartCoroutine(Disable());
    }

    IEnumerator Disable()
    {
        yield return new WaitForSeconds(lifetime);
        gameObject.SetActive(false);
    }
}
