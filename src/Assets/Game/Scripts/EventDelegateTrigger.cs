/*
 * Runs callMethods when a collider enters the trigger, but only after the optional readyDelay has
 * passed. The collider must carry targetTag, or any collider counts if targetTag is empty. Once
 * triggered, the callbacks stop, and disableOnTriggered also deactivates the object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

[RequireComponent(typeof(Collider))]
public class EventDelegateTrigger : MonoBehaviour
{
	public List<EventDelegate> callMethods = new List<EventDelegate>();
	public string targetTag;
	public bool persistent;
	public bool triggered;
    public float readyDelay;
	public bool disableOnTriggered = true;

	bool _ready;

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, so _ready turns true only after the wait.
    /// </summary>
    public IEnumerator Start()
    {
        if (readyDelay > 0.0f)
        {
            yield return new WaitForSeconds(readyDelay);
        }
        _ready = true;
    }

	protected void OnTriggerEnter(Collider other)
	{
        if (!_ready)
        {
            return;
        }
        if (!triggered && callMethods != null && callMethods.Count > 0)
		{
			if (string.IsNullOrEmpty(targetTag) || other.tag == targetTag)
			{
				EventDelegate.Execute(callMethods);
				if (disableOnTriggered)
				{
					gameObject.SetActive(false);
				}
				triggered = true;
			}
		}
	}

	protected void OnTriggerStay(Collider other)
	{
        if (!_ready)
        {
            return;
        }
        // With persistent set, a collider that was already inside when the delay ended can still
        // fire the callbacks once; the triggered flag still blocks repeats.
        if (persistent)
        {
            OnTriggerEnter(other);
        }
    }
}
