using UnityEngine;
using System.Collections;

/// <summary>
/// A class to take care of the Farmer interacting with the wilted tree.
/// </summary>
public class FarmerTree : MonoBehaviour{
	/// <summary>
	/// The farmer.
	/// </summary>
	public NPC farmer;
	
	/// <summary>
	/// The target position for the farmer.
	/// </summary>
	public Transform farmerTarget2;
	
	public InkDestroy inkDestroy;
	
	private DeadTree _deadTree;
	
	private bool _farmerArrived;
	
	/// <summary>
	/// When the object is initialized.
	/// </summary>
	private void Start(){
		_deadTree = GetComponent< DeadTree >();
	}
	
	/// <summary>
	/// Farmer grows the tree.
	/// </summary>
	public IEnumerator FarmerGrowTree(){
		// Polls every frame until the tree starts glowing.
		while (_deadTree.glowing == false){
			yield return null;
		}
		yield return new WaitForSeconds(1);
		
		// Ending and restarting the cinematic refocuses the camera on the tree.
		MainCamera.instance.EndCinematic(true);
		MainCamera.instance.StartCinematic(transform, 0, true);
		CutsceneController.instance.Reset();
		yield return new WaitForSeconds(1.25f);
		
		Messenger.instance.Publish("level1", new Message(this, "wateringcan"));
		yield return new WaitForSeconds(1);
		
		MainCamera.instance.UpdateCinematic(transform.position + new Vector3(0, 10, 0), 0.8f);
		farmer.speechBubble.Hide();
		
		// The target scale is the current scale plus (2, 3, 2).
		_deadTree.Grow(transform.localScale + new Vector3(2, 3, 2), 2);
		// This multiplies on every run of the coroutine, so the damage is tripled again each time
		// it runs.
		inkDestroy.damage *= 3;
		
		yield return new WaitForSeconds(2);
		farmer.WalkToPoint(farmerTarget2.position);
		
		yield return new WaitForSeconds(1);
		MainCamera.instance.EndCinematic(true);
	}
	
	
	/// <summary>
	/// Called when the trigger is entered.
	/// </summary>
	private void OnTriggerEnter(Collider other){
		// Only the first object tagged Farmer starts the sequence.
		if (_farmerArrived == false && other.tag == "Farmer"){
			_farmerArrived = true;
			StartCoroutine(FarmerGrowTree());
		}
	}
}
