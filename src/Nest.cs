using System;
using UnityEngine;

public class Nest : MonoBehaviour {
	public Feather feather;
	public Feather[] extraFeathers;
	public Transform dropOff;
	public Transform midPoint;
	public bool limitBillboard;
	public int nestID;
	public HatchType hatchType = HatchType.Bird;
	public Hatchable hatchable;
	public bool occupied;

	private Animator _animator;

	[Header("DLC")] public string puzzleKey;

	private void Awake () {
		_animator = GetComponentInChildren<Animator>();
	}

	/// <summary>
	/// A nest counts as empty when no Hatchable is assigned, using Unity's null check.
	/// </summary>
	public bool IsEmpty () {
		return !hatchable;
	}

	public void SetOccupied () {
		occupied = true;
		if (!string.IsNullOrEmpty(puzzleKey)) { // for the DLC (fixes glitch where player nudged nest to break collider and the puzzle didn't complete, giving the player a feather)
			// Keeps the key from being added twice and skips the save when it is already recorded.
			if (!SaveGameManager.instance.drawnBelowData.completedPuzzles.Contains(puzzleKey)) {
				SaveGameManager.instance.drawnBelowData.completedPuzzles.Add(puzzleKey);
				SaveGameManager.instance.SaveGameData();
			}
		}
	}

	public void BurnUp () {
		// Without an Animator the nest is neither animated nor destroyed.
		if (_animator) {
			_animator.SetTrigger("Hatch");
			// The two-second delay lets the Hatch animation play before the nest is removed.
			Destroy(gameObject, 2);
		}
	}
}
