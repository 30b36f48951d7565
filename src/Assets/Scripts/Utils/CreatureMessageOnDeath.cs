/*
 * Publishes the configured message under its key through the shared Messenger.
 */
using UnityEngine;

public class CreatureMessageOnDeath : MonoBehaviour{

    public string key;
    public string message;

    public void SendMessage() {
        Messenger.instance.Publish(key, new Message(this, message));
    }
}
