using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class InteractionInstruction {

    public bool enabled;
    public string message;
    public List<EventDelegate> callMethods = new List<EventDelegate>();

    public void Execute(GenericInteractable interactable) {
        if (!string.IsNullOrEmpty(message)) {
            interactable.gameObject.SendMessage(message, interactable.lastInteractionSender, SendMessageOptions.DontRequireReceiver);
        }
        EventDelegate.Execute(callMethods);
    }
}
