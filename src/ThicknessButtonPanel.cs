/*
 * Collects child ThicknessButtons on Start, passes a colour to every icon, and shows the selection
 * mark only where a button's thickness equals the selected one.
 */
using UnityEngine;

public class ThicknessButtonPanel : MonoBehaviour {
	public ThicknessButton[]		thicknessButton;
	
	// Use this for initialization
	void Start () {
		thicknessButton		= GetComponentsInChildren<ThicknessButton>();
	}
	
	public void SetColor(Color color) {
		foreach (ThicknessButton button in thicknessButton) {
			button.SetColor(color);
		}
	}
	
	public void RefreshSelected() {
		foreach (ThicknessButton button in thicknessButton) {
			if (button.thickness == DrawingManager.instance.selectedThickness) {
				button.selected.gameObject.SetActive(true);
			} else {
				button.selected.gameObject.SetActive(false);
			}
		}

	}
}
