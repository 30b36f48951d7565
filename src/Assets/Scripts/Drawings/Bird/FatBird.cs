using UnityEngine;

// Hatched from a nest; a Seesaw answers its "fatBird"/"start" message with the spot to land on, and its weight tips the seesaw.
public class FatBird : Hatchable
{
	public Transform target;
	public float flightSpeed = 6f;

	private Animator _anim;

	protected override void Start()
	{
		base.Start();
		_anim = GetComponentInChildren<Animator>();
		Messenger.instance.Publish("fatBird", new Message(this, "start"));
	}

	void Update()
	{
		if (!target)
			return;

		transform.position = Vector3.MoveTowards(transform.position, target.position, flightSpeed * Time.deltaTime);
		bool flying = (transform.position - target.position).sqrMagnitude > 0.01f;
		if (_anim)
			_anim.SetBool("Flying", flying);
		if (!flying)
			target = null;
	}
}
