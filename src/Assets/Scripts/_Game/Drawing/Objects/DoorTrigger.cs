/*
 * Door trigger: when the player enters, it turns off its own collider so it fires only once, then
 * asks the DLC manager to load the named room at the target ID.
 */
using UnityEngine;

public class DoorTrigger : MonoBehaviour
{
    public int ID;
    public string room;
    public int targetID;
    public Collider trigger;
    public Transform walkTo;
    public Door connectedDoor;

    public void Awake()
    {
        trigger = GetComponent<Collider>();

        // If no door is assigned, the first Door found on this object or its children is used.
        if (!connectedDoor)
        {
            connectedDoor = GetComponentInChildren<Door>();
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            trigger.enabled = false;
            DLCManager.instance.LoadNextRoom(transform.position, room, targetID);
        }
    }
}
