/// <summary>
/// Plain four-float struct whose constructor takes w first, then x, y and z.
/// </summary>
public struct Vector4Data
{
	public float w;

	public float x;

	public float y;

	public float z;

	public Vector4Data(float w, float x, float y, float z)
	{
		this.w = w;
		this.x = x;
		this.y = y;
		this.z = z;
	}
}
