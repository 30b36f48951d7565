/*
 * A plunger box that always plays its Plunge animation. When its own Wireable is activated, it
 * explodes every Dynamite found on the inputs of its connected wires. If any was found, the box
 * turns into a loose physics body and is pushed away; otherwise its unpowered particles replay.
 */
using UnityEngine;

public class DynamiteBox : InteractableDestructable
{
	public Wireable wireable;
	public GameObject cube;
	public GameObject unpoweredParticles;
	
	private Animator _anim;
	
    public override void Start()
    {
        base.Start();
        _anim = GetComponentInChildren<Animator>();
        wireable = GetComponent<Wireable>();
    }

	public override void OnInteraction()
	{
		_anim.SetTrigger("Plunge");
		// Short-circuit evaluation means the wires are searched only when the box is powered.
		if (wireable.activated && TryExplodeDynamite())
		{
			if (cube)
			{
				cube.transform.parent = transform;
			}
			_rigidbody.isKinematic = false; 
			_rigidbody.AddForce(new Vector3(80.0f, 200.0f, 200.0f));
			gameObject.layer = LayerConstants.NoStickmanCollision;
			GetComponentInChildren<InteractableBounds>().gameObject.SetActive(false);
		}
		else
		{
			// Deactivating first restarts the particle object even when it is still active from an
			// earlier press.
			unpoweredParticles.SetActive(false);
			unpoweredParticles.SetActive(true);
		}
		PlayInteractionSound();
	}
	
	public bool TryExplodeDynamite()
	{
		bool exploded = false;
		foreach (WireDrawing drawing in wireable.connectedWires)
		{
			foreach (Wireable wire in drawing.connectedInputs)
			{
				Dynamite dynamite = wire.GetComponent<Dynamite>();
				if (dynamite)
				{
					// The result becomes true as soon as a Dynamite component is found, whatever
					// that Dynamite's own Explode then does.
					exploded = true;
					dynamite.Explode();
				}
			}
		}
		return exploded;
	}
}
