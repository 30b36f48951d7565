using UnityEngine;


public class DebugMessenger :MonoBehaviour
{
	public string key;
	public string message;
	public bool trigger;

	// Update is called once per frame
	void Update () 
	{
		// The inspector flag is cleared before publishing, so each tick of the box sends one
		// message.
		if (trigger)
		{
			trigger = false;
			Messenger.instance.Publish(key, new Message(this, message));
		}
	}
}
