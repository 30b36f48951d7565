/*
 * Breaking the fence disables its collider, plays optional smoke and launches each piece upward;
 * Update destroys every piece after a short delay.
 */
using UnityEngine;

public class SnakeBossFence : MonoBehaviour
{
	public GameObject[] fences;
    public GameObject particleSmoke;
    public Collider collider;

    private float _breakForce = 25f;


    private float _timerDestroy;
	/// <summary>
	/// Seconds between the break and destroying the pieces.
	/// </summary>
	private float _timeDuringDestroy = 0.25f;
	private bool _fenceDestroyed;

    void Start()
    {
        // Replaces any collider assigned in the inspector with this object's own.
        collider = GetComponent<Collider>();
    }

	void Update()
	{
		if(_fenceDestroyed)
		{
			_timerDestroy += Time.deltaTime;

			if(_timerDestroy >= _timeDuringDestroy)
			{
				_timerDestroy = 0;
				_fenceDestroyed = false;

				for(int i = 0; i < fences.Length; i ++)
				{
					GameObject.Destroy(fences[i]);
				}
			}
		}
	}

	public void BreakSnakeFence()
	{
		_fenceDestroyed = true;
		collider.enabled = false;

        if (particleSmoke)
        {
            particleSmoke.GetComponent<ParticleSystem>().Play();
        }

        collider.enabled = false;

        for (int i = 0; i < fences.Length; i++)
		{
            Rigidbody rb = fences[i].GetComponent<Rigidbody>();
            rb.isKinematic = false;
            // Acceleration mode ignores mass, so every piece rises at the same rate.
            rb.AddForce(Vector3.up * _breakForce, ForceMode.Acceleration);
        }
	}
}
