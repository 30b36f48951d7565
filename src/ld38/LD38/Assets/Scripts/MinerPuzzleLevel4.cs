/*
 * Drives the miner through the coal puzzle. Once the dead tree is rained on and glowing above 5.5,
 * it waits two seconds and plays the walk-to-coal cutscene. WalkToCoalFinished then sets the miner
 * chopping the coal rock, and Update reissues that order until the rock dies, which plays the
 * walk-to-cauldron cutscene. A "coal" toggle message first shows the coal pile and publishes
 * "destroy"; the next one hides the pile and adds coal to the stew.
 */
using UnityEngine;
using System.Collections;

public class MinerPuzzleLevel4 : MonoBehaviour {

	public bool treeHasBeenGrown;

	public Cutscene walkToCoalCutscene;
	public Cutscene walkToCauldronCutscene;

	public DeadTree tree;
	public CarriedObject coalPile;
	public Level4Stew stew;
	public InteractableMiner coalRock;

	private NPC _miner;

	private bool _coalRockDestroyed;

	private bool _readyToChop;

	void Start () {
		_miner = GetComponent<NPC>();
		Messenger.instance.Subscribe("toggleactive", OnToggleMessage);
		coalPile.gameObject.SetActive(false);
	}
	
	void Update () {
		if(!treeHasBeenGrown) {
			treeHasBeenGrown = tree.hasBeenRained && tree.glowAmount > 5.5f;
			if(treeHasBeenGrown) {
				StartCoroutine(BeginWalkToCoal());
			}
		} else if(!_coalRockDestroyed){
			if(coalRock.dead) {
				_coalRockDestroyed = true;
				CutsceneController.instance.StartCutscene(walkToCauldronCutscene);
			} else {
				// Reissues the order only after WalkToCoalFinished has run, and only when the
				// miner has left the chopping action.
				if(_readyToChop && _miner.currentAction != StickmanAction.Chopping) {
					_miner.SetInteractTarget(coalRock);
					_miner.SetAction(StickmanAction.Chopping);
				}
			}
		}
	}

	private IEnumerator BeginWalkToCoal () {
		yield return new WaitForSeconds(2f);
		CutsceneController.instance.StartCutscene(walkToCoalCutscene);
	}

	public void WalkToCoalFinished () {
		_readyToChop = true;
		_miner.SetInteractTarget(coalRock);
		_miner.SetAction(StickmanAction.Chopping);
		_miner.speechTrigger.ignore = true;
		Animator anim = coalRock.GetComponentInChildren<Animator>();
		if(anim) {
			anim.SetTrigger("Hit");
		}
	}

	private void OnToggleMessage(Message message) {
		if(message.message == "coal") {
			if(!coalPile.gameObject.activeInHierarchy) {
				coalPile.gameObject.SetActive(true);
				Messenger.instance.Publish("destroy", new Message(this, "coal"));
			} else {
				coalPile.gameObject.SetActive(false);
				stew.AddIngredient(StewIngredient.Coal);
			}
		}
	}

	void OnDestroy () {
		if(Messenger.instance) {
			Messenger.instance.Unsubscribe("toggleactive", OnToggleMessage);
		}
	}
}
