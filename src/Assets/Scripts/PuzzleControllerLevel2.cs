/*
 * Shows or hides the pond puzzle piece when "showpuzzle1" or "hidepuzzle1" arrives on the "level2"
 * channel.
 */
using UnityEngine;

public class PuzzleControllerLevel2 : MonoBehaviour {
	public PuzzlePiece pondPuzzlePiece;
	public Transform pondPuzzleTarget;

	private void Awake() {
		// Subscribes in Awake, so the Messenger instance must already exist when this object
		// awakes.
		Messenger.instance.Subscribe("level2", OnLevel2Message);
	}

	private void OnLevel2Message(Message message) {
		switch (message.message) {
			case "hidepuzzle1":
				pondPuzzlePiece.Hide();
				break;
			case "showpuzzle1":
				// The piece is moved before Show so it appears at the target.
				pondPuzzlePiece.transform.position = pondPuzzleTarget.transform.position;
				pondPuzzlePiece.Show();
				break;
		}
	}
	private void OnDestroy() {
		if (Messenger.instance) {
			Messenger.instance.Unsubscribe("level2", OnLevel2Message);
		}
	}
}
