/*
 * Spawns the saved Stickman drawing as a child of this title-screen object on the same layer, and
 * can freeze the drawing's distortion animation through enableAnimation.
 */
using UnityEngine;

public class TitleScreenStickman : MonoBehaviour
{  
    private StickmanDrawing _stickmanDrawing;

    public bool enableAnimation = true;
    
    void Start()
    {
        DrawingData data;
        if (SaveGameManager.instance.GetSelectedData(out data, DrawingType.Stickman))
        {
            _stickmanDrawing = new GameObject().AddComponent<StickmanDrawing>();
            _stickmanDrawing.transform.parent = transform;
            _stickmanDrawing.gameObject.layer = gameObject.layer;
            _stickmanDrawing.transform.localPosition = Vector3.zero;
            _stickmanDrawing.transform.localScale = Vector3.one;
            _stickmanDrawing.name = "Stickman";
            _stickmanDrawing.LoadDrawing(data);

            // When enableAnimation is false, the animator is switched off right after loading, so
            // the drawing stays still.
            if (!enableAnimation)
            {
                _stickmanDrawing.distortion.animator.enabled = false;
            }
        }
    }
}
