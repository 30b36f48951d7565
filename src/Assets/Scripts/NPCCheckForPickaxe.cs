/*
 * Copies whether the stickman holds a pickaxe into the "HasPickaxe" bool of its current
 * speech-bubble animator. The bool is written when the equip state changes. It is written again
 * whenever the animation's enabled flag differs from the last one seen, so a newly enabled
 * animation gets the current value.
 */
using UnityEngine;

public class NPCCheckForPickaxe : MonoBehaviour {
	private Stickman _stickman;
	private SpeechBubbleAnimation _speechAnimation;
	private bool _lastEnabled;

	private bool _hasPickaxe;

	private void Start () {
		_stickman = GetComponent<Stickman>();
	}
	
	// Update is called once per frame
	private void Update () {
		if (_hasPickaxe) {
			if (_stickman.activeTool == null || _stickman.activeTool.toolType != ToolType.Pickaxe) {
				_hasPickaxe = false;
				// Unlike the check at the bottom of Update, this does not test the animator
				// itself, so the speech animation must have one assigned.
				if (_stickman.speechBubble.currentSpeechAnimation) {
					_stickman.speechBubble.currentSpeechAnimation.animator.SetBool("HasPickaxe", _hasPickaxe);
				}
			}
		} else if (_stickman.activeTool != null && _stickman.activeTool.toolType == ToolType.Pickaxe) {
			_hasPickaxe = true;
			if (_stickman.speechBubble.currentSpeechAnimation) {
				_stickman.speechBubble.currentSpeechAnimation.animator.SetBool("HasPickaxe", _hasPickaxe);
			}
		}

		// _lastEnabled starts false, so the first frame with an enabled animation always pushes
		// the value.
		if (_stickman.speechBubble.currentSpeechAnimation && _stickman.speechBubble.currentSpeechAnimation.animator &&
		    _stickman.speechBubble.currentSpeechAnimation.enabled != _lastEnabled) {
			_stickman.speechBubble.currentSpeechAnimation.animator.SetBool("HasPickaxe", _hasPickaxe);
			_lastEnabled = _stickman.speechBubble.currentSpeechAnimation.enabled;
		}
	}
}
