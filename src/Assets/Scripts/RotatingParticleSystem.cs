/*
 * Spins this object about Y at speed degrees per second. It keeps the particles' start rotation in
 * step by adding the yaw converted to radians; for example, a yaw of 90° adds π/2.
 */
using UnityEngine;

public class RotatingParticleSystem : MonoBehaviour
{
	private ParticleSystem particles;

	private float startRotation;

	public float speed = 25f;

	private void Start()
	{
		particles = GetComponent<ParticleSystem>();
		startRotation = particles.startRotation;
	}

	private void Update()
	{
		base.transform.rotation *= Quaternion.Euler(0f, Time.deltaTime * speed, 0f);
		particles.startRotation = startRotation + base.transform.rotation.eulerAngles.y / 180f * Mathf.PI;
	}
}
