/*
 * Shows one sketchbook tab as either its selected or its deselected sprite, keeping exactly one of
 * the two active. It applies the same alpha to both sprites, so dimming survives toggling.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UISketchbookTab : MonoBehaviour
{
    public UISprite selectedTab;
    public UISprite deselectedTab;

    public void ToggleSelected(bool selected)
    {
        if (selected)
        {
            selectedTab.gameObject.SetActive(true);
            deselectedTab.gameObject.SetActive(false);
        }
        else
        {
            selectedTab.gameObject.SetActive(false);
            deselectedTab.gameObject.SetActive(true);
        }
    }

    public void SetAlpha(float alpha)
    {
        selectedTab.alpha = alpha;
        deselectedTab.alpha = alpha;
    }
}
