using UnityEngine;

public class InteractableBounds : MonoBehaviour
{
	public InteractableObject interactableObject;

	void Awake()
	{
		if (!interactableObject) interactableObject = GetComponentInParent<InteractableObject>();
	}
}
