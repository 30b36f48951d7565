/*
 * Destroys a battery object 0.25 s after something tagged SnakeBoss enters this trigger; the
 * collider is turned off on first contact so it fires only once.
 */
using UnityEngine;

public class SnakeBossBattery : MonoBehaviour
{
	public GameObject battery;
	public Collider collider;

	private float _timerDestroy;
	private float _timeDuringDestroy = 0.25f;
	private bool _batteryDestroyed;

    private void Awake()
    {
        collider = GetComponent<Collider>();
    }

    private void Update()
	{
		if(_batteryDestroyed)
		{
			_timerDestroy += Time.deltaTime;

			if(_timerDestroy >= _timeDuringDestroy)
			{
				_timerDestroy = 0;
				_batteryDestroyed = false;

				GameObject.Destroy(battery);
			}
		}
	}

	void OnTriggerEnter(Collider col)
	{
		if(col.transform.tag == "SnakeBoss")
		{
			_batteryDestroyed = true;
			collider.enabled = false;
		}
	}
}
