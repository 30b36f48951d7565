/*
 * A frightened creature that dies on touching the player, runs 6 faster while the player is in
 * sight, and dies on ink after a sound and hurt particles; Update counts the particles down before
 * the base update.
 */
using UnityEngine;

public class Cockroach : CreatureMoving {
	
	private ParticleSystem _inkHurtParticles;
	private float _inkCounter = 0f;
	private bool _justInked;
	
	[Header("Sounds")]
	public AudioClip inkSound;
	public AudioClip alertSound;
	
	// Use this for initialization
	override protected void Start () {
		base.Start();
		attidude = CreatureAttitude.Frightened;
		_inkHurtParticles = GetComponentInChildren<ParticleSystem>();
		// Particles start stopped; OnInk plays them for 0.35 seconds.
		_inkHurtParticles.Stop();
		animator.logWarnings = false;
	}
	
	// Update is called once per frame
	override protected void Update ()
	{
		if(_justInked){
			if(_inkCounter > 0f){
				_inkCounter -= Time.deltaTime;
			} else {
				_inkHurtParticles.Stop();
				_justInked = false;
			}
		}
		
		base.Update();
	}	

	public override void OnCollisionEnter (Collision collision)
	{
		if(collision.collider.tag == "Player")
		{
			Die();
		} else {
			base.OnCollisionEnter(collision);
		}
	}
	
	public override void PlayerJustSighted()
	{
		if(alertSound){
		    _audioSource.PlayOneShot(alertSound);
		}
		// Built from _originalSpeed, so repeated sightings never stack; PlayerJustOutOfSight
		// restores it.
		speed = _originalSpeed + 6f;
		base.PlayerJustSighted();
	}
	
	public override void PlayerJustOutOfSight()
	{
		speed = _originalSpeed;
		base.PlayerJustOutOfSight();
	}
	
	public override void OnInk ()
	{
		_justInked = true;
		_inkCounter = 0.35f;
		_inkHurtParticles.Play();
		destroyOnDeath = true;
		_audioSource.PlayOneShot(inkSound);
		Die();
	}
}
