/*
 * Component with empty Start and Update methods; it holds no state.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIThicknessButton : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
