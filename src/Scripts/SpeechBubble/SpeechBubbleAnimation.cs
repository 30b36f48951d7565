/*
 * One selectable speech animation. Show activates it and plays initialState. Complete tells
 * listening SpeechBubbles on the speech channel and then deactivates the animation.
 */
using UnityEngine;

public class SpeechBubbleAnimation : MonoBehaviour {
	public bool visible;
	public string initialState;

	[HideInInspector]
	public Animator animator;

	void Awake() {
		animator = GetComponent<Animator>();
	}

	public void Show() {
		visible = true;
		gameObject.SetActive(true);
		if(animator && !string.IsNullOrEmpty(initialState)) {
			animator.Play(initialState);
		}
	}

	public void Hide() {
		visible = false;
		gameObject.SetActive(false);
	}

	public void Complete() {
		Messenger.instance.Publish("speech", new Message(this, "complete"));
		Hide();
	}
}
