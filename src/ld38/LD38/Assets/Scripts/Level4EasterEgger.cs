/*
 * Counts the bushlings at start. Once that many "grow" messages have arrived, it waits three
 * seconds, grants the secret stickman and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class Level4EasterEgger : MonoBehaviour {

	public TextAsset easterEgg;

	public int bushlingCount;
	public int bushlingsGrown;

	// Use this for initialization
	void Start () {
		bushlingCount = FindObjectsOfType<Bushling>().Length;
		Messenger.instance.Subscribe("bushling", OnBushlingMessage);
	}

	private void OnBushlingMessage(Message message) {
		if(message.message == "grow") {
			bushlingsGrown++;
		}
		// This is checked on every bushling message, so with no bushlings in the scene any
		// bushling message meets the count.
		if(bushlingsGrown >= bushlingCount) {
			StartCoroutine(RewardBushman());
		}
	}

	private IEnumerator RewardBushman() {
		yield return new WaitForSeconds(3f);
		GameScreen.instance.GiveSecretStickman(easterEgg);
		Destroy(gameObject);
	}

	public void OnDestroy() {
		if(Messenger.instance) {
			Messenger.instance.Unsubscribe("bushling", OnBushlingMessage);
		}
	}
}
