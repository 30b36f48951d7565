/*
 * Rains on colliders staying inside this trigger. Tagged trees get rain only until they have been
 * rained on. Other colliders are first offered to an interactable, and fall back to a Rainable if
 * none handles it.
 */
using UnityEngine;

public class RainEffect : MonoBehaviour
{
	private void OnTriggerStay(Collider collider)
	{
		switch (collider.tag)
		{
		case "Tree":
		{
			DeadTree deadTree = collider.GetComponentInParent<DeadTree>();
			if (!deadTree.hasBeenRained)
			{
				deadTree.OnRain();
			}
			break;
		}
		default:
		{
			GenericInteractable interactable = collider.GetComponent<GenericInteractable>();
			if (!interactable || !interactable.Interact(DrawingType.Rain, base.gameObject))
			{
				Rainable rainable = collider.GetComponent<Rainable>();
				if (rainable)
				{
					rainable.OnRain();
				}
			}
			break;
		}
		}
	}
}
