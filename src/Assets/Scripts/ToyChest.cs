/*
 * An interactable chest that opens only once, giving an optional secret stickman drawing and
 * revealing its puzzle piece after a delay.
 */
using UnityEngine;
using System.Collections;

public class ToyChest : InteractableObject {
	
	public GameObject puzzlePiece;
	public TextAsset rewardDrawing;
	bool _opened;
	
	public override void OnInteraction()
	{
		if(!_opened) {
			base.OnInteraction();
			StartCoroutine(EnablePuzzle());
			// Set right after the first interaction, so every later interaction does nothing.
			_opened = true;
			if(rewardDrawing) {
				GameScreen.instance.GiveSecretStickman(rewardDrawing);
			}
		}
	}
	
	public IEnumerator EnablePuzzle()
	{
		// The puzzle piece appears 1.5 seconds after opening.
		yield return new WaitForSeconds(1.5f);
		puzzlePiece.SetActive(true);
	}
}
