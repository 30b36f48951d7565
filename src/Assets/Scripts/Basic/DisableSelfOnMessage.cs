/*
 * Listens on the messenger's destroy topic and, when the message text equals objectName (default:
 * the object's name), deactivates its GameObject rather than destroying it.
 */
using UnityEngine;

public class DisableSelfOnMessage : MonoBehaviour 
{
	public string objectName;

	void Start ()
	{
		if (string.IsNullOrEmpty(objectName))
			objectName = gameObject.name;
		Messenger.instance.Subscribe("destroy", OnDisableMessage);
	}
	
	public void OnDisableMessage (Message message)
	{
		if (message.message == objectName)
		{
			gameObject.SetActive(false);
		}	
	}
	
	void OnDestroy()
	{
		if (Messenger.instance)
			Messenger.instance.Unsubscribe("destroy", OnDisableMessage);
	}
}
