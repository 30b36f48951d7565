/*
 * On Start, hides the renderer and drops the object to height zero, keeping x and z.
 */
using UnityEngine;

public class Terrain : MonoBehaviour 
{
    // Use this for initialization
    void Start () 
    {
		
        this.GetComponent<Renderer>().enabled = false;
        transform.position -= new Vector3(0, transform.position.y, 0);
    }
}
