/*
 * Sets up a ToolDrawing as a brown pickaxe with handle origin (0.5, 0.2), makes new instances
 * named by its localized type, and restarts the "chopright" animation state on interaction.
 */
using UnityEngine;

public class PickaxeDrawing : ToolDrawing {

	public override void Awake() {
		base.Awake();
		toolType = ToolType.Pickaxe;
		drawingType = DrawingType.Pickaxe;
		_handleOrigin = new Vector2(0.5f, 0.2f);
	}

	public override void Start() {
		base.Start();
		_lineColor = EpicColors.Brown;
	}
	
	public override Drawing NewDrawingOfThisType() {
		var drawing = new GameObject().AddComponent<PickaxeDrawing>();
		drawing.gameObject.name = Localization.Get(drawingType.ToString());
		return drawing;
	}
	
	public override void PlayInteractAnimation() {
		base.PlayInteractAnimation();
		distortion.animator.Play("chopright", 0, 0f);
	}
	
}
