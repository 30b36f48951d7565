/*
 * When the rock dies it tells the fisherman channel to toggle, requests the "FishermanPuzzle"
 * cutscene, and 1.5 seconds later makes the puzzle piece float.
 */
using UnityEngine;
using System.Collections;

public class PondRock : ChoppableRock {
	public PuzzlePiece piece;

	public override void OnDeath() {
		base.OnDeath();

		Messenger.instance.Publish("fisherman", new Message(this, "toggleoffsba"));
		// Started by name, so renaming ShowPuzzlePiece makes the coroutine silently stop starting.
		StartCoroutine("ShowPuzzlePiece");
		Messenger.instance.Publish("cutscene", new Message(this, "FishermanPuzzle"));
	}

	private IEnumerator ShowPuzzlePiece() {
		yield return new WaitForSeconds(1.5f); 

		if (piece) {
			piece.GetComponentInChildren<Animator>().SetTrigger("Float");
		}
	}
}
