using UnityEngine;

public class RainEffect : MonoBehaviour
{
	private void OnTriggerStay(Collider collider)
	{
		switch (collider.tag)
		{
		case "Tree":
		{
			DeadTree componentInParent = collider.GetComponentInParent<DeadTree>();
			if (!componentInParent.hasBeenRained)
			{
				componentInParent.OnRain();
			}
			break;
		}
		default:
		{
			GenericInteractable component2 = collider.GetComponent<GenericInteractable>();
			if (!component2 || !component2.Interact(DrawingType.Rain, base.gameObject))
			{
				Rainable component = collider.GetComponent<Rainable>();
				if ((bool)component)
				{
					component.OnRain();
				}
			}
			break;
		}
		}
	}
}
