/*
 * Runs a boss that hides off screen, drops onto a random pressure plate, attacks and rises again.
 * DropDown picks an attack, each attack ends by calling RiseUp, and RiseUp schedules the next
 * DropDown, so the loop keeps itself going until something stops its coroutines. _risingOrLowering
 * is shared by all these steps: it blocks a second rise or drop from starting and makes Hurt and
 * OnIced skip their reactions while a move is under way. Fire only counts as a hit while the boss
 * is frozen, and the sixth such hit kills it, after which DeathCoroutine opens the final door.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InkSpiderBoss : Creature {

	[Header("InkSpiderBoss")]
	public GameObject spriteObjects;
	public InkBall inkBallPrefab;
	public BossPoo bossPooPrefab;
	public PressurePlate[] pressurePlates;
	public InkTendrils inkTendrils;
	public Door finalDoor;
	public DestroyIfCompleted destroyIfCompleted;

	/// <summary>
	/// True only during the animated part of a rise or drop; it is cleared before the wait that
	/// follows each move.
	/// </summary>
	private bool _risingOrLowering;
	/// <summary>
	/// Number of fire hits taken while frozen; Hurt kills the boss once it passes 5.
	/// </summary>
	private float _flamedCount;
	/// <summary>
	/// Plate position used for the most recent drop; PickPosition avoids it so the boss does not
	/// land twice in a row on the same spot.
	/// </summary>
	private Vector3 _lastPosition;
	/// <summary>
	/// Pool of ink balls, reused while inactive so that each shot does not need a new instance.
	/// </summary>
	private List<InkBall> _inkBalls = new List<InkBall>();
	
	protected override void Update() {
		// While hidden, the sprites are inactive and the base creature update is skipped.
		if (!spriteObjects.activeInHierarchy) return;
		base.Update();
	}
	
	public void Appear() {
		gameObject.SetActive(true);
		animator.Play("InkSpiderBossHidden");
		Debug.Log("Appear!");
		StartCoroutine(AppearCinematic());
	}
	
	public IEnumerator AppearCinematic() {
		MusicController.instance.QueueMusic(MusicQueue.Boss);
		MainCamera.instance.StartCinematic(transform.position, 0, true, true, true);
		yield return new WaitForSeconds(1f);
		animator.SetTrigger("Drop");
		yield return new WaitForSeconds(2.5f);
		// Rising with no thrash starts the attack cycle; the camera returns one second later,
		// while the boss is still hidden.
		StartCoroutine(RiseUp(false, 1));
		yield return new WaitForSeconds(1);
		MainCamera.instance.EndCinematic(true);
	}
	
	/// <summary>
	/// While hidden the boss takes no damage. Fire on a frozen boss makes it thrash, rise and count
	/// a hit. Fire on an unfrozen boss makes it rise and returns false before base damage applies.
	/// Any other damage makes it rise with a 2 second delay before it drops again. During a rise or
	/// drop the hit goes straight to the base.
	/// </summary>
	public override bool Hurt(float amount = 1, DamageSource damageSource = DamageSource.Enemy, KnockBack knockBack = null) {
		if (!spriteObjects.activeInHierarchy) return false;
		if (!_risingOrLowering) {
			if (damageSource == DamageSource.Fire) {
				_thawCounter = 0;
				// Stops the running attack or rise so that the rise started below is the only one
				// active.
				StopAllCoroutines();
				if (currentAction == CreatureAction.Frozen) {
					Debug.Log("HIT!");
					StartCoroutine(RiseUp(true, 1));
					_flamedCount += 1;
					// The sixth fire hit while frozen kills it, for example a count going from 5
					// to 6.
					if (_flamedCount > 5) {
						health = 0;
						Die();
					}
				}
				else {
					StartCoroutine(RiseUp(false, 1));
					return false;
				}
			}
			else {
				StopAllCoroutines();
				StartCoroutine(RiseUp(false, 2));
			}
		}
		return base.Hurt(amount, damageSource, knockBack);
	}
	
	private IEnumerator RiseUp(bool thrash=false, float dropDownDelay=1) {
		Debug.Log("Rise Up");
		if (_risingOrLowering) {
			Debug.LogWarning("InkSpiderBoss is trying to Rise Up while already dropping down or rising up");
			yield break;
		}
		_risingOrLowering = true;
		if (thrash) {
			animator.SetTrigger("Thrash");
			yield return new WaitForSeconds(0.75f);
		}
		// The collider turns off as soon as the rise starts, so the boss cannot be hit while
		// leaving.
		collider.enabled = false;
		animator.SetTrigger("Rise");
		yield return new WaitForSeconds(0.5f);
		spriteObjects.SetActive(false);
		// The flag clears before the delay, so a drop or a Hurt reaction can happen in the gap
		// while the boss is out of view.
		_risingOrLowering = false;
		yield return new WaitForSeconds(dropDownDelay);
		// The boss drops again while it has health or has fewer than six fire hits; once both
		// fail, the cycle ends.
		if (health > 0 || _flamedCount < 6) {
			StartCoroutine(DropDown(PickPosition(), 1f));
		}
	}
	
	private Vector3 PickPosition() {
		List<Vector3> positions = new List<Vector3>();
		foreach (PressurePlate pressurePlate in pressurePlates) {
			// Plates already activated and the last landing spot are never chosen.
			if (pressurePlate.activated || pressurePlate.transform.position == _lastPosition) continue;
			RaycastHit hit;
			// Casts down from 20 units above the plate and includes triggers, so a fire trigger
			// lying on the plate is detected and that plate is rejected.
			if (Physics.Raycast(pressurePlate.transform.position + Vector3.up * 20, Vector3.down, out hit, 20, LayerMaskConstants.Default, QueryTriggerInteraction.Collide)) {
				DamageCreatureTrigger fire = hit.collider.gameObject.GetComponent<DamageCreatureTrigger>();
				if (fire) {
					Debug.Log("Rejecting position thanks to fire. Thanks fire!");
					continue;
				}
			}
			positions.Add(pressurePlate.transform.position);
		}
		// With no free plate the boss drops back onto its previous spot. For example, with four
		// plates where one is activated and one was used last, two candidates remain.
		if (positions.Count == 0) return _lastPosition;
		_lastPosition = positions[Random.Range(0, positions.Count)];
		return _lastPosition;
	}
	
	private IEnumerator DropDown(Vector3 position, float delay) {
		if (_risingOrLowering) {
			Debug.LogWarning("InkSpiderBoss is trying to Drop Down while already dropping down or rising up");
			yield break;
		}
		
		_risingOrLowering = true;
		// The boss is always placed at height 10, whatever the height of the plate.
		position.y = 10;
		transform.position = position;
		spriteObjects.SetActive(true);
		yield return new WaitForSeconds(0.66f);
		// The collider comes back only after the 0.66 second landing.
		collider.enabled = true;
		_risingOrLowering = false;
		yield return new WaitForSeconds(1f);
		// Picks between a poop and an ink shot with even odds.
		if (Random.value > 0.5f) {
			StartCoroutine(Poop());
		}
		else {
			StartCoroutine(ShootInkBall());
		}
	}
	
	public IEnumerator ShootInkBall() {
		animator.SetTrigger("Shoot");
		InkBall inkBall = null;
		for (int i = 0; i < _inkBalls.Count; i++) {
			// Takes the first inactive pooled ball, if any; otherwise a new one is made and added
			// to the pool.
			if (!_inkBalls[i].gameObject.activeInHierarchy) {
				inkBall = _inkBalls[i];
				break;
			}
		}
		if (!inkBall) {
			inkBall = Instantiate(inkBallPrefab);
			_inkBalls.Add(inkBall);
		}

		Vector3 playerGround = Player.instance.transform.position;
		// Aims at the point on the ground under the player, so the shot from height 10 angles
		// downward.
		playerGround.y = 0;
		Vector3 direction = (playerGround - transform.position).normalized;
		inkBall.spawnTime = 0.25f;
		inkBall.Shoot(transform.position, direction);
		yield return new WaitForSeconds(2f);
		StartCoroutine(RiseUp());
	}
	
	private IEnumerator Poop() {
		animator.SetTrigger("Poop");
		yield return new WaitForSeconds(0.666f);
		Vector3 poosition = transform.position;
		// Spawns the poo at height 5, half a unit forward in z from the boss.
		poosition.y = 5;
		poosition.z += 0.5f;
		Instantiate(bossPooPrefab, poosition, Quaternion.identity);
		yield return new WaitForSeconds(2f);
		StartCoroutine(RiseUp());
	}

	public override void OnIced() {
		// Freezing is ignored during a rise or drop. Otherwise the attack cycle stops until Hurt
		// or OnThaw restarts it.
		if (_risingOrLowering) return;
		StopAllCoroutines();
		base.OnIced();
		if (_iceCube) {
			// Moves the ice cube to local z -1, likely so it draws in front of the sprites.
			if (_iceCube.transform.localPosition.z != -1) {
				Vector3 localPosition = _iceCube.transform.localPosition;
				localPosition.z = -1;
				_iceCube.transform.localPosition = localPosition;
			}
		}
	}
	
	protected override void OnThaw() {
		base.OnThaw();
		// Thawing on its own restarts the cycle by rising.
		if (!_risingOrLowering) {
			Debug.Log("Rising OnThaw");
			StartCoroutine(RiseUp());
		}
	}
	
	public override bool Die() {
		StartCoroutine(DeathCoroutine());
		return base.Die();
	}
	
	/// <summary>
	/// Runs over about 8 seconds: it marks completion, fades out the boss music at 2 seconds, hides
	/// the tendrils at 3, shows the door at 4, opens it at 6 and releases the camera at 8.
	/// </summary>
	private IEnumerator DeathCoroutine() {
		destroyIfCompleted.Complete();
		yield return new WaitForSeconds(2);
		MusicController.instance.DequeueMusic(MusicQueue.Boss);
		yield return new WaitForSeconds(1);
		inkTendrils.Hide();
		yield return new WaitForSeconds(1);
		MainCamera.instance.StartCinematic(finalDoor.transform.position, 0, true, true, true);
		yield return new WaitForSeconds(2f);
		finalDoor.Open();
		yield return new WaitForSeconds(2);
		MainCamera.instance.EndCinematic(true);
	}

}
