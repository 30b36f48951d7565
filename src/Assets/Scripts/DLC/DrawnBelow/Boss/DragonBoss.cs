/*
 * Drives a flying boss that stays inert until WaitForSpawn plays its entrance. After that, each
 * frame it drifts toward the player and flips to face them, and once the player is inside
 * attackTrigger it hands control to the Attack coroutine. currentAction is the shared switch:
 * Attack1 and Fleeing make UpdateAlive stand still so the Attack and DodgeSword coroutines move
 * the body alone, and both set Chasing again when done. Sword hits outside a charge become a dodge
 * instead of damage, and death plays a cinematic that records the win and saves.
 */
using System.Collections;
using UnityEngine;
public class DragonBoss : Enemy {
	[Header("Dragon Boss")]
	public Transform head;
	public bool hasSpawned = false;
	public InkTendrils tendrils;
	public float speed = 3f;
	/// <summary>
	/// While true, UpdateAlive skips its facing check; JustFaced holds it for two seconds after a
	/// flip, and paths that stop all coroutines clear it by hand.
	/// </summary>
	public bool justChangedFacing = false;
	/// <summary>
	/// True from the wind-up to the end of the recovery climb in Attack; while set, Hurt lets sword
	/// damage through instead of dodging.
	/// </summary>
	private bool _doNotDodge = false;
	private BoxCollider _interactableBounds;
	/// <summary>
	/// Highest player health seen since spawn, so healing raises it; health 3 healed to 4 makes 4
	/// the limit, and a later 3.5 marks the player as damaged.
	/// </summary>
	private float _playerHealthLimit;
	private bool _playerDamaged = false;
	protected override void Start(){
		// The interactable bounds stay off until the end of WaitForSpawn.
		_interactableBounds = GetComponentInChildren<InteractableBounds>().GetComponent<BoxCollider>();
		_interactableBounds.enabled = false;
		base.Start();
	}
	public override IEnumerator WaitForSpawn(float time){
		_spawning = true;
		if(tendrils){ tendrils.Show(); }
		MainCamera.instance.StartCinematic(head, 0f, true);
		MusicController.instance.QueueMusic(MusicQueue.Boss);
		animator.SetTrigger("Spawn");
		// The entrance lasts one second longer than the requested time before the triggers are
		// armed.
		yield return new WaitForSeconds(time + 1f);
		MainCamera.instance.EndCinematic(true);
		_spawning = false;
		hasSpawned = true;
		attackTrigger.gameObject.SetActive(true);
		damageTrigger.gameObject.SetActive(true);
		currentAction = CreatureAction.Chasing;
		GetComponentInChildren<Billboard>().enabled = true;
		_interactableBounds.enabled = true;
		_playerHealthLimit = Player.instance.health;
	}
	protected override void UpdateAlive(){
		// Nothing moves before spawning, while a coroutine owns the body in Attack1 or Fleeing, or
		// once health is gone.
		if(!hasSpawned || currentAction == CreatureAction.Attack1 || currentAction == CreatureAction.Fleeing || health <= 0f){ return; }
		Vector3 velocity = Player.instance.transform.position - attackTrigger.transform.position;
		Vector3 direction = velocity.normalized;
		float distance = velocity.magnitude;
		// Beyond 15 units the speed grows one-for-one with the extra distance: speed 3 at distance
		// 20 gives 3 + 20 - 15 = 8.
		float moveSpeed = (distance > 15f) ? speed + distance - 15f : speed;
		transform.position += (direction * Time.deltaTime * moveSpeed);
		if(!justChangedFacing){
			float d = Player.instance.transform.position.x - attackTrigger.transform.position.x;
			// Flips whenever localScale.x has the same sign as the player's x offset, so positive
			// scale means facing the negative x side.
			if((d > 0f && transform.localScale.x > 0f) || (d < 0f && transform.localScale.x < 0f)){
				Vector3 newScale = transform.localScale;
				newScale.x = -newScale.x;
				transform.localScale = newScale;
				StartCoroutine(JustFaced());
			}
		}
		if(attackTrigger.playerIsPresent){
			justChangedFacing = false;
			// Stopping all coroutines also ends JustFaced, which is why justChangedFacing was
			// reset just above.
			StopAllCoroutines();
			StartCoroutine(Attack());
		}
		if(Player.instance.health > _playerHealthLimit){
			_playerHealthLimit = Player.instance.health;
		}
		if(Player.instance.health < _playerHealthLimit){
			_playerDamaged = true;
		}
	}
	/// <summary>
	/// Keeps the boss from going below y = -2 after any movement this frame.
	/// </summary>
	public void LateUpdate(){
		if(transform.position.y < -2f){
			Vector3 pos = transform.position;
			pos.y = -2f;
			transform.position = pos;
		}
	}
	IEnumerator JustFaced(){
		justChangedFacing = true;
		yield return new WaitForSeconds(2f);
		justChangedFacing = false;
	}
	IEnumerator Attack(){
		currentAction = CreatureAction.Attack1;
		float timer = 0f;
		float time = 0.5f;
		Vector3 direction = (Player.instance.transform.position - damageTrigger.transform.position).normalized;
		if((direction.x > 0f && transform.localScale.x > 0f) || (direction.x < 0f && transform.localScale.x < 0f)){
			Vector3 fix = transform.localScale;
			fix.x = -fix.x;
			transform.localScale = fix;
		}
		float newDirection = Mathf.Sign(Player.instance.transform.position.x - damageTrigger.transform.position.x);
		float moveDirection = newDirection;
		float dirSign = Mathf.Sign(direction.x);
		// The flip can carry damageTrigger past the player; the boss then slides sideways at 15
		// units per second until the player is back on the side measured before the flip.
		while(newDirection != dirSign){
			transform.position += Vector3.right * moveDirection * 15f * Time.deltaTime;
			newDirection = Mathf.Sign(Player.instance.transform.position.x - damageTrigger.transform.position.x);
			yield return null;
		}
		bool damagedPlayer = false;
		float startY = transform.position.y;
		_doNotDodge = true;
		yield return new WaitForSeconds(0.25f);
		animator.SetTrigger("Charge");
		// The charge lasts 0.5 seconds at 18 units per second, about 9 units, and hurts the player
		// at most once, for 0.5, only after its first quarter second.
		while(timer < time){
			timer += Time.deltaTime;
			transform.position += direction * Time.deltaTime * 18f;
			if(!damagedPlayer && timer > 0.25f && damageTrigger.playerIsPresent){
				damagedPlayer = true;
				Player.instance.Hurt(0.5f, DamageSource.Generic);
			}
			yield return null;
		}
		// Recovery climbs to 10 units further along the charge's x direction and 6 above its
		// starting height, ending within 2 units of that point.
		Vector3 targetPos = transform.position;
		targetPos.x += (direction.x < 0f) ? -10 : 10;
		targetPos.y = startY + 6;
		float distance = Vector3.Distance(transform.position, targetPos);
		while(distance > 2f){
			transform.position = Vector3.MoveTowards(transform.position, targetPos, 15f * Time.deltaTime);
			yield return null;
			distance = Vector3.Distance(transform.position, targetPos);
		}
		_doNotDodge = false;
		currentAction = CreatureAction.Chasing;
	}
	public override bool Hurt(float amount = 1, DamageSource damageSource = DamageSource.Generic, KnockBack knockBack = null){
		// Sword hits outside an attack are dodged and report no damage; other sources, and swords
		// during an attack, go to the base handling.
		if(damageSource == DamageSource.Sword && !_doNotDodge){
			StopAllCoroutines();
			justChangedFacing = false;
			StartCoroutine(DodgeSword());
			return false;
		}
		return base.Hurt(amount, damageSource, knockBack);
	}
	public override bool Die(){
		StartCoroutine(DeathCinematic());
		return base.Die();
	}
	IEnumerator DodgeSword(){
		currentAction = CreatureAction.Fleeing;
		animator.SetTrigger("Dodge");
		Vector3 targetPos = transform.position;
		// The dodge aims 10 units along x by facing and 6 up, and over one second at 20 units per
		// second covers about 20 units along that diagonal.
		targetPos.x += (transform.localScale.x > 0f) ? 10f : -10f;
		targetPos.y += 6f;
		Vector3 direction = (targetPos - transform.position).normalized;
		float timer = 1f;
		while(timer > 0f){
			timer -= Time.deltaTime;
			transform.position += direction * Time.deltaTime * 20f;
			yield return null;
		}
		currentAction = CreatureAction.Chasing;
	}
	IEnumerator DeathCinematic(){
		MainCamera.instance.StartCinematic(head, 0f, true);
		MusicController.instance.DequeueMusic(MusicQueue.Boss);
		// The puzzle key is only added and saved the first time, so it is never duplicated.
		if(!SaveGameManager.instance.drawnBelowData.completedPuzzles.Contains("Room9Boss")){
			SaveGameManager.instance.drawnBelowData.completedPuzzles.Add("Room9Boss");
			SaveGameManager.instance.SaveGameData();
		}
		yield return new WaitForSeconds(3f);
		DLCManager.instance.SetMusic();
		MainCamera.instance.EndCinematic(true);
		if(tendrils){ tendrils.Hide(); }
		if(!_playerDamaged){
			AchievementService.instance.EarnAchievement(GameAchievement.DrawnBelowDragonBossNoDamage, true);
		}
		Destroy(gameObject);
	}
}
