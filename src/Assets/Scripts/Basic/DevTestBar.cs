/*
 * Sets y to half the y scale each frame, so a centered bar that is scaled in height rises from
 * zero.
 */
using UnityEngine;

public class DevTestBar : MonoBehaviour
{
    void Update()
    {
        transform.position = new Vector3(transform.position.x, transform.localScale.y / 2, transform.position.z);
    }
}
