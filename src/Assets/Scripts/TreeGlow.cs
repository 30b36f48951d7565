/*
 * Scales a glow object smoothly to the target size set by Grow, then asks Liquids to update its
 * bounds. With removeInkWhileMoving on, each move of more than 5.25 units near ink leaves behind a
 * stripped copy that grows at that spot and forces a cache update.
 */
using UnityEngine;

public class TreeGlow : MonoBehaviour {

	public bool testTargetHasValue = false;
	//Grow tree
	public float scaleMod = 1;
	public Vector3? targetScale = null;
	public float growCounter = 0;
	public float growTime = 0;

	public float glow { get { return _glow; } }
	float _glow;
	Vector3 _originalScale;

	// Removing ink while moving
	public bool removeInkWhileMoving = false;
	float _moveDelta = 5.25f;
	Vector3 _lastPos;
	Collider _collider;
	[HideInInspector]
	public bool forceCacheUpdate = false;

	void Start() {
		_lastPos = transform.position;
		_collider = GetComponent<Collider>();
	}

	// Update is called once per frame
	void Update () { 
		// Mirrors whether a grow target is pending.
		testTargetHasValue = targetScale.HasValue;
		if (targetScale.HasValue) {
			if (growCounter <= growTime) {
				growCounter += Time.deltaTime;
				transform.localScale = Vector3.Lerp(_originalScale, targetScale.Value, growCounter/growTime);
			} else {
				targetScale = null;
				// Once the counter passes growTime the grow is finished, and the update is forced
				// for moving glows or copies.
				Liquids.instance.RequestBoundsUpdate(0,removeInkWhileMoving || forceCacheUpdate);
			}
		}

		if (removeInkWhileMoving && Vector3.Distance(transform.position,_lastPos) > _moveDelta) {	
			_lastPos = transform.position;

			if (Liquids.instance.IsInkRadius(transform.position,_collider.bounds.extents.x+1,0.7f,false)) {
				// The copy loses its InkDestroy, collider and rigidbody and skips move checks. It
				// starts halfway between the original and current scale and grows to the current
				// world scale in half the time.
				TreeGlow newGlow = ((Transform)Instantiate(transform,transform.position,transform.rotation)).GetComponent<TreeGlow>();
				Destroy(newGlow.GetComponent<InkDestroy>());
				Destroy(newGlow.GetComponent<Collider>());
				Destroy(newGlow.GetComponent<Rigidbody>());
				newGlow.forceCacheUpdate = true;
				newGlow.removeInkWhileMoving = false;
				newGlow.transform.localScale = Vector3.Lerp(_originalScale,transform.localScale,0.5f);
				newGlow._originalScale = newGlow.transform.localScale;
				newGlow.growTime = growTime/2f;
				newGlow.growCounter = 0;
				newGlow.targetScale = transform.lossyScale;
				Liquids.instance.RequestBoundsUpdate(0,true);
			}
		}
	}

	public void Grow(float scale) {
		_glow = scale;
		gameObject.SetActive(true);
		_originalScale = transform.localScale;
		targetScale = new Vector3(scale,scale,1) * scaleMod;
		growCounter = 0;
		// Grow time is a quarter of the x growth, so growing from scale 1 to 4 with scaleMod 1
		// takes 0.75 seconds.
		growTime = (targetScale.Value.x - _originalScale.x)/4;
	}
}
