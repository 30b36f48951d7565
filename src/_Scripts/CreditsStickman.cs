/*
 * Fills a credits placeholder with a stickman. It uses the player's or the friend's saved drawing,
 * or an NPC prefab chosen by type from CreditsController. It then drives two animators: one moves
 * the placeholder and one, on the drawing's distortion, uses the credits animator controller. An
 * optional material replaces the drawing and is scaled to its aspect ratio.
 */
using UnityEngine;
using System.Collections;

public class CreditsStickman : MonoBehaviour {

	public StickmanType stickmanType;

	public Material overrideMaterial;
	public string movementClipName = "default";
	public string actionClipName = "default";

	public GameObject landmark;

	private StickmanDrawing _stickmanDrawing;
	private NPC _npc;

	private Animator _movement, _stickman;

	// Use this for initialization
	void Start () {
		if(landmark) Destroy(landmark);
		if(stickmanType == StickmanType.Player || stickmanType == StickmanType.Friend) {
			// A friend placeholder is removed entirely when CreditsController recorded the friend
			// as not saved.
			if(!CreditsController.instance.friendIsAlive && stickmanType == StickmanType.Friend) {
				Destroy(gameObject);
				return;
			}
			DrawingData data;
			DrawingType type = stickmanType == StickmanType.Player? DrawingType.Stickman : DrawingType.Friend;

			if(SaveGameManager.instance.GetSelectedData(out data, type)) {
				// Built only when the save holds a selected drawing of the matching type.
				_stickmanDrawing = new GameObject().AddComponent<StickmanDrawing>();
				_stickmanDrawing.transform.parent = transform;
				_stickmanDrawing.gameObject.layer = gameObject.layer;
				_stickmanDrawing.transform.localPosition = Vector3.zero;
				_stickmanDrawing.transform.localScale = Vector3.one;
				_stickmanDrawing.name = _stickmanDrawing.ToString();
				_stickmanDrawing.LoadDrawing(data, false);
			}
		} else {
			switch(stickmanType) {
			case StickmanType.Scientist:
				_npc = ((Transform)Instantiate(CreditsController.instance.scientistPrefab)).gameObject.GetComponent<NPC>();
				break;
			case StickmanType.Miner:
				_npc = ((Transform)Instantiate(CreditsController.instance.minerPrefab)).gameObject.GetComponent<NPC>();
				break;
			case StickmanType.Chef:
				_npc = ((Transform)Instantiate(CreditsController.instance.chefPrefab)).gameObject.GetComponent<NPC>();
				break;
			case StickmanType.Fisherman:
				_npc = ((Transform)Instantiate(CreditsController.instance.fishermanPrefab)).gameObject.GetComponent<NPC>();
				break;
			// Any type not listed above, the farmer included, falls back to the farmer prefab.
			default:
				_npc = ((Transform)Instantiate(CreditsController.instance.farmerPrefab)).gameObject.GetComponent<NPC>();
				break;
			}
			_npc.transform.parent = transform;
			// NPC.Start is called directly instead of waiting for Unity, so its setup runs before
			// its stickman is read below.
			_npc.Start();
			_npc.transform.localPosition = Vector3.zero;
			_npc.transform.localScale = Vector3.one;

			_stickmanDrawing = _npc.stickman;
			_stickmanDrawing.transform.localPosition = Vector3.zero;
		}

		_movement = GetComponent<Animator>();
		_movement.Play(movementClipName);

		_stickmanDrawing.Start();
		_stickman = _stickmanDrawing.distortion.animator;
		// The drawing's animator controller is swapped for the shared credits controller, and
		// actionClipName is played as a state of that controller.
		_stickman.runtimeAnimatorController = CreditsController.instance.controller;
		_stickman.Play(actionClipName);

		if(overrideMaterial) {
			_stickmanDrawing.LoadImage(overrideMaterial, false);

			// Example: a 512×256 texture gives ratio 2 and scale (1, 0.5, 1), which the 0.82
			// factor turns into (0.82, 0.41, 0.82); the longer side always spans 0.82.
			float ratio = (float)overrideMaterial.mainTexture.width/(float)overrideMaterial.mainTexture.height;
			if(ratio < 1) {
				_stickmanDrawing.transform.localScale = new Vector3(ratio * 1f, 1f, 1f);
			} else {
				_stickmanDrawing.transform.localScale = new Vector3(1f, 1f/ratio, 1f);
			}
			_stickmanDrawing.transform.localScale *= 0.82f;
		}
	}

	public void ChangeMood(StickmanVariant mood) {
		// Only NPC stickmen without an override image change mood.
		if(!overrideMaterial && _npc) _npc.SetStickman(mood, true);
	}

	public void OnEnable() {
		StartCoroutine(WaitStartAnimation());
	}

	IEnumerator WaitStartAnimation() {
		// Waiting two end-of-frames lets Start assign both animators on the first enable; on every
		// later re-enable both clips are replayed from the start.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if(_movement && _stickman) {
			_movement.Play(movementClipName);
			_stickman.Play(actionClipName);
		}
	}
}
