/*
 * Once at start, shifts this renderer's material render queue by offset, which may be negative.
 */
using UnityEngine;

public class RenderQueueOffset : MonoBehaviour
{
	public int offset;

	private void Start()
	{
		Renderer renderer = GetComponent<Renderer>();
		if (renderer)
		{
			renderer.material.renderQueue += offset;
		}
	}
}
