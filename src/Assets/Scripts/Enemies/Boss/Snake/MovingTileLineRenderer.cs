using UnityEngine;

// Scrolls the line's tiled texture along its length while move is set (the snake's body slithering).
[RequireComponent(typeof(LineRenderer))]
public class MovingTileLineRenderer : MonoBehaviour
{
	public bool move;
	public float speed = 1f;

	private LineRenderer _line;
	private float _offset;

	void Start()
	{
		_line = GetComponent<LineRenderer>();
	}

	void Update()
	{
		if (move)
		{
			_offset = (_offset + speed * Time.deltaTime) % 1f;
			_line.material.SetTextureOffset("_MainTex", new Vector2(_offset, 0f));
		}
	}
}
