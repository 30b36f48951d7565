/*
 * Steps one jewel through its states, checked in priority order each frame: collected, sighted,
 * appeared. A jewel appears once its rock is gone or dead, and catches the scientist's eye when he
 * comes within 20 units while following. It then walks him to itself and is collected when he
 * touches it. Collection reports the id to PuzzleRocks and resumes following, and the jewel
 * removes itself two seconds later.
 */
using UnityEngine;

public class RockJewel : MonoBehaviour {
	public int id;
	public ChoppableRock rock;
	public bool appeared;
	public bool sighted;
	public bool collected;
	public NPC scientist;
	public GameObject image;

	private PuzzleRocks _puzzleRocks;
	private AudioSource _audioSource;
	private float _destroyCounter;

	private void Start () {
		_puzzleRocks = FindObjectOfType<PuzzleRocks>();
		_audioSource = GetComponent<AudioSource>();
	}
	
	private void Update () {
		// Make sure not to destroy it before the rock itself is destroyed
		// or you cannot walk over it anymore!
		if (collected) {
			if (_destroyCounter > 0) {
				_destroyCounter -= Time.deltaTime;
			} else {
				Destroy(gameObject);
			}
		} else if (sighted) {
			// Walk to the gem
			if (!scientist.moving) {
				// The walk is reissued whenever he stops, until the trigger registers the
				// collection.
				scientist.WalkToPoint(transform.position);
			}
		} else if (!appeared && (!rock || rock.dead)) {
			appeared = true;
		} else if (appeared && scientist.followPlayer && 
		           Vector3.Distance(scientist.transform.position, transform.position) < 20f) {
			scientist.followPlayer = false;
			scientist.WalkToPoint(transform.position);
			scientist.SetStickman(StickmanVariant.Happy, false);
			sighted = true;
		}
	}

	private void OnTriggerEnter(Collider collider) {
		// Touches before the jewel has appeared, or after it is collected, are ignored, so each
		// jewel reports its id once.
		if (!collected && collider.tag == "Scientist" && appeared) {
			scientist.followPlayer = true;
			_audioSource.Play();
			_puzzleRocks.CollectGem(id);
			collected = true;
			_destroyCounter = 2f;

			Destroy(image);

			scientist.SetStickman(scientist.defaultVariant);
		}
	}
}
