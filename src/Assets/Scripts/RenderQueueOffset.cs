using UnityEngine;

public class RenderQueueOffset : MonoBehaviour
{
	public int offset;

	private void Start()
	{
		Renderer component = GetComponent<Renderer>();
		if ((bool)component)
		{
			component.material.renderQueue += offset;
		}
	}
}
