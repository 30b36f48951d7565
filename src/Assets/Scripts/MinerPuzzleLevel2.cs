/*
 * Drives the miner in the wall puzzle from the attached NPC's held tool. Update polls the active
 * tool each frame and tracks equip and unequip changes through the _hasPickaxe flag. On equip it
 * swaps the speech animation and celebrates, then walks the miner to walkDestination. Once the
 * walk timer runs out, it keeps setting the Chopping action until the wall reports dead. After
 * that, one pass restores the speech trigger and shows "Thanks", and Update does nothing more.
 */
using UnityEngine;

public class MinerPuzzleLevel2 : MonoBehaviour {
	private NPC _miner;
	private bool _hasPickaxe;

	public InteractableMiner wall;
	public Transform walkDestination;
	public AudioClip celebrate;
	public AudioClip sad;

	private bool _walkedToWall;
	private bool _wallIsBroken;
	/// <summary>
	/// Counts down only while the pickaxe is held, and it is never reset, so the walk happens on
	/// the first held frame and chopping can start about one second of holding later.
	/// </summary>
	private float _walkTimer = 1.0f;

	private void Start () {
		_miner = GetComponent<NPC>();
	}
	
	// Update is called once per frame
	private void Update () {
		// Once set, this flag is never cleared, so everything below runs only until the wall dies.
		if (!_wallIsBroken) {
			// If already equipped
			if (_hasPickaxe) {
				if (_miner.activeTool == null || _miner.activeTool.toolType != ToolType.Pickaxe) {
					// Cleared before the walk and chop checks below, so the chop branch sees the
					// loss in this same frame.
					_hasPickaxe = false;
					if (_miner.speechBubble && _miner.speechBubble.currentSpeechAnimation) {
						_miner.speechBubble.ShowAnimation(0, "NoPickaxe");
					}

					OnPickaxeUnequipped();
				}
				
				// Make sure we walk to the wall before we start chopping
				if (_walkTimer > 0) {
					_walkTimer -= Time.deltaTime;
					// _walkedToWall is never reset, so the miner walks to the wall at most once
					// even if the pickaxe is dropped and picked up again.
					if (!_walkedToWall) {
						_walkedToWall = true;
						if (_miner.speechBubble) {
							_miner.speechBubble.bubbleAlignment = HorizontalAlignment.Left;
						}

						_miner.WalkToPoint(walkDestination.transform.position);
					}
				} else if (!wall.dead && _hasPickaxe && !_miner.moving && _miner.currentAction != StickmanAction.Chopping) {
					_miner.SetInteractTarget(wall);

					_miner.SetAction(StickmanAction.Chopping);
				}
			}
			else if (_miner.activeTool != null && _miner.activeTool.toolType == ToolType.Pickaxe) {
				_hasPickaxe = true;
				if (_miner.speechBubble && _miner.speechBubble.currentSpeechAnimation) {
					// The speech trigger is muted only when an animation was showing, and it is
					// restored in the wall-dead block.
					_miner.speechTrigger.ignore = true;
					_miner.speechBubble.ShowAnimation(0, "MorePickaxes");
				}

				OnPickaxeEquipped();
			}

			if (wall.dead) {
				_wallIsBroken = true;
				if (_miner.speechBubble) {
					_miner.speechTrigger.ignore = false;
					_miner.speechTrigger.showAnimation = false;
					_miner.speechBubble.bubbleAlignment = HorizontalAlignment.Center;
					_miner.speechBubble.HideAnimation();
					_miner.speechBubble.SetTextKey("Thanks");
				}
			}
		}
	}

	/// <summary>
	/// Public so it can also be invoked from outside; here it runs once per detected equip.
	/// </summary>
	public void OnPickaxeEquipped() {
		_miner.SetInteractTarget(wall);
		
		_miner.activeHand = Hand.Left;
		_miner.SetStickman(StickmanVariant.Happy);
		_miner.audioSource.PlayOneShot(celebrate);
	}

	public void OnPickaxeUnequipped() {
		_miner.SetAction(StickmanAction.Idle);
		_miner.SetStickman(StickmanVariant.Sad);

		_miner.audioSource.PlayOneShot(sad);
	}
}
