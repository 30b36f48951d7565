using UnityEngine;

// Something a stickman picks up and carries in one hand.
public class CarriedObject : MonoBehaviour
{
	public bool carried;
	public Hand hand;
	public Animator animator;
	public new Rigidbody rigidbody;

	void Awake()
	{
		if (!rigidbody) rigidbody = GetComponent<Rigidbody>();
		if (!animator) animator = GetComponentInChildren<Animator>();
	}

	protected virtual void Start() { }

	protected virtual void Update()
	{
		if (carried && !transform.parent) carried = false;
	}

	public void EquipTo(Stickman stickman)
	{
		if (hand == Hand.None) hand = stickman.activeHand;
		carried = true;
		if (rigidbody)
		{
			rigidbody.useGravity = false;
			rigidbody.isKinematic = true;
		}
		Transform holder = stickman.stickman ? (hand == Hand.Left ? stickman.stickman.leftHandWorld : stickman.stickman.rightHandWorld) : null;
		transform.parent = holder ? holder : stickman.transform;
		transform.localPosition = Vector3.zero;
	}
}
