using UnityEngine;

public class BushlingGood : Bushling
{
	private const int Confident = 1;
	private const int Happy = 2;
	
	private BushlingGood _thisBushling;
	
	//states
	private bool _waitForIdle = false;
	private bool _waitForHelp = false;
	private bool _happyState = false;
	private int _idleAction;
	private float _idleActionTime;
	private bool _isKickup = false;
	private bool _isAttackDelayed = false;
	private bool _isGrowStart = false;
	private bool _skipIdleMove = false;
	
	//kickup
	private Vector3 _kickupPoint;
	private Vector3 _knockbackPoint;
	private Vector3 _kickupEnd;
	private float _kickupDistance;
	public bool isKnockback = false;
	
	//knockback
	protected float _knockbackDistance;
	
	//growth
	private bool _transforming = false;
	private float _growCounter = 0f;
	private float _growTime = 0.5f;
	private bool _hasBeenRained = false;
	private float _bushlingScaleMax;
	private float _bushlingScaleStart;
	private float _growRate = 0.2f;
	private float _distanceWanderPrevious;
	
	//idle
	private Vector3 _originalPosition;
	private Vector3 _wanderTarget;

	//retreat
	private Vector3 _retreatPoint;
	private float _distanceRetreat;
	public float _distanceWander;
	
	//timers
	private float _timerAttackDelay = 0f;
	private float _timerKickup = 2.5f;
	private float _timerKO = 4f;
	private float _timerWander;
	private float _timerGrow = 0f;
	private const float _timeDuringGrow = 2f;
	
	//sound
	public AudioClip soundGrow;
	
	//sharing bushling target
	public bool sharingBushlingTarget;
	
	// Use this for initialization
	protected override void Start ()
	{
		_speedLinear = 6f;
		_speedRevolving = 30f;
		_playerLookAtRange = 30f;
		
		base.Start ();
		
		_bushlingScaleStart = transform.localScale.z + 0.25f;
		_bushlingScaleMax = 1.25f;
		
		_originalPosition = transform.position;
		_wanderTarget = _originalPosition;
		
		_timerAttackDelay = 0f;
		_timerKickup = 2.5f;
		_timerKO = 4f;
	}
	
	protected override void UpdateAlive ()
	{
		//if setting off rain if not already
		if((!_hasBeenRained) && (_rainable.hasBeenRained)){
			_hasBeenRained = true;
			_growCounter = _growTime;
			//scale bushlings up
			_transforming = true;
			Messenger.instance.Publish("bushling", new Message(this, "grow"));
		}

		//retreat after being punched
		if(isRetreating){
			_distanceRetreat = Vector3.Distance(transform.position, _retreatPoint);
			if(_distanceRetreat >= 0.5f){
				transform.position = Vector3.MoveTowards(transform.position, _retreatPoint, _speedLinear * Time.deltaTime);
			}
			else{
				isRetreating = false;
			}
		}

		if(_transforming){
			//transition larger if not done yet	
			if(_growCounter > 0f){
				_growCounter -= Time.deltaTime;
					
				Vector3 targetScale = new Vector3(_bushlingScaleMax, _bushlingScaleMax, 1f);
				
				if(!_isGrowStart){
					_isGrowStart = true;
					isGrowing = true;
					isGrow = true;
					animator.SetBool("Growing", true);
					_audioSource.PlayOneShot(soundGrow);
				}
				
				if(transform.localScale.x < 0f){
					targetScale.x = targetScale.x*-1f;
				}
				transform.localScale = Vector3.Lerp(transform.localScale, targetScale, _growRate);
				
				if(!isGrowing){
					if((transform.localScale.x > _bushlingScaleStart) && (underAttack)) {
						EndUnderAttack();
					}
				}
			}
		}
		
		//rest of normal updates
		base.UpdateAlive ();
		
		//while showing off, keep searching for a new target
		if((hasAppeared) && (!validTarget) && (_happyState) || (isIdle)){
			animator.SetBool("Growing", false);
			UpdateWander();
		}

	}
	
	protected override void UpdateHasTarget ()
	{	
		if(isGrow){
			UpdateTimerGrow();
		} else {
			if(_transforming || isIdle){
				return;	
			}
		
			//if eviltarget, declare if bigger
			biggerThanTarget = ((transform.localScale.y) > (bushlingTarget.transform.localScale.y));
			
			//if attacking enemy bushling, preempt all other actions
			if(attackingBushling){
				
				//set moving
				_moving = false;
				animator.SetBool("Moving", _moving);
				
				timer += Time.deltaTime;
				
				//finish attacking if there's no longer is an attack to support
				if((!bushlingTarget.underAttack) || (timer >= _timerShift) || (bushlingTarget.timer >= _timerShift)){
					timer = 0f;
					attackingBushling = false;
					animator.SetBool("Attacking", false);
				}
				return;
			}
			
			//if under attack (by buddy intimidator), timer to lay on ground
			if(underAttack){
				UpdateUnderAttack();
				return;
			}
		
			//if kickup, get up
			if((_isKickup) && (underAttack)){
				animator.SetTrigger("Kickup");
			}
			
			//if not at screen, go to screen edge
			if(!hasAppeared){
				if(!appearing){
					Appear();	
				}
			}
			
			//leave the happy state
			if(_happyState){
				_happyState = false;
				animator.SetLayerWeight (2, 0f);
			}
			
			//if first target not dead...
			if(!firstTargetKilled){
				
				//if target not charging and self is bigger 
				if((biggerThanTarget) && (!_chargeBushlingTarget)){
					_chargeBushlingTarget = true;
					
					//if target is falling back, attacking the player or frozen, wait for help
				} else if((bushlingTarget.isFallingBack) || (bushlingTarget.attackingPlayer) || (bushlingTarget.currentAction == CreatureAction.Frozen)){
					if(!_waitForHelp){
						_waitForHelp = true;
						
						_moving = false;
						animator.SetBool("Moving", _moving);
						animator.SetTrigger("LeafPoop");
					}
				} else {
					if(_waitForHelp){
						_waitForHelp = false;	
						animator.SetBool("LeafPoop", false);
					}
				}
				//if have target and first target done
			} else {
				if(!_chargeBushlingTarget){
					_chargeBushlingTarget = true;
					_happyState = false;
					ShareBushlingTarget();
				}
			}
			
			if(_waitForHelp){
				if(biggerThanTarget){
					if(bushlingTarget.attackingPlayer){
						_waitForHelp = false;	
						animator.SetBool("LeafPoop", false);
					}
				}
			}
			
			//modify if kickup or knockback
			if(isKnockback){
				//update kickup
				transform.position = Vector3.MoveTowards(transform.position, _kickupPoint, 5f * Time.deltaTime);
				_knockbackDistance = Vector3.Distance(transform.position, _kickupPoint);
				if((_knockbackDistance >= 0f) && (_knockbackDistance < 0.05f)){
					isKnockback = false;
				}
					
			//if not waiting for help from other bushling
			} else if(!_waitForHelp){
				
				//chase buddy target
				if((_chargeBushlingTarget) || ((biggerThanTarget) && (bushlingTarget.attackingPlayer))){
					
					//set moving
					if(!_moving) {
						_moving = true;
						animator.SetBool("Moving", _moving);
					}
					transform.position = Vector3.MoveTowards(transform.position, bushlingTarget.transform.position, _speedLinear * Time.deltaTime);
					
					//else if rotating around pivotpoint
				} else if((!isKnockdown) && (!bushlingTarget.attackingPlayer) && (!bushlingTarget.underAttack)){
					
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
					transform.localRotation = Quaternion.identity;
				}
			}
		}
	}
	
	public void ShareBushlingTarget(){
		//share target
		BushlingGood[] thisBushlingList = GameObject.FindObjectsOfType<BushlingGood>();
		foreach(BushlingGood thisBushling in thisBushlingList) {
			_thisBushling = thisBushling;
			if(_thisBushling.hasAppeared){
				if(_thisBushling.biggerThanTarget){
					animator.SetBool("Walking", false);
					animator.SetLayerWeight(1, 1f);
					animator.SetLayerWeight(2, 0f);
					
					_thisBushling.sharingBushlingTarget = true;
					_thisBushling.firstTargetKilled = true;
					_thisBushling.bushlingTarget = bushlingTarget;
					
					_thisBushling.animator.SetBool("Walking", false);
					_thisBushling.animator.SetLayerWeight(1, 1f);
					_thisBushling.animator.SetLayerWeight(2, 0f);
					
					_waitForIdle = true;
				}				
			}
		}
	}
	
	public void UpdateUnderAttack()
	{		
		timer += Time.deltaTime;
		
		//after delay, get bozoed!
		if((timer >= _timerAttackDelay) && (!_isAttackDelayed))	{
			_isAttackDelayed = true;
			_isKickup = true;
			_appearCounter = 0f;
			isRetreating = false;
			_isFacingAttacker = false;
			isKnockdown = true;
			animator.SetBool("UnderAttack", true);
		}
		
		//get up
		if((timer >= _timerKickup) && (_isKickup)){
			_isAttackDelayed = false;
			_isKickup = false;
			animator.SetTrigger("Kickup");
			isKnockdown = false;
			animator.SetBool("UnderAttack", false);
		}
		
		//retreat to screen afterwards
		if(timer >= _timerKO){
			_isFacingAttacker = false;
			_isKickup = false;
			_isAttackDelayed = false;
			_appearCounter = 1f;
			isRetreating = true;
			isKnockback = false;
			timer = 0f;
			_moving = true;
			animator.SetBool("Moving", _moving);
			EndUnderAttack();
		}
		
		//knockback
		if((timer >= 0.75f) && (timer < 1.25f) && (_isAttackDelayed)) {		
			if(!isKnockback){
				isKnockback = true;
			}
			transform.position = Vector3.MoveTowards(transform.position, _knockbackPoint, _speedRevolving * Time.deltaTime);
		}
		
		//kickup
		if((timer >= 3.1f) && (timer < 3.6f) && (_isAttackDelayed)) {
			transform.position = Vector3.MoveTowards(transform.position, _kickupPoint, _speedRevolving * Time.deltaTime);
		}
	}
	
	protected override void UpdateNoTarget ()
	{
		base.UpdateNoTarget ();
		
		//victory state
		if(!_happyState){
			//try to find new target again
			FindNewTarget();
			if(bushlingTarget){
				//if found target, don't player victory state
				if(bushlingTarget.hasAppeared){
					return;
				}
			}
			
			_happyState = true;
			_chargeBushlingTarget = false;
			animator.SetLayerWeight (2, 1f);
			animator.SetLayerWeight(1, 0f);
			animator.SetBool("Attacking", false);
			
			animator.SetTrigger("Kickup");
			isKnockdown = false;
			animator.SetBool("UnderAttack", false);
			
			_originalPosition = transform.position;
			_wanderTarget = _originalPosition;
			_timerWander = Random.Range(3f, 5f);
		}
		
		//if not at screen, go to screen edge
		if(!hasAppeared){
			if(!appearing){
				Appear();	
			}
		}
	}
	
	//growth done, revolve faster
	public override void OnGrowthFinished ()
	{
		isGrowing = false;
		
		_speedRevolving += 35f;
		animator.SetBool("Growing", false);
		isKnockdown = false;
		animator.SetBool("UnderAttack", false);
		
		//if grow while kickup into knockback, recalc kickup point
		if(isKnockback){
			_kickupPoint = bushlingTarget.transform.position;
		}
		
		if(!_happyState){
			animator.SetLayerWeight(1, 1f);
		}
	}
	
	//spawned from a defeated evil bushling
	public void FromEvil()
	{
		hasAppeared = true;
		firstTargetKilled = true;
		_skipIdleMove = true;
		
		_speedRevolving += 35f;
		animator.SetTrigger("Spawn");
		animator.SetBool("FromEvil", true);
		
		_moving = false;
		animator.SetBool("Moving", _moving);
		animator.SetLayerWeight(1, 1f);
	}
	
	//handle wander movement
	public void UpdateWander(){
		
		//update idle state
		if(isIdle){
			//idle timer
			timer += Time.deltaTime;
			
			//set moving
			_moving = false;
			animator.SetBool("Moving", _moving);
			
			//check if we need to move our bushling
			if(timer > _idleActionTime){
				timer = 0f;
				isIdle = false;
				_waitForIdle = false;
				_skipIdleMove = false;
				
				_wanderTarget = _originalPosition;
				_wanderTarget.x += Random.Range(-10, 10);
				_wanderTarget.z += Random.Range(-10, 10);
				
				_timerWander = Random.Range(3f, 5f);
			}
			
		//we're in updatewander state
		} else {
			//wander timer
			timer += Time.deltaTime;
			_distanceWander = Vector3.Distance(transform.position, _wanderTarget);
			
			//if at wander point or prevented from reaching, preempt state
			if((_distanceWander < 0.5f) || (_distanceWander == _distanceWanderPrevious)){
				//if reached idle point
				_moving = false;
				animator.SetBool("Moving", _moving);
			} else {
				_distanceWanderPrevious = _distanceWander;
			}
			
			//move to our target
			if(!_waitForIdle){
				transform.position = Vector3.MoveTowards(transform.position, _wanderTarget, 4f* Time.deltaTime);
			}
			
			if(timer > _timerWander){
				timer = 0f;
				isIdle = true;
				_idleAction = Random.Range(1, 5);
				
				//set moving
				if(_moving) {
					_moving = false;
					animator.SetBool("Moving", _moving);
				}
				animator.SetBool("Walking", false);
				
				animator.SetInteger("IdleActions", _idleAction);
				animator.SetTrigger("PickIdle");
				
				switch(_idleAction){
					case 1:
						_idleActionTime = 3.24f;
						break;
					case 2: 
						_idleActionTime = 2.00f;
						break;
					case 3: 
						_idleActionTime = 1.00f;
						break;
					case 4:
						_idleActionTime = 1.25f;
						break;
					case 5:
						_idleActionTime = 0.84f;
						break;
				}
				
			} else {
				if(!_skipIdleMove){
					_skipIdleMove = true;
					
					//set moving
					_moving = true;
					animator.SetBool("Moving", _moving);
					
					animator.SetBool("Walking", true);
				}
			}
		}
		
	}
	
	//knocked down by an evil bushling
	public override void StartUnderAttack ()
	{
		base.StartUnderAttack();	
		
		timer = 0f;
		
		//set moving
		_moving = false;
		animator.SetBool("Moving", _moving);
		
		//if under attack, scoot buddy away from rainbow bushling
		if(!_isFacingAttacker){
			_isFacingAttacker = true;
			
			//set direction and kickup point
			if((bushlingTarget.transform.position.x < transform.position.x) && (!isSpriteFlipped)){
				isSpriteFlipped = true;
				transform.localScale = new Vector3 (-transform.localScale.x, transform.localScale.y, transform.localScale.z);
				_knockbackPoint = new Vector3(transform.position.x + 5f, transform.position.y, transform.position.z);
			} else if((bushlingTarget.transform.position.x > transform.position.x) && (isSpriteFlipped)){
				isSpriteFlipped = false;
				transform.localScale = new Vector3 (-transform.localScale.x, transform.localScale.y, transform.localScale.z);
				_knockbackPoint = new Vector3(transform.position.x - 5f, transform.position.y, transform.position.z);
			} else {
				_knockbackPoint = new Vector3(transform.position.x + ((bushlingTarget.transform.position.x < transform.position.x) ? 5f : -5f), transform.position.y, transform.position.z);
			}
		}
		
		//calculate kickup and retreat points if target is not already retreating
		if(!bushlingTarget.isFallingBack){
			_kickupPoint = Vector3.Lerp(transform.position, _knockbackPoint, 0.5f);
			
			float xDistance = bushlingTarget.transform.position.x - pivotPoint.Value.x;
			float zDistance = bushlingTarget.transform.position.z - pivotPoint.Value.z;
			_retreatPoint = new Vector3(pivotPoint.Value.x - xDistance, pivotPoint.Value.y, pivotPoint.Value.z - zDistance);
			
		//if evil target is falling back, use its fallback point instead of its current position;
		//the retreat point is mirrored on the other side of the pivot point
		} else {
			
			//set up logistics
			_kickupPoint = Vector3.Lerp(transform.position, _knockbackPoint, 0.5f);
			
			float xDistance = bushlingTarget.fallbackPoint.x - pivotPoint.Value.x;
			float zDistance = bushlingTarget.fallbackPoint.z - pivotPoint.Value.z;
			_retreatPoint = new Vector3(pivotPoint.Value.x - xDistance, pivotPoint.Value.y, pivotPoint.Value.z - zDistance);
		}
	}
	
	public override void EndUnderAttack ()
	{		
		base.EndUnderAttack();
				
		_isKickup = false;
		
		//resume chasing target
		_moving = true;
		animator.SetBool("Moving", _moving);
	}
	
	public override void AttackBushlingTarget ()
	{
		base.AttackBushlingTarget ();
		
		attackingBushling = true;
		_skipIdleMove = true;
		
		animator.SetBool("Attacking", true);
		
		//set moving
		_moving = false;
		animator.SetBool("Moving", _moving);
		
		if(!bushlingTarget.isPunch){
			bushlingTarget.isPunch = true;
			bushlingTarget.punchDirection = Vector3.Normalize(bushlingTarget.transform.position-transform.position);
			bushlingTarget.punchPoint = transform.position + bushlingTarget.punchDirection*30f;
		}
	}
	
	public void UpdateTimerGrow (){
		
		
		_timerGrow += Time.deltaTime;
		if(_timerGrow >= _timeDuringGrow){
			_timerGrow = 0f;
			isGrow = false;
			isGrowing = false;
			
			//set moving
			_moving = true;
			animator.SetBool("Moving", _moving);
			
			animator.SetBool("Walking", false);
			_transforming = false;
			//just to be safe
			OnGrowthFinished();
			if(bushlingTarget){
				bushlingTarget.OnGrowthFinished();
			}
		}
	}
	
	//for collision with evil bushling target
	void OnCollisionEnter (Collision col) 
	{
		//stop if colliding with anything but terrain
		if(col.gameObject.name != "Terrain"){
			_waitForIdle = true;
			
			_moving = false;
			animator.SetBool("Moving", _moving);
		}
		
		//if collided with evil bushling and bigger, attack it
		Bushling thisBushling = col.gameObject.GetComponent<Bushling>();
		if(thisBushling){
			if(!thisBushling.isGood && bushlingTarget && bushlingTarget.hasAppeared){
				if(transform.localScale.y > thisBushling.transform.localScale.y){	
					//set attack anim
					AttackBushlingTarget();
					
					//stop the other bushling's attack if it is attacking
					if(thisBushling.attackingBushling){
						sharingBushlingTarget = false;
						thisBushling.FinishAttacking();
					}
					
					thisBushling.StartUnderAttack();
				}
			}
		}
	}
}
