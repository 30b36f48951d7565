/*
 * Waits for the garden to be rained on, then plays the carrot cutscene three seconds later. A
 * "toggleactive" message carrying "carrot" first shows the carrot and publishes "destroy" for the
 * "carrot" object. The next such message hides the carrot, shows the fake carrot and adds a carrot
 * to the stew.
 */
using UnityEngine;
using System.Collections;

public class FarmerPuzzleLevel4 : MonoBehaviour {

	public CarriedObject carrot;
	public GameObject fakecarrot;
	public RainableAnimationTrigger garden;
	public Level4Stew stew;
	public NPC farmer;
	public Cutscene carrotCutscene;

	public bool gardenHasGrown;

	void Start () {
		farmer = GetComponent<NPC>();
		carrot = GetComponentInChildren<CarriedObject>();
		carrot.gameObject.SetActive(false);
		Messenger.instance.Subscribe("toggleactive", OnToggleMessage);
	}

	void Update () {
		// Polling stops once the garden has grown, so the cutscene coroutine starts only once.
		if(!gardenHasGrown) {
			this.gardenHasGrown = garden.hasBeenRained;
			if(this.gardenHasGrown) {
				StartCoroutine("BeginPickup");
			}
		}
	}

	private IEnumerator BeginPickup () {
		yield return new WaitForSeconds(3f);
		CutsceneController.instance.StartCutscene(carrotCutscene);
	}
		
	void OnDestroy () {
		if(Messenger.instance) {
			Messenger.instance.Unsubscribe("toggleactive", OnToggleMessage);
		}
	}

	private void OnToggleMessage(Message message) {
		if(message.message == "carrot") {
			if(!carrot.gameObject.activeInHierarchy) {
				carrot.gameObject.SetActive(true);
				Messenger.instance.Publish("destroy", new Message(this, "carrot"));
			} else {
				fakecarrot.gameObject.SetActive(true);
				carrot.gameObject.SetActive(false);
				stew.AddIngredient(StewIngredient.Carrot);
			}
		}
	}
}
