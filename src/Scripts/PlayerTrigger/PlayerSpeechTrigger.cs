/*
 * Shows the player's own speech bubble while the player is inside this trigger, with a sound and
 * either a text key or an animation, and hides it on exit. Nothing happens during an active
 * cutscene.
 */
using UnityEngine;

public class PlayerSpeechTrigger : PlayerTrigger {
	public bool showAnimation;
	public bool ignore;
	public bool ignoreShow;
	public bool ignoreHide;
	public int animationIndex;
	public string text;
	public AudioClip sound;

	private SpeechBubble _speechBubble;
	private bool _hasShown;

	public override void Start () {
		base.Start();

		// The shared bubble belongs to Player.instance, so other code may also show or hide it.
		_speechBubble = Player.instance.speechBubble;
	}

	public override void Update () {
		base.Update();

		if(!ignore && _speechBubble) {
			if(CutsceneController.instance && CutsceneController.instance.cutsceneIsActive) {
				return;
			}

			if(!ignoreShow && playerIsPresent) {
				if(!_speechBubble.visible) {
					_hasShown = true;
					_speechBubble.Show();

					if(sound) {
						Player.instance.audioSource.PlayOneShot(sound);
					}

					if(!showAnimation && !string.IsNullOrEmpty(text)) {
						_speechBubble.SetTextKey(text);
					}
				}

				// Each frame it re-shows the animation if it has been hidden, until the player
				// leaves.
				if(showAnimation) {
					if(!_speechBubble.currentSpeechAnimation || !_speechBubble.currentSpeechAnimation.visible) {
						_speechBubble.ShowAnimation(animationIndex);
					}
				}
			} else if (!ignoreHide && !playerIsPresent && _speechBubble.visible && _hasShown) {
				_speechBubble.Hide();
				_hasShown = false;
			}
		}
	}
}
