/*
 * Grows a dead tree when rain reaches it, scaling it over time while holding its glow object at a
 * fixed height. Inside the expansion a per-tree puzzle ID is added to the save on first rain, and
 * on later visits Start reapplies the 1.5× growth straight away without sound or animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeadTree : MonoBehaviour {
	public bool maxLeaves {
		get {
			return this._treeBehavior.maxLeavesDrawn;
		}
	}

	public bool glowing {
		get {
			return this._treeBehavior.glowing;
		}
	}

	public float glowAmount {
		get {
			return this._treeBehavior.glowComponent.glow;
		}
	}

	/// <summary>
	/// Empty outside the expansion; inside, room, object name and position are joined and
	/// lowercased, e.g. "Room5" + "DeadTree" + "(1.0, 2.0, 3.0)" gives "room5deadtree(1.0, 2.0,
	/// 3.0)", so same-named trees differ only by position.
	/// </summary>
	public string puzzleID {
		get {
			if (DLCManager.instance && DLCManager.instance.isDLC) {
				return (DLCManager.instance.currentRoom + base.gameObject.name + base.transform.position.ToString()).ToLowerInvariant();
			}
			return string.Empty;
		}
	}

	private IEnumerator Start() {
		this._audioSource = base.GetComponentInChildren<AudioSource>();
		this._treeBehavior = base.GetComponentInChildren<TreeBehavior>();
		this._startScale = base.transform.localScale;
		this._originalScale = this._startScale;
		// Optional preset leaves are loaded from resources onto a new object 5 units up under the
		// tree's parent.
		if (this.leavesToLoad != string.Empty) {
			DrawingData drawingData = SaveGameManager.instance.LoadFromResources(this.leavesToLoad);
			this._treeBehavior.leavesOnTrunk = true;
			GameObject gameObject = new GameObject();
			gameObject.transform.parent = this._treeBehavior.transform.parent;
			gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			gameObject.transform.localPosition = new Vector3(0f, 5f, 0f);
			LeafDrawing leafDrawing = gameObject.AddComponent<LeafDrawing>();
			leafDrawing.LoadDrawing(drawingData, false);
		}
		if (DLCManager.instance && DLCManager.instance.isDLC && SaveGameManager.instance.drawnBelowData.completedPuzzles.Contains(this.puzzleID)) {
			yield return new WaitForSeconds(0.1f);
			this._grassPatchY = this._treeBehavior.glowComponent.transform.position.y;
			this.hasBeenRained = true;
			base.transform.localScale = base.transform.localScale * 1.5f;
			Vector3 position = this._treeBehavior.glowComponent.transform.position;
			position.y = this._grassPatchY;
			this._treeBehavior.glowComponent.transform.position = position;
		}
		yield break;
	}

	public void Grow(Vector3 growthTarget, float growthTime) {
		if (this.noGrow) {
			return;
		}
		this._grassPatchY = this._treeBehavior.glowComponent.transform.position.y;
		// Sound and animation need an ungrown tree and a target whose rounded-up magnitude exceeds
		// that of 1.5× the original; from (1, 1, 1), magnitude 1.73, the bar is ceil(2.6) = 3, so
		// a target of magnitude 3.9 passes and 2.6 does not.
		if (!this._treeBehavior.grown && Mathf.Ceil(growthTarget.magnitude) > Mathf.Ceil(this._originalScale.magnitude * 1.5f)) {
			if (this.growSound) {
				this._audioSource.PlayOneShot(this.growSound);
			}
			this._treeBehavior.GrowAnimation();
		}
		base.StartCoroutine(this.GrowRoutine(growthTarget, growthTime));
	}

	/// <summary>
	/// Interpolates from _startScale, which is set only in Start, so each growth starts from the
	/// initial scale, not the current one.
	/// </summary>
	private IEnumerator GrowRoutine(Vector3 targetScale, float time) {
		float timer = 0f;
		while (timer < time) {
			timer += Time.deltaTime;
			float growDelta = timer / time;
			base.transform.localScale = Vector3.Lerp(this._startScale, targetScale, growDelta);
			Vector3 position = this._treeBehavior.glowComponent.transform.position;
			position.y = this._grassPatchY;
			this._treeBehavior.glowComponent.transform.position = position;
			yield return null;
		}
		if (Liquids.instance) {
			Liquids.instance.RequestBoundsUpdate(0f, false);
		}
		yield break;
	}

	/// <summary>
	/// noGrow trees ignore rain; the puzzle ID is added only once.
	/// </summary>
	public void OnRain() {
		if (this.noGrow) {
			return;
		}
		this.hasBeenRained = true;
		this.Grow(base.transform.localScale * 1.5f, 2f);
		if (DLCManager.instance && DLCManager.instance.isDLC && !SaveGameManager.instance.drawnBelowData.completedPuzzles.Contains(this.puzzleID)) {
			SaveGameManager.instance.DLCneedsToSave = true;
			SaveGameManager.instance.drawnBelowData.completedPuzzles.Add(this.puzzleID);
		}
	}

	public string leavesToLoad = string.Empty;

	public bool noGrow;

	public bool growTrigger;

	public bool hasBeenRained;

	public AudioClip growSound;

	private Vector3 _originalScale;

	private Vector3 _startScale;

	private float _grassPatchY;

	private TreeBehavior _treeBehavior;

	private AudioSource _audioSource;
}
