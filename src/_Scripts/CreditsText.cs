/*
 * Scrolls the credits upward at speed units per second until lastObject rises above top. It then
 * publishes "textfinished" on "credits" once, disables itself, and optionally loads the title
 * screen five seconds later.
 */
using UnityEngine;
using System.Collections;

public class CreditsText : MonoBehaviour {

	public float speed = 0.3f;
	public Transform lastObject;
	public Transform top;

	public bool titleScreenOnEnd = false;

	void Update() {
		transform.position += Vector3.up * speed * Time.deltaTime;
		if(lastObject && top) {
			if(lastObject.transform.position.y > top.transform.position.y) {
				Messenger.instance.Publish("credits", new Message(this,"textfinished"));
				enabled = false;
				if(titleScreenOnEnd) {
					StartCoroutine(GoToTitleScreen());
				}
			}
		}
	}

	IEnumerator GoToTitleScreen() {
		yield return new WaitForSeconds(5);
		SceneLoader.Load("TitleScreen");
	}
}
