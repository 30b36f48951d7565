/// <summary>
/// Plain x, y, z float triple with a constructor that sets all three.
/// </summary>
public struct Vector3Data
{
	public float x;

	public float y;

	public float z;

	public Vector3Data(float x, float y, float z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}
}
