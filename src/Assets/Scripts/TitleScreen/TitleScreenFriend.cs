/*
 * Spawns the saved Friend drawing as a child of this title-screen object and, while the evil has
 * not been defeated, turns it evil with a mesh change and six overlay objects hooked onto the
 * drawing's eye, hand and center anchors. Start does all the setup once. It then starts a
 * coroutine that waits for the drawing's distortion animator to exist and runs it at half speed
 * for five seconds.
 */
using System.Collections;
using UnityEngine;

public class TitleScreenFriend : MonoBehaviour
{
    /// <summary>
    /// Start activates and re-parents these six overlays. None of them is null-checked, so all six
    /// must be assigned whenever evilDefeated is false.
    /// </summary>
    public Transform evilEyeRight;
    public Transform evilEyeLeft;
    public Transform evilHandRight;
    public Transform evilHandLeft;
    public Transform evilBodyFront;
    public Transform evilBodyBack;

    private StickmanDrawing _stickmanDrawing;

    void Start()
    {
        DrawingData data;
        if (SaveGameManager.instance.GetSelectedData(out data, DrawingType.Friend))
        {
            // Nothing is created when no Friend drawing is selected, so _stickmanDrawing stays
            // null and the coroutine never starts.
            _stickmanDrawing = new GameObject().AddComponent<StickmanDrawing>();
            _stickmanDrawing.transform.parent = transform;
            _stickmanDrawing.gameObject.layer = gameObject.layer;
            _stickmanDrawing.transform.localPosition = Vector3.zero;
            _stickmanDrawing.transform.localScale = Vector3.one;
            _stickmanDrawing.name = "Friend";
            _stickmanDrawing.LoadDrawing(data);
            
            if (!SaveGameManager.instance.saveData.evilDefeated)
            {
                _stickmanDrawing.combinedMesh.MakeEvil();
                
                //EYE Sockets
                evilEyeLeft.gameObject.SetActive(true);
                // Assigning transform.parent keeps the world pose, so local position, scale and
                // rotation are set right after to snap the eye onto its socket; the z of -0.25
                // shifts it along the drawing's depth.
                evilEyeLeft.transform.parent = _stickmanDrawing.leftEyeWorld.transform;
                evilEyeLeft.transform.localPosition = new Vector3(0, 0, -0.25f);
                // This multiplies the scene scale instead of replacing it, scaling by head width
                // in fifths: a head width of 10 doubles the eye, and 5 leaves it unchanged.
                evilEyeLeft.transform.localScale *= (_stickmanDrawing.head.width / 5);
                evilEyeLeft.transform.localRotation = Quaternion.Euler(Vector3.zero);
                
                evilEyeRight.gameObject.SetActive(true);
                evilEyeRight.transform.parent = _stickmanDrawing.rightEyeWorld.transform;
                evilEyeRight.transform.localPosition = new Vector3(0,0, -0.25f);
                evilEyeRight.transform.localScale *= (_stickmanDrawing.head.width / 5);
                evilEyeRight.transform.localRotation = Quaternion.Euler(Vector3.zero);
                
                //HANDS
                
                evilHandLeft.gameObject.SetActive(true);
                evilHandLeft.transform.parent = _stickmanDrawing.leftHandWorld.transform;
                evilHandLeft.transform.localPosition = new Vector3(0, 0, -0.25f);
                // Hands keep their scene scale and are turned 200 and 160 degrees about z, which
                // is 20 degrees to either side of upside down, so they mirror each other.
                evilHandLeft.transform.localRotation = Quaternion.Euler(0,0,200f);
                
                evilHandRight.gameObject.SetActive(true);
                evilHandRight.transform.parent = _stickmanDrawing.rightHandWorld.transform;
                evilHandRight.transform.localPosition = new Vector3(0,0, -0.25f);
                evilHandRight.transform.localRotation = Quaternion.Euler(0,0,160f);
                
                // BODY
                evilBodyFront.gameObject.SetActive(true);
                evilBodyFront.transform.parent = _stickmanDrawing.centerWorld.transform;
                // The front and back body pieces sit one unit above the center anchor, at z -0.22
                // and 0.25, so they land on opposite sides of the drawing, each stretched 8 by 8.
                evilBodyFront.transform.localPosition = new Vector3(0, 1f, -0.22f);
                evilBodyFront.transform.localScale = new Vector3(8,8,1);
                evilBodyFront.transform.localRotation = Quaternion.Euler(Vector3.zero);
                
                evilBodyBack.gameObject.SetActive(true);
                evilBodyBack.transform.parent = _stickmanDrawing.centerWorld.transform;
                evilBodyBack.transform.localPosition = new Vector3(0, 1f, 0.25f);
                evilBodyBack.transform.localScale = new Vector3(8,8,1);
                evilBodyBack.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
            
            StartCoroutine(OffsetAnimation());
        }
    }

    IEnumerator OffsetAnimation()
    {
        // Checks once per frame until both the distortion and its animator exist.
        while (_stickmanDrawing.distortion == null || _stickmanDrawing.distortion.animator == null)
        {
            yield return null;
        }

        _stickmanDrawing.distortion.animator.speed = 0.5f;

        // WaitForSeconds counts scaled time, so the half-speed period lasts longer if the time
        // scale drops.
        yield return new WaitForSeconds(5f);

        _stickmanDrawing.distortion.animator.speed = 1f;
    }
}
