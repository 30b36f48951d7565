/*
 * Each frame sets the z rotation from the square root of the negated x acceleration times 90.
 */
using UnityEngine;

public class DevTestCam : MonoBehaviour
{
    void Update()
    {
        transform.rotation = Quaternion.Euler(0, 0, Mathf.Sqrt(-Input.acceleration.x * 90));
    }
}
