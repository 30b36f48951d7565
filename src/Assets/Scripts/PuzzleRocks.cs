/*
 * Tracks the level 2 gem puzzle. CollectGem records jewel ids and lights their gem icons, and four
 * gems send the scientist down the nearest jewel path. The trigger handlers note whether the
 * player and scientist are in the area, and Update starts the "TransformRocks" cutscene once both
 * are present with four gems. "level2" messages pause the scientist's following at a hole or
 * stagger the rocks turning brown. After the player dies, a coroutine resumes following once they
 * come close again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PuzzleRocks : MonoBehaviour {
	/// <summary>
	/// PotionPuzzleController reads this list's count and finalCutsceneTriggered to pace its own
	/// sequence.
	/// </summary>
	public List<int> gemsCollected = new List<int>();
	public bool playerPresent;
	public bool scientistPresent;
	public ChoppableRock[] grayBrownRocks;
	public bool finalCutsceneTriggered;
	public NPC scientist;
	public MeshRenderer[] gems;
	/// <summary>
	/// Set when a hole interrupts following; CheckForFollow or the post-death coroutine clears it
	/// and resumes.
	/// </summary>
	public bool needFollow;
	public Transform scientistHouse;

	public AudioClip[] scientistSounds;

	public List<Transform> pathJewel1;
	public List<Transform> pathJewel2;
	public List<Transform> pathJewel3;
	public List<Transform> pathJewel4;

	protected bool _followMeCutscene = false;
	private bool _checkingForPostDeathFollow;

	private void Awake() {
		Messenger.instance.Subscribe("level2", OnLevel2Message);

		foreach (MeshRenderer gem in gems) {
			// Every gem starts black and turns white as its id is collected.
			gem.material.color = Color.black; 
		}
	}

	private void OnLevel2Message(Message message) {
		switch (message.message) {
			case "hole":
				if (scientist.followPlayer)
				{
					scientist.followPlayer = false;
					needFollow = true;
				}
				break;
			case "brownrocks":
				for (int i = 0; i < grayBrownRocks.Length; i++) {
					// Staggers the rocks by a quarter second each: rock 0 at 0 s, rock 3 at 0.75
					// s.
					grayBrownRocks[i].TurnBrown(i * 0.25f);
				}
				break;
		}
	}

	/// <summary>
	/// Public so other code can resume following; it does nothing unless a hole stopped it.
	/// </summary>
	public void CheckForFollow() {
		if (needFollow) {
			needFollow = false;
			scientist.followPlayer = true;
		}
	}

	private void Update() {
		if (!finalCutsceneTriggered && playerPresent && scientistPresent && gemsCollected.Count == 4) {
			finalCutsceneTriggered = true;
			Messenger.instance.Publish("cutscene", new Message(this, "TransformRocks"));
		}

		// The _checkingForPostDeathFollow flag keeps more than one waiting coroutine from
		// starting.
		if (needFollow && Player.instance.isDead && !_checkingForPostDeathFollow) {
			StartCoroutine(FollowPlayerWhenClose());
		}
	}

	private IEnumerator FollowPlayerWhenClose() {
		_checkingForPostDeathFollow = true;

		// 300 is about 17.3 squared, so this waits for the player to come within about 17.3 units,
		// or for needFollow to be cleared elsewhere.
		while (needFollow && (Player.instance.transform.position - scientist.transform.position).sqrMagnitude > 300) {
			yield return null;
		}

		CheckForFollow();

		_checkingForPostDeathFollow = false;
	}

	private void OnTriggerEnter(Collider collider) {
		if (collider.tag == "Player") {
			playerPresent = true;
		}

		if (collider.tag == "Scientist") {
			scientistPresent = true;
		}
	}

	private void OnTriggerExit(Collider collider) {
		if (collider.tag == "Player") {
			playerPresent = false;
		}

		if (collider.tag == "Scientist") {
			scientistPresent = false;
		}
	}

	/// <summary>
	/// Ids are 1-based: id n lights gems[n - 1], so ids must run from 1 to gems.Length. Every call
	/// adds an entry, so the count goes up per call, not per distinct id.
	/// </summary>
	public void CollectGem(int id) {
		gemsCollected.Add(id);
		gems[id - 1].material.color = Color.white;

		if (gemsCollected.Count >= 4) {
			StartCoroutine(ScientistFollowMe());
		}
	}

	private IEnumerator ScientistFollowMe() {
		scientist.SetStickman(StickmanVariant.Happy);
		// Random.Range with ints excludes the upper bound, so any clip index can be chosen.
		scientist.audioSource.PlayOneShot(scientistSounds[Random.Range(0, scientistSounds.Length)]);
		scientist.followPlayer = false;
		scientist.cutsceneSpeedMod = 1;
		scientist.speechBubble.Hide();
		yield return new WaitForSeconds(1f);
		scientist.speechBubble.SetTextKey("FollowMe", 36);
		scientist.speechBubble.Show();
		yield return new WaitForSeconds(1.5f);
		scientist.speechBubble.Hide();

		List<Transform> path = null;
		float minDistance = 100000f;
		// Each path must hold at least one waypoint, since only its first point is compared with
		// the scientist's position.
		List<List<Transform>> paths = new List<List<Transform>>() {pathJewel1, pathJewel2, pathJewel3, pathJewel4};

		for (int i = 0; i < paths.Count; i++) {
			float distance = Vector3.Distance(paths[i][0].position, scientist.transform.position);
			if (distance < minDistance) {
				minDistance = distance;
				path = paths[i];
			}
		}

		scientist.WalkOnPath(path);
	}

	private void OnDestroy() {
		if (Messenger.instance) {
			Messenger.instance.Unsubscribe("level2", OnLevel2Message);
		}
	}
}
