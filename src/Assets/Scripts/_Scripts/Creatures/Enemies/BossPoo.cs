using UnityEngine;

// An ink dropping of the ink spider boss: falls to the floor, hurts the player standing in it, and dries up.
public class BossPoo : MonoBehaviour
{
	public float damage = 0.5f;
	public float fallSpeed = 10f;
	public float lifeTime = 8f;

	void Update()
	{
		Vector3 p = transform.position;
		if (p.y > 0f)
			transform.position = new Vector3(p.x, Mathf.Max(0f, p.y - fallSpeed * Time.deltaTime), p.z);

		lifeTime -= Time.deltaTime;
		if (lifeTime <= 0f)
			Destroy(gameObject);
	}

	void OnTriggerStay(Collider other)
	{
		if (other.CompareTag("Player"))
			Player.instance.Hurt(damage, DamageSource.Ink);
	}
}
