/*
 * Runs the scientist's potion scene once all four gems are in. It begins when the scientist enters
 * this trigger. PotionSequence is a coroutine that waits in turn for him to arrive, for the player
 * to come near and for the final cutscene flag in PuzzleRocks. Between the waits it plays the
 * smoke, reveals the potion and makes him follow the player.
 */
using UnityEngine;
using System.Collections;

public class PotionPuzzleController : MonoBehaviour {
	public PuzzleRocks rocks;
	public ParticleSystem smoke;
	public NPC scientist;
	public AudioClip letsGoSound;
	public Collider collider;

	private void Awake () {
		collider = GetComponent<Collider>();
	}

	private IEnumerator Start () {
		// Smoke starts playing in the scene, and is stopped together with its child systems after
		// one second.
		yield return new WaitForSeconds(1);
		smoke.Stop(true);
	}
	
	public void OnTriggerEnter (Collider other) {
		if (rocks.gemsCollected.Count >= 4 && other.tag == "Scientist") {
			// Disabling the trigger keeps the sequence from starting again on later entries.
			collider.enabled = false;

			StartCoroutine(PotionSequence());
		}
	}

	private IEnumerator PotionSequence () {
		// He is kinematic during the walk into the circle and becomes non-kinematic again just
		// before he starts following the player.
		scientist.rigidbody.isKinematic = true;
		scientist.pathWalking = false;
		scientist.StopMovement();

		// Make sure to stay in the circle
		Vector3 target = transform.position + new Vector3(4f, 0f, -9);
		// Keeps the target at his own height so the walk stays level.
		target.y = scientist.transform.position.y;

		scientist.WalkToPoint(target);

		// Wait until he's arrived
		while (scientist.movingTowardTarget) {
			yield return null;
		}

		smoke.Play();
		yield return new WaitForSeconds(2.5f);

		// Wait until the player is close again
		while (Vector3.SqrMagnitude(Player.instance.transform.position - target) > 144) {
			yield return null;
		}

		// Scientist completes the speech animation
		scientist.speechBubble.currentSpeechAnimation.animator.SetTrigger("HideProgress");
		scientist.speechBubble.hideOnComplete = true;

		// Unparent the potion and play the animation to show it
		CarriedObject potion = scientist.GetComponentInChildren<CarriedObject>();
		potion.animator.SetTrigger("Appear");

		smoke.Stop();

		scientist.WalkToPoint(transform.position + new Vector3(15, 0f, -3f));

		yield return new WaitForSeconds(1.25f);

		// Show another message to follow him
		scientist.speechBubble.SetTextKey("LetsGo");
		scientist.rigidbody.isKinematic = false;
		scientist.audioSource.PlayOneShot(letsGoSound);
		scientist.speechBubble.Show(1.5f);
		scientist.followPlayer = true;

		yield return new WaitForSeconds(10f);

		// After the 10-second wait, if the rock cutscene still hasn't fired, he repeats the call
		// with the gear animation until PuzzleRocks sets the flag.
		if (!rocks.finalCutsceneTriggered) {
			scientist.audioSource.PlayOneShot(letsGoSound);
			scientist.speechBubble.ShowAnimation(0, "SpeechBubbleAnimLv2Scientist_Gear");

			while (!rocks.finalCutsceneTriggered) {
				yield return null;
			}

			scientist.speechBubble.Hide();
		}
	}
}
