/*
 * Shows, animates and hides a SpeechBubble as the player enters and leaves this trigger, and
 * queues or dequeues music on each change. Update runs every frame and does nothing while a
 * cutscene is active. With requireRetrigger, one showing blocks further shows until the player
 * leaves or ToggleOff runs. With showAnimation, the bubble also closes once its animation has been
 * seen and then hidden again.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpeechTrigger : PlayerTrigger {
	public bool showAnimation;
	public bool useIdleText;
	public bool ignore;
	public bool ignoreShow;
	public bool ignoreHide;
	public bool requireRetrigger;
	public int animationIndex;
	public List<string> idleText = new List<string>();
	public MusicQueue stopMusicEnter;
	public MusicQueue stopMusicExit;
	public MusicQueue playMusicEnter;
	public MusicQueue playMusicExit;
	public AudioClip soundOnShow;
	public SpeechBubble speechBubble;

	private bool _waitForRetrigger;
	private bool _speechAnimAppeared;
	private AudioSource _audioSource;

	public override void Start () {
		base.Start();

		// With no bubble assigned, the first SpeechBubble found under the parent is used.
		if(!speechBubble && transform.parent) {
			speechBubble = transform.parent.GetComponentInChildren<SpeechBubble>();
		}

		if(!speechBubble) {
			Debug.LogError("SpeechTrigger has no SpeechBubble referenced");
		}

		// An AudioSource on this object or a parent wins over one on a child.
		_audioSource = GetComponentInParent<AudioSource>();
		if(!_audioSource) {
			_audioSource = GetComponentInChildren<AudioSource>();
		}
	}

	public override void Update () {
		base.Update();

		if(!ignore && speechBubble) {
			if(CutsceneController.instance && CutsceneController.instance.cutsceneIsActive) {
				return;
			}

			if(showAnimation) {
				// Hiding only happens after the animation was seen visible at least once, so a
				// newly requested animation that has not appeared yet does not close the bubble.
				if(speechBubble.visible && speechBubble.currentSpeechAnimation) {
					if(speechBubble.currentSpeechAnimation.visible && !_speechAnimAppeared) {
						_speechAnimAppeared = true;
					}
					if(_speechAnimAppeared) {
						if(_waitForRetrigger) {
							if(!ignoreHide) {
								// The animation hides itself when it completes, which closes the
								// bubble here.
								if(!speechBubble.currentSpeechAnimation.visible) {
									Hide();
								}
							}
						}
					}
				}
			}

			if(!ignoreShow && playerIsPresent && !_waitForRetrigger) {
				if(!speechBubble.visible) {
					speechBubble.Show();

					if(soundOnShow && _audioSource) {
						_audioSource.PlayOneShot(soundOnShow);
					}

					if(playMusicEnter != MusicQueue.None) {
						MusicController.instance.QueueMusic(playMusicEnter);
					}
					if(stopMusicEnter != MusicQueue.None) {
						MusicController.instance.DequeueMusic(stopMusicEnter);
					}

					// The flag stays set while the player stays inside, so this block runs only
					// once per entry.
					if(requireRetrigger) {
						_waitForRetrigger = true;
					}

					if(!showAnimation) {
						if(useIdleText) {
							if(idleText.Count > 0) {
								// Random.Range with ints excludes the maximum, so three entries
								// give indexes 0 to 2.
								speechBubble.SetTextKey(idleText[Random.Range(0, idleText.Count)]);
							}
						}
					}
				}

				if(showAnimation) {
					// This runs every frame while the player is present, so a hidden animation is
					// shown again.
					if(!speechBubble.currentSpeechAnimation || !speechBubble.currentSpeechAnimation.visible) {
						speechBubble.ShowAnimation(animationIndex);
					}
				}
			} else if (!ignoreHide && !playerIsPresent) {
				// Leaving clears the retrigger wait, so the next entry can show again.
				_waitForRetrigger = false;
				if(speechBubble.visible) {
					Hide();
				}
			}
		}
	}

	public void Hide() {
		_speechAnimAppeared = false;
		speechBubble.Hide();

		if(playMusicExit != MusicQueue.None) {
			MusicController.instance.QueueMusic(playMusicExit);
		}

		if(stopMusicExit != MusicQueue.None) {
			MusicController.instance.DequeueMusic(stopMusicExit);
		}
	}

	/// <summary>
	/// Unlike Hide, this changes no music. Disabling the component stops Update, and clearing
	/// playerIsPresent stops any show on re-enable until presence is set again.
	/// </summary>
	public void ToggleOff(bool hide = true) {
		if(hide && speechBubble) {
			_waitForRetrigger = false;
			if(speechBubble.visible) {
				_speechAnimAppeared = false;
				speechBubble.Hide();
			}
		}

		enabled = false;
		playerIsPresent = false;
	}
}
