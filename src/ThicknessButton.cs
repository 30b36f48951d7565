/*
 * Brush-thickness button that shows its selection mark at start if its thickness is selected. When
 * pressed, it sets that thickness and has the panel refresh every mark.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class ThicknessButton : MonoBehaviour {
	public float		thickness;
	public UISprite		icon;
	public UISprite		selected;
	private ThicknessButtonPanel	_buttonPanel;
	
	// Use this for initialization
	public void Start () {
		_buttonPanel = FindObjectOfType<ThicknessButtonPanel>();
		if (DrawingManager.instance.selectedThickness == thickness)
			selected.gameObject.SetActive(true);
	}
	
	public void SetThickness() {
		DrawingManager.instance.SetThickness(thickness);
		_buttonPanel.RefreshSelected();
	}
	
	// Called by the ThicknessButtonPanel
	public void SetColor(Color color) {
		icon.color = color;
	}
}
