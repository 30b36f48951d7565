/*
 * Returns to the title screen when the "credits" channel reports "finished", or "textfinished"
 * when backToStart is set, and unsubscribes when destroyed.
 */
using UnityEngine;

public class CreditsTest : MonoBehaviour {
	public bool hardwarBackWorks;
	public bool backToStart;

	public void Start() {
		Messenger.instance.Subscribe("credits",OnCreditsMessage);
	}

	public void OnCreditsMessage(Message message) {
		if(message.message == "finished" || (message.message == "textfinished" && backToStart)) {
			GoToTitle();
		}
	}

	public void OnDestroy() {
		if(Messenger.instance) Messenger.instance.Unsubscribe("credits",OnCreditsMessage);
	}

	public void GoToTitle() {
		SceneLoader.Load("TitleScreen");
	}
}
