/*
 * Fades child renderers by the player's z distance from this object: the target alpha is that
 * distance over minOpaqueDistance, clamped between minAlpha and maxAlpha. Each material's alpha
 * then steps toward that target every frame. With a required puzzle key set in the DLC, this stays
 * off until that puzzle is done or Enable is called.
 */
using System.Collections.Generic;
using UnityEngine;
public class FadeByPlayerPos : MonoBehaviour {
	public float minAlpha = 0.33f;
	private List<Renderer> _renderers;
	[Tooltip("A list of renderers attached to disabled gameObjects that GetComponentsInChildren won't catch")]
	public List<Renderer> disabledRenderers;
	public float maxAlpha = 1f;
	public float minOpaqueDistance = 40f;
	public float centerOffset = 0f;
	public bool ignoreNegativeDelta = false;
	public string requiredPuzzleCompletion;
	private float _lastAlpha;
	private float _targetAlpha;
	private void Start(){
		_renderers = new List<Renderer>(GetComponentsInChildren<Renderer>());
		_renderers.AddRange(disabledRenderers);
		disabledRenderers.Clear();
		if(DLCManager.instance.isDLC && requiredPuzzleCompletion != null && requiredPuzzleCompletion != string.Empty && !SaveGameManager.instance.drawnBelowData.completedPuzzles.Contains(requiredPuzzleCompletion)){
			this.enabled = false;
		}
	}
	public void Enable(){
		this.enabled = true;
	}
	private void LateUpdate(){
		float d = Player.instance.transform.position.z - (transform.position.z + centerOffset);
		if(d < 0f && ignoreNegativeDelta){
			// A player on the negative side counts as exactly minOpaqueDistance away, a ratio of
			// 1.
			d = minOpaqueDistance;
		}
		// With minOpaqueDistance 40, a distance of 10 gives 0.25, raised to 0.33; a distance of 60
		// gives 1.5, capped at 1.
		_targetAlpha = Mathf.Clamp(Mathf.Abs(d / minOpaqueDistance), minAlpha, maxAlpha);
		if(_lastAlpha != _targetAlpha || _lastAlpha != _renderers[0].material.color.a){
			for(int i = 0; i < _renderers.Count; i++){
				Renderer r = _renderers[i];
				if(r){
					for(int j = 0; j < r.materials.Length; j++){
						Material material = r.materials[j];
						if(material.HasProperty("_Color")){
							Color c = material.color;
							float d2 = _targetAlpha - c.a;
							// Alpha moves one unit per second and snaps to the target once within
							// 0.1.
							if(Mathf.Abs(d2) < 0.1f){
								c.a = _targetAlpha;
							}
							else{
								c.a = c.a + (Time.deltaTime * Mathf.Sign(d2));
							}
							_lastAlpha = c.a;

							material.color = c;
						}
					}
				}
			}
		}
	}
}
