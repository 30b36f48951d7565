/*
 * Holds the scientist's gear until every listed rock is dead. After that it walks him to the gear,
 * sends him home with a "Thanks" when he reaches it and re-enables his speech on arrival. Before
 * then, an "activated" scientist message makes him look sad.
 */
using UnityEngine;
using System.Collections;

public class ScientistGear : MonoBehaviour {
	public NPC scientist;
	public Transform scientistHouse;
	public ChoppableRock[] rocks;

	private bool _rocksDestroyed;

	private void Start() {
		Messenger.instance.Subscribe("scientist", OnScientistMessage);
	}

	// Update is called once per frame
	public void Update() {
		if (!_rocksDestroyed) {
			// Reset to false by the first live rock; with an empty rocks array the gear is freed
			// on the first Update.
			bool destroyed = true;

			foreach (ChoppableRock rock in rocks) {
				if (!rock.dead) {
					destroyed = false;
					break;
				}
			}

			_rocksDestroyed = destroyed;

			if (_rocksDestroyed) {
				// Walk to the gear
				scientist.SetStickman(StickmanVariant.Happy);
				scientist.rigidbody.isKinematic = true;
				scientist.cutsceneSpeedMod = 0.7f;
				scientist.WalkToPoint(transform.position);
			}
		}
	}

	public void OnTriggerEnter(Collider other) {
		if (other.tag == "Scientist") {
			// The coroutine walks him home, hides the gear's children and waits for him to arrive
			// before re-enabling his speech and destroying this object.
			StartCoroutine(ReturnToHouse());
		}
	}

	private IEnumerator ReturnToHouse() {
		// Walk back to the house
		scientist.WalkToPoint(scientistHouse.position);
		scientist.speechBubble.SetTextKey("Thanks");
		scientist.speechBubble.Show(2.5f);

		for (int i = 0; i < transform.childCount; i++) {
			// Only the children are deactivated; deactivating this object itself would stop the
			// coroutine that is still waiting.
			transform.GetChild(i).gameObject.SetActive(false);
		}

		// Wait until he's home
		while (Vector3.SqrMagnitude(scientistHouse.position - scientist.transform.position) > 16) {
			yield return null;
		}

		// Now he's back at home
		scientist.speechTrigger.ignore = false;

		// Destroy the gear and yourself
		Destroy(gameObject);
	}

	private void OnScientistMessage(Message message) {
		if (!_rocksDestroyed) {
			if (message.message == "activated") {
				scientist.SetStickman(StickmanVariant.Sad);
			}
		}
	}

	private void OnDestroy() {
		if (Messenger.instance) {
			Messenger.instance.Unsubscribe("scientist", OnScientistMessage);
		}
	}
}
