/*
 * Counts intimidator kills. From the third kill on, each kill reveals the hiding color buddy. It
 * also grants the secret stickman if no "glow" message has come from the metal tree.
 */
using UnityEngine;

public class PuzzleControllerLevel3Middle : MonoBehaviour {

	public TextAsset easterEgg;

	public ColorBuddy hidingColorBuddy;

	private int _intimidatorsKilled;
	private bool _treeLit;

	void Start () {
		Messenger.instance.Subscribe("metaltree", OnMetalTreeMessage);
	}

	private void OnMetalTreeMessage (Message message) {
		if(message.message == "glow") {
			_treeLit = true;
			// After the first glow the flag stays set, so later messages add nothing.
			Messenger.instance.Unsubscribe("metaltree", OnMetalTreeMessage);
		}
	}

	public void IntimidatorKilled () {
		_intimidatorsKilled++;
		if(_intimidatorsKilled >= 3) {
			if(!_treeLit) {
				GameScreen.instance.GiveSecretStickman(easterEgg);
			}
			if(hidingColorBuddy) {
				hidingColorBuddy.Appear();
			}
		}
	}

	public void OnDestroy () {
		if(Messenger.instance) {
			Messenger.instance.Unsubscribe("metaltree", OnMetalTreeMessage);
		}
	}
}
