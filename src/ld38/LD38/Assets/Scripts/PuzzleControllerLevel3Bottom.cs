/*
 * Runs the boss's control-panel routine. With no target set, Update sends the evil friend to the
 * button whenever a new enemy is on the elevator. Otherwise, on a timer, it picks Lever2 to spawn
 * a bat or Lever1 to spawn a rat. SetControlPanelTarget walks the friend over. Once
 * executingCutsceneAction clears, Update starts Interacting, fires the panel trigger and that
 * target's action, then walks the friend back.
 */
using UnityEngine;
using System.Collections;

public class PuzzleControllerLevel3Bottom : MonoBehaviour {
	public Animator controlPanel;
	public EvilFriend evilFriend;

	public Animator inkHand;
	public ElevatorGearBox elevatorBox;
	public Elevator elevator;

	public Animator monitors;

	public bool vatDestroyed;
	public bool friendEscaped;

	public int maxBatsSpawned = 2;

	private float _controlPanelDelay = 1.2f;
	/// <summary>
	/// The panel trigger fires when 0.5 seconds of this 1.2-second timer remain, which is 0.7
	/// seconds after interacting starts.
	/// </summary>
	private float _controlPanelDelayTimer = 1.2f;

	public int batsAlive;

	/// <summary>
	/// Until the first bat spawns, batsAlive is the inspector value rather than a scene count, and
	/// SpawnBat then removes every existing bat.
	/// </summary>
	private bool _firstBat = true;
	private float _actionDelay = 6f;
	/// <summary>
	/// The first decision comes after 2 seconds and each later one after _actionDelay, 6 seconds.
	/// </summary>
	private float _actionDelayTimer = 2f;

	public Transform friendWalkDefault;
	public Transform friendWalkLever1;
	public Transform friendWalkButton;
	public Transform friendWalkLever2;

	public ControlPanelTarget currentTarget;
	private bool _hasReachedTarget;
	private bool _hasHitTarget;

	private float _correctAnimTime = 2f;
	private float _correctAnimTimer = 2f;

	public bool lever1Trigger;
	public bool buttonTrigger;
	public bool lever2Trigger;

	public Transform vatRat;
	public Transform vatBat;
	public Transform vat;

	public bool bossFled;

	private bool _elevatorEnemySpawned;

	void Start () {
		evilFriend.SetYWalking(false);
	}

	void Update () {
		if(currentTarget != ControlPanelTarget.None) {
			if(evilFriend.executingCutsceneAction) {
				// While the friend is still busy this timer runs down; on expiry the target is
				// dropped and the friend is sent home. It is refilled only here, so any leftover
				// time carries over to the next target.
				_correctAnimTimer -= Time.deltaTime;
				if(_correctAnimTimer <= 0) {
					_correctAnimTimer = _correctAnimTime;
					SetControlPanelTarget(ControlPanelTarget.None);
				}
			} else {
				if(!_hasReachedTarget) {
					_hasReachedTarget = true;
					evilFriend.SetAction(StickmanAction.Interacting);
				} else if(_hasReachedTarget && _controlPanelDelayTimer > 0) {
					_controlPanelDelayTimer -= Time.deltaTime;
					// _hasHitTarget makes the panel trigger and the action fire only once per
					// target.
					if(!_hasHitTarget && _controlPanelDelayTimer <= 0.5f) {
						controlPanel.SetTrigger(currentTarget.ToString());
						// Lever1 queues a rat; Button sends the elevator's enemy up and allows
						// another rat; Lever2 queues a bat.
						switch(currentTarget) {
							case ControlPanelTarget.Lever1:
								SpawnElevatorEnemy();
								break;
							case ControlPanelTarget.Button:
								elevator.EnemyAscend(null);
								_elevatorEnemySpawned = false;
								break;
							case ControlPanelTarget.Lever2:
								SpawnAttackingEnemy();
								break;
						}
						_hasHitTarget = true;
					}
					if(_controlPanelDelayTimer <= 0) {
						evilFriend.cutsceneSpeedMod = 0.7f;
						evilFriend.WalkToPoint(friendWalkDefault.position);
						currentTarget = ControlPanelTarget.None;
					}
				}
			}
		} else {
			// A new enemy on the elevator takes priority over the timed choice and is checked
			// every frame.
			if(elevator.newCarriedEnemy != null) {
				//NEW ENEMY ON ELEVATOR
				SetControlPanelTarget(ControlPanelTarget.Button);
			} else if(_actionDelayTimer > 0) {
				_actionDelayTimer -= Time.deltaTime;
			} else {
				if(!_firstBat) {
					batsAlive = FindObjectsOfType<EnemyBat>().Length;
				}
				// With maxBatsSpawned 2 and one bat alive, Lever2 is chosen. With two bats alive,
				// an idle elevator and no rat pending, Lever1 is chosen. The timer resets even
				// when neither is chosen.
				if(batsAlive < maxBatsSpawned) {
					SetControlPanelTarget(ControlPanelTarget.Lever2);
				} else if(elevator.idle && !_elevatorEnemySpawned) {
					SetControlPanelTarget(ControlPanelTarget.Lever1);
				}
				_actionDelayTimer = _actionDelay;
			}
		}

		if(lever1Trigger) {
			lever1Trigger = false;
			SetControlPanelTarget(ControlPanelTarget.Lever1);
		}
		if(buttonTrigger) {
			buttonTrigger = false;
			SetControlPanelTarget(ControlPanelTarget.Button);
		}
		if(lever2Trigger) {
			lever2Trigger = false;
			SetControlPanelTarget(ControlPanelTarget.Lever2);
		}
	}

	private void SpawnCreature () {
		if(batsAlive < maxBatsSpawned) {
			SpawnAttackingEnemy();
		} else {
			SpawnElevatorEnemy();
		}
	}

	private void SpawnAttackingEnemy () {
		// Integer Random.Range excludes its maximum, so bats use Drip1 or Drip2 and rats use Drip3
		// or Drip4.
		int drip = UnityEngine.Random.Range(1, 3);
		inkHand.SetTrigger("Drip" + drip);
		monitors.SetTrigger("Bat");
		StartCoroutine("SpawnBat");
	}

	private void SpawnElevatorEnemy () {
		int drip = UnityEngine.Random.Range(3, 5);
		inkHand.SetTrigger("Drip" + drip);
		_elevatorEnemySpawned = true;
		monitors.SetTrigger("Rat");
		StartCoroutine("SpawnRat");
	}

	private IEnumerator SpawnRat() {
		yield return new WaitForSeconds(2.75f);
		// Skips the spawn if the controller was disabled during the 2.75-second wait.
		if(enabled) {
			Transform obj = (Transform)Instantiate(vatRat, vat.transform.position + new Vector3(0, 7, 0), Quaternion.Euler(35, 0, 0));
			obj.parent = transform.parent;
			obj.GetComponent<EnemyVatRat>().elevator = elevator;
		}
	}

	private IEnumerator SpawnBat() {
		if(_firstBat) {
			EnemyBat[] bats = FindObjectsOfType<EnemyBat>();
			foreach(EnemyBat bat in bats) {
				Destroy(bat.gameObject);
			}
			_firstBat = false;
		}
		yield return new WaitForSeconds(2.75f);
		if(enabled) {
			Transform obj = (Transform)Instantiate(vatBat, vat.transform.position + new Vector3(0, 7, 0), Quaternion.Euler(0, 0, 0));
			obj.parent = transform.parent;
			batsAlive++;
		}
	}

	private void SetControlPanelTarget (ControlPanelTarget target) {
		currentTarget = target;
		_controlPanelDelayTimer = _controlPanelDelay;
		_hasHitTarget = false;
		_hasReachedTarget = false;
		evilFriend.executingCutsceneAction = true;
		evilFriend.cutsceneSpeedMod = 0.7f;

		switch(target) {
			case ControlPanelTarget.Lever1:
				evilFriend.WalkToPoint(friendWalkLever1.position);
				break;
			case ControlPanelTarget.Lever2:
				evilFriend.WalkToPoint(friendWalkLever2.position);
				break;
			case ControlPanelTarget.Button:
				evilFriend.WalkToPoint(friendWalkButton.position);
				break;
			case ControlPanelTarget.None:
				evilFriend.WalkToPoint(friendWalkDefault.position);
				break;
		}
	}

	void OnEnable () {
		_elevatorEnemySpawned = false;
	}

	public void SetBossFled () {
		bossFled = true;
	}
}
