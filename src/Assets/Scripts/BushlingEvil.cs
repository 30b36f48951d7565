using UnityEngine;

public class BushlingEvil : Bushling
{
	private bool _isAttackStopped = false;
	private bool _flexed = false;
	private const float _timerAttackStopped = 1f;
	private const float _timerAttackFlexed = 2.5f;
	private const float _timerAttackPursuit = 6f;
	private float _playerAgroRange;
	private float _fallbackDistance;
	private float _timerAttackPlayer = 0f;
	private const float _timeToDamagePlayer = 0.3f;
	private const float _timeDuringAttackPlayer = 1f;
	private float _timerPunch = 0f;
	private const float _timeDuringPunch = 1.25f;
	private float _timerKnockback = 0f;
	private const float _timeDuringKnockback = 0.25f;
	
	public Rigidbody prefabGoodBushling;
	
	public PlayerTrigger damageTrigger;
	public bool colorBuddyIntimidator;
	
	// Use this for initialization
	protected override void Start ()
	{
		// Revolving speed starts at -50 and AttackBushlingTarget resets it to the same value.
		_speedRevolving = -50f;
		_playerAgroRange = 15f;
		base.Start ();
		// Taken after base.Start so the first fall-back returns to where this bushling began.
		fallbackPoint = transform.position;
	}
	
	// UPDATE
	
	protected override void UpdateHasTarget ()
	{	
		//change direction if punched
		if(isPunch){
			// The punch and knockback timers run before the growth pause below, so a knockback
			// still finishes while the target is growing.
			UpdateTimerPunch();
		}
		
		if(getPunched){
			UpdateTimerKnockback();	
		}
		
		//pause if target is growing
		if(bushlingTarget.isGrowing){
			return;
		}
		
		// check if bigger than target
		biggerThanTarget = ((transform.localScale.y) > (bushlingTarget.transform.localScale.y));
		
		//if under attack, take a break from chasing the player
		if(underAttack){
			
			timer += Time.deltaTime;
			
			//face the attacker
			if(!_isFacingAttacker){
				// Flipping negates the x scale, and _isFacingAttacker stops it from flipping back
				// and forth every frame.
				if((_xFlipTarget < transform.position.x) && (!isSpriteFlipped)){
					_isFacingAttacker = true;
					isSpriteFlipped = true;
					transform.localScale = new Vector3((transform.localScale.x) * -1f, transform.localScale.y, transform.localScale.z);
				} else if((_xFlipTarget > transform.position.x) && (isSpriteFlipped))	{
					_isFacingAttacker = true;
					isSpriteFlipped = false;
					transform.localScale = new Vector3((transform.localScale.x) * -1f, transform.localScale.y, transform.localScale.z);
				}
			}
		
			//ends underattacks and shifts to attacking target if its time
			if(timer >= _timerShift){
				EndUnderAttack();
			}
			
			return;	
		}
		
		//if attacking the other bushling
		if(attackingBushling){
			
			timer += Time.deltaTime;
			// Timeline after a bushling attack: the attack animation stops at 1s, a flex plays at
			// 2.5s and the chase resumes at 6s. The else-if chain runs at most one step per frame.
			if((timer >= _timerAttackStopped) && (!_isAttackStopped)) {
				_isAttackStopped = true;
				animator.SetBool ("Attacking", false);
			} else if((timer >= _timerAttackFlexed) && (!_flexed)) {
				_flexed = true;
				animator.SetTrigger ("Flex");	
			} else if(timer >= _timerAttackPursuit) {
				attackingBushling = false;
				_timerAttackPlayer = 0f;
				timer = 0f;
			}
			
			return;
		}
		
		//if player is in range, engage player	
		if(playerDistance <= _playerAgroRange){
			if(!attackingPlayer){
				if(!underAttack){
					if(biggerThanTarget){
						// Keeps the original return spot if the player is re-engaged during a
						// retreat.
						if(!isFallingBack){
							fallbackPoint = transform.position;	
						}
						attackingPlayer = true;
						isFallingBack = false;
						_moving = true;
						animator.SetBool("Moving", _moving);
						_speedLinear = 6f;
					}
				}
			}			
		//else if player is far away
		} else {
			//stop attacking player if too far from pivotpoint
			if(attackingPlayer){
				// Leash: the chase is dropped once this bushling is 30 units or more from
				// pivotPoint, even while the player is still out of agro range.
				if(Vector3.Distance(pivotPoint.Value, transform.position) >= 30f){
					attackingPlayer = false;
					animator.SetBool("Attacking", false);
					isFallingBack = true;
					_speedLinear = 9f;
				}
			}
		}
		
		//if is attacking player
		if(attackingPlayer){
			
			//set moving
			if(!_moving) {
				_moving = true;
				animator.SetBool("Moving", _moving);
			}
			
			//chasing player
			transform.position = Vector3.MoveTowards(transform.position, Player.instance.transform.position, _speedLinear * Time.deltaTime);
			
			UpdateTimerAttackPlayer();
			
		//else if falling back
		} else if(isFallingBack){
			
			if(!_moving) {
				_moving = true;
				animator.SetBool("Moving", _moving);
			}
			
			transform.position = Vector3.MoveTowards(transform.position, fallbackPoint, 5f * Time.deltaTime);
			_fallbackDistance = Vector3.Distance(transform.position, fallbackPoint);
			// MoveTowards lands exactly on the target, so the distance reaches zero and ends the
			// retreat.
			if((_fallbackDistance >= 0f) && (_fallbackDistance < 0.05f)){
				isFallingBack = false;
			}
		
		//else let's chase our target
		} else {
			
			float direction = 1f; //clockwise
			
			if(isGood){
				direction = 1f; //clockwise
			} else {
				direction = -1f; //counterclockwise
			}
			
			//reverse rotation if this is the lesser of the 2 figures
			if(isGood == biggerThanTarget){
				direction = -direction;	
			}
			
			//set moving
			if(!_moving) {
				_moving = true;
				animator.SetBool("Moving", _moving);
			}
			
			//rotate in a circle w/ different turning speeds
			transform.RotateAround (pivotPoint.Value, Vector3.up, _speedRevolving * direction * Time.deltaTime);
			// RotateAround also turns the object, so the rotation is reset to keep the sprite
			// upright.
			transform.localRotation = Quaternion.identity;		
		}
	}
	
	public override void EndUnderAttack ()
	{
		if(colorBuddyIntimidator){
			Messenger.instance.Publish("bushlingevil", new Message(this, "killed"));
		}
		
		//spawn new good bushling if just color bushling
		Rigidbody newBushling = Instantiate(prefabGoodBushling, transform.position, transform.rotation) as Rigidbody;
		BushlingGood thisNewBushling = newBushling.GetComponent<BushlingGood>();
		thisNewBushling.FromEvil();
		
		Destroy (gameObject);	
	}
	
	public void UpdateTimerPunch ()
	{
		_timerPunch += Time.deltaTime;
		if(_timerPunch >= _timeDuringPunch){
			isPunch = false;
			_timerPunch = 0f;
			// After 1.25s of punch the knockback phase begins.
			getPunched = true;
		}
	}
	
	public void UpdateTimerKnockback ()
	{
		// Knockback lasts 0.25s at 20 per second, which is 5 times the length of punchDirection.
		transform.position += punchDirection*20f*Time.deltaTime;
		_timerKnockback += Time.deltaTime;
		if(_timerKnockback >= _timeDuringKnockback){
			getPunched = false;
			_timerKnockback = 0f;
		}
	}
	
	// OUTSIDE
	
	//hurt bushling
	public override bool Hurt (float amount = 1, DamageSource damageSource = DamageSource.NAN, KnockBack knockBack = null)
	{
		//attack the target bushling as well
		if(bushlingTarget){
			bushlingTarget.AttackBushlingTarget();
		}
		
		StartUnderAttack();
		
		if(damageSource == DamageSource.Sword){
			FXManager.instance.Show(FXType.Slash, transform.position, 3f, UnityEngine.Random.value > 0.5f);
		}
		
		return true;	
	}
	
	public override void OnGrowthFinished ()
	{
		// With the starting -50 this gives -15, a slower orbit, until AttackBushlingTarget
		// restores -50.
		_speedRevolving += 35f;
		if(animator){
			animator.SetBool("Attacking", false);	
		}
	}
	
	public override void AttackBushlingTarget ()
	{	
		attackingBushling = true;
		_flexed = false;
		_isAttackStopped = false;
		timer = 0f;
		
		_moving = false;
		animator.SetBool("Moving", _moving);
		animator.SetBool("Attacking", true);
		animator.SetTrigger ("Attack");
		
		_speedRevolving = -50f;
	}
	
	//attack the player
	public void UpdateTimerAttackPlayer(){
		
		_timerAttackPlayer += Time.deltaTime;
		// In each 1s cycle the player is hurt on every frame from 0.3s onward while inside
		// damageTrigger.
		if((_timerAttackPlayer >= _timeToDamagePlayer) && (damageTrigger.playerIsPresent)){
			Player.instance.Hurt(0.25f, DamageSource.Generic);
		}
		if(_timerAttackPlayer >= _timeDuringAttackPlayer){
			_timerAttackPlayer = 0f;	
		}
		
	}
	
	//for collision with good bushling target
	void OnCollisionEnter (Collision col) 
	{
		if(attackingBushling){
			return;
		}		
	
		if(col.gameObject.transform.tag == "Player"){
			animator.SetTrigger ("Attack");
		} else {
			if(!attackingPlayer){
				//check if we're about to attack
				Bushling thisBushling = col.gameObject.GetComponent<Bushling>();
				if(thisBushling){
					if(thisBushling.isGood && thisBushling.hasAppeared && !thisBushling.isGrowing && !thisBushling.underAttack){
						// This check compares z scale, while biggerThanTarget uses y scale.
						if(transform.localScale.z > thisBushling.transform.localScale.z){	
							AttackBushlingTarget();
							thisBushling.StartUnderAttack();
						}
					}
				}
			}
		}
	}
}
