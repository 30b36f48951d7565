/*
 * Copies the main camera's field of view and clip planes onto this camera whenever MainCamera
 * raises updateDrawOnTop, then clears the flag so the copy runs once per request.
 */
using UnityEngine;

public class DrawOnTopCamera : MonoBehaviour 
{
    public Camera camera;

    private void Awake()
    {
        camera = GetComponent<Camera>();
    }

	// Update is called once per frame
	private void Update () 
    {
        if( MainCamera.instance && MainCamera.instance.updateDrawOnTop )
        {
            camera.fieldOfView = MainCamera.instance.camera.fieldOfView;
            camera.farClipPlane = MainCamera.instance.camera.farClipPlane;
            camera.nearClipPlane = MainCamera.instance.camera.nearClipPlane;
            
            MainCamera.instance.updateDrawOnTop = false;
        }
	}
}
