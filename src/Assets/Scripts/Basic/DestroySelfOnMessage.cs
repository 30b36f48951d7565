/*
 * Subscribes to the messenger's destroy topic and destroys its GameObject when a message's text
 * equals objectName, which defaults to the object's name; it unsubscribes on destruction.
 */
using UnityEngine;

public class DestroySelfOnMessage : MonoBehaviour
{
	public string objectName;
	
    void Start()
    {
		if (string.IsNullOrEmpty(objectName))
			objectName = gameObject.name;
		Messenger.instance.Subscribe("destroy", OnDestroyMessage);
    }
	
	public void OnDestroyMessage (Message message)
	{
		if (message.message == objectName)
			Destroy(gameObject);
	}

	void OnDestroy()
	{
		if (Messenger.instance)
			Messenger.instance.Unsubscribe("destroy", OnDestroyMessage);
	}
}
