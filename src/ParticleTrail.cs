/*
 * Runs the trail particles and drawing sound only while the object moves, by comparing its
 * position with lastPosition each frame. With delayShutoff, emission stops after several still
 * frames rather than the first. With ignoreTimeScale, particles get extra real-time steps while
 * the game is slowed.
 */
using UnityEngine;

public class ParticleTrail : MonoBehaviour {
	public Vector3 lastPosition;
	public bool ignoreTimeScale = true;
	public bool RotateTowardPosition;
	public bool timeScaleSlowDownEffect;
	public bool emitting;
	public bool delayShutoff;
	public AudioSource drawingSound;
	public bool drawingSoundPitch;
	
	private ParticleSystem[] particles;
	private int delayUpdates = 5;
	private int delayCounter;
	
	private void Start () {
		particles = GetComponentsInChildren<ParticleSystem>();
		ToggleParticles(false);
		// Any assigned drawingSound is replaced by this object's own AudioSource, or by null if it
		// has none.
		drawingSound = GetComponent<AudioSource>();
	}
	
  	private void Update () {
	  	if (Time.timeScale <= 0) {
		  	return;
	  	}
   		if (lastPosition != transform.position) {
   			delayCounter = 0;
   			if (RotateTowardPosition) {
	   			transform.LookAt(lastPosition);
   			}
   			if (!emitting) {
   				ToggleParticles(true);
   				emitting = true;
   			}
   			if (ignoreTimeScale && timeScaleSlowDownEffect) {
				ForceUpdateParticles();
			}
   			if (drawingSound) {
		   		if (!drawingSound.isPlaying) {
			   		drawingSound.Play();
		   		}
	   			if (drawingSoundPitch) {
		   			// Pitch follows speed: 1 unit in 0.01 s gives 100 / 100 = 1 within the 0.4 to
		   			// 1.25 clamp, and the pitch moves a quarter of the way each frame, so 0.4
		   			// becomes 0.55.
		   			drawingSound.pitch = Mathf.Lerp(drawingSound.pitch, Mathf.Clamp(Vector3.Distance(lastPosition, transform.position) / Time.deltaTime / 100, 0.4f, 1.25f), 0.25f);
	   			}
   			}
   			
   			lastPosition = transform.position;  
		} else {
			// The counter is reset to 0 on movement and climbs once per still frame, so with
			// delayShutoff emission stops on the sixth still frame.
			if (emitting && (!delayShutoff || delayCounter >= delayUpdates)) {
				ToggleParticles(false);
				emitting = false;
				if (drawingSound && drawingSound.isPlaying) {
					drawingSound.Pause();
				}
			}
			else {
				if (delayShutoff) {
					delayCounter++;
				}
			}
		}
	    if (ignoreTimeScale && !timeScaleSlowDownEffect) {
		    ForceUpdateParticles();
	    }
   	}

   	private void ForceUpdateParticles () {
	   	if (Time.timeScale < 1 && Time.timeScale > 0) {
		   	for (var i = 0; i < particles.Length; i++) {
		   		// Time.deltaTime is scaled, so dividing by timeScale gives the real frame length:
		   		// at scale 0.5 a 0.01 s step becomes 0.02 s.
		   		particles[i].Simulate(Time.deltaTime / Time.timeScale, false, false);
			   	particles[i].Play();
		   	}
	   	}
	}

   	private void ToggleParticles (bool on) {
   		for (var i = 0; i < particles.Length; i++) {
	   		var em = particles[i].emission;
			if (on) {
				particles[i].Play();
				em.enabled = true;
			}
			else {
				em.enabled = false;
			}
   		}
   	}
}
