/*
 * Fast-forwards the particle system by time seconds at start, so it appears already running.
 */
using UnityEngine;

public class ParticlePresimulate : MonoBehaviour {
	public float time = 30;
	
	private void Start () {
		var particles = GetComponent<ParticleSystem>();
		particles.Simulate(time);
		particles.Play();	
	}
}
