/*
 * When a Stickman touches the uncarried object, the object is equipped to that Stickman. A set
 * targetStickman restricts this to that Stickman alone.
 */
using UnityEngine;

[RequireComponent(typeof(CarriedObject))]
public class EquipOnCollide : MonoBehaviour
{
	public Stickman targetStickman;
	CarriedObject _carriedObject;

	private void Start()
	{
		_carriedObject = GetComponent<CarriedObject>();
	}

	private void OnTriggerEnter(Collider collider)
	{
		if (!_carriedObject.carried)
		{
			Stickman stickman = collider.GetComponent<Stickman>();
			if (stickman)
			{
				if (!targetStickman || stickman == targetStickman)
				{
					_carriedObject.EquipTo(stickman);
				}
			}
		}
	}
}
