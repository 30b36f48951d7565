/*
 * Fast-forwards the particle system by a random time within timeRange at start, so copies begin
 * out of step.
 */
using UnityEngine;

public class ParticleRandomStart : MonoBehaviour {
	public Vector2 timeRange = new Vector2(0, 1);

	private void Start () {
		var particles = GetComponent<ParticleSystem>();
		particles.Simulate(Random.Range(timeRange.x, timeRange.y));
		particles.Play();
	}
}
