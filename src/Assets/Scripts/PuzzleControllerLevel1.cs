/*
 * Runs level 1's world state from Messenger events. Start counts the trees and rats, subscribes to
 * the "tree", "rat", "pitrat" and "level1" channels and tints the ground evil. Tree glow messages
 * blend the camera background and ground toward the good colour and fade the clouds, and all trees
 * glowing grants a secret stickman. Killing every rat calls SetSafe, which starts the safe
 * cutscene and re-enables the NPC speech. The pit-rat handlers swap all five NPCs between panic
 * and thanks, and the heart cutscene plays only once safe.
 */
using UnityEngine;

public class PuzzleControllerLevel1 : MonoBehaviour {
	public NPC scientist;
	public NPC chef;
	public NPC miner;
	public NPC farmer;
	public NPC fisherman; 

	public Color evilGroundColor;
	public Color goodGroundColor;

	public Renderer[] tintableGround; 

	/// <summary>
	/// Trees, clouds and rats are found once in Start, so any spawned later are not counted.
	/// </summary>
	private TreeBehavior[] _trees;
	private int _totalTrees;
	private bool _allTreesGlowing;
	private bool _safe;
	/// <summary>
	/// Fixed at Start; OnRatMessage compares the kill count against it.
	/// </summary>
	private int _totalRats;
	private int _ratsKilled;
	private Cloud[] _clouds;
	
	// Cutscene when Chef finds out the heart is back
	public Cutscene chefHeartCutscene;

	public Checkpoint finalCheckPoint; 

	// AudioClips
	public AudioClip farmerGreet;
	public AudioClip chefCelebrate;
	public AudioClip minerGreet;
	public AudioClip scientistGreet;
	public AudioClip fishermanGreet;

	// AudioClips
	public AudioClip farmerPanic;
	public AudioClip chefPanic;
	public AudioClip minerPanic;
	public AudioClip scientistPanic;
	public AudioClip fishermanPanic;

	// Stick man reward for saving the trees
	public TextAsset treeRewardStickman;

	/* Use this for initialization */
	private void Start() {
		// Get all the trees in the scene
		_trees = FindObjectsOfType<TreeBehavior>();
		_clouds = FindObjectsOfType<Cloud>();
		_totalTrees = _trees.Length;
		// Save the total number of rats that need to be killed
		_totalRats = FindObjectsOfType<EnemyRat>().Length;

		// Subscribe to listen for messages
		Messenger.instance.Subscribe("tree", OnTreeMessage);
		Messenger.instance.Subscribe("rat", OnRatMessage);
		Messenger.instance.Subscribe("pitrat", OnPitRatMessage);
		Messenger.instance.Subscribe("level1", OnLevel1Message);

		// Set the color to the evil ground color
		MainCamera.instance.SetBackgroundColor(evilGroundColor);
		for (int i = 0; i < tintableGround.Length; i++) {
			tintableGround[i].material.color = evilGroundColor; 
		}
	}

	/* Give a stickman as a reward for glowing all the trees */
	private void OnTreeMessage(Message message) {
		if (!_allTreesGlowing && message.message == "glow") {
			// A float, so the division below gives a fraction, not integer division.
			float glowingTrees = 0.000f;
			bool finished = true;
			foreach (TreeBehavior tree in _trees) {
				if (!tree.glowing) {
					finished = false;
				} else {
					glowingTrees++;
				}
			}

			// Example: 3 of 12 trees glowing gives 0.25, so the background and ground move a
			// quarter of the way from evil to good.
			float progress = glowingTrees / _totalTrees;

			foreach (Cloud cloud in _clouds) {
				// The null test skips any cloud destroyed since Start.
				if (cloud)
				{
					cloud.SetFadeProgress(progress);
				}
			}

			Color newBackground = Color.Lerp(evilGroundColor, goodGroundColor, progress);
			MainCamera.instance.SetBackgroundColor(newBackground);
			for (int i = 0; i < tintableGround.Length; i++) {
				tintableGround[i].material.color = newBackground; 
			}

			// The tint is still applied on every glow even when not finished, so the colour tracks
			// progress step by step.
			if (!finished) {
				return;
			}

			// Setting this flag and unsubscribing both make sure the reward is granted only once.
			_allTreesGlowing = true;
			
			GameScreen.instance.GiveSecretStickman(treeRewardStickman);

			// Unsubscribe from the tree message since we don't need it anymore
			if (Messenger.instance) {
				Messenger.instance.Unsubscribe("tree", OnTreeMessage);
			}
		}
	}

	/* Start the finale scene when all rats are killed */
	private void OnRatMessage(Message message) {
		if (message.message == "killed") {
			_ratsKilled++;
		}

		// Checked on every rat message, not only "killed". Example: with 5 rats, the fifth
		// "killed" calls SetSafe, and _safe blocks any further call. With zero rats, the first rat
		// message of any kind calls it.
		if (_ratsKilled >= _totalRats && !_safe) {
			SetSafe();
		}
	}

	/// <summary>
	/// Public, so code elsewhere can also mark the level safe. It sets _safe, which the "complete"
	/// pit-rat case needs before it plays the heart cutscene.
	/// </summary>
	public void SetSafe() {
		_safe = true;
		// If no Messenger exists, the cutscene and unsubscribe are skipped, but the NPC speech
		// settings below still change.
		if (Messenger.instance) {
			// Publish a message to start the cutscene
			Messenger.instance.Publish("cutscene", new Message(this, "Level1SafeCutscene"));
			// Unsubscribe from the rat message since we don't need it anymore
			Messenger.instance.Unsubscribe("rat", OnRatMessage);
		}

		farmer.speechTrigger.ignore = false;
		chef.speechTrigger.ignore = false;
		
		// Only the miner has requireRetrigger and showAnimation changed here; the chef and farmer
		// only have ignore cleared.
		miner.speechTrigger.showAnimation = false;
		miner.speechTrigger.useIdleText = true;
		miner.speechTrigger.soundOnShow = minerGreet;
		miner.speechTrigger.requireRetrigger = false;
		
		scientist.speechTrigger.ignore = false;
		scientist.speechTrigger.useIdleText = true;
		scientist.speechTrigger.soundOnShow = scientistGreet;
		
		fisherman.speechTrigger.ignore = false;
		fisherman.speechTrigger.useIdleText = true;
		fisherman.speechTrigger.soundOnShow = fishermanGreet;
	}

	private void OnPitRatMessage(Message message) {
		switch (message.message) {
			// Every NPC turns sad, with its panic sound and the "WatchOut" line in place of its
			// idle text.
			case "appear":
				// Set NPCs to panic
				chef.SetStickman(StickmanVariant.Sad);
				chef.speechTrigger.soundOnShow = chefPanic;
				chef.speechTrigger.useIdleText = false;
				chef.speechBubble.SetTextKey("WatchOut");
				farmer.SetStickman(StickmanVariant.Sad);
				farmer.speechTrigger.soundOnShow = farmerPanic;
				farmer.speechTrigger.useIdleText = false;
				farmer.speechBubble.SetTextKey("WatchOut");
				scientist.SetStickman(StickmanVariant.Sad);
				scientist.speechTrigger.soundOnShow = scientistPanic;
				scientist.speechTrigger.useIdleText = false;
				scientist.speechBubble.SetTextKey("WatchOut");
				miner.SetStickman(StickmanVariant.Sad);
				miner.speechTrigger.soundOnShow = minerPanic;
				miner.speechTrigger.useIdleText = false;
				miner.speechBubble.SetTextKey("WatchOut");
				fisherman.SetStickman(StickmanVariant.Sad);
				fisherman.speechTrigger.soundOnShow = fishermanPanic;
				fisherman.speechTrigger.useIdleText = false;
				fisherman.speechBubble.SetTextKey("WatchOut");
				break;
			case "complete":
				// turn off level1 reload checkpoint
				finalCheckPoint.levelReload = null;
				
				// If the rats aren't all dead yet, nothing here restores the NPCs and they stay on
				// the panic setup.
				if (_safe) {
					CutsceneController.instance.StartCutscene(chefHeartCutscene);
					
					// Set the NPCs back to happy
					chef.defaultVariant = StickmanVariant.Happy;
					chef.SetVariantToDefault();
					chef.speechTrigger.soundOnShow = chefCelebrate;
					chef.speechTrigger.useIdleText = false;
					chef.speechBubble.SetTextKey("Thanks");
					farmer.defaultVariant = StickmanVariant.Happy;
					farmer.SetVariantToDefault();
					farmer.speechTrigger.soundOnShow = farmerGreet;
					farmer.speechTrigger.useIdleText = false;
					farmer.speechBubble.SetTextKey("Thanks");
					scientist.defaultVariant = StickmanVariant.Happy;
					scientist.SetVariantToDefault();
					scientist.speechTrigger.soundOnShow = scientistGreet;
					scientist.speechTrigger.useIdleText = false;
					scientist.speechBubble.SetTextKey("Thanks");
					miner.defaultVariant = StickmanVariant.Happy;
					miner.SetVariantToDefault();
					miner.speechTrigger.soundOnShow = minerGreet;
					miner.speechTrigger.useIdleText = false;
					miner.speechBubble.SetTextKey("Thanks");
					fisherman.defaultVariant = StickmanVariant.Happy;
					fisherman.SetVariantToDefault();
					fisherman.speechTrigger.soundOnShow = fishermanGreet;
					fisherman.speechTrigger.useIdleText = false;
					fisherman.speechBubble.SetTextKey("Thanks");
				}
				break;
		}
	}

	private void OnLevel1Message(Message message) {
		switch (message.message) {
			// WateringCan also listens for this message on the same channel and plays its pour
			// animation.
			case "wateringcan":
				chef.speechTrigger.useIdleText = false;
				chef.speechBubble.SetTextKey("BeCareful");
				farmer.speechTrigger.soundOnShow = farmerGreet;
				farmer.speechTrigger.useIdleText = false;
				farmer.speechBubble.SetTextKey("Thanks");
				scientist.speechTrigger.useIdleText = false;
				scientist.speechBubble.SetTextKey("BeCareful");
				miner.speechTrigger.useIdleText = false;
				miner.speechBubble.SetTextKey("BeCareful");
				fisherman.speechTrigger.useIdleText = false;
				fisherman.speechBubble.SetTextKey("BeCareful");
				break;
		}
	}

	/// <summary>
	/// Removes all four handlers, including any already removed earlier.
	/// </summary>
	private void OnDestroy() {
		if (Messenger.instance) {
			Messenger.instance.Unsubscribe("level1", OnLevel1Message);
			Messenger.instance.Unsubscribe("tree", OnTreeMessage);
			Messenger.instance.Unsubscribe("rat", OnRatMessage);
			Messenger.instance.Unsubscribe("pitrat", OnPitRatMessage);
		}
	}
}
