using UnityEngine;

public class FogLevel1 : MonoBehaviour {
	
	/// <summary>
	/// Start the fog at the alpha with this amount
	/// </summary>
	private float _startingAlpha;
	
	private MeshRenderer _meshRenderer;

	protected void Awake(){
		_meshRenderer = GetComponent< MeshRenderer >();
		// Reading .material gives this renderer its own material copy, so alpha changes don't
		// reach other objects.
		_startingAlpha = _meshRenderer.material.color.a;
	}
	
	public void ChangeAlpha(float percent){
		
		Color color = _meshRenderer.material.GetColor("_Color");
		
		// Percent scales the starting alpha without clamping: 1 restores it and 0 makes the fog
		// clear.
		color.a = _startingAlpha * percent;
		
		_meshRenderer.material.SetColor("_Color", color);
		
	}
	
}
