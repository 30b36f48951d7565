/*
 * Runs a ground boss that hides until its sight trigger sees the player, then plays an appearance
 * cinematic. After that, coroutines hand off to each other: Chase walks at the player and ends in
 * SlamAttack when close or Puke when its timer runs out, each attack returns to Chase, and a
 * damaging hit interrupts with Hit. Because coroutines can overlap, each checks currentAction and
 * quits once another has changed it. Bushlings take target points from GetBushlingTarget and
 * report in through AddBushling, and the third arrival kills the boss.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class EnemyBushlingBoss : Enemy {
	[Header("Bushling Boss")]
	public Transform fistSlamPoint;
	public Transform inkBoltPoint;
	public InkSpikeRing inkRing;
	public InkSpikeBolt inkBolt1;
	public InkSpikeBolt inkBolt2;
	public InkSpikeBolt inkBolt3;
	public DamagePlayerTrigger damagePlayerTrigger;
	public float speed;
	public float fistSlamDamage = 0.5f;
	public bool defeated;
	public InkTendrils inkTendrils;
	private float _fistSlamRange;
	private Billboard _billboard;
	private bool _moving;
	private float _moveDelta;
	private float _minMove;
	private float _facingDelay;
	private Vector3 _lastPosition;
	private List<DLCBushling> bushlings = new List<DLCBushling>();
	/// <summary>
	/// Counts AddBushling calls; the count sets chase pace, animator layer and, at three, death.
	/// </summary>
	private int _attackingBushlings = 0;
	private int _targetingBushlings = 0;
	private DestroyOneChild _puzzle;
	private Vector3 _startingPosition;
	public bool addBushling;
	public Transform bushling1;
	public Transform bushling2;
	public Transform bushling3;
	private float _playerHealthLimit;
	private bool _playerDamaged = false;
	protected override void Start(){
		base.Start();
		_billboard = GetComponentInChildren<Billboard>();
		// Slam reach is the x offset of fistSlamPoint from the body, measured once at start.
		_fistSlamRange = Mathf.Abs((transform.position - fistSlamPoint.position).x);
		_puzzle = GetComponentInParent<DestroyOneChild>();
		_startingPosition = transform.position;
		StartCoroutine(WaitEnableSightBounds());
	}
	public IEnumerator WaitEnableSightBounds(){
		yield return new WaitForSeconds(1f);
		sightTrigger.gameObject.SetActive(true);
	}
	protected override void UpdateAlive(){
		// Appear sets Appearing at once, so only one appearance starts.
		if(currentAction == CreatureAction.Hiding && sightTrigger.playerIsPresent){
			StartCoroutine(Appear());
		}
		// Compares squared movement since last frame with the square of one eighth of speed per
		// frame; at speed 4 and 0.02 seconds per frame, the threshold is 0.01 units, squared
		// 0.0001.
		_moveDelta = DrawingUtilities.DistanceSquared(_lastPosition, transform.position);
		_minMove = speed / 8f * Time.deltaTime;
		_minMove *= _minMove;
		_moving = _moveDelta > _minMove;
		animator.SetBool("Moving", _moving);
		_lastPosition = transform.position;
		SetFacing();
		if(Player.instance.health > _playerHealthLimit){
			_playerHealthLimit = Player.instance.health;
		}
		if(Player.instance.health < _playerHealthLimit){
			_playerDamaged = true;
		}
	}
	public void SetFacing(){
		if(_facingDelay > 0f){
			_facingDelay -= Time.deltaTime;
			return;
		}
		_facingDelay = 0.66f;
		float d = Player.instance.transform.position.x - transform.position.x;
		// Facing is reconsidered at most every 0.66 seconds; turning toward the positive x side
		// happens only while chasing, toward the negative side in any action.
		if((currentAction == CreatureAction.Chasing && d > 0f && transform.localScale.x < 0f) || (d < 0f && transform.localScale.x > 0f)){
			Vector3 scale = transform.localScale;
			scale.x = -scale.x;
			transform.localScale = scale;
		}
	}
	public IEnumerator Wait(float time){
		if(currentAction != CreatureAction.Chasing){
			yield return null;
		}
		// Guarding ends a running Chase loop at its next check, and Chase restarts after the
		// delay.
		currentAction = CreatureAction.Guarding;
		yield return new WaitForSeconds(time);
		StartCoroutine(Chase());
	}
	public IEnumerator Chase(){
		Debug.Log("Chasing");
		currentAction = CreatureAction.Chasing;
		float timer = 0f;
		float wait = 0f;
		// Each attached bushling makes the chase slower and shorter: none gives speed 5 for 5
		// seconds, one gives 4 for 4, and two give 3 for 3. Any other count keeps the current
		// speed with zero wait and goes straight to Puke.
		switch(_attackingBushlings){
			case 0:
			speed = 5f;
			wait = 5f;
			break;
			case 1:
			speed = 4f;
			wait = 4f;
			break;
			case 2:
			speed = 3f;
			wait = 3f;
			break;
		}
		while(timer < wait){
			if(currentAction != CreatureAction.Chasing){
				yield break;
			}
			timer += Time.deltaTime;
			Vector3 direction = Player.instance.transform.position - transform.position;
			direction.y = 0f;
			direction.Normalize();
			transform.position += direction * speed * Time.deltaTime;
			// A slam starts when the player is within slam reach on x and within 2 units on z.
			if(Mathf.Abs(transform.position.x - Player.instance.transform.position.x) < _fistSlamRange){
				if(Mathf.Abs(transform.position.z - Player.instance.transform.position.z) < 2f){
					StartCoroutine(SlamAttack());
					yield break;
				}
			}
			yield return null;
		}
		StartCoroutine(Puke());
	}
	public IEnumerator Hit(){
		Debug.Log("Hit");
		currentAction = CreatureAction.Hit;
		animator.SetTrigger("Hit");
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(Chase());
	}
	public override bool Hurt(float amount = 1, DamageSource damageSource = DamageSource.Generic, KnockBack knockBack = null){
		// Hit only starts when the base reports the damage as taken; its Hit action stops any
		// chase in progress.
		if(base.Hurt(amount, damageSource, knockBack)){
			StartCoroutine(Hit());
			return true;
		}
		return false;
	}
	public IEnumerator Appear(){
		Debug.Log("Appearing");
		_playerHealthLimit = Player.instance.health;
		MusicController.instance.QueueMusic(MusicQueue.Boss);
		currentAction = CreatureAction.Appearing;
		MainCamera.instance.StartCinematic(transform, 0f, true);
		yield return new WaitForSeconds(2f);
		animator.SetTrigger("Appear");
		yield return new WaitForSeconds(5f);
		MainCamera.instance.EndCinematic(true);
		damagePlayerTrigger.gameObject.SetActive(true);
		StartCoroutine(Chase());
	}
	public IEnumerator Puke(){
		Debug.Log("Puke Attack");
		currentAction = CreatureAction.Attack1;
		animator.SetTrigger("PukeAttack");
		yield return new WaitForSeconds(0.75f);
		MainCamera.instance.Shake(0.25f, 1f);
		// The three bolts start at the bolt point and one unit to either side diagonally in x and
		// z.
		inkBolt1.gameObject.SetActive(true);
		inkBolt1.transform.position = inkBoltPoint.position - new Vector3(1f, 0f, 1f);
		inkBolt1.Attack();
		inkBolt2.gameObject.SetActive(true);
		inkBolt2.transform.position = inkBoltPoint.position;
		inkBolt2.Attack();
		inkBolt3.gameObject.SetActive(true);
		inkBolt3.transform.position = inkBoltPoint.position + new Vector3(1f, 0f, 1f);
		inkBolt3.Attack();
		yield return new WaitForSeconds(0.25f);
		// If a hit took over during the follow-through, this stops instead of starting a second
		// chase.
		if(currentAction != CreatureAction.Attack1){
			yield break;
		}
		StartCoroutine(Chase());
	}
	public IEnumerator SlamAttack(){
		Debug.Log("Slam Attack");
		currentAction = CreatureAction.Attack1;
		animator.SetTrigger("SlamAttack");
		yield return new WaitForSeconds(1f);
		MainCamera.instance.Shake(1f, 1f);
		// Distance is measured with the player raised to the fist's height; within 5 units,
		// fistSlamDamage is applied.
		Vector3 playerPos2D = Player.instance.transform.position;
		playerPos2D.y = fistSlamPoint.position.y;
		if(Vector3.Distance(fistSlamPoint.position, playerPos2D) < 5f){
			Player.instance.Hurt(fistSlamDamage, DamageSource.Generic);
		}
		inkRing.gameObject.SetActive(true);
		inkRing.transform.position = fistSlamPoint.position;
		inkRing.Attack();
		yield return new WaitForSeconds(1f);
		if(currentAction != CreatureAction.Attack1){
			yield break;
		}
		StartCoroutine(Chase());
	}
	public void AddBushling(DLCBushling bushling){
		bushlings.Add(bushling);
		_attackingBushlings++;
		switch(_attackingBushlings){
			case 0:
			animator.SetLayerWeight(1, 0f);
			animator.SetLayerWeight(2, 0f);
			animator.SetLayerWeight(3, 0f);
			break;
			case 1:
			animator.SetLayerWeight(1, 1f);
			animator.SetLayerWeight(2, 0f);
			animator.SetLayerWeight(3, 0f);
			break;
			case 2:
			animator.SetLayerWeight(1, 0f);
			animator.SetLayerWeight(2, 1f);
			animator.SetLayerWeight(3, 0f);
			break;
			case 3:
			animator.SetLayerWeight(1, 0f);
			animator.SetLayerWeight(2, 0f);
			animator.SetLayerWeight(3, 1f);
			Die();
			break;
		}
	}
	public override bool Die(){
		// The Dying guard makes any later Die call return false and do nothing.
		if(currentAction != CreatureAction.Dying){
			currentAction = CreatureAction.Dying;
			if(damagePlayerTrigger){
				damagePlayerTrigger.gameObject.SetActive(false);
			}
			if(destroyPhysicsOnDeath){
				if(sightTrigger){ Destroy(sightTrigger.gameObject); }
				if(collider){ Destroy(collider); }
				if(rigidbody){ Destroy(rigidbody); }
			}
			StopAllCoroutines();
			StartCoroutine(DeathCoroutine());
			return true;
		}
		return false;
	}
	IEnumerator DeathCoroutine(){
		defeated = true;
		MainCamera.instance.StartCinematic(transform, 0.6f, true);
		animator.SetBool("Moving", true);
		// MoveTowards lands exactly on the start point, so this ends. Keeping _lastPosition
		// current lets facing update on the walk back.
		while(transform.position != _startingPosition){
			transform.position = Vector3.MoveTowards(transform.position, _startingPosition, speed * Time.deltaTime);
			_lastPosition = transform.position;
			SetFacing();
			yield return null;
		}
		DLCManager.instance.SetMusic();
		animator.SetTrigger("Die");
		_billboard.StartCoroutine(_billboard.Disable());
		float wait = 1.9416667f;
		yield return new WaitForSeconds(wait);
		animator.SetBool("Moving", false);
		// Arrival index places bushlings at bushling1, bushling2 and bushling3, flattened to y =
		// 0.
		for(int i = 0; i < bushlings.Count; i++){
			DLCBushling b = bushlings[i];
			Vector3 pos = Vector3.zero;
			switch(i){
				case 0:
				pos = bushling1.transform.position;
				break;
				case 1:
				pos = bushling2.transform.position;
				break;
				case 2:
				pos = bushling3.transform.position;
				break;
			}
			pos.y = 0f;
			b.transform.position = pos;
			b.OnBossDefeat();
		}
		_billboard.enabled = true;
		_puzzle.Complete();
		if(!_playerDamaged){
			AchievementService.instance.EarnAchievement(GameAchievement.DrawnBelowBushBossNoDamage, true);
		}
		yield return new WaitForSeconds(1f);
		if(_heartSpawner){
			_heartSpawner.TrySpawnHeart();
		}
		inkTendrils.Hide();
		MainCamera.instance.EndCinematic(true);
	}
	public Transform GetBushlingTarget(){
		// Every request also pauses the boss in Guarding for one second; after three targets have
		// gone out it returns null.
		StartCoroutine(Wait(1f));
		switch(_targetingBushlings){
			case 0:
			_targetingBushlings++;
			return bushling1;
			case 1:
			_targetingBushlings++;
			return bushling2;
			case 2:
			_targetingBushlings++;
			return bushling3;
		}
		return null;
	}
}
