/*
 * Reports whether the pointer is pressing on this object's colliders, as seen from the camera
 * tagged CanvasCamera. Update decides at each press whether the touch counts, and MousePresent
 * then raycasts while the button is held.
 */
using UnityEngine;

public class DrawCanvas : MonoBehaviour 
{
    public float screenScale;

	protected Camera _canvasCamera;
    private bool _validTouch;

    private Collider[] _colliders;

    private void Awake()
    {
        GameObject canvasCameraObject = GameObject.FindGameObjectWithTag("CanvasCamera");
        if ( canvasCameraObject )
            _canvasCamera = canvasCameraObject.GetComponent<Camera>();
        _colliders = GetComponents<Collider>();
    }

    private void Update()
    {
        if( Input.GetMouseButtonDown(0) )
        {   
            // A press that starts over an NGUI object tagged ColorPicker is rejected for the whole
            // drag.
            _validTouch = !( UICamera.hoveredObject && UICamera.hoveredObject.tag == "ColorPicker" );
        }
    }

    public bool MousePresent()
    {
        if( _validTouch &&  Input.GetMouseButton(0) )
        {
            RaycastHit hit;
            // If nothing is hit, hit.collider is null and matches no collider, giving false.
            Physics.Raycast(_canvasCamera.ScreenPointToRay(Input.mousePosition), out hit, 1000f);
            foreach( Collider collide in _colliders )
            {
                if( hit.collider == collide )
                    return true;
            }
        }
        return false;
    }
}
