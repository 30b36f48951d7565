/*
 * Visualizes the accelerometer: each frame the three bars' y scales are set to its x, y and z
 * components, so a negative axis gives a negative scale.
 */
using UnityEngine;

public class DevTestBarController : MonoBehaviour
{
    public GameObject bar1;
    public GameObject bar2;
    public GameObject bar3;
    
    void Start()
    {
    }
    
    void Update()
    {
        Vector3 o = Input.acceleration;
        
        bar1.transform.localScale = new Vector3(1, o.x, 1);
        bar2.transform.localScale = new Vector3(1, o.y, 1);
        bar3.transform.localScale = new Vector3(1, o.z, 1);
    }
}
