/*
 * Drives a scale-and-slide speech bubble that shows either localized text or one of several
 * Animator-based animations. Show and Hide play the tweens forward or in reverse. An animation
 * requested before the show tween ends is deferred until OnTweenFinished sets the flag that Update
 * checks. Update also slides the bubble horizontally using _position, which runs from -1 to 1,
 * shakes the text, and keeps the bubble unmirrored. A "complete" message on the speech channel
 * closes bubbles that have hideOnComplete set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpeechBubble : MonoBehaviour {
	public UIWidget spriteContainer;
	public UISprite bubble;
	public HorizontalAlignment bubbleAlignment;
	public float distanceMod = 20f;
	public float _position;
	public bool followPlayer;
	[HideInInspector]
	public SpeechBubbleAnimation currentSpeechAnimation;
	public List<SpeechBubbleAnimation> speechAnimations;
	public int fontSize = 48;
	public bool visible;
	public bool hideOnComplete;

	public SpeechBubbleTextEffect textEffect;

	private float _lastPosition;
	private Vector3 _originalTextPosition;

	private TweenScale _tweenScale;
	private TweenPosition _tweenPosition;
	private UILabel _uiLabel;
	private float _animDelayCounter;
	private bool _animWaitForTween;
	private bool _tweenFinished;

	void Start() {
		_tweenScale = GetComponentInChildren<TweenScale>();
		_tweenPosition = GetComponentInChildren<TweenPosition>();

		// Both tweens start at factor 0 and disabled, so nothing plays until Show.
		_tweenScale.tweenFactor = 0f;
		_tweenScale.enabled = false;

		if(_tweenPosition) {
			_tweenPosition.tweenFactor = 0f;
			_tweenPosition.enabled = false;
		} else {
			Debug.LogWarning(gameObject.name + " is missing _tweenPosition");
		}

		_uiLabel = GetComponentInChildren<UILabel>();
		_originalTextPosition = _uiLabel.transform.localPosition;

		//Messenger
		if(Messenger.instance) {
			Messenger.instance.Subscribe("speech", OnSpeechMessage);
		}

		// A zero scale keeps the bubble invisible until the scale tween grows it.
		spriteContainer.transform.localScale = Vector3.zero;
	}

	void Update() {
		// The layout is recomputed only when _position changes. With a width of 160 and a position
		// of 1, x = 160 / 1.6 = 100, and the animation's x = 100 / 100 = 1.
		if(_position != _lastPosition) {
			_lastPosition = _position;
			bubble.transform.localPosition = new Vector3(_position * bubble.width / 1.6f, 0f, 0f);

			if(currentSpeechAnimation) {
				Vector3 pos = currentSpeechAnimation.transform.localPosition;
				pos.x = bubble.transform.localPosition.x / 100f;
				currentSpeechAnimation.transform.localPosition = pos;
			}
		}

		if(_animWaitForTween) {
			if(_tweenFinished) {
				_animWaitForTween = false;
				if(currentSpeechAnimation) {
					currentSpeechAnimation.Show();
				}
			}
		}

		if(followPlayer) {
			// The horizontal gap to the player is clamped and scaled to between -1 and 1. With
			// distanceMod 20, a gap of 10 gives 0.5 and a gap of 50 gives 1.
			_position = Mathf.Clamp(Player.instance.transform.position.x - transform.position.x, -distanceMod, distanceMod) / distanceMod;
		} else {
			switch(bubbleAlignment) {
				case HorizontalAlignment.Center:
					if(_position != 0) {
						// Eases toward zero at one unit per second and snaps to 0 inside the band
						// from -0.1 to 0.1, so it does not jitter around zero.
						if(_position > .1) {
							_position -= Time.deltaTime;
						} else if(_position < -.1) {
							_position += Time.deltaTime;
						} else {
							_position = 0f;
						}
					}
					break;
				case HorizontalAlignment.Left:
					// Grows by deltaTime while below 1, so the last frame can pass 1 slightly.
					if(_position < 1f) {
						_position += Time.deltaTime;
					}
					break;
				case HorizontalAlignment.Right:
					if(_position > -1f) {
						_position -= Time.deltaTime;
					}
					break;
			}
		}

		// A negative world x scale, for example from a flipped parent, is undone by negating the
		// local x scale, so the text never reads mirrored.
		if(transform.lossyScale.x < 0f) {
			Vector3 scale = transform.localScale;
			scale.x *= -1f;
			transform.localScale = scale;
		}

		// While a cutscene is being skipped, the visible animation advances every frame.
		if(MainCamera.instance && MainCamera.instance.skippingCutscene) {
			if(currentSpeechAnimation && currentSpeechAnimation.visible) {
				currentSpeechAnimation.animator.SetTrigger("Next");
			}
		}

		switch(textEffect) {
			case SpeechBubbleTextEffect.Shake:
				Vector3 pos = _originalTextPosition;
				// The int overload of Random.Range excludes the maximum. A fontSize of 36 gives
				// offsets from -9 to 8 around the original position.
				pos.x += Random.Range(-fontSize / 4, fontSize / 4);
				_uiLabel.transform.localPosition = pos;
			break;
		}
	}

	/// <summary>
	/// The font size defaults to 36 and also overwrites the fontSize field, which in turn sets the
	/// shake amplitude. The placeholders are replaced before uppercasing, so the names come out in
	/// capitals too.
	/// </summary>
	public void SetTextKey(string textKey, int newFontSize = 36) {
		string firstName = SaveGameManager.instance.friendName;
		string playerName = SaveGameManager.instance.playerName;
		string text = Localization.Get(textKey).Replace("<FRIENDNAME>", firstName);
		text = text.Replace("<PLAYERNAME>", playerName);
		text = text.ToUpperInvariant();
		_uiLabel.fontSize = fontSize = newFontSize;
		_uiLabel.text = text;
	}

	public void ShowAnimation(int index = 0, string initialState = "") {
		// Clears any text so it does not overlap the animation.
		SetTextKey(string.Empty);
		// Every other animation is hidden. An index outside the list hides them all and leaves
		// currentSpeechAnimation as it was.
		for(int i = 0; i < speechAnimations.Count; i++) {
			if(i == index) {
				currentSpeechAnimation = speechAnimations[i];
				if(!string.IsNullOrEmpty(initialState)) {
					currentSpeechAnimation.initialState = initialState;
				}
			} else {
				speechAnimations[i].Hide();
			}
		}

		if(!visible) {
			Show();
		}

		if(_tweenFinished) {
			currentSpeechAnimation.Show();
		} else {
			// Update shows the animation once OnTweenFinished has set _tweenFinished.
			_animWaitForTween = true;
		}
	}

	public void HideAnimation() {
		// This cancels any pending deferred show. Because Hide calls this, _tweenFinished ends up
		// true after a Hide.
		_tweenFinished = true;
		_animWaitForTween = false;

		for(int i = 0; i < speechAnimations.Count; i++) {
			speechAnimations[i].Hide();
		}
	}

	public void OnClick() {
		if(visible && currentSpeechAnimation) {
			if(currentSpeechAnimation.visible) {
				if(currentSpeechAnimation.animator) {
					currentSpeechAnimation.animator.SetTrigger("Next");
				}
			}
		}
	}

	public void OnTweenFinished() {
		_tweenFinished = true;
	}

	/// <summary>
	/// A positive time schedules a Hide after that many seconds, even when the bubble is already
	/// visible. Each call starts its own timer.
	/// </summary>
	public void Show(float time = -1f) {
		if(!visible) {
			_tweenFinished = false;
			visible = true;
			// The starting side matches the alignment that Update later moves toward. Left starts
			// at 1 and Right at -1.
			switch(bubbleAlignment) {
				case HorizontalAlignment.Center:
					_position = 0f;
				break;
				case HorizontalAlignment.Left:
					_position = 1f;
				break;
				case HorizontalAlignment.Right:
					_position = -1f;
				break;
			}

			_tweenScale.PlayForward();
			if(_tweenPosition) _tweenPosition.PlayForward();
		}

		if(time > 0f) {
			StartCoroutine(WaitThenHide(time));
		}
	}

	public void Hide() {
		_tweenFinished = false;
		if(visible) {
			visible = false;
			HideAnimation();
			_tweenScale.PlayReverse();
			if(_tweenPosition) _tweenPosition.PlayReverse();
		}
	}

	IEnumerator WaitThenHide(float time) {
		yield return new WaitForSeconds(time);
		Hide();
	}

	void OnSpeechMessage(Message message) {
		// The message is matched only by its text, so one animation's completion closes every
		// subscribed bubble that has hideOnComplete set. The flag resets, so it acts once.
		switch(message.message) {
			case "complete":
				if(hideOnComplete) {
					hideOnComplete = false;
					Hide();
					HideAnimation();
				}
			break;
		}
	}

	/// <summary>
	/// Unsubscribing stops the Messenger from calling back into a destroyed bubble.
	/// </summary>
	void OnDestroy() {
		if(Messenger.instance) {
			Messenger.instance.Unsubscribe("speech", OnSpeechMessage);
		}
	}
}
